/*
 * Reads and writes a shop's regular-customer rows in the table named by the configured prefix plus
 * "RegularCustomers". Each statement's text is built once per instance from that prefix. Values go
 * in as parameters made by SQLHelper.MakeInParam, except the filter and sort text of the list
 * queries, which is spliced into the SQL. Single-record methods look a row up by its RID or by
 * shop code plus mobile number. The list methods return a DataTable, either every match or one
 * page through the paging stored procedure. Any database error is rethrown as a plain Exception
 * whose message starts with CODE_PATH and the method name.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Models.Customer;

using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Customer
{
    /// <summary>
    /// 常去购物店数据操作类
    /// </summary>
    public class RegularCustomer : DAOBase
    {
        #region 定义变量
        /// <summary>
        /// Prefix for every rethrown message, followed by class and method, e.g.
        /// "DAL.RegularCustomer.RegularCustomer.Insert(...):" and then the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.RegularCustomer.";
        /// <summary>
        /// Static, so the configured prefix is read once when the type is first used; the instance
        /// SQL strings below are concatenated from it each time an object is created.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;
        /// <summary>
        /// Two lookup schemes run through these statements: RID picks a single row, while Shop_Code
        /// plus MobileNo picks a customer within one shop. SQL_EXISTS_BY_MOBILE and
        /// SQL_GETENTITY_BY_MOBILE are the same text and differ only in how their callers read the
        /// result.
        /// </summary>
        private string
            SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "RegularCustomers("
                + "Shop_Code,Shop_Name,MobileNo,Customer_Name,Address)VALUES("
                + "@Shop_Code,@Shop_Name,@MobileNo,@Customer_Name,@Address)",
            SQL_DELETE = "DELETE FROM " + Tb_Prefix + "RegularCustomers WHERE RID=@RID",
            SQL_UPDATE = "UPDATE " + Tb_Prefix + "RegularCustomers SET Shop_Code=@Shop_Code,"
                + "Shop_Name=@Shop_Name,"
                + "MobileNo=@MobileNo,"
                + "Customer_Name=@Customer_Name,"
                + "Address=@Address"
                + " WHERE RID=@RID",
            SQL_UPDATE_BY_MBILENO = "UPDATE " + Tb_Prefix + "RegularCustomers SET "
                + "Customer_Name=@Customer_Name,Address=@Address WHERE Shop_Code=@Shop_Code AND MobileNo=@MobileNo",
            SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "RegularCustomers WHERE RID=@RID",
            SQL_GETENTITY_BY_MOBILE = "SELECT * FROM " + Tb_Prefix + "RegularCustomers WHERE Shop_Code=@Shop_Code AND MobileNo=@MobileNo",
            SQL_EXISTS_BY_MOBILE = "SELECT * FROM " + Tb_Prefix + "RegularCustomers WHERE Shop_Code=@Shop_Code AND MobileNo=@MobileNo",
            SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "RegularCustomers",
            SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "RegularCustomers",
            PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Insert, Update and UpdateByMobileNo store their parameter array here, each call
        /// replacing what the previous one left; the other methods build a local array instead.
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        #region 常客数据层操作
        /// <summary>
        /// 插入常客信息（普通添加）
        /// </summary>
        /// <param name="entity">实体信息</param>
        /// <returns>bool</returns>
        public bool Insert(RegularCustomerInfo entity)
        {
            try
            {
                // The same six-parameter set as Update is used; the insert text refers only to the
                // five data columns and never names @RID.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_INSERT,
                    parms);
                // ExecuteNonQuery returns the affected row count, so one inserted row gives 1 and
                // therefore true.
                return result > 0;
            }
            catch (Exception ex)
            {
                // Only the message text is carried over, prefixed with CODE_PATH and the method
                // name; the original exception object is not attached.
                throw (new Exception(CODE_PATH + "RegularCustomer.Insert(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 删除常客信息
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <returns>bool</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_DELETE,
                    parms);
                // False when no row has that RID, since the delete then affects zero rows.
                return result > 0;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "RegularCustomer.Delete(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 修改常客信息（普通修改）
        /// </summary>
        /// <param name="entity">实体信息</param>
        /// <returns>bool</returns>
        public bool Update(RegularCustomerInfo entity)
        {
            try
            {
                // The entity's RID selects the row and all five data columns are overwritten from
                // the entity, so empty fields on it replace the stored values too.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_UPDATE,
                    parms);
                // A false result means no row matched the RID.
                return result > 0;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "RegularCustomer.Update(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 根据手机号修改常客信息
        /// </summary>
        /// <param name="entity">实体信息</param>
        /// <returns>bool</returns>
        public bool UpdateByMobileNo(RegularCustomerInfo entity)
        {
            try
            {
                // Of the full parameter set, this statement reads only Shop_Code and MobileNo (to
                // find rows) and Customer_Name and Address (the new values); Shop_Name and RID are
                // ignored.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_UPDATE_BY_MBILENO,
                    parms);
                // Every row of that shop with that mobile number is changed, so the count can
                // exceed one; any positive count gives true.
                return result > 0;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "RegularCustomer.UpdateByMobileNo(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="shopCode">购物店代码</param>
        /// <param name="mobileNo">手机号</param>
        /// <returns>bool</returns>
        public bool ExistsByMobile(string shopCode, string mobileNo)
        {
            bool result = false;
            try
            {
                // Both values are sent as VarChar and matched by equality, so a differently
                // formatted mobile number finds no row.
                SqlParameter[] parms = { 
                     SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                     SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,mobileNo)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_EXISTS_BY_MOBILE,
                    parms);
                // One Read is enough: the existence of a matching row, not its contents, makes the
                // result true.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "RegularCustomer.ExistsByMobile(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 获取常客信息实体
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <returns>RegularCustomerInfo</returns>
        public RegularCustomerInfo GetEntity(int rID)
        {
            // Created before the query so that when no row matches the caller still receives an
            // object, carrying only its constructor defaults, instead of null.
            RegularCustomerInfo entity = new RegularCustomerInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_GETENTITY,
                    parms);
                // Only the first row is read; with no match the blank entity is returned
                // unchanged.
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "RegularCustomer.GetEntity(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 根据手机号获取常客信息实体
        /// </summary>
        /// <param name="shopCode">购物店代码</param>
        /// <param name="mobileNo">手机号</param>
        /// <returns>RegularCustomerInfo</returns>
        public RegularCustomerInfo GetEntityByMobile(string shopCode, string mobileNo)
        {
            // As in GetEntity, no match yields the blank entity rather than null; if several rows
            // share the shop code and mobile number, the first one the reader returns is used.
            RegularCustomerInfo entity = new RegularCustomerInfo();
            try
            {
                SqlParameter[] parms = {
                     SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                     SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,mobileNo)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_GETENTITY_BY_MOBILE,
                    parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "RegularCustomer.GetEntity(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 填充实体
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="dr">SqlDataReader</param>
        private void FillEntity(RegularCustomerInfo entity, SqlDataReader dr)
        {
            // Only RID goes through Convert.ToInt32; the text columns use ToString, which turns a
            // database NULL into an empty string instead of throwing.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Customer_Name = dr["Customer_Name"].ToString();
            entity.Address = dr["Address"].ToString();
        }

        /// <summary>
        /// 获取常客信息列表(普通查询)
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件（不包含where）</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null is treated as no filter, so the checks and the concatenation below always work
            // on a real string.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The check runs on an upper-cased, trimmed copy so " where ..." or "And ..." are
            // rejected as well, while the original text is what gets appended.
            string sqlFilterCheck = sqlFilter.ToUpper().Trim();
            if (sqlFilterCheck.StartsWith("WHERE"))
            {
                // Thrown outside the try block, so this message reaches the caller without the
                // CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterCheck.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string cmdText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // "WHERE 1=1 AND " is prepended here, which is why the filter must not start with
                // WHERE or AND. For example "Shop_Code='S01'" with orderBy "RID DESC" gives SELECT
                // * FROM <prefix>RegularCustomers WHERE 1=1 AND Shop_Code='S01' ORDER BY RID DESC.
                cmdText = cmdText + " WHERE 1=1 AND " + sqlFilter;
            }
            // Filter and sort are raw SQL and are appended unchanged, so callers must pass valid
            // fragments for this table's columns.
            if (!string.IsNullOrEmpty(orderBy))
            {
                cmdText = cmdText + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    cmdText);
                // The query yields a single result set, so the first table holds all matching
                // rows.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "RegularCustomer.GetDataList(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 获取常客信息列表(分页查询)
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">SQL查询条件（不包含where）</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterCheck = sqlFilter.ToUpper().Trim();
            if (sqlFilterCheck.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterCheck.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The paging procedure receives the table name, the bare filter without WHERE, RID as
            // key column, the sort text and the page values; how it combines them is decided
            // inside the procedure.
            SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"RegularCustomers"),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                };
            try
            {
                // This overload connects through the ConnectionString member reached via DAOBase
                // rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(
                        ConnectionString,
                        CommandType.StoredProcedure,
                        PRO_GETLIST,
                        parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "RegularCustomer.GetDataList(...):" + ex.Message));
            }
        }


        /// <summary>
        /// 获取常客信息记录数
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件（不包含where）</param>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the checks sit inside the try block, so their exceptions come back wrapped
                // with the CODE_PATH prefix, unlike in GetDataList.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterCheck = sqlFilter.ToUpper().Trim();
                if (sqlFilterCheck.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterCheck.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // No "1=1 AND" is used here: "Shop_Code='S01'" yields SELECT COUNT(*) FROM
                    // <prefix>RegularCustomers WHERE Shop_Code='S01', and an empty filter leaves
                    // only a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string cmdText = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as a boxed int, which the cast unboxes directly.
                return (int)SQLHelper.ExecuteScalar(
                    ConnectionString,
                    CommandType.Text,
                    cmdText
                    );
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "RegularCustomer.GetDataListCnt(...):" + ex.Message));
            }
        }

        #endregion

        #region 参数化
        /// <summary>
        /// 根据实体信息生成SqlParameter[]
        /// </summary>
        /// <param name="entity">实体信息</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetParameters(RegularCustomerInfo entity)
        {
            // One array serves Insert, Update and UpdateByMobileNo; text commands bind parameters
            // by name, so each statement picks out only the names it contains and the order here
            // does not matter.
            return new SqlParameter[]{
               SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
               SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
               SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
               SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
               SQLHelper.MakeInParam("@Customer_Name",SqlDbType.VarChar,entity.Customer_Name),
               SQLHelper.MakeInParam("@Address",SqlDbType.VarChar,entity.Address)
            };
        }

        /// <summary>
        /// 生成关键KeyParameter
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter shared by Delete and GetEntity.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
             };
        }
        #endregion
    }

}
