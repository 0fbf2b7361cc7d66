/*
 * Stores and reads rows of the SMS notification master table through SQLHelper. Each row records a
 * shop, an SMS interface, a notify count, a service-expiry date range, the content and an
 * operator. Every method opens its own connection, and none takes a SqlTransaction. Insert returns
 * the new identity through an out parameter, Update and Delete pick rows by RID, and GetEntity
 * maps one row onto a ProductServiceSMSNotifyMasterInfo. The list and count methods take raw SQL
 * filter and sort fragments, reject any that start with WHERE or AND, and either append them to
 * the query or pass them to the paging stored procedure.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Models.MemberService;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.MemberService
{
    /// <summary>
    /// 会员服务到期提醒短信通知记录主表(表：membershop.va_Member_ProductService_SMS_NotifyMaster)==>数据层（CRUD）
    /// </summary>
    public class ProductServiceSMSNotifyMaster : DAOBase
    {

        #region SQL语句

        /// <summary>
        /// 新增语句
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_ProductService_SMS_NotifyMaster(Shop_Code,Shop_Name,SMS_Interface_ID,SMS_Interface_Name,Notify_Count,ServiceExpire_BeginDate,ServiceExpire_EndDate,Notify_Content,Operator_Code,Operator_Name,Notify_Date)VALUES(@Shop_Code,@Shop_Name,@SMS_Interface_ID,@SMS_Interface_Name,@Notify_Count,@ServiceExpire_BeginDate,@ServiceExpire_EndDate,@Notify_Content,@Operator_Code,@Operator_Name,@Notify_Date);SELECT SCOPE_IDENTITY() AS ID";

        /// <summary>
        /// 编辑语句
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_ProductService_SMS_NotifyMaster SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,SMS_Interface_ID=@SMS_Interface_ID,SMS_Interface_Name=@SMS_Interface_Name,Notify_Count=@Notify_Count,ServiceExpire_BeginDate=@ServiceExpire_BeginDate,ServiceExpire_EndDate=@ServiceExpire_EndDate,Notify_Content=@Notify_Content,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Notify_Date=@Notify_Date WHERE RID=@RID";

        /// <summary>
        /// 删除语句
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_ProductService_SMS_NotifyMaster WHERE RID=@RID";

        /// <summary>
        /// 查询语句
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_ProductService_SMS_NotifyMaster WHERE RID=@RID";

        /// <summary>
        /// 查询语句
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_ProductService_SMS_NotifyMaster";

        /// <summary>
        /// 取得列表语句（计数）
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_ProductService_SMS_NotifyMaster";

        /// <summary>
        /// 获取列表的存储过程
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
        /// 表的代码级路径（主要用于异常捕获时能获取异常的路径）
        /// </summary>
        private const string CODE_PATH = "DAL.ProductServiceSMSNotifyMaster.";

        /// <summary>
        /// 操作对象
        /// </summary>
        private SqlParameter[] parms;

        #region 基本

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="keyID">输出参数：自增量值</param>
        /// <returns>影响行数</returns>
        public bool Insert(ProductServiceSMSNotifyMasterInfo entity, out int keyID)
        {
            // An out parameter must be assigned on every path; it stays 0 unless a positive
            // identity comes back.
            keyID = 0;
            try
            {
                this.parms = GetParameters(entity);
                // The insert text ends with SELECT SCOPE_IDENTITY(), so ExecuteScalar returns the
                // identity generated by this insert, not a row count.
                object insertedID = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // A null or non-positive result leaves keyID at 0.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    keyID = int.Parse(insertedID.ToString());
                }

                // Returns true whenever nothing throws, even if keyID stayed 0, so callers need to
                // check keyID to know the new row.
                return true;
            }
            catch (Exception excep)
            {
                // Example message:
                // "DAL.ProductServiceSMSNotifyMaster.ProductServiceSMSNotifyMaster.Insert(...):"
                // followed by the original message; the inner exception is not kept.
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.Insert(...):" + excep.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID">流水号</param>
        /// <returns>影响行数</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                // Runs on its own connection; an RID with no row affects zero rows and returns
                // false.
                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                return cnt > 0 ? true : false;
            }
            catch (Exception excep)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.Delete(...):" + excep.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>影响行数</returns>
        public bool Update(ProductServiceSMSNotifyMasterInfo entity)
        {
            try
            {
                // The same parameter set as Insert. Its @RID value, taken from entity.RID, is what
                // the WHERE clause uses to pick the row.
                this.parms = GetParameters(entity);

                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                // False when no row has that RID; every listed column is overwritten otherwise.
                return cnt > 0 ? true : false;
            }
            catch (Exception excep)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.Update(...):" + excep.Message);
            }
        }
        #endregion

        #region 取得实体

        /// <summary>
        /// 取得实体对象
        /// </summary>
        /// <param name="rID">主键</param>
        /// <returns>对象实体</returns>
        public ProductServiceSMSNotifyMasterInfo GetEntity(int rID)
        {
            // Created before the query, so an unknown RID returns this unfilled instance and never
            // null.
            ProductServiceSMSNotifyMasterInfo entity = new ProductServiceSMSNotifyMasterInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Convert.ToInt32 and ToDateTime throw on DBNull, so a NULL in RID,
                    // Notify_Count or any date column fails the call. String columns become empty
                    // strings instead.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                    // Read as text; GetParameters writes it back as VarChar.
                    entity.SMS_Interface_ID = dr["SMS_Interface_ID"].ToString();
                    entity.SMS_Interface_Name = dr["SMS_Interface_Name"].ToString();
                    entity.Notify_Count = Convert.ToInt32(dr["Notify_Count"]);
                    entity.ServiceExpire_BeginDate = Convert.ToDateTime(dr["ServiceExpire_BeginDate"]);
                    entity.ServiceExpire_EndDate = Convert.ToDateTime(dr["ServiceExpire_EndDate"]);
                    entity.Notify_Content = dr["Notify_Content"].ToString();
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                    entity.Notify_Date = Convert.ToDateTime(dr["Notify_Date"]);
                }
                // Closed before the entity is returned.
                dr.Close();
                return entity;
            }
            catch (Exception excep)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.GetEntity(...):" + excep.Message);
            }
        }
        #endregion

        #region 获取列表

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <returns>数据结果集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //SQL语句过滤
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            // The check is case-insensitive and ignores leading spaces, since "WHERE 1=1 AND" is
            // added below. These throws are outside the try and are not wrapped.
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter Shop_Code='01' with orderBy Notify_Date DESC gives "SELECT *
                // FROM <prefix>Member_ProductService_SMS_NotifyMaster WHERE 1=1 AND Shop_Code='01'
                // ORDER BY Notify_Date DESC". Columns are the table's own.
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }

            try
            {
                // Uses DBConfig.ConnectionString; rows are in the first result table.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);

                return ds.Tables[0];
            }
            catch (Exception excep)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.GetDataList(...):" + excep.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="currPage">页序号</param>
        /// <param name="pageSize">页尺寸</param>
        /// <param name="sqlFilter">过滤语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //SQL语句过滤
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The procedure receives the plain prefixed table name, the filter without WHERE, and
            // RID as the key column.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Member_ProductService_SMS_NotifyMaster"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };

            try
            {
                // Uses the base class ConnectionString, unlike the unpaged list.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception excep)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.GetDataList(...):" + excep.Message);
            }
        }

        /// <summary>
        /// 获取总记录数
        /// </summary>
        /// <param name="sqlFilter">过滤语句</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                //SQL语句过滤
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                // The validation sits inside the try, so its exceptions come out wrapped with
                // CODE_PATH.
                string filter = sqlFilter.ToUpper().Trim();
                if (filter.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (filter.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }


                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // An empty filter adds nothing, leaving only a trailing space after the count
                    // query.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Example: Shop_Code='01' gives "SELECT COUNT(*) FROM
                // <prefix>Member_ProductService_SMS_NotifyMaster WHERE Shop_Code='01'".
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns a boxed int, which this cast unboxes.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception excep)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.GetDataListCnt(...):" + excep.Message);
            }
        }
        #endregion

        #region 公共函数

        /// <summary>
        /// 取得操作参数集合
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(ProductServiceSMSNotifyMasterInfo entity)
        {
            // Twelve parameters whose names must match the placeholders in SQL_INSERT and
            // SQL_UPDATE. Only the update statement uses @RID.
            return new SqlParameter[]{
                            SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
                            SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
                            SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name),
                            SQLHelper.MakeInParam("@SMS_Interface_ID", SqlDbType.VarChar, entity.SMS_Interface_ID),
                            SQLHelper.MakeInParam("@SMS_Interface_Name", SqlDbType.VarChar, entity.SMS_Interface_Name),
                            SQLHelper.MakeInParam("@Notify_Count", SqlDbType.Int, entity.Notify_Count),
                            SQLHelper.MakeInParam("@ServiceExpire_BeginDate", SqlDbType.DateTime, entity.ServiceExpire_BeginDate),
                            SQLHelper.MakeInParam("@ServiceExpire_EndDate", SqlDbType.DateTime, entity.ServiceExpire_EndDate),
                            SQLHelper.MakeInParam("@Notify_Content", SqlDbType.VarChar, entity.Notify_Content),
                            SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
                            SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
                            SQLHelper.MakeInParam("@Notify_Date", SqlDbType.DateTime, entity.Notify_Date)
	            };
        }

        /// <summary>
        /// 取得主键参数 
        /// </summary>
        /// <param name="rID">参数，同名主键的值</param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // The single key parameter used by Delete and GetEntity.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
		    };
        }

        /// <summary>
        /// 获取当前使用的表的前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #endregion
    }
}
