/*
 * Maps rows of the SMS_Send_Master table, whose name starts with the configured table prefix, to
 * and from SMSSendInfo objects and runs inserts, updates, deletes, lookups and list queries on
 * them. Writes and lookups build their SqlParameter arrays through GetParameters or
 * GetKeyParameter and pass them to SQLHelper. The list and count methods splice a caller-written
 * filter into the SQL text, or into a stored procedure argument for paging. Insert runs inside a
 * transaction that the caller supplies, while every other method opens its own connection from a
 * connection string. Any exception is thrown again with only its message kept, behind a path
 * prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.SMS;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.SMS
{
    /// <summary>
    /// All methods read the shared Tb_Prefix and the per-instance SQL strings; only Insert and
    /// Update write instance state, through the parms field.
    /// </summary>
    public class SMSSend : DAOBase
    {
        /// <summary>
        /// Prefixed to every wrapped exception message, so a failure in Delete reads
        /// "DAL.SMSSend.SMSSend.SMSSend.Delete(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.SMSSend.";
        /// <summary>
        /// Read once from DBConfig when the type initializes; the instance SQL strings below are
        /// concatenated from it when each object is constructed.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region SQL STRINGS
        /// <summary>
        /// Insert语句
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_Send_Master" +
                            "(Shop_Code,Shop_Name,Send_Reason,Send_Count,Planning_Send_Date,SMS_Content,SMS_Interface_ID,SMS_Interface_Name,Operator_Code,Operator_Name,Operate_Date)VALUES" +
                            "(@Shop_Code,@Shop_Name,@Send_Reason,@Send_Count,@Planning_Send_Date,@SMS_Content,@SMS_Interface_ID,@SMS_Interface_Name,@Operator_Code,@Operator_Name,@Operate_Date);SELECT SCOPE_IDENTITY() AS ID";

        /// <summary>
        /// Delete语句
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_Send_Master WHERE RID=@RID";

        /// <summary>
        /// Update语句
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_Send_Master SET " +
                            "Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Send_Reason=@Send_Reason,Send_Count=@Send_Count,Planning_Send_Date=@Planning_Send_Date,SMS_Content=@SMS_Content,SMS_Interface_ID=@SMS_Interface_ID,SMS_Interface_Name=@SMS_Interface_Name,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name" +
                            " WHERE RID=@RID";

        /// <summary>
        /// 根据主键ID获取实体
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Master WHERE RID=@RID";

        /// <summary>
        /// 判断是否已经存在当前主键ID数据
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Master WHERE RID=@RID";

        /// <summary>
        /// 判断是否已经存在当前字段值数据
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Master WHERE Operator_Name=@Operator_Name";

        /// <summary>
        /// 根据条件过滤获取列表（无分页）
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Master";

        /// <summary>
        /// 根据条件过滤获取列表记录条数（无分页）
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_Send_Master";

        /// <summary>
        /// 获取分页列表存储过程名称
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Only Insert and Update store their parameter array here; every other method builds a
        /// local array instead.
        /// </summary>
        private SqlParameter[] parms;
        #endregion
        #region Insert
        /// <summary>
        /// 插入后，返回主体ID
        /// </summary>
        public bool Insert(SMSSendInfo entity, SqlTransaction trans, out int masterID)
        {
            // An out parameter must be assigned on every path, so masterID starts at 0 and stays 0
            // unless the scalar below gives a positive identity.
            masterID = 0;
            try
            {
                parms = GetParameters(entity);

                // The command runs through the caller's transaction instead of a connection
                // string. The batch ends with SELECT SCOPE_IDENTITY(), so the scalar is the RID
                // the table generated for this row. GetParameters also adds @RID, which the INSERT
                // text never references.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // The scalar is converted twice: first checked as positive, then parsed from its
                // text. For example, an identity of 42 gives masterID 42, while a null or
                // non-positive scalar leaves masterID at 0.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    masterID = int.Parse(insertedID.ToString());
                }

                // Returns true whenever no exception was thrown, so callers must read masterID to
                // learn whether an identity came back.
                return true;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSend.SMSSend.Insert(...):" + ex.Message); }
        }
        #endregion

        #region Delete
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(rID);

                // Runs on its own connection and not in any transaction, so it cannot be grouped
                // with an Insert made under a caller's transaction.
                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, keyParms);
                // Deleting a RID that does not exist affects 0 rows and returns false; it does not
                // throw.
                return cnt > 0;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSend.SMSSend.Delete(...):" + ex.Message); }
        }
        #endregion

        #region Update
        public bool Update(SMSSendInfo entity)
        {
            try
            {
                // The array includes @Operate_Date, but SQL_UPDATE does not set that column, so a
                // row keeps the Operate_Date it had at insert.
                parms = GetParameters(entity);

                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // false means no row has the entity's RID.
                return cnt > 0;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSend.SMSSend.Update(...):" + ex.Message); }
        }
        #endregion

        #region ExistsByID
        public bool ExistsByID(int rID)
        {
            bool result = false;

            try
            {
                SqlParameter[] keyParms = GetKeyParameter(rID);

                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, keyParms);
                // Only the first row is read; the reader is closed only on the success path.
                if (rdr.Read()) { result = true; } rdr.Close();
                return result;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSend.SMSSend.ExistsByID(...):" + ex.Message); }
        }
        #endregion

        #region ExistsByName
        public bool ExistsByName(string operator_Name)
        {
            bool result = false;

            try
            {
                SqlParameter[] keyParms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operator_Name)};

                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, keyParms);
                if (rdr.Read()) { result = true; } rdr.Close();
                return result;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSend.SMSSend.ExistsByName(...):" + ex.Message); }
        }
        #endregion

        #region GetEntity
        public SMSSendInfo GetEntity(int rID)
        {
            SMSSendInfo entity = new SMSSendInfo();

            try
            {
                SqlParameter[] keyParms = GetKeyParameter(rID);

                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, keyParms);
                // When no row matches, the SMSSendInfo built above is returned as its constructor
                // left it, so a miss is not reported as an error.
                if (rdr.Read())
                {
                    entity.RID = Convert.ToInt32(rdr["RID"]);
                    // A NULL string column becomes an empty string through DBNull.ToString().
                    entity.Shop_Code = rdr["Shop_Code"].ToString();
                    entity.Shop_Name = rdr["Shop_Name"].ToString();
                    entity.Send_Reason = rdr["Send_Reason"].ToString();
                    entity.Send_Count = Convert.ToInt32(rdr["Send_Count"]);
                    // A NULL date column makes Convert.ToDateTime throw, and the catch below wraps
                    // that exception.
                    entity.Planning_Send_Date = Convert.ToDateTime(rdr["Planning_Send_Date"]);
                    entity.SMS_Content = rdr["SMS_Content"].ToString();
                    entity.SMS_Interface_ID = rdr["SMS_Interface_ID"].ToString();
                    entity.SMS_Interface_Name = rdr["SMS_Interface_Name"].ToString();
                    entity.Operator_Code = rdr["Operator_Code"].ToString();
                    entity.Operator_Name = rdr["Operator_Name"].ToString();
                    entity.Operate_Date = Convert.ToDateTime(rdr["Operate_Date"]);
                } rdr.Close();

                return entity;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSend.SMSSend.GetEntity(...):" + ex.Message); }
        }
        #endregion

        #region GetDataList
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The test uses the upper-cased, trimmed copy, so " where x=1" and "And x=1" are both
            // rejected. Because these checks sit outside the try, their exceptions reach the
            // caller unwrapped.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;
            // The filter goes into the SQL text verbatim after WHERE 1=1 AND. For example,
            // "Shop_Code='A01'" gives "... WHERE 1=1 AND Shop_Code='A01'". A null or empty filter
            // adds nothing and selects every row.
            if (!string.IsNullOrEmpty(sqlFilter)) { sql += " WHERE 1=1 AND " + sqlFilter; }
            // orderBy is also spliced in verbatim, for example "RID DESC"; a null or empty orderBy
            // leaves the order to the server.
            if (!string.IsNullOrEmpty(orderBy)) { sql += " ORDER BY " + orderBy; }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSend.SMSSend.GetDataList(...):" + ex.Message); }
        }
        #endregion

        #region GetDataListPager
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

            // Paging is handed to the stored procedure named in PRO_GETLIST. It receives the
            // prefixed table name, the raw filter, RID as the key column, the order clause, the
            // page index and the page size.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",    SqlDbType.VarChar,   Tb_Prefix + "SMS_Send_Master"),
                SQLHelper.MakeInParam("@SqlFilter",    SqlDbType.VarChar,   sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,   "RID"),
                SQLHelper.MakeInParam("@OrderBy",      SqlDbType.VarChar,   orderBy),
                SQLHelper.MakeInParam("@PageIndex",    SqlDbType.Int,       currPage),
                SQLHelper.MakeInParam("@PageSize",     SqlDbType.Int,       pageSize)
            };

            try
            {
                // Uses the ConnectionString inherited from DAOBase, while the non-paged methods
                // use DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(base.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSend.SMSSend.GetDataList(...):" + ex.Message); }
        }
        #endregion

        #region GetDataListCnt
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // These checks run inside the try, so unlike in GetDataList their messages come
                // back wrapped with the CODE_PATH prefix.
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                // The count query uses a plain WHERE with no 1=1. For example, "Send_Count>0"
                // gives "SELECT COUNT(*) FROM <prefix>SMS_Send_Master WHERE Send_Count>0". An
                // empty filter counts every row.
                if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                
                // COUNT(*) returns an int, so the boxed scalar can be unboxed directly with a
                // cast.
                return (int)SQLHelper.ExecuteScalar(base.ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSend.SMSSend.GetDataListCnt(...):" + ex.Message); }
        }
        #endregion

        #region GetParameters
        private SqlParameter[] GetParameters(SMSSendInfo entity)
        {
            // One array serves both INSERT and UPDATE, so it carries every named parameter of both
            // statements, including @RID for the UPDATE's WHERE clause.
            SqlParameter[] parms = new SqlParameter[]{                
                SQLHelper.MakeInParam("@RID",SqlDbType.Int, entity.RID),
                SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar, entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar, entity.Shop_Name),
                SQLHelper.MakeInParam("@Send_Reason",SqlDbType.VarChar, entity.Send_Reason),
                SQLHelper.MakeInParam("@Send_Count",SqlDbType.Int, entity.Send_Count),
                SQLHelper.MakeInParam("@Planning_Send_Date",SqlDbType.DateTime, entity.Planning_Send_Date),
                SQLHelper.MakeInParam("@SMS_Content",SqlDbType.VarChar, entity.SMS_Content),
                SQLHelper.MakeInParam("@SMS_Interface_ID",SqlDbType.VarChar, entity.SMS_Interface_ID),
                SQLHelper.MakeInParam("@SMS_Interface_Name",SqlDbType.VarChar, entity.SMS_Interface_Name),
                SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar, entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar, entity.Operator_Name),
                SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime, entity.Operate_Date)
            };

            return parms;
        }
        #endregion

        #region GetKeyParameter
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Used by Delete, ExistsByID and GetEntity, whose SQL each takes @RID as its only
            // parameter.
            SqlParameter[] keyParms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)};
            return keyParms;
        }
        #endregion
    }
}
