/*
 * Reads and writes supplier rows in the table named by DBConfig.Tb_Prefix plus
 * ChargeItem_Suppliers, keyed by the string Supplier_Code. Insert and Update bind every column
 * through GetParameters, while Delete, ExistsByID and GetEntity bind only the code through
 * GetKeyParameter. UpdateStatus and ExistsByName build their own parameters. The list methods
 * append a caller's filter and order text to a base SELECT, pass them to the prefixed paging
 * stored procedure, or count matching rows. Each database failure is rethrown as a plain Exception
 * whose message starts with CODE_PATH and the method name.
 */
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    /// <summary>
    /// 数据访问类:供货厂商
    /// </summary>
    public class Supplier : DAOBase
    {
        //实体文件路径
        private const string CODE_PATH = "DAL.Supplier.";

        /// <summary>
        /// Read once, at type initialization, and concatenated into the SQL fields below when each
        /// instance is built. DBConfig.Tb_Prefix must therefore be final before this class is first
        /// used.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Every column, including the Supplier_Code key, comes from the entity, so the caller must
        /// supply the code.
        /// </summary>
        private string SQL_INSERT = string.Concat("INSERT INTO ", Tb_Prefix, "ChargeItem_Suppliers(Supplier_Code,Supplier_Name,Input_Code,Status,Shop_Code)VALUES(@Supplier_Code,@Supplier_Name,@Input_Code,@Status,@Shop_Code)");
        private string SQL_DELETE = string.Concat("DELETE FROM ", Tb_Prefix, "ChargeItem_Suppliers WHERE Supplier_Code=@Supplier_Code");
        private string SQL_UPDATE = string.Concat("UPDATE ", Tb_Prefix, "ChargeItem_Suppliers SET Supplier_Code=@Supplier_Code,Supplier_Name=@Supplier_Name,Input_Code=@Input_Code,Status=@Status,Shop_Code=@Shop_Code WHERE Supplier_Code=@Supplier_Code");
        /// <summary>
        /// Touches only Status, leaving the name, input code and shop code as they are.
        /// </summary>
        private string SQL_UPDATE_STATUS = string.Concat("UPDATE ", Tb_Prefix, "ChargeItem_Suppliers SET Status=@Status WHERE Supplier_Code=@Supplier_Code");
        private string SQL_GETENTITY = string.Concat("SELECT * FROM ", Tb_Prefix, "ChargeItem_Suppliers WHERE Supplier_Code=@Supplier_Code");
        private string SQL_EXISTS_BY_ID = string.Concat("SELECT * FROM ", Tb_Prefix, "ChargeItem_Suppliers WHERE Supplier_Code=@Supplier_Code");
        /// <summary>
        /// Matches the exact name, so ExistsByName reports whether any supplier already uses it.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = string.Concat("SELECT * FROM ", Tb_Prefix, "ChargeItem_Suppliers WHERE Supplier_Name=@Supplier_Name");
        private string SQL_GETLIST = string.Concat("SELECT * FROM ", Tb_Prefix, "ChargeItem_Suppliers");
        private string SQL_GETLIST_CNT = string.Concat("SELECT COUNT(*) FROM ", Tb_Prefix, "ChargeItem_Suppliers");
        /// <summary>
        /// The paging stored procedure's name carries the same table prefix as the tables.
        /// </summary>
        private string PRO_GETLIST = string.Concat(Tb_Prefix, "Pager201301");
        /// <summary>
        /// Insert, Update and UpdateStatus store their parameter arrays here, each call replacing
        /// the previous one. The other methods use local arrays instead.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Insert(SupplierInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                // On a database error the caller gets an Exception whose message begins
                // "DAL.Supplier.Supplier.Insert(...):" followed by the original message, because
                // CODE_PATH already ends in "DAL.Supplier.".
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // False only when the statement affected no rows; database errors throw instead.
                return result > 0 ? true : false;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "Supplier.Insert(...):" + ex.Message); }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string supplier_Code)
        {
            try
            {
                // This local array shadows the instance field parms, so Delete leaves that field
                // untouched.
                SqlParameter[] parms = GetKeyParameter(supplier_Code);

                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no supplier has that code.
                return result > 0 ? true : false;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "Supplier.Delete(...):" + ex.Message); }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(SupplierInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no row matches entity.Supplier_Code, since the code is both the new
                // value and the match key.
                return result > 0 ? true : false;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "Supplier.Update(...):" + ex.Message); }
        }


        /// <summary>
        /// 更新状态
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key is the supplier code and value the new status, both sent as VarChar. The
                // array replaces whatever the field parms held.
                parms = new SqlParameter[]{	
											SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value),
											SQLHelper.MakeInParam("@Supplier_Code",SqlDbType.VarChar,key)	
											};
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "Supplier.UpdateStatus(...):" + ex.Message); }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool ExistsByID(string supplier_Code)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(supplier_Code);

                // Only the presence of a first row matters; the reader is closed once that single
                // Read is done.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (reader.Read()) { result = true; }
                reader.Close();
                return result;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "Supplier.ExistsByID(...):" + ex.Message); }
        }

        public bool ExistsByName(string supplier_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Supplier_Name", SqlDbType.VarChar, supplier_Name)
				};

                // Any row with that exact name makes this true, whatever its code or status.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read()) { result = true; }
                reader.Close();
                return result;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "Supplier.ExistsByName(...):" + ex.Message); }
        }

        /// <summary>
        /// 获取实体信息
        /// </summary>
        public SupplierInfo GetEntity(string supplier_Code)
        {
            // Created before the query, so an unknown code returns this unfilled entity rather
            // than null; callers check Supplier_Code or call ExistsByID to tell a miss apart.
            SupplierInfo entity = new SupplierInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(supplier_Code);

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // ToString turns a DBNull column into an empty string, so missing values
                    // arrive as "" instead of throwing.
                    entity.Supplier_Code = reader["Supplier_Code"].ToString();
                    entity.Supplier_Name = reader["Supplier_Name"].ToString();
                    entity.Input_Code = reader["Input_Code"].ToString();
                    entity.Status = reader["Status"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "Supplier.GetEntity(...):" + ex.Message); }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty, which adds no WHERE clause.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The test runs on a trimmed, upper-cased copy, so " Where Status='1'" is rejected
            // too. This throw is outside the try, so its message has no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // A filter of "Status='1'" gives SELECT * FROM <prefix>ChargeItem_Suppliers WHERE
                // 1=1 AND Status='1'; the ORDER BY text is then appended as given.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                // The single result set arrives as the first table of the DataSet.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message); }
        }


        /// <summary>
        /// 获取列表
        /// </summary>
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
            // The filter is passed without a WHERE prefix, and Supplier_Code is named as the key
            // column for the procedure.
            SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "ChargeItem_Suppliers"),
					SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Supplier_Code"),
					SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
					SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
					SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
					};

            try
            {
                // Uses ConnectionString, while the text queries in this class use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message); }
        }

        /// <summary>
        /// 获取列表数量
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // The validation below throws inside this try, so its message reaches the caller
            // wrapped with the GetDataListCnt prefix.
            try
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Only WHERE is prepended, so "Status='1'" gives SELECT COUNT(*) FROM
                    // <prefix>ChargeItem_Suppliers WHERE Status='1'.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // With an empty filter the text ends in a harmless trailing space after the table
                // name.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // SQL Server returns COUNT(*) as int, which is what this unboxing cast expects.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "Supplier.GetDataListCnt(...):" + ex.Message); }
        }

        #region 内部函数

        /// <summary>
        /// 取得参数
        /// </summary>
        private SqlParameter[] GetParameters(SupplierInfo entity)
        {
            // The five column parameters serve both SQL_INSERT and SQL_UPDATE; in the update,
            // @Supplier_Code doubles as the match key.
            SqlParameter[] parms = new SqlParameter[]{
							SQLHelper.MakeInParam("@Supplier_Code", SqlDbType.VarChar, entity.Supplier_Code),
							SQLHelper.MakeInParam("@Supplier_Name", SqlDbType.VarChar, entity.Supplier_Name),
							SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code),
							SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status),
							SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code)
									};

            return parms;

        }

        private SqlParameter[] GetKeyParameter(string supplier_Code)
        {
            // Builds the single code parameter used by Delete, ExistsByID and GetEntity; each call
            // returns a new array.
            SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Supplier_Code", SqlDbType.VarChar, supplier_Code)
					};
            return parms;
        }
        #endregion
    }
}
