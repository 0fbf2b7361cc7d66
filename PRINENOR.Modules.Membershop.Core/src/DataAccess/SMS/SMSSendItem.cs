/*
 * Reads and writes rows of the prefixed SMS_Send_Items table, where each row holds a member's card
 * number, mobile number, SMS content, planned send date and send status. Each public method builds
 * its SqlParameter array through GetParameters or GetKeyParameter and runs one statement through
 * SQLHelper. Any failure is rethrown as a plain Exception whose message starts with CODE_PATH.
 * Single-row methods use fixed parameterised SQL keyed on RID. List and count methods append
 * caller-supplied filter and ordering text, and one Insert overload joins a transaction the caller
 * already holds.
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
    /// 数据访问类 【 SMSSendItem 】
    /// 
    /// </summary>
    public class SMSSendItem : DAOBase
    {
        /// <summary>
        /// Prefix for every wrapped error message; with the method label appended, a failed insert
        /// reads "DAL.SMSSendItem.SMSSendItem.Insert(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.SMSSendItem.";

        /// <summary>
        /// RID is not in the column list, so whatever entity.RID holds is never written on insert.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "SMS_Send_Items(MasterID,CardNo,MemberID,Name,MobileNo,Planning_Send_Date,SMS_Content,Send_Status)VALUES(@MasterID,@CardNo,@MemberID,@Name,@MobileNo,@Planning_Send_Date,@SMS_Content,@Send_Status)";

        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + "SMS_Send_Items WHERE RID=@RID";

        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + "SMS_Send_Items SET RID=@RID,MasterID=@MasterID,CardNo=@CardNo,MemberID=@MemberID,Name=@Name,MobileNo=@MobileNo,Send_Status=@Send_Status WHERE RID=@RID";

        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "SMS_Send_Items WHERE RID=@RID";

        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether any row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + "SMS_Send_Items WHERE RID=@RID";

        /// <summary>
        /// Name is not a key, so several rows may match; ExistsByName is true if any one does.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + "SMS_Send_Items WHERE Name=@Name";

        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + "SMS_Send_Items";

        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_Send_Items";

        /// <summary>
        /// Name of the paging stored procedure, prefixed like the tables, so it must exist under
        /// the same prefix in the target database.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Declared after the instance SQL strings, but static initialisation finishes before any
        /// instance field initialiser runs, so those strings see the configured prefix. It is read
        /// once per process, so later changes to DBConfig.Tb_Prefix do not reach these strings.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Written by Insert and Update only; the other methods declare a local parms that hides
        /// this field.
        /// </summary>
        private SqlParameter[] parms;

        //-------------------------------------------------------------------

        #region 增、删、改 等操作方法

        /// <summary>
        /// 添加数据实体
        /// </summary>
        /// <param name="entity">数据实体</param>
        public bool Insert(SMSSendItemInfo entity, SqlTransaction trans)
        {
            try
            {
                // The statement is given the caller's transaction instead of a connection string,
                // and this method never commits, so committing or rolling back is left to the
                // caller.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // Any positive affected-row count is success; zero rows gives false rather than an
                // exception.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // The new Exception carries only the message text, so the original exception type
                // is not visible to callers; code catching SqlException will not see one here.
                throw new Exception(CODE_PATH + "SMSSendItem.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 添加数据实体
        /// </summary>
        /// <param name="entity">数据实体</param>
        public bool Insert(SMSSendItemInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Runs standalone against DBConfig.ConnectionString, outside any caller
                // transaction.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendItem.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除数据实体。
        /// </summary>
        /// <param name="rID">唯一编号 - 主键</param>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no row has that RID; for example, Delete(0) on a table with no RID 0
                // returns false without throwing.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendItem.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新数据实体
        /// </summary>
        /// <param name="entity">数据实体</param>
        public bool Update(SMSSendItemInfo entity)
        {
            try
            {
                // The row is chosen by entity.RID, so an entity whose RID matches nothing makes
                // Update return false.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendItem.Update(...):" + ex.Message);
            }
        }

        #endregion

        //----------------------------------------

        #region 获取一个数据实体的方法

        /// <summary>
        /// 根据数据编号获取数据实体是否存在
        /// </summary>
        /// <param name="rID">数据编号</param>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader objReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Only the first row is read; one match is enough to report existence.
                if (objReader.Read())
                {
                    exists = true;
                }
                objReader.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendItem.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据名称获取数据实体是否存在
        /// </summary>
        /// <param name="name">名称</param>
        public bool ExistsByName(string name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[] 
		        {
			        SQLHelper.MakeInParam("@Name", SqlDbType.VarChar,name)
		        };
                SqlDataReader objReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                // Name is sent as a VarChar parameter and compared by the database's own collation
                // rules.
                if (objReader.Read())
                {
                    exists = true;
                }
                objReader.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendItem.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取单个实体
        /// </summary>
        /// <param name="rID">唯一编号 - 主键</param>
        public SMSSendItemInfo GetEntity(int rID)
        {
            // Created before the query, so a missing RID returns this unfilled entity rather than
            // null; callers must inspect its fields to tell a miss from a hit.
            SMSSendItemInfo entity = new SMSSendItemInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader objReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (objReader.Read())
                {
                    // Convert.ToInt32 throws on a database null, and that error is wrapped below.
                    // String columns use ToString, which turns a null into an empty string.
                    entity.RID = Convert.ToInt32(objReader["RID"]);
                    entity.MasterID = Convert.ToInt32(objReader["MasterID"]);
                    entity.CardNo = objReader["CardNo"].ToString();
                    entity.MemberID = objReader["MemberID"].ToString();
                    entity.Name = objReader["Name"].ToString();
                    entity.MobileNo = objReader["MobileNo"].ToString();
                    // A null Planning_Send_Date also throws here, so a row missing its planned
                    // date cannot be loaded.
                    entity.Planning_Send_Date = Convert.ToDateTime(objReader["Planning_Send_Date"]);
                    entity.SMS_Content = objReader["SMS_Content"].ToString();
                    entity.Send_Status = objReader["Send_Status"].ToString();
                }
                objReader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendItem.GetEntity(...):" + ex.Message);
            }
        }

        #endregion

        //-----------------------------------------

        #region 获取一个数据实体集合

        /// <summary>
        /// 条件查询
        /// </summary>
        /// <param name="sqlFilter">SQL查询表达式。格式：AND 字段名=值，禁止以"WHERE"、"AND"开头！存在注入风险！</param>
        /// <param name="orderBy">排序表达式。格式：字段名 ASC/DESC，不需带"ORDER BY"！</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
			// A null filter becomes empty, which leaves out the WHERE clause and returns every
			// row.
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUcase = sqlFilter.ToUpper().Trim();
            // The checks run on an upper-cased, trimmed copy, so "  where RID=1" is rejected too.
            // Being plain prefix tests, they also reject a filter beginning with any word that
            // starts with AND. These throws sit outside the try block, so they reach the caller
            // without the CODE_PATH prefix.
            if (sqlFilterUcase.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUcase.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
			
			string sqlText = "";
            sqlText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, sqlFilter "Send_Status='0'" with orderBy "RID DESC" yields "SELECT
                // * FROM <prefix>SMS_Send_Items WHERE 1=1 AND Send_Status='0' ORDER BY RID DESC".
                sqlText = sqlText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText = sqlText + " ORDER BY " + orderBy;
            }
			
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取分页数据集
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="sqlFilter">SQL查询表达式。格式：AND 字段名=值，禁止以"WHERE"、"AND"开头！存在注入风险！</param>
        /// <param name="orderBy">排序表达式。格式：字段名 ASC/DESC，不需带"ORDER BY"！</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUcase = sqlFilter.ToUpper().Trim();
            if (sqlFilterUcase.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUcase.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
			
            // The filter goes to the procedure raw, with no "WHERE 1=1 AND" added, along with RID
            // as the key field. currPage and pageSize pass unchanged, so the procedure alone
            // decides whether pages start at 0 or 1 and how out-of-range values behave.
            SqlParameter[] parms = new SqlParameter[] 
            {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "SMS_Send_Items"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                // Uses the ConnectionString member reached through the base class, not
                // DBConfig.ConnectionString as the single-row methods do.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录总条数
        /// </summary>
        /// <param name="sqlFilter">SQL查询表达式。格式：AND 字段名=值，禁止以"WHERE"、"AND"开头！存在注入风险！</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Unlike GetDataList, the validation here sits inside the try block, so a rejected
                // filter arrives wrapped with the CODE_PATH prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUcase = sqlFilter.ToUpper().Trim();
                if (sqlFilterUcase.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUcase.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // For example, "Send_Status='1'" gives "SELECT COUNT(*) FROM
                // <prefix>SMS_Send_Items WHERE Send_Status='1'", while an empty filter leaves a
                // trailing space and counts every row.
                string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as an int, so the unboxing cast matches the scalar's type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendItem.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        //------------------------------------------------------

        #region 辅助方法

        private SqlParameter[] GetParameters(SMSSendItemInfo entity)
        {
            // One array serves both Insert and Update; @RID is only referenced by the WHERE clause
            // of SQL_UPDATE.
            SqlParameter[] parms = new SqlParameter[] 
            {
                SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@MasterID", SqlDbType.Int,entity.MasterID),
                SQLHelper.MakeInParam("@CardNo", SqlDbType.VarChar,entity.CardNo),
                SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar,entity.MemberID),
                SQLHelper.MakeInParam("@Name", SqlDbType.VarChar,entity.Name),
                SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar,entity.MobileNo),
                SQLHelper.MakeInParam("@Planning_Send_Date", SqlDbType.DateTime,entity.Planning_Send_Date),
                SQLHelper.MakeInParam("@SMS_Content", SqlDbType.VarChar,entity.SMS_Content),
                SQLHelper.MakeInParam("@Send_Status", SqlDbType.VarChar,entity.Send_Status)
            };
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = new SqlParameter[]
			{
				 SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
			};
            return parms;
        }

        #endregion
    }
}
