/*
 * Provides insert, delete, update, existence, single-record and list queries for the prefixed
 * CustomerAddress_Dict table, whose rows hold shop code, shop name, address and input code under
 * an RID. Each method builds its SQL text or stored-procedure call, runs it through SQLHelper and
 * turns the result into a bool, an entity, a count or a DataTable, rethrowing any failure as an
 * Exception prefixed with CODE_PATH. GetParameters and GetKeyParameter supply the parameter
 * arrays, while the list and count methods append a caller filter after rejecting one that starts
 * with WHERE or AND. Insert and Update store their array in the parms field, which GetTopXDataList
 * later sends with its query.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Models.Customer;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Customer
{
    /// <summary>
    /// 门店地址字典  
    /// </summary>
    public class CustomerAddressDict : DAOBase
    {
        /// <summary>
        /// Prefix of every wrapped exception message raised in this class.
        /// </summary>
        private const string CODE_PATH = "DAL.CustomerAddressDict.";
        /// <summary>
        /// Written only by Insert and Update. Delete, Exists, GetEntity, the paged GetDataList and
        /// both helpers declare a local parms that hides this field, so they leave it unchanged.
        /// </summary>
        private SqlParameter[] parms; 

        /// <summary>
        /// Static, so it is initialized before the instance SQL strings below that concatenate it;
        /// the value is copied once from DBConfig when the type is first used.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region Method(添加)

        /// <summary>
        /// SQL语句(添加)
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "CustomerAddress_Dict(Shop_Code,Shop_Name,Address,Input_Code)VALUES(@Shop_Code,@Shop_Name,@Address,@Input_Code)";

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity">门店地址字典信息实体</param>
        /// <returns></returns>
        public bool Insert(CustomerAddressDictInfo entity)
        {
            try
            {
                this.parms = this.GetParameters(entity);
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, this.parms);

                // True if at least one row was inserted; a zero count returns false without an
                // exception.
                return (rows > 0) ? (true) : (false);
            }
            catch (Exception exp)
            {
                // Only the inner message is kept; the original exception's type and stack trace
                // are dropped.
                throw new Exception(CODE_PATH + "CustomerAddressDict.Insert(...):" +exp.Message);
            }
        }
        #endregion

        #region Method(删除)
        /// <summary>
        /// SQL语句(删除)
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "CustomerAddress_Dict WHERE RID=@RID";

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns></returns>
        public bool Delete(int rID)
        {
            try
            {
                // Unlike the announcement data access, this removes the row outright with DELETE.
                // An RID that matches nothing returns false.
                SqlParameter[] parms = this.GetKeyParameter(rID);
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                return (rows > 0) ? (true) : (false);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.Delete(...):" +exp.Message);
            }
        }
        #endregion

        #region Method(修改)
        /// <summary>
        /// SQL语句(修改)
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "CustomerAddress_Dict SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Address=@Address,Input_Code=@Input_Code WHERE RID=@RID";

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity">门店地址字典信息实体</param>
        /// <returns></returns>
        public bool Update(CustomerAddressDictInfo entity)
        {
            try
            {
                // GetParameters includes @RID, which SQL_UPDATE uses in its WHERE clause. All four
                // data columns are overwritten, so the entity must carry every current value.
                this.parms = this.GetParameters(entity);
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, this.parms);

                return (rows > 0) ? (true) : (false);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.Update(...):" +exp.Message);
            }
        }

        #endregion

        #region Method(是否存在该记录)

        /// <summary>
        /// SQL语句(是否存在该记录)
        /// </summary>
        private string SQL_EXISTS = "SELECT * FROM " + Tb_Prefix + "CustomerAddress_Dict WHERE Shop_Code=@Shop_Code AND Address=@Address";

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="shopCode">门店编号</param>
        /// <param name="address">地址</param>
        /// <returns></returns>
        public bool Exists(string shopCode, string address)
        {
            bool exists = false;
            try
            {
                // Existence is judged on the pair of shop code and address, so the same address
                // under another shop code does not count.
                SqlParameter[] parms = new SqlParameter[] { 
                SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                SQLHelper.MakeInParam("@Address",   SqlDbType.VarChar, address)
                };

                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS, parms);
                // Any returned row makes the answer true; the reader is closed before returning in
                // either case.
                if (sdr.Read())
                {
                    exists = true;
                }
                sdr.Close();
                return exists;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.ExistsByName(...):" +exp.Message);
            }
        }
        #endregion


        #region Method(获取实体)
        /// <summary>
        /// SQL语句(获取实体)
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "CustomerAddress_Dict WHERE RID=@RID";

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns></returns>
        public CustomerAddressDictInfo GetEntity(int rID)
        {
            // When no row has the RID, this default entity is returned instead of null.
            CustomerAddressDictInfo entity = new CustomerAddressDictInfo();

            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (sdr.Read())
                {
                    // A NULL RID would make Convert.ToInt32 throw, while the string columns turn
                    // NULL into an empty string through ToString.
                    entity.RID = Convert.ToInt32(sdr["RID"]);
                    entity.Shop_Code = sdr["Shop_Code"].ToString();
                    entity.Shop_Name = sdr["Shop_Name"].ToString();
                    entity.Address = sdr["Address"].ToString();
                    entity.Input_Code = sdr["Input_Code"].ToString();
                }
                sdr.Close();

                return entity;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetEntity(...):" +exp.Message);
            }
        }
        #endregion

        #region Method(获取某记录)

        /// <summary>
        /// SQL语句(获取某记录)
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "CustomerAddress_Dict";

        /// <summary>
        /// SQL语句(获取某记录)
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "CustomerAddress_Dict";
         

        /// <summary>
        /// 获取某记录
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // Trimmed and upper-cased only for the check; the original filter is what gets
            // appended. " and Address='x'" is rejected because trimming removes the leading space.
            string sqlFilterTrimUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterTrimUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterTrimUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }


            // A topNum of 3 fills TOP {0} to give SELECT TOP 3 * FROM the prefixed table; a filter
            // of Shop_Code='A1' then adds WHERE 1=1 AND Shop_Code='A1'.
            string sql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                // Sends the parms field left by the last Insert or Update on this instance, or
                // null if neither has run.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetTopXDataList(...):" +exp.Message);
            }
        }


        /// <summary>
        /// 获取某记录
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterTrimUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterTrimUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterTrimUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Builds the same text as GetTopXDataList without TOP: an empty filter with orderBy
            // "Shop_Name" gives SELECT * FROM the prefixed table ORDER BY Shop_Name.
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataList(...):" +exp.Message);
            }
        }

        #endregion

        #region Method(获取某分页记录)
        /// <summary>
        /// 存储过程名称(分页)
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// 获取某分页记录
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterTrimUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterTrimUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterTrimUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            SqlParameter[] parms = new SqlParameter[]{ 
                SQLHelper.MakeInParam("@TableName",               SqlDbType.VarChar, Tb_Prefix +"CustomerAddress_Dict"),
				SQLHelper.MakeInParam("@SqlFilter",               SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",            SqlDbType.VarChar, "RID"),     
                SQLHelper.MakeInParam("@OrderBy",                 SqlDbType.VarChar, orderBy),     
                SQLHelper.MakeInParam("@PageIndex",               SqlDbType.Int,     currPage),
                SQLHelper.MakeInParam("@PageSize",                SqlDbType.Int,     pageSize)
            };
            try
            {
                // The stored procedure receives the table name, the raw filter without WHERE, RID
                // as the key column, the order-by, the page index and the page size, and builds
                // the page itself. It runs on the inherited ConnectionString, not
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataList(...):" +exp.Message);
            }
        }
        #endregion

        #region Method(获取某分页记录数)

        /// <summary>
        /// SQL语句(获取某分页记录数)
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "CustomerAddress_Dict";

        /// <summary>
        /// 获取某分页记录数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // This filter check is inside the try, so its exceptions arrive wrapped with the
                // CODE_PATH prefix, unlike the list methods.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterTrimUpper = sqlFilter.ToUpper().Trim(); 
                if (sqlFilterTrimUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }

                if (sqlFilterTrimUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                } 

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Adds WHERE directly, with no 1=1: the filter Shop_Code='A1' gives SELECT
                // COUNT(*) FROM the prefixed table WHERE Shop_Code='A1', and an empty filter
                // counts every row.
                string  sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // The cast fits because COUNT(*) yields an int in SQL Server.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "CustomerAddressDict.GetDataListCnt(...):" + exp.Message);
            }
        }
        #endregion 

        #region Method(辅助方法)

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="entity">门店地址字典信息实体</param>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetParameters(CustomerAddressDictInfo entity)
        {
            // Parameter names must match the placeholders of SQL_INSERT and SQL_UPDATE. @RID is
            // used only by the UPDATE, since the INSERT column list leaves RID out.
            SqlParameter[] parms = new SqlParameter[] { 
                SQLHelper.MakeInParam("@RID",        SqlDbType.Int,     entity.RID),
				SQLHelper.MakeInParam("@Shop_Code",  SqlDbType.VarChar, entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name",  SqlDbType.VarChar, entity.Shop_Name),
                SQLHelper.MakeInParam("@Address",    SqlDbType.VarChar, entity.Address),
                SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code)
            };

            return parms;
        }

        /// <summary>
        /// 获取主键参数
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID array used by Delete and GetEntity, whose statements both match on RID.
            SqlParameter[] parms = new SqlParameter[] { 
			    SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
            };

            return parms;
        }
        #endregion
    }
}
