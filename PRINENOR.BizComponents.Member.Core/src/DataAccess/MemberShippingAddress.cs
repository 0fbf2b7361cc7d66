/*
 * Stores and reads member shipping addresses in va_Member_ShippingAddress; each row is keyed by
 * the integer RID and carries sixteen columns that map one-to-one onto MemberShippingAddressInfo.
 * Every statement runs on its own connection, from DBConfig.ConnectionString or the inherited
 * ConnectionString; no method takes a transaction. Insert and Update share GetParameters, and
 * Delete, ExistsByID and GetEntity share GetKeyParameter. GetEntity and ConvertDataRowToEntity map
 * a row back to an entity. Table names are written directly into each statement rather than built
 * from a prefix, and database errors are rethrown as plain Exceptions prefixed with CODE_PATH and
 * the method name.
 */
namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.BizComponents.Member.Entities;
    using PRINENOR.Utils;
    using PRINENOR.BizComponents.Member.Entities.Models;
    using PRINENOR.BizComponents.Member.Core.Config;
    public class MemberShippingAddress : DAOBase
    {
        /// <summary>
        /// Prefixes every rethrown message. For example, a failed insert reports
        /// "DAL.MemberShippingAddress.MemberShippingAddress.Insert(...):" followed by the inner
        /// message.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberShippingAddress.";
        private static string Tb_Prefix = PRINENOR.BizComponents.Member.Core.Config.DBConfig.Tb_Prefix;
        /// <summary>
        /// Written by Insert and Update before each execution; every other method builds a local
        /// array instead.
        /// </summary>
        SqlParameter[] parms;

        private string SQL_INSERT = @"INSERT INTO va_Member_ShippingAddress(
MemberID,Customer_Name,Customer_Mobile,Customer_Phone,Customer_Email,Province_Code,Province_Name,
City_Code,City_Name,District_Code,District_Name,Address,Address_Name,Is_Default,Create_Date)
VALUES(@MemberID,@Customer_Name,@Customer_Mobile,@Customer_Phone,@Customer_Email,@Province_Code,@Province_Name,
@City_Code,@City_Name,@District_Code,@District_Name,@Address,@Address_Name,@Is_Default,@Create_Date)";

        private string SQL_DELETE = @"DELETE FROM va_Member_ShippingAddress WHERE RID=@RID";

        /// <summary>
        /// Every column except RID is overwritten from the entity, matched by RID. Any field the
        /// caller leaves unset replaces the stored value.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE va_Member_ShippingAddress SET 
MemberID=@MemberID,Customer_Name=@Customer_Name,Customer_Mobile=@Customer_Mobile,Customer_Phone=@Customer_Phone,Customer_Email=@Customer_Email,Province_Code=@Province_Code,Province_Name=@Province_Name,
City_Code=@City_Code,City_Name=@City_Name,District_Code=@District_Code,District_Name=@District_Name,Address=@Address,Address_Name=@Address_Name,Is_Default=@Is_Default,
Create_Date=@Create_Date WHERE RID=@RID";

        /// <summary>
        /// GetEntity and ExistsByID (next line) run the same query.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM va_Member_ShippingAddress WHERE RID=@RID";

        private string SQL_EXISTS_BY_ID = "SELECT * FROM va_Member_ShippingAddress WHERE RID=@RID";

        /// <summary>
        /// Exact match on the recipient name across all members' addresses, not limited to one
        /// MemberID.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM va_Member_ShippingAddress WHERE Customer_Name=@Customer_Name";

        /// <summary>
        /// Plain table with no join, so filters and ORDER BY in GetDataList name the table's own
        /// columns.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM va_Member_ShippingAddress";

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM va_Member_ShippingAddress";

        private string PRO_GETLIST = "va_Pager201301";

        ///<summary>
        ///向表 va_Member_ShippingAddress 插入一条记录
        ///</summary>
        ///<param name="entity"></param>
        ///<returns>bool</returns>
        public bool Insert(MemberShippingAddressInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, parms);
                // Returns true when the insert affected at least one row.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.Insert(...):" + ex.Message);
            }
        }
        ///<summary>
        ///删除表 va_Member_ShippingAddress 中的一条记录
        ///</summary>
        ///<param name="rID"></param>
        ///<returns>bool</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Returns false rather than throwing when no row has this RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.Delete(...):" + ex.Message);
            }
        }
        ///<summary>
        ///更新表 va_Member_ShippingAddress 中的一条记录
        ///</summary>
        ///<param name="entity"></param>
        ///<returns>bool</returns>
        public bool Update(MemberShippingAddressInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Returns false when no row matches entity.RID; the update never inserts.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.Update(...):" + ex.Message);
            }
        }

        ///<summary>
        ///检测指定的记录是否存在于表 va_Member_ShippingAddress 中
        ///</summary>
        ///<param name="rID" ></param>
        ///<returns>bool</returns>
        public bool ExistsByID(int rID)
        {
            bool retVal = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // A single matching row is enough; only the first Read is checked.
                if (dataReader.Read())
                {
                    retVal = true;
                }
                dataReader.Close();
                return retVal;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.ExistsByID(...):" + ex.Message);
            }
        }

        ///<summary>
        ///检测指定的记录是否存在于表 va_Member_ShippingAddress 中
        ///</summary>
        ///<param name="customer_Name"></param>
        ///<returns>bool</returns>
        public bool ExistsByName(string customer_Name)
        {
            bool retVal = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[] {
					SQLHelper.MakeInParam("@Customer_Name", SqlDbType.VarChar, customer_Name),
				};
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                // True if any address anywhere carries this Customer_Name.
                if (dataReader.Read())
                {
                    retVal = true;
                }
                dataReader.Close();
                return retVal;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.ExistsByName(...):" + ex.Message);
            }
        }

        ///<summary>
        ///获取表 va_Member_ShippingAddress 中的一条表记录，以一个实体类形式返回
        ///</summary>
        ///<returns>MemberShippingAddressInfo</returns>
        public MemberShippingAddressInfo GetEntity(int rID)
        {
            // Returned with default values when no row matches RID, never null.
            MemberShippingAddressInfo entity = new MemberShippingAddressInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dataReader.Read())
                {
                    // Convert.ToInt32 here and Convert.ToDateTime for Create_Date throw on NULL,
                    // and the catch rewraps that error. The string columns turn NULL into an empty
                    // string through DBNull's ToString.
                    entity.RID = Convert.ToInt32(dataReader["RID"]);
                    entity.MemberID = dataReader["MemberID"].ToString();
                    entity.Customer_Name = dataReader["Customer_Name"].ToString();
                    entity.Customer_Mobile = dataReader["Customer_Mobile"].ToString();
                    entity.Customer_Phone = dataReader["Customer_Phone"].ToString();
                    entity.Customer_Email = dataReader["Customer_Email"].ToString();
                    entity.Province_Code = dataReader["Province_Code"].ToString();
                    entity.Province_Name = dataReader["Province_Name"].ToString();
                    entity.City_Code = dataReader["City_Code"].ToString();
                    entity.City_Name = dataReader["City_Name"].ToString();
                    entity.District_Code = dataReader["District_Code"].ToString();
                    entity.District_Name = dataReader["District_Name"].ToString();
                    entity.Address = dataReader["Address"].ToString();
                    entity.Address_Name = dataReader["Address_Name"].ToString();
                    entity.Is_Default = dataReader["Is_Default"].ToString();
                    entity.Create_Date = Convert.ToDateTime(dataReader["Create_Date"]);
                }
                dataReader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// <param name="sqlFilter">过滤条件,例:"name like '%开发%'",也可以为空传递进来.</param>
        /// <param name="orderBy">排序的字段名</param>
        /// <returns>DataTable</returns>
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null is treated as no filter; the trimmed upper-case copy is only used for the
            // prefix checks.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw (new Exception("参数[sqlFilter]的值不能以\"where\"开头！"));
            if (sqlFilterUpper.StartsWith("AND"))
                throw (new Exception("参数[sqlFilter]的值不能以\"and\"开头！"));

            string sql = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
                sql += " WHERE 1=1 AND " + sqlFilter;
            if (!string.IsNullOrEmpty(orderBy))
                sql += " ORDER BY " + orderBy;
            try
            {
                // Only the first result table of the DataSet is returned.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取数据列表(分页)
        /// <param name="currPage">当前页数。</param>
        /// <param name="pageSize">每页大小。</param>
        /// <param name="sqlFilter">过滤条件,例:"name like '%开发%'",也可以为空传递进来.</param>
        /// <param name="orderBy">按某个表达式排序</param>
        /// <returns>DataTable</returns>
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw (new Exception("参数[sqlFilter]的值不能以\"where\"开头！"));
            if (sqlFilterUpper.StartsWith("AND"))
                throw (new Exception("参数[sqlFilter]的值不能以\"and\"开头！"));
            // Passes the fixed table name and RID as the key field to the paging procedure,
            // together with the caller's filter, ordering, page index and page size.
            SqlParameter[] parms = new SqlParameter[] {
                    SQLHelper.MakeInParam("@TableName" , SqlDbType.VarChar ,   "va_Member_ShippingAddress"),
					SQLHelper.MakeInParam("@SqlFilter" , SqlDbType.VarChar ,   sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName" , SqlDbType.VarChar , "RID"), 
					SQLHelper.MakeInParam("@OrderBy" , SqlDbType.VarChar ,   orderBy ),
					SQLHelper.MakeInParam("@PageIndex" ,SqlDbType.Int,           currPage ),
					SQLHelper.MakeInParam("@PageSize" , SqlDbType.Int,           pageSize ),
			};
            try
            {
                // Uses the inherited ConnectionString, while the other methods here use
                // DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // These checks are inside the try, so a rejected filter is rethrown with the
                // GetDataListCnt prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw (new Exception("参数[sqlFilter]的值不能以\"where\"开头！"));
                if (sqlFilterUpper.StartsWith("AND"))
                    throw (new Exception("参数[sqlFilter]的值不能以\"and\"开头！"));

                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int, so the scalar can be unboxed directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberShippingAddress.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 把实体类转换为SqlParameter参数 for add or update
        /// </summary>
        private SqlParameter[] GetParameters(MemberShippingAddressInfo entity)
        {
            // Supplies all sixteen columns including @RID, which only SQL_UPDATE references.
            // Is_Default travels as VarChar and Create_Date as DateTime, matching how GetEntity
            // reads them back.
            return new SqlParameter[]{
    SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
    SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, entity.MemberID),
    SQLHelper.MakeInParam("@Customer_Name", SqlDbType.VarChar, entity.Customer_Name),
    SQLHelper.MakeInParam("@Customer_Mobile", SqlDbType.VarChar, entity.Customer_Mobile),
    SQLHelper.MakeInParam("@Customer_Phone", SqlDbType.VarChar, entity.Customer_Phone),
    SQLHelper.MakeInParam("@Customer_Email", SqlDbType.VarChar, entity.Customer_Email),
    SQLHelper.MakeInParam("@Province_Code", SqlDbType.VarChar, entity.Province_Code),
    SQLHelper.MakeInParam("@Province_Name", SqlDbType.VarChar, entity.Province_Name),
    SQLHelper.MakeInParam("@City_Code", SqlDbType.VarChar, entity.City_Code),
    SQLHelper.MakeInParam("@City_Name", SqlDbType.VarChar, entity.City_Name),
    SQLHelper.MakeInParam("@District_Code", SqlDbType.VarChar, entity.District_Code),
    SQLHelper.MakeInParam("@District_Name", SqlDbType.VarChar, entity.District_Name),
    SQLHelper.MakeInParam("@Address", SqlDbType.VarChar, entity.Address),
    SQLHelper.MakeInParam("@Address_Name", SqlDbType.VarChar, entity.Address_Name),
    SQLHelper.MakeInParam("@Is_Default", SqlDbType.VarChar, entity.Is_Default),
    SQLHelper.MakeInParam("@Create_Date", SqlDbType.DateTime, entity.Create_Date),
    };
        }

        /// <summary>
        /// 把主键转换为SqlParameter参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // The single @RID parameter shared by Delete, ExistsByID and GetEntity.
            return new SqlParameter[]{
    SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID),
    };
        }

        /// <summary>
        /// 获取一个实体类 for DataRow
        /// </summary>
        public MemberShippingAddressInfo ConvertDataRowToEntity(DataRow row)
        {
            // NULL columns are skipped so their properties keep default values. Every one of the
            // sixteen columns must exist in the row, or the indexer throws ArgumentException; rows
            // from the unpaged GetDataList qualify because it selects every column.
            MemberShippingAddressInfo entity = new MemberShippingAddressInfo();

            if (row["RID"] != System.DBNull.Value) { entity.RID = Convert.ToInt32(row["RID"]); }
            if (row["MemberID"] != System.DBNull.Value) { entity.MemberID = row["MemberID"].ToString(); }
            if (row["Customer_Name"] != System.DBNull.Value) { entity.Customer_Name = row["Customer_Name"].ToString(); }
            if (row["Customer_Mobile"] != System.DBNull.Value) { entity.Customer_Mobile = row["Customer_Mobile"].ToString(); }
            if (row["Customer_Phone"] != System.DBNull.Value) { entity.Customer_Phone = row["Customer_Phone"].ToString(); }
            if (row["Customer_Email"] != System.DBNull.Value) { entity.Customer_Email = row["Customer_Email"].ToString(); }
            if (row["Province_Code"] != System.DBNull.Value) { entity.Province_Code = row["Province_Code"].ToString(); }
            if (row["Province_Name"] != System.DBNull.Value) { entity.Province_Name = row["Province_Name"].ToString(); }
            if (row["City_Code"] != System.DBNull.Value) { entity.City_Code = row["City_Code"].ToString(); }
            if (row["City_Name"] != System.DBNull.Value) { entity.City_Name = row["City_Name"].ToString(); }
            if (row["District_Code"] != System.DBNull.Value) { entity.District_Code = row["District_Code"].ToString(); }
            if (row["District_Name"] != System.DBNull.Value) { entity.District_Name = row["District_Name"].ToString(); }
            if (row["Address"] != System.DBNull.Value) { entity.Address = row["Address"].ToString(); }
            if (row["Address_Name"] != System.DBNull.Value) { entity.Address_Name = row["Address_Name"].ToString(); }
            if (row["Is_Default"] != System.DBNull.Value) { entity.Is_Default = row["Is_Default"].ToString(); }
            if (row["Create_Date"] != System.DBNull.Value) { entity.Create_Date = Convert.ToDateTime(row["Create_Date"]); }
            return entity;
        }
    }
}
