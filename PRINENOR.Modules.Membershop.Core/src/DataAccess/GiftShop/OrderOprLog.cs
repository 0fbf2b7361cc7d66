/*
 * Records and reads operation log entries for gift-shop orders, stored in the prefixed
 * GiftShop_Order_OprLogs table as OrderOprLogInfo objects. Every write and key lookup gets its
 * parameters from GetParameters or GetKeyParameter and runs fixed SQL through SQLHelper. Insert
 * takes the caller's transaction, so the row shares that transaction's commit or rollback, while
 * the other methods open their own connection. List, paging and count methods reject filters that
 * start with WHERE or AND, then either append the filter to a SELECT or hand it to the shared
 * paging procedure. Failures come back as plain Exceptions whose message names the class and
 * method.
 */
using System;
// Must added
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop
{
    /// <summary>
    /// 数据库访问层:操作记录
    /// </summary>
    public class OrderOprLog : DAOBase
    {
        #region 构造函数，变量的声明
        /// <summary>
        /// Static readonly and initialized before any instance exists, so the instance SQL strings
        /// below are built with the prefix already set.
        /// </summary>
        private static readonly string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// RID is absent from the column list. Opr_Date is stored from the entity, not taken from
        /// the database clock.
        /// </summary>
        private readonly string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"GiftShop_Order_OprLogs(Order_ID,Operator_Type,Operator_Code,Operator_Name,Opr_Desc,Opr_IP,Opr_Date)VALUES(@Order_ID,@Operator_Type,@Operator_Code,@Operator_Name,@Opr_Desc,@Opr_IP,@Opr_Date)";
        private readonly string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"GiftShop_Order_OprLogs WHERE RID=@RID";
        private readonly string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"GiftShop_Order_OprLogs SET RID=@RID,Order_ID=@Order_ID,Operator_Type=@Operator_Type,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Opr_Desc=@Opr_Desc,Opr_IP=@Opr_IP,Opr_Date=@Opr_Date WHERE RID=@RID";
        private readonly string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"GiftShop_Order_OprLogs WHERE RID=@RID";
        private readonly string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"GiftShop_Order_OprLogs WHERE RID=@RID";
        /// <summary>
        /// Equality match on Operator_Name; true when any log row carries that name.
        /// </summary>
        private readonly string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"GiftShop_Order_OprLogs WHERE Operator_Name=@Operator_Name";
        private readonly string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"GiftShop_Order_OprLogs";
        private readonly string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"GiftShop_Order_OprLogs";
        private readonly string PRO_GETLIST = Tb_Prefix + @"Pager201301";
        /// <summary>
        /// Each message adds "OrderOprLog." after this, giving for example
        /// DAL.OrderOprLog.OrderOprLog.Insert(...):.
        /// </summary>
        private const string CODE_PATH = "DAL.OrderOprLog.";
        /// <summary>
        /// Only Insert and Update assign this field; every other method works with a local array of
        /// the same name.
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        #region  实现接口方法
        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="trans">事务</param>
        /// <returns></returns>
        public bool Insert(OrderOprLogInfo entity, SqlTransaction trans)
        {
            try
            {
                this.parms = GetParameters(entity);
                // Runs on the caller's transaction, so the row is kept or dropped together with
                // that transaction.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_INSERT, parms);
                // True when the row was added; zero affected rows gives false.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept; the original exception object and its type are not
                // passed on.
                throw new Exception(CODE_PATH + "OrderOprLog.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="rID">记录编号</param>
        /// <returns></returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Opens its own connection from DBConfig, outside any transaction; false when no
                // row has this RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderOprLog.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns></returns>
        public bool Update(OrderOprLogInfo entity)
        {
            try
            {
                this.parms = GetParameters(entity);
                // False when entity.RID matches no row; nothing is inserted then.
                int rowsAffected = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderOprLog.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查记录存在性（编号）
        /// </summary>
        /// <param name="rID">记录编号</param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Existence depends only on whether Read finds a row; its columns are not
                // inspected.
                SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
                if(read.Read())
                {
                    exists = true;
                }
              read.Close();
              return exists;
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderOprLog.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查记录存在性（名称）
        /// </summary>
        /// <param name="operator_Name">名称</param>
        /// <returns></returns>
        public bool ExistsByName(string operator_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = { 
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,operator_Name)
               };
              // Several log rows may share an operator name, and the first one returned is enough
              // for true.
              SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parms);
              if (read.Read())
              {
                  exists = true;
              }
              read.Close();
              return exists;
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderOprLog.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="rID">记录编号</param>
        /// <returns></returns>
        public OrderOprLogInfo GetEntity(int rID)
        {
            // Built before the query, so an unmatched RID returns this object with its constructor
            // values instead of null.
            OrderOprLogInfo pModel = new OrderOprLogInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (read.Read())
                {
                    pModel.RID = Convert.ToInt32(read["RID"]);
                    pModel.Order_ID = Convert.ToInt32(read["Order_ID"]);
                    pModel.Operator_Type = read["Operator_Type"].ToString();
                    pModel.Operator_Code = read["Operator_Code"].ToString();
                    pModel.Operator_Name = read["Operator_Name"].ToString();
                    pModel.Opr_Desc = read["Opr_Desc"].ToString();
                    pModel.Opr_IP = read["Opr_IP"].ToString();
                    // Convert.ToInt32 and Convert.ToDateTime throw on DBNull, so a null Order_ID
                    // or Opr_Date fails the call; DBNull text columns become empty strings.
                    pModel.Opr_Date = Convert.ToDateTime(read["Opr_Date"]);
                }
              read.Close(); 
              return pModel;
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderOprLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录集
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty, adds no WHERE clause, and so returns every log row.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // Compared on the trimmed upper-case copy, so "  and Order_ID=3" is rejected as well
            // as "WHERE Order_ID=3". These throws happen before the try and carry no CODE_PATH
            // prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
              throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
              throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }


            string sql = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
              // For "Order_ID=3" and orderBy "Opr_Date DESC" the query becomes SELECT * FROM
              // <prefix>GiftShop_Order_OprLogs WHERE 1=1 AND Order_ID=3 ORDER BY Opr_Date DESC.
              sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
              sql += " ORDER BY " + orderBy;
            }

            try
            {
              DataSet ds = SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql);
              // Only the first table of the returned DataSet is used.
              return ds.Tables[0];
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderOprLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录集
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
              throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
              throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Passes the table name, the bare filter text and RID as the key field to the paging
            // procedure; currPage and pageSize are sent unchanged.
            SqlParameter[] parms = {
                      SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"GiftShop_Order_OprLogs"),
                      SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                      SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                      SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                      SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                      SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                  };

            try
            {
              // Uses the inherited ConnectionString member, not the DBConfig.ConnectionString that
              // the non-paged methods use.
              DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
              return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderOprLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录数目
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
              // Validation sits inside the try, so a rejected filter is rethrown with the
              // DAL.OrderOprLog.OrderOprLog.GetDataListCnt(...): prefix.
              sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
              string sqlFilterUpper = sqlFilter.ToUpper().Trim();
              if (sqlFilterUpper.StartsWith("WHERE"))
              {
                  throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
              }
              else if (sqlFilterUpper.StartsWith("AND"))
              {
                  throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
              }

              if (!string.IsNullOrEmpty(sqlFilter))
              {
                  // No 1=1 term here: "Order_ID=3" gives SELECT COUNT(*) FROM
                  // <prefix>GiftShop_Order_OprLogs WHERE Order_ID=3, and an empty filter leaves
                  // only a trailing space and counts every row.
                  sqlFilter = "WHERE " + sqlFilter;
              }

              string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;
              // COUNT(*) arrives as a boxed int and is unboxed directly.
              return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderOprLog.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 私有函数
        /// <summary>
        /// 添加和更新时输入参数
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(OrderOprLogInfo entity)
        {
            // Bound by name to the placeholders of SQL_INSERT and SQL_UPDATE. Only the update
            // refers to @RID, and Opr_Date is sent as SqlDbType.DateTime.
            SqlParameter[] parms = { 
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID), 
                    SQLHelper.MakeInParam("@Order_ID",SqlDbType.Int,entity.Order_ID), 
                    SQLHelper.MakeInParam("@Operator_Type",SqlDbType.VarChar,entity.Operator_Type), 
                    SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code), 
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name), 
                    SQLHelper.MakeInParam("@Opr_Desc",SqlDbType.VarChar,entity.Opr_Desc), 
                    SQLHelper.MakeInParam("@Opr_IP",SqlDbType.VarChar,entity.Opr_IP), 
                    SQLHelper.MakeInParam("@Opr_Date",SqlDbType.DateTime,entity.Opr_Date)
               };

            return parms;
        }

        /// <summary>
        /// 根据主键查询时的输入参数
        /// </summary>
        /// <param name="rID">记录编号</param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
          // Shared by Delete, ExistsByID and GetEntity, whose SQL all refers to @RID.
          SqlParameter[] parms = { 
                  SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
             };

            return parms;
        }
        #endregion

    }
}
