/*
 * Reads and writes rows of the prefixed Shops table through SQLHelper, and each public method
 * makes its own call with a connection string. Insert and Update share one parameter builder that
 * maps all fifteen ShopInfo fields. Delete, ExistsByID and GetEntity share a builder that makes a
 * single @Shop_Code parameter. The list and count methods take a raw SQL filter fragment that must
 * not start with WHERE or AND, because they add their own WHERE clause. Database failures inside
 * each try are rethrown as a plain Exception whose message starts with the class path and method
 * name.
 */
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
    /// Derives from DAOBase, which supplies the ConnectionString member that the paged list and the
    /// count use instead of DBConfig.ConnectionString.
    /// </summary>
    public class Shop : DAOBase
    {
        /// <summary>
        /// Prefix for each wrapped error message; combined with the literal in each catch, an
        /// Insert failure reads "DAL.ShopDict.ShopDict.Insert(...):" followed by the original
        /// message.
        /// </summary>
        private const string CODE_PATH = "DAL.ShopDict.";
        /// <summary>
        /// Static, so it is read from DBConfig once when the type initializes, before the instance
        /// SQL strings below are built from it; a later change to DBConfig.Tb_Prefix is not seen by
        /// this class.
        /// </summary>
        static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;

        /// <summary>
        /// The column list and the value list must stay in the same order and use the parameter
        /// names that GetParameters creates, so adding a column means changing both this string and
        /// GetParameters.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "Shops(Shop_Code,Shop_Name,Shop_Phone,Province_Code,Province_Name,City_Code,City_Name,District_Code,District_Name,City_InputCode,Shop_Address,Shop_Photo,BusinessHours,Verification_Code,Status)VALUES(@Shop_Code,@Shop_Name,@Shop_Phone,@Province_Code,@Province_Name,@City_Code,@City_Name,@District_Code,@District_Name,@City_InputCode,@Shop_Address,@Shop_Photo,@BusinessHours,@Verification_Code,@Status)";
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + "Shops WHERE Shop_Code=@Shop_Code";
        /// <summary>
        /// Shop_Code is both set and matched with the same parameter, so this statement cannot
        /// change a shop's code; it overwrites every other column with whatever the entity holds.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + "Shops SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Shop_Phone=@Shop_Phone,Province_Code=@Province_Code,Province_Name=@Province_Name,City_Code=@City_Code,City_Name=@City_Name,District_Code=@District_Code,District_Name=@District_Name,City_InputCode=@City_InputCode,Shop_Address=@Shop_Address,Shop_Photo=@Shop_Photo,BusinessHours=@BusinessHours,Verification_Code=@Verification_Code,Status=@Status WHERE Shop_Code=@Shop_Code";
        private string SQL_UPDATE_STATUS = @"UPDATE " + Tb_Prefix + "Shops SET Status=@Status WHERE Shop_Code=@Shop_Code";
        private string SQL_UPDATE_IMAGE = @"UPDATE " + Tb_Prefix + "Shops SET Shop_Photo=@Shop_Photo WHERE Shop_Code=@Shop_Code";
        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "Shops WHERE Shop_Code=@Shop_Code";
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether a first row comes back and
        /// ignores its columns.
        /// </summary>
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + "Shops WHERE Shop_Code=@Shop_Code";
        /// <summary>
        /// The name is compared under the column's database collation, so case sensitivity follows
        /// that collation.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + "Shops WHERE Shop_Name=@Shop_Name";
        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + "Shops";
        /// <summary>
        /// GetDataListCnt appends an optional WHERE clause to this count.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + "Shops";
        /// <summary>
        /// Name of the paging stored procedure, prefixed like the tables; the paged GetDataList
        /// passes it the table name, filter, key column, order, page index and page size.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Instance field that Insert, Update, UpdateStatus and UpdateImage overwrite on every
        /// call; Delete, the Exists methods and GetEntity declare locals of the same name that hide
        /// it.
        /// </summary>
        private SqlParameter[] parms;

        //********************************************************************
        /// <summary>
        /// 插入一条记录
        /// </summary>    
        public bool Insert(ShopInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int cnt = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was written; a database rejection of the insert
                // surfaces as the wrapped exception rather than as false.
                return cnt > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                // Only the inner message is carried forward; the original exception and its stack
                // trace are not attached as InnerException.
                throw new System.Exception(CODE_PATH+"ShopDict.Insert(...):" + ex.Message);
            }
        }
        //********************************************************************
        /// <summary>
        /// 删除一条记录
        /// </summary>   
        public bool Delete(string shop_Code)
        {
            try
            {
                // The local array hides the parms field, so Delete leaves the field untouched.
                SqlParameter[] parms = GetKeyParameter(shop_Code);
                int cnt = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no row has that code, so deleting a shop that does not exist returns
                // false instead of throwing.
                return cnt > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"ShopDict.Delete(...):" + ex.Message);
            }
        }
        //********************************************************************
        /// <summary>
        /// 更新一条记录
        /// </summary>    
        public bool Update(ShopInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int cnt = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no row matches entity.Shop_Code, which lets a caller tell an update
                // of an unknown shop apart from a successful one.
                return cnt > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"ShopDict.Update(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// 修改正常状态
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // The order of the entries does not matter, because SqlClient binds parameters of
                // a text command by name.
                parms = new SqlParameter[]
                {
                SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, value),
                SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, key)
                };
                int cnt = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return cnt > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"ShopDict.UpdateStatus(...):" + ex.Message);
            }
        }
        //********************************************************************
        /// <summary>
        /// 修改头像
        /// </summary>
        public bool UpdateImage(string key, string value)
        {
            try
            {
                parms = new SqlParameter[]
                {
                SQLHelper.MakeInParam("@Shop_PHoto", SqlDbType.VarChar, value),
                SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, key)
                };
                int cnt = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_IMAGE, parms);
                return cnt > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH + "ShopDict.UpdateImage(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// 判断指定ID的记录是否存在
        /// </summary>    
        public bool ExistsByID(string shop_Code)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(shop_Code);
                SqlDataReader rdr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Read moves only to the first row, so any match yields true, whether one row or
                // several share the code.
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();
                return exists;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"ShopDict.ExistsByID(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// 判断指定name的记录是否存在
        /// </summary>    
        public bool ExistsByName(string shop_Name)
        {
            bool exists = false;
            try
            {
                // Builds its own @Shop_Name parameter, because GetKeyParameter only covers the
                // code.
                SqlParameter[] parms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,shop_Name)
                };
                SqlDataReader rdr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();
                return exists;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"ShopDict.ExistsByName(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// 获取ShopInfo实体
        /// </summary>   
        public ShopInfo GetEntity(string shop_Code)
        {
            // Created before the query, so a code with no row returns this unfilled entity rather
            // than null; callers cannot use null to detect a missing shop.
            ShopInfo entity = new ShopInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(shop_Code);
                SqlDataReader rdr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (rdr.Read())
                {
                        // ToString turns a database NULL (DBNull) into an empty string, so NULL
                        // columns come back as "" rather than null.
                        entity.Shop_Code=rdr["Shop_Code"].ToString();
                        entity.Shop_Name=rdr["Shop_Name"].ToString();
                        entity.Shop_Phone=rdr["Shop_Phone"].ToString();
                        entity.Province_Code=rdr["Province_Code"].ToString();
                        entity.Province_Name=rdr["Province_Name"].ToString();
                        entity.City_Code=rdr["City_Code"].ToString();
                        entity.City_Name=rdr["City_Name"].ToString();
                        entity.District_Code=rdr["District_Code"].ToString();
                        entity.District_Name=rdr["District_Name"].ToString();
                        entity.City_InputCode=rdr["City_InputCode"].ToString();
                        entity.Shop_Address=rdr["Shop_Address"].ToString();
                        entity.Shop_Photo=rdr["Shop_Photo"].ToString();
                        entity.BusinessHours=rdr["BusinessHours"].ToString();
                        entity.Verification_Code=rdr["Verification_Code"].ToString();
                        entity.Status=rdr["Status"].ToString();
                }
                rdr.Close();
                return entity;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"ShopDict.GetEntity(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// 获取列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null is turned into an empty string so that the prefix checks and the IsNullOrEmpty
            // test below treat null and empty alike.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // The checks use an upper-cased, trimmed copy, so " where x=1" and "And x=1" are
            // rejected too; the test is a bare prefix match, so a filter starting with a column
            // whose name begins with those letters, such as Android_Id, is also rejected.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // Thrown outside the try, so this validation error reaches the caller without the
                // CODE_PATH prefix.
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            else
            {
                string commandText = "";
                commandText = SQL_GETLIST;
                // Where 条件
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // The untrimmed original filter is appended; for example, sqlFilter
                    // "Status='1'" with orderBy "Shop_Name" gives "SELECT * FROM <prefix>Shops
                    // WHERE 1=1 AND Status='1' ORDER BY Shop_Name".
                    commandText = commandText + " WHERE 1=1 AND " + sqlFilter;
                }
                // 排序
                if (!string.IsNullOrEmpty(orderBy))
                {
                    // orderBy is appended as written, so it may list several columns with ASC or
                    // DESC; when it is null or empty, no ORDER BY is added and row order is left
                    // to the database.
                    commandText = commandText + " ORDER BY " + orderBy;
                }
                try
                {
                    DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, commandText);
                    // Only the first result table of the DataSet is returned.
                    return ds.Tables[0];
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(CODE_PATH+"ShopDict.GetDataList(...):" + ex.Message);
                }
            }
        }

        //********************************************************************
        /// <summary>
        /// 获取列表(分页格式)
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            else
            {
                // Unlike the unpaged overload, the filter and order are passed as parameter values
                // to the stored procedure, with Shop_Code named as the key column; page index and
                // size are forwarded unchanged, so their valid ranges are whatever that procedure
                // accepts.
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Shops"),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Shop_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                    };
                try
                {
                    // Uses the inherited ConnectionString rather than DBConfig.ConnectionString,
                    // so the paged and unpaged lists read the same data only when both refer to
                    // the same database.
                    DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                    return ds.Tables[0];
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(CODE_PATH+"ShopDict.GetDataList(...):" + ex.Message);
                }
            }
        }

        //********************************************************************
        /// <summary>
        /// 获取结果集的个数
        /// </summary>

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the validation sits inside the try, so these two errors are rethrown with
                // the CODE_PATH prefix, unlike in GetDataList.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                else
                {
                    // where 
                    if (!string.IsNullOrEmpty(sqlFilter))
                    {
                        sqlFilter = "WHERE " + sqlFilter;
                    }
                    // With filter "Status='1'" the command is "SELECT COUNT(*) FROM <prefix>Shops
                    // WHERE Status='1'"; with no filter it is the bare count plus a trailing
                    // space. No "1=1 AND" is added here, but the filter selects the same rows as
                    // in GetDataList.
                    string commandText = SQL_GETLIST_CNT + " " + sqlFilter;
                    // COUNT(*) returns an int in SQL Server, which matches the unboxing cast to
                    // int.
                    return (int)PRINENOR.Utils.SQLHelper.ExecuteScalar(ConnectionString, System.Data.CommandType.Text, commandText);
                }


            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH+"ShopDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        //********************************************************************
        /// <summary>
        /// SqlParameter数组参数赋值
        /// </summary>
        private SqlParameter[] GetParameters(ShopInfo entity)
        {
            // Builds the fifteen named parameters for Insert and Update; every value is sent as
            // VarChar, and each name must match a placeholder in SQL_INSERT and SQL_UPDATE.
            return new SqlParameter[]{
                        SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                        SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
                        SQLHelper.MakeInParam("@Shop_Phone",SqlDbType.VarChar,entity.Shop_Phone),
                        SQLHelper.MakeInParam("@Province_Code",SqlDbType.VarChar,entity.Province_Code),
                        SQLHelper.MakeInParam("@Province_Name",SqlDbType.VarChar,entity.Province_Name),
                        SQLHelper.MakeInParam("@City_Code",SqlDbType.VarChar,entity.City_Code),
                        SQLHelper.MakeInParam("@City_Name",SqlDbType.VarChar,entity.City_Name),
                        SQLHelper.MakeInParam("@District_Code",SqlDbType.VarChar,entity.District_Code),
                        SQLHelper.MakeInParam("@District_Name",SqlDbType.VarChar,entity.District_Name),
                        SQLHelper.MakeInParam("@City_InputCode",SqlDbType.VarChar,entity.City_InputCode),
                        SQLHelper.MakeInParam("@Shop_Address",SqlDbType.VarChar,entity.Shop_Address),
                        SQLHelper.MakeInParam("@Shop_Photo",SqlDbType.VarChar,entity.Shop_Photo),
                        SQLHelper.MakeInParam("@BusinessHours",SqlDbType.VarChar,entity.BusinessHours),
                        SQLHelper.MakeInParam("@Verification_Code",SqlDbType.VarChar,entity.Verification_Code),
                        SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
                        };
        }
        /// <summary>
        /// SQL参数赋值
        /// </summary>   
        private SqlParameter[] GetKeyParameter(string shop_Code)
        {
            // Single @Shop_Code parameter shared by Delete, ExistsByID and GetEntity.
            return new SqlParameter[] {
                        SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shop_Code)
                        };
        }

    }
}
