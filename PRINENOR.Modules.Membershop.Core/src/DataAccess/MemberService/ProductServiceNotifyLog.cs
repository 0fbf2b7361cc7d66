/*
 * Reads and writes rows of the member-service expiry reminder log table, whose name is the
 * configured table prefix followed by Member_ProductService_NotifyLogs. Insert, Update and Delete
 * fill a parameter array from GetParameters or GetKeyParameter, run fixed parameterised SQL, and
 * report success only when at least one row changed. GetEntity maps a single row into a
 * ProductServiceNotifyLogInfo. GetDataList and GetDataListCnt accept a caller-written filter
 * fragment that must not begin with WHERE or AND, because they add their own prefix. Failures are
 * rethrown as a plain Exception whose message is CODE_PATH, the method name and the inner message,
 * so callers receive only that text.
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
    /// 会员服务到期提醒短信通知记录(表：membershop.va_Member_ProductService_NotifyLogs)==>数据层（CRUD）
    /// </summary>
    public class ProductServiceNotifyLog : DAOBase
    {

        #region SQL语句

        /// <summary>
        /// 新增语句
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_ProductService_NotifyLogs(Shop_Code,Shop_Name,SMSNotify_LogID,ProductService_ID,CardNo,MemberID,Name,MobileNo,Item_Code,Item_Name,Item_Charges,Service_EndDate,Item_UID,Notify_Content,Operator_Code,Operator_Name,Notify_Date,Notify_Way,Customer_Intention,Remark)VALUES(@Shop_Code,@Shop_Name,@SMSNotify_LogID,@ProductService_ID,@CardNo,@MemberID,@Name,@MobileNo,@Item_Code,@Item_Name,@Item_Charges,@Service_EndDate,@Item_UID,@Notify_Content,@Operator_Code,@Operator_Name,@Notify_Date,@Notify_Way,@Customer_Intention,@Remark)";

        /// <summary>
        /// 编辑语句
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_ProductService_NotifyLogs SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,SMSNotify_LogID=@SMSNotify_LogID,ProductService_ID=@ProductService_ID,CardNo=@CardNo,MemberID=@MemberID,Name=@Name,MobileNo=@MobileNo,Item_Code=@Item_Code,Item_Name=@Item_Name,Item_Charges=@Item_Charges,Service_EndDate=@Service_EndDate,Item_UID=@Item_UID,Notify_Content=@Notify_Content,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Notify_Date=@Notify_Date,Notify_Way=@Notify_Way,Customer_Intention=@Customer_Intention,Remark=@Remark WHERE RID=@RID";

        /// <summary>
        /// 删除语句
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_ProductService_NotifyLogs WHERE RID=@RID";

        /// <summary>
        /// 查询语句
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_ProductService_NotifyLogs WHERE RID=@RID";

        /// <summary>
        /// 查询语句
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_ProductService_NotifyLogs";

        /// <summary>
        /// 取得列表语句（计数）
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_ProductService_NotifyLogs";

        /// <summary>
        /// 获取列表的存储过程
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
        /// 表的代码级路径（主要用于异常捕获时能获取异常的路径）
        /// </summary>
        private const string CODE_PATH = "DAL.ProductServiceNotifyLog.";

        /// <summary>
        /// 操作对象
        /// </summary>
        private SqlParameter[] parms;

        #region 基本

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>影响行数</returns>
        public bool Insert(ProductServiceNotifyLogInfo entity)
        {
            // Insert reuses the full parameter set that Update uses, @RID included; the INSERT
            // text names no RID column, so the entity's RID value has no effect on the new row.
            try
            {
                // The array is stored on the instance field, so it stays on the object after the
                // call until the next Insert or Update replaces it.
                this.parms = GetParameters(entity);

                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);

                // A zero row count gives false rather than an exception, so callers must check the
                // result.
                return cnt > 0 ? true : false;
            }
            catch (Exception excep)
            {
                // For example, a failed insert produces a message starting
                // "DAL.ProductServiceNotifyLog.ProductServiceNotifyLog.Insert(...):" followed by
                // the inner message; the inner exception object and its type are not attached.
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.Insert(...):" + excep.Message);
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
                // This local array hides the instance field of the same name, so Delete leaves the
                // field untouched.
                SqlParameter[] parms = GetKeyParameter(rID);

                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                // When no row has the given RID the count is 0, so Delete returns false without an
                // error.
                return cnt > 0 ? true : false;
            }
            catch (Exception excep)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.Delete(...):" + excep.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>影响行数</returns>
        public bool Update(ProductServiceNotifyLogInfo entity)
        {
            try
            {
                this.parms = GetParameters(entity);

                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                // The WHERE clause matches on @RID, so entity.RID must hold the key of an existing
                // row; if no row matches, Update returns false.
                return cnt > 0 ? true : false;
            }
            catch (Exception excep)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.Update(...):" + excep.Message);
            }
        }
        #endregion

        #region 取得实体

        /// <summary>
        /// 取得实体对象
        /// </summary>
        /// <param name="rID">主键</param>
        /// <returns>对象实体</returns>
        public ProductServiceNotifyLogInfo GetEntity(int rID)
        {
            // The entity is created before the query runs, so an unknown RID returns an object
            // with default values rather than null.
            ProductServiceNotifyLogInfo entity = new ProductServiceNotifyLogInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first row is read; the WHERE clause selects on RID alone.
                if (dr.Read())
                {
                    // Convert.ToInt32 throws on a DBNull value, and that error reaches the caller
                    // through the wrapping catch below; the string columns instead become empty
                    // strings on DBNull, because DBNull.ToString() returns string.Empty.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                    entity.SMSNotify_LogID = Convert.ToInt32(dr["SMSNotify_LogID"]);
                    entity.ProductService_ID = Convert.ToInt32(dr["ProductService_ID"]);
                    entity.CardNo = dr["CardNo"].ToString();
                    entity.MemberID = dr["MemberID"].ToString();
                    entity.Name = dr["Name"].ToString();
                    entity.MobileNo = dr["MobileNo"].ToString();
                    entity.Item_Code = dr["Item_Code"].ToString();
                    entity.Item_Name = dr["Item_Name"].ToString();
                    // Item_Charges and Service_EndDate below are converted in the same strict way,
                    // so a NULL in either of them also fails the whole read.
                    entity.Item_Charges = Convert.ToDecimal(dr["Item_Charges"]);
                    entity.Service_EndDate = Convert.ToDateTime(dr["Service_EndDate"]);
                    entity.Item_UID = dr["Item_UID"].ToString();
                    entity.Notify_Content = dr["Notify_Content"].ToString();
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                    // Notify_Date is converted the same way, so a NULL there also fails the read.
                    entity.Notify_Date = Convert.ToDateTime(dr["Notify_Date"]);
                    entity.Notify_Way = dr["Notify_Way"].ToString();
                    entity.Customer_Intention = dr["Customer_Intention"].ToString();
                    entity.Remark = dr["Remark"].ToString();
                }
                // The reader is closed only after every column has been mapped.
                dr.Close();
                return entity;
            }
            catch (Exception excep)
            {
                // Mapping failures, such as a NULL in a numeric or date column, end up here with
                // the method prefix added.
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.GetEntity(...):" + excep.Message);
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
            // The check runs on an upper-cased, trimmed copy, so "  where x=1" is rejected too,
            // while the original sqlFilter text is what gets appended.
            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
            {
                // This validation runs outside the try block, so the message reaches the caller
                // without the CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // A filter such as "Shop_Code='01'" yields "SELECT * FROM
                // <prefix>Member_ProductService_NotifyLogs WHERE 1=1 AND Shop_Code='01'".
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended verbatim, for example "Notify_Date DESC", so it must be a
                // valid ORDER BY list.
                sql = sql + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);

                // Only the first table of the returned DataSet is used.
                return ds.Tables[0];
            }
            catch (Exception excep)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.GetDataList(...):" + excep.Message);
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
            // The same WHERE/AND guard as the unpaged overload is used; it is also thrown outside
            // the try block.
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter is passed without any WHERE prefix and the key field is fixed to RID; the
            // procedure named by PRO_GETLIST builds the paged query from these values.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Member_ProductService_NotifyLogs"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };

            try
            {
                // This call uses the ConnectionString member, not DBConfig.ConnectionString as the
                // text queries above do.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception excep)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.GetDataList(...):" + excep.Message);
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
                // Here the guard sits inside the try block, so a rejected filter reaches the
                // caller wrapped with the GetDataListCnt prefix, unlike the two GetDataList
                // overloads.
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
                    // Unlike GetDataList, no "1=1 AND" is added, so "Shop_Code='01'" becomes
                    // "WHERE Shop_Code='01'".
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // An empty filter leaves only a trailing space after the table name, which counts
                // every row.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns an int in SQL Server, so the boxed result unboxes directly to
                // int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception excep)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.GetDataListCnt(...):" + excep.Message);
            }
        }
        #endregion

        #region 公共函数

        /// <summary>
        /// 取得操作参数集合
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(ProductServiceNotifyLogInfo entity)
        {
            // Insert and Update both build their parameters here; every parameter name must match
            // a placeholder in SQL_INSERT or SQL_UPDATE, and @RID is only used by the UPDATE's
            // WHERE clause.
            return new SqlParameter[]{
                            SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
                            SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
                            SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name),
                            SQLHelper.MakeInParam("@SMSNotify_LogID", SqlDbType.Int, entity.SMSNotify_LogID),
                            SQLHelper.MakeInParam("@ProductService_ID", SqlDbType.Int, entity.ProductService_ID),
                            SQLHelper.MakeInParam("@CardNo", SqlDbType.VarChar, entity.CardNo),
                            SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, entity.MemberID),
                            SQLHelper.MakeInParam("@Name", SqlDbType.VarChar, entity.Name),
                            SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, entity.MobileNo),
                            SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, entity.Item_Code),
                            SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, entity.Item_Name),
                            SQLHelper.MakeInParam("@Item_Charges", SqlDbType.Decimal, entity.Item_Charges),
                            SQLHelper.MakeInParam("@Service_EndDate", SqlDbType.DateTime, entity.Service_EndDate),
                            SQLHelper.MakeInParam("@Item_UID", SqlDbType.VarChar, entity.Item_UID),
                            SQLHelper.MakeInParam("@Notify_Content", SqlDbType.VarChar, entity.Notify_Content),
                            SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
                            SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
                            SQLHelper.MakeInParam("@Notify_Date", SqlDbType.DateTime, entity.Notify_Date),
                            SQLHelper.MakeInParam("@Notify_Way", SqlDbType.VarChar, entity.Notify_Way),
                            SQLHelper.MakeInParam("@Customer_Intention", SqlDbType.VarChar, entity.Customer_Intention),
                            SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark)
	            };
        }

        /// <summary>
        /// 取得主键参数 
        /// </summary>
        /// <param name="rID">参数，同名主键的值</param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // The single @RID parameter serves both Delete and GetEntity, whose SQL match on RID
            // only.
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
