/*
 * Reads and writes the prefixed SMS_SendReasons table, whose rows pair a string Reason_Code key
 * with a Reason_Name and a Status. Each public method builds parameters through GetParameters or
 * GetKeyParameter and runs one statement through SQLHelper. Any failure becomes a plain Exception
 * whose message carries CODE_PATH and a method label. Single-row operations are keyed by
 * Reason_Code. List and count methods append caller-supplied filter and ordering text, while
 * paging passes the same text to the paging stored procedure with Reason_Code as the key field.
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
    /// Data access for send-reason rows, following the same call pattern as the SMS item class but
    /// keyed by a caller-chosen string code instead of an integer RID.
    /// </summary>
    public class SMSSendReason : DAOBase
    {
        /// <summary>
        /// Joined with the label in each catch block; a failed insert reads
        /// "DAL.SMSSendReason.SMSSendReason.SMSSendReason.Insert(...):" followed by the original
        /// message.
        /// </summary>
        private const string CODE_PATH = "DAL.SMSSendReason.";
        /// <summary>
        /// Static, so it is set before the instance SQL strings below are built, and it is read
        /// only once per process.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region SQL STRINGS
        /// <summary>
        /// Insert语句
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_SendReasons" +
                            "(Reason_Code,Reason_Name,Status)VALUES" +
                            "(@Reason_Code,@Reason_Name,@Status)";

        /// <summary>
        /// Delete语句
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_SendReasons WHERE Reason_Code=@Reason_Code";

        /// <summary>
        /// Update语句
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_SendReasons SET " +
                            "Reason_Code=@Reason_Code,Reason_Name=@Reason_Name,Status=@Status" +
                            " WHERE Reason_Code=@Reason_Code";

        /// <summary>
        /// 根据主键ID获取实体
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_SendReasons WHERE Reason_Code=@Reason_Code";

        /// <summary>
        /// 判断是否已经存在当前主键ID数据
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_SendReasons WHERE Reason_Code=@Reason_Code";

        /// <summary>
        /// 判断是否已经存在当前字段值数据
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_SendReasons WHERE Reason_Name=@Reason_Name";

        /// <summary>
        /// 根据条件过滤获取列表（无分页）
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_SendReasons";

        /// <summary>
        /// 根据条件过滤获取列表记录条数（无分页）
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_SendReasons";

        /// <summary>
        /// 获取分页列表存储过程名称
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Written by Insert and Update; the other methods use their own local arrays.
        /// </summary>
        private SqlParameter[] parms;
        #endregion
        #region Insert
        /// <summary>
        /// Reason_Code is part of the insert, so the caller chooses the key. Any rule against a
        /// repeated code rests with the database, or with calling ExistsByID first.
        /// </summary>
        public bool Insert(SMSSendReasonInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was written.
                return cnt > 0;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSendReason.SMSSendReason.Insert(...):" + ex.Message); }
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes by code and returns false when no row has that code.
        /// </summary>
        public bool Delete(string reason_Code)
        {
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(reason_Code);

                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, keyParms);
                return cnt > 0;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSendReason.SMSSendReason.Delete(...):" + ex.Message); }
        }
        #endregion

        #region Update
        public bool Update(SMSSendReasonInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return cnt > 0;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSendReason.SMSSendReason.Update(...):" + ex.Message); }
        }
        #endregion

        #region ExistsByID
        /// <summary>
        /// True as soon as one row with the code is read.
        /// </summary>
        public bool ExistsByID(string reason_Code)
        {
            bool result = false;

            try
            {
                SqlParameter[] keyParms = GetKeyParameter(reason_Code);

                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, keyParms);
                if (rdr.Read()) { result = true; } rdr.Close();
                return result;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSendReason.SMSSendReason.ExistsByID(...):" + ex.Message); }
        }
        #endregion

        #region ExistsByName
        /// <summary>
        /// Reason_Name is not a key, so this is true if any row has that name.
        /// </summary>
        public bool ExistsByName(string reason_Name)
        {
            bool result = false;

            try
            {
                SqlParameter[] keyParms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Reason_Name", SqlDbType.VarChar, reason_Name)};

                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, keyParms);
                if (rdr.Read()) { result = true; } rdr.Close();
                return result;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSendReason.SMSSendReason.ExistsByName(...):" + ex.Message); }
        }
        #endregion

        #region GetEntity
        /// <summary>
        /// Returns a fresh, unfilled entity when the code is absent, never null. Null columns come
        /// back as empty strings through ToString.
        /// </summary>
        public SMSSendReasonInfo GetEntity(string reason_Code)
        {
            SMSSendReasonInfo entity = new SMSSendReasonInfo();

            try
            {
                SqlParameter[] keyParms = GetKeyParameter(reason_Code);

                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, keyParms);
                if (rdr.Read())
                {
                    entity.Reason_Code = rdr["Reason_Code"].ToString();
                    entity.Reason_Name = rdr["Reason_Name"].ToString();
                    entity.Status = rdr["Status"].ToString();
                } rdr.Close();

                return entity;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSendReason.SMSSendReason.GetEntity(...):" + ex.Message); }
        }
        #endregion

        #region GetDataList
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty, and the list then has no WHERE clause.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The prefix checks use an upper-cased, trimmed copy and run outside the try block, so
            // their messages are not prefixed with CODE_PATH.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;
            // For example, "Status='1'" with orderBy "Reason_Name ASC" yields "SELECT * FROM
            // <prefix>SMS_SendReasons WHERE 1=1 AND Status='1' ORDER BY Reason_Name ASC".
            if (!string.IsNullOrEmpty(sqlFilter)) { sql += " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy)) { sql += " ORDER BY " + orderBy; }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSendReason.SMSSendReason.GetDataList(...):" + ex.Message); }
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

            // The filter is passed raw, with Reason_Code named as the key field. Page numbering
            // and bounds are left entirely to the stored procedure.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",    SqlDbType.VarChar,   Tb_Prefix + "SMS_SendReasons"),
                SQLHelper.MakeInParam("@SqlFilter",    SqlDbType.VarChar,   sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,   "Reason_Code"),
                SQLHelper.MakeInParam("@OrderBy",      SqlDbType.VarChar,   orderBy),
                SQLHelper.MakeInParam("@PageIndex",    SqlDbType.Int,       currPage),
                SQLHelper.MakeInParam("@PageSize",     SqlDbType.Int,       pageSize)
            };

            try
            {
                // Uses base.ConnectionString, while the single-row methods use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(base.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSendReason.SMSSendReason.GetDataList(...):" + ex.Message); }
        }
        #endregion

        #region GetDataListCnt
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Validation sits inside the try block here, so a rejected filter is rethrown with
                // the CODE_PATH prefix.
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

                if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }
                // For example, "Status='1'" gives "SELECT COUNT(*) FROM <prefix>SMS_SendReasons
                // WHERE Status='1'", and an empty filter counts every row.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                
                // The cast matches the int that COUNT(*) returns.
                return (int)SQLHelper.ExecuteScalar(base.ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "SMSSendReason.SMSSendReason.GetDataListCnt(...):" + ex.Message); }
        }
        #endregion

        #region GetParameters
        /// <summary>
        /// Shared by Insert and Update, whose statements both name all three parameters.
        /// </summary>
        private SqlParameter[] GetParameters(SMSSendReasonInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[]{                
                SQLHelper.MakeInParam("@Reason_Code",SqlDbType.VarChar, entity.Reason_Code),
                SQLHelper.MakeInParam("@Reason_Name",SqlDbType.VarChar, entity.Reason_Name),
                SQLHelper.MakeInParam("@Status",SqlDbType.VarChar, entity.Status)
            };

            return parms;
        }
        #endregion

        #region GetKeyParameter
        private SqlParameter[] GetKeyParameter(string reason_Code)
        {
            SqlParameter[] keyParms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Reason_Code", SqlDbType.VarChar, reason_Code)};
            return keyParms;
        }
        #endregion
    }
}
