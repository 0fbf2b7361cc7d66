/*
 * Stores and fetches operation-log rows in the GiftShop_Order_OprLogs table (with the configured
 * prefix). Each row is tied to an order by Order_ID and records the operator, a description, an IP
 * and a date. The SQL strings are concatenated once per instance from the static Tb_Prefix, and
 * GetParameters and GetKeyParameter supply the bound values. Insert joins the caller's
 * SqlTransaction, while the other methods open their own connections. The list methods take a raw
 * SQL filter and either append it to the statement or hand it to the paging procedure. Insert and
 * Update leave their parameters in the shared parms field, which the unpaged GetDataList sends
 * again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Config;
namespace PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop
{
    /// <summary>
    /// 数据库访问类:OrderOprLogDAO
    /// </summary>
    public class OrderOprLog : DAOBase
    {
        /// <summary>
        /// Start of every rethrown error message, giving for example
        /// "DAL.OrderOprLog.OrderOprLog.Delete(...):" before the original text.
        /// </summary>
        private const string CODE_PATH = "DAL.OrderOprLog.";
        /// <summary>
        /// Static, so it is ready before the instance field initializers below concatenate it into
        /// each statement.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        ///	初始化操作。
        /// </summary>
        public OrderOprLog()
        {
        }

        #region SQL定义
        /// <summary>
        /// Seven columns and seven parameters in the same order. RID is absent, so the entity's RID
        /// is not written on insert.
        /// </summary>
        private string SQL_INSERT = ("INSERT INTO " + Tb_Prefix + "GiftShop_Order_OprLogs(")
            + "Order_ID,"
            + "Operator_Type,"
            + "Operator_Code,"
            + "Operator_Name,"
            + "Opr_Desc,"
            + "Opr_IP,"
            + "Opr_Date" + ")VALUES("
            + "@Order_ID,"
            + "@Operator_Type,"
            + "@Operator_Code,"
            + "@Operator_Name,"
            + "@Opr_Desc,"
            + "@Opr_IP,"
            + "@Opr_Date" + ")";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "GiftShop_Order_OprLogs WHERE RID=@RID";

        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "GiftShop_Order_OprLogs "
            + " SET RID=@RID,Order_ID=@Order_ID,Operator_Type=@Operator_Type,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Opr_Desc=@Opr_Desc,Opr_IP=@Opr_IP,Opr_Date=@Opr_Date WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "GiftShop_Order_OprLogs WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "GiftShop_Order_OprLogs WHERE RID=@RID";
        /// <summary>
        /// Looks rows up by Operator_Name, so ExistsByName tells whether that operator has any log
        /// entry at all.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "GiftShop_Order_OprLogs WHERE Operator_Name=@Operator_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "GiftShop_Order_OprLogs";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "GiftShop_Order_OprLogs";
        /// <summary>
        /// The paging procedure is named by the same prefix plus a fixed suffix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion SQL定义

        /// <summary>
        /// Overwritten by Insert and Update; GetDataList(string, string) passes whatever it holds,
        /// which is null until one of them runs on this instance.
        /// </summary>
        private SqlParameter[] parms = null;

        /// <summary>
        /// 增加一条记录。
        /// </summary>
        public bool Insert(OrderOprLogInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);

                // Runs on the caller's transaction, so the log row is committed or rolled back
                // together with the caller's other work.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);

                // False only when the statement affected no rows; database errors go to the catch
                // instead.
                return rowsAffected > 0;

            }
            catch (Exception ex)
            {
                // The new Exception carries only the original message, not its type or stack
                // trace.
                throw new Exception(CODE_PATH + "OrderOprLog.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录。
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                // Opens its own connection, outside any caller transaction; a RID with no row
                // returns false.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderOprLog.Delete(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 更新一条记录。
        /// </summary>
        public bool Update(OrderOprLogInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                // Every column, Opr_Date included, is replaced from the entity; the row is found
                // by entity.RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderOprLog.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断一个记录是否存在。
        /// </summary>
        public bool ExistsByID(Int32 rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Only whether a first row exists is checked; the reader is closed right after
                // that check.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

                //Note: 符合条件的记录数量只可能是0或者1
                if (dr.Read())
                {
                    result = true;
                }

                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderOprLog.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断一个记录是否存在。
        /// </summary>
        public bool ExistsByName(string operator_Name)
        {
            bool result = false;
            try
            {
                // Binds only @Operator_Name, the one parameter SQL_EXISTS_BY_NAME references.
                SqlParameter[] parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operator_Name)
                };

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);

                if (dr.Read())
                {
                    result = true;
                }

                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderOprLog.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 实体数据读取。
        /// </summary>
        public OrderOprLogInfo GetEntity(int rID)
        {
            // Returned as-is, with default values, when no row has that RID, so the caller never
            // receives null.
            OrderOprLogInfo entity = new OrderOprLogInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (dr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDateTime throw on a database NULL, and the
                    // error is rethrown below. The text columns use ToString, which turns a NULL
                    // into an empty string.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.Order_ID = Convert.ToInt32(dr["Order_ID"]);
                    entity.Operator_Type = dr["Operator_Type"].ToString();
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                    entity.Opr_Desc = dr["Opr_Desc"].ToString();
                    entity.Opr_IP = dr["Opr_IP"].ToString();
                    entity.Opr_Date = Convert.ToDateTime(dr["Opr_Date"]);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderOprLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <param name="sqlFilter">可自由组合的SQL过滤条件，格式：Title='干净' AND Price>1000 (如果为空，则返回所有记录)</param>
        /// <param name="orderBy">排序，格式：Key ASC</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty and selects every row.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            // The trimmed, upper-case copy is only for the prefix checks, so " And Order_ID=3" is
            // refused just like "AND Order_ID=3".
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // Thrown before the try, so this message reaches the caller without CODE_PATH.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For the filter Order_ID=3 and orderBy Opr_Date DESC, the text ends
                // "GiftShop_Order_OprLogs WHERE 1=1 AND Order_ID=3 ORDER BY Opr_Date DESC".
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            try
            {
                // Sends the shared parms field, i.e. the array left by the last Insert or Update
                // on this instance, or null.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, parms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderOprLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数量</param>
        /// <param name="sqlFilter">可自由组合的SQL过滤条件，格式：Title='干净' AND Price>1000 (如果为空，则返回所有记录)</param>
        /// <param name="orderBy">排序，格式：Key ASC</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The paging procedure receives the bare filter with no WHERE, RID as the key column,
            // and the page number and size exactly as given.
            SqlParameter[] parms = new SqlParameter[] {
			    SQLHelper.MakeInParam("@TableName",		System.Data.SqlDbType.VarChar ,  Tb_Prefix+"GiftShop_Order_OprLogs"),
			    SQLHelper.MakeInParam("@SqlFilter",		System.Data.SqlDbType.VarChar ,  sqlFilter),
			    SQLHelper.MakeInParam("@KeyFieldName",	System.Data.SqlDbType.VarChar ,  "RID"),
			    SQLHelper.MakeInParam("@OrderBy",		System.Data.SqlDbType.VarChar ,  orderBy),
			    SQLHelper.MakeInParam("@PageIndex",		System.Data.SqlDbType.Int,		 currPage),
                SQLHelper.MakeInParam("@PageSize",		System.Data.SqlDbType.Int,       pageSize)
			};

            try
            {
                // Uses ConnectionString here, while the unpaged methods use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderOprLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <param name="sqlFilter">可自由组合的任意SQL过滤条件，格式：Title='干净' AND Price>1000 (如果为空，则返回所有记录)</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // These checks sit inside the try, so a rejected filter is rethrown with the
                // CODE_PATH prefix, unlike in GetDataList.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Plain WHERE with no 1=1 AND, so Order_ID=3 gives "SELECT COUNT(*) FROM
                    // ...GiftShop_Order_OprLogs WHERE Order_ID=3".
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) is returned as an int, so the cast holds.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, System.Data.CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderOprLog.GetDataListCnt(...):" + ex.Message);
            }
        }
        #region 私有方法

        /// <summary>
        /// 参数拼接
        /// </summary>
        private SqlParameter[] GetParameters(OrderOprLogInfo entity)
        {
            // Covers both write statements: the UPDATE uses every parameter, while the INSERT uses
            // all but @RID.
            return new SqlParameter[] {
                SQLHelper.MakeInParam("@RID",	         SqlDbType.Int	                           ,entity.RID),
                SQLHelper.MakeInParam("@Order_ID",       SqlDbType.Int                             ,entity.Order_ID),
                SQLHelper.MakeInParam("@Operator_Type",  SqlDbType.VarChar	                       ,entity.Operator_Type),
                SQLHelper.MakeInParam("@Operator_Code",	 SqlDbType.VarChar	                       ,entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name",	 SqlDbType.VarChar	                       ,entity.Operator_Name),
                SQLHelper.MakeInParam("@Opr_Desc",	     SqlDbType.VarChar	                       ,entity.Opr_Desc),
                SQLHelper.MakeInParam("@Opr_IP",         SqlDbType.VarChar	                       ,entity.Opr_IP),
                SQLHelper.MakeInParam("@Opr_Date",	     SqlDbType.DateTime        	               ,entity.Opr_Date)
            };
        }

        /// <summary>
        /// 构建主键参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single key parameter shared by Delete, ExistsByID and GetEntity.
            return new SqlParameter[] {
                SQLHelper.MakeInParam("@RID",     SqlDbType.Int	   ,rID)
            };
        }
        #endregion
    }
}
