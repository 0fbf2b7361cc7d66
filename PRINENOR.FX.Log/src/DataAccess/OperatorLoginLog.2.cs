/*
 * Reads and writes login-log rows in the Operator_Login_Logs table, whose name is prefixed with
 * DBConfig.Tb_Prefix, on SQL Server through SQLHelper. Each instance builds its SQL text from that
 * prefix when it is constructed. Single-row methods bind values through GetParameters or
 * GetKeyParameter. The list methods either splice a caller's filter string into SELECT text or
 * pass it to a paging stored procedure. The instance field parms is shared: Insert and Update
 * overwrite it, and the unpaged GetDataList sends whatever it holds. Every failure is rethrown as
 * a new Exception that carries only a message prefixed with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.FX.Log.Model;

namespace PRINENOR.FX.Log.DataAccess
{
    /// <summary>
    /// 数据访问层
    /// OperatorLoginLogInfo数据访问接口。
    /// </summary>
    public class OperatorLoginLog : DAOBase
    {
        /// <summary>
        /// Prefix for every wrapped exception message. For Insert the message reads
        /// PRINENOR.FX.Log.DataAccess.OperatorLoginLog.OperatorLoginLog.Insert(...): followed by
        /// the inner message.
        /// </summary>
        private const string CODE_PATH = "PRINENOR.FX.Log.DataAccess.OperatorLoginLog.";
        /// <summary>
        /// Static, so it is read once when the type is first used. The instance SQL strings below
        /// copy it at construction, so a later change to DBConfig.Tb_Prefix does not reach them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region SQL定义
		/// <summary>
		/// RID is not in the column list, so the database assigns it. The trailing SELECT
		/// SCOPE_IDENTITY() in the same batch returns that new identity value, which Insert reads
		/// as the new RID.
		/// </summary>
		private string SQL_INSERT = string.Concat("INSERT INTO ", Tb_Prefix, "Operator_Login_Logs(Operator_Code,Operator_Name,Login_DateTime,Login_IP,Login_System,Login_Shop_Code,Login_Shop_Name)VALUES(@Operator_Code,@Operator_Name,@Login_DateTime,@Login_IP,@Login_System,@Login_Shop_Code,@Login_Shop_Name);SELECT SCOPE_IDENTITY() AS ID");
		private string SQL_DELETE = string.Concat("DELETE FROM ", Tb_Prefix, "Operator_Login_Logs WHERE RID=@RID");
		private string SQL_UPDATE = string.Concat("UPDATE ", Tb_Prefix, "Operator_Login_Logs SET Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Login_DateTime=@Login_DateTime,Login_IP=@Login_IP,Login_System=@Login_System,Login_Shop_Code=@Login_Shop_Code,Login_Shop_Name=@Login_Shop_Name WHERE RID=@RID");
		private string SQL_GETENTITY = string.Concat("SELECT * FROM ", Tb_Prefix, "Operator_Login_Logs WHERE RID=@RID");
		/// <summary>
		/// Same text as SQL_GETENTITY. ExistsByID only checks whether a first row comes back, so
		/// the column values fetched are never read.
		/// </summary>
		private string SQL_EXISTS_BY_ID = string.Concat("SELECT * FROM ", Tb_Prefix, "Operator_Login_Logs WHERE RID=@RID");
		private string SQL_EXISTS_BY_NAME = string.Concat("SELECT * FROM ", Tb_Prefix, "Operator_Login_Logs WHERE Operator_Name=@Operator_Name");
		private string SQL_GETLIST = string.Concat("SELECT * FROM ", Tb_Prefix, "Operator_Login_Logs");
		private string SQL_GETLIST_CNT = string.Concat("SELECT COUNT(*) FROM ", Tb_Prefix, "Operator_Login_Logs");
        /// <summary>
        /// Stored procedure used by the paged GetDataList. Its name is built from the same prefix
        /// as the table, so the procedure must exist under that prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
        /// Written by Insert and Update, and read by the unpaged GetDataList. The other methods
        /// declare a local named parms that hides this field.
        /// </summary>
        SqlParameter[] parms;

        /// <summary>
        /// 新增一条记录，登录人员登录日志
        /// </summary>
        /// <param name="entity">登录方法的参数类</param>
		/// <param name="loginID">输出登录ID</param>
        public bool Insert(OperatorLoginLogInfo entity, out int loginID)
        {
			// An out parameter must be assigned on every path. It stays 0 when the scalar is null
			// or not positive.
			loginID = 0;
            try
            {
                //初始化参数
                parms = GetParameters(entity);
				// GetParameters also binds @RID, which SQL_INSERT does not reference. The scalar
				// is the SCOPE_IDENTITY value, which SQL Server returns as a decimal.
				object returnValue = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
				// Only a positive identity is copied out. For a returned 57 the check passes, and
				// loginID becomes 57 after parsing the text "57".
				if (returnValue != null && Convert.ToInt32(returnValue) > 0)
                {
					loginID = int.Parse(returnValue.ToString());
                }
                // true is returned whenever no exception occurs, even when loginID stayed 0.
                return true;
            }
            catch (Exception ex)
            {
                // Only the inner message is kept. The original exception is not attached, so its
                // type and stack trace do not reach callers.
                throw new Exception(CODE_PATH + "OperatorLoginLog.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据id删除一条记录。
        /// </summary>
        /// <param name="rID">登录ID</param>
        public bool Delete(int rID)
        {
            try
            {
                // This local hides the field parms, so Delete leaves the shared array untouched.
                SqlParameter[] parms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // false means no row had that RID; a missing row does not throw.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改一条数据记录。
        /// </summary>
        /// <param name="entity">登录方法的参数类</param>
        public bool Update(OperatorLoginLogInfo entity)
        {
            try
            {
                //初始化参数
                parms = GetParameters(entity);
                // Returns false when no row matches entity.RID, for example for an entity whose
                // RID was never loaded from the table.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据ID是否存在记录
        /// </summary>
        /// <param name="rID">登录ID</param>
        /// <return>true or false</return>
        public bool ExistsByID(int rID)
        {
            bool reVal = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Read() is true when at least one row matches; none of the row's values are used.
                if (reader.Read())
                {
                    reVal = true;
                }
                reader.Close();
                return reVal;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.ExistsByID(...):" + ex.Message);
            }
        }
		 /// <summary>
		/// 根据Operator_Name是否存在记录
		/// </summary>
		/// <param name="operator_Name">操作人员名称 Operator_Name</param>
		/// <return>true or false</return>
		public bool ExistsByName(string operator_Name)
		{
			bool reVal = false;
			// This array is built before the try, so a failure in MakeInParam is not wrapped with
			// CODE_PATH.
			SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operator_Name), 
			};
			try
			{ 
				SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
				if (reader.Read())
				{
					reVal = true;
				}
				reader.Close();
				return reVal;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "OperatorLoginLog.ExistsByName(...):" + ex.Message);
			}
		}
		
        /// <summary>
        /// 根据ID得到登录方法的参数类实体信息。
        /// </summary>
        /// <param name="rID">登录ID</param>
        /// <return>OperatorLoginLogInfo</return>
        public OperatorLoginLogInfo GetEntity(int rID)
        {
            // The entity is created before the query, so an unknown RID returns this unfilled
            // entity rather than null. A caller can detect a miss by RID keeping the value a new
            // OperatorLoginLogInfo has.
            OperatorLoginLogInfo entity = new OperatorLoginLogInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Convert.ToInt32 and Convert.ToDateTime throw on DBNull. ToString on a DBNull
                    // column gives an empty string, so null text columns come back as empty
                    // strings.
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.Operator_Code = reader["Operator_Code"].ToString();
                    entity.Operator_Name = reader["Operator_Name"].ToString();
                    entity.Login_DateTime = Convert.ToDateTime(reader["Login_DateTime"]);
                    entity.Login_IP = reader["Login_IP"].ToString();
                    entity.Login_System = reader["Login_System"].ToString();
                    entity.Login_Shop_Code = reader["Login_Shop_Code"].ToString();
                    entity.Login_Shop_Name = reader["Login_Shop_Name"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetEntity(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 取得数据列表,无分页。
		/// </summary>
		/// <param name="sqlFilter">SQL查询条件(不能以"WHERE"或"AND"开始)</param>
		/// <param name="orderBy">排序的字段名及排序标志(ASC、DESC)</param>
		/// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null means no filter. The upper-cased, trimmed copy is used only for the prefix
            // checks, so "  where x" is also refused, while the original text is what goes into
            // the SQL.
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
            string sSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter follows a fixed WHERE 1=1 AND, so it must be a bare condition. For
                // example, Operator_Code='A01' with orderBy Login_DateTime DESC produces SELECT *
                // FROM {prefix}Operator_Login_Logs WHERE 1=1 AND Operator_Code='A01' ORDER BY
                // Login_DateTime DESC.
                sSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sSql += " ORDER BY " + orderBy;
            }
            try
            {
                // Sends the field parms, which holds whatever Insert or Update last stored, or
                // null if neither has run on this instance. The built text itself has no parameter
                // placeholders.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sSql, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataList(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 取得数据列表，分页。
		/// </summary>
		/// <param name="currPage">当前页码</param>
		/// <param name="pageSize">每页记录数</param>
		/// <param name="sqlFilter">SQL查询条件(不能以"WHERE"或"AND"开始)</param>
		/// <param name="orderBy">排序的字段名及排序标志(ASC、DESC)</param>
		/// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same prefix checks as the unpaged overload. Here the filter is handed to the paging
            // procedure as @SqlFilter rather than spliced into text in this method.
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
            // These names must match the procedure's declared parameters. The key column is passed
            // by name as RID, and currPage and pageSize pass through unchanged, so the procedure
            // decides their numbering base.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Operator_Login_Logs"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                // Uses ConnectionString from DAOBase, not the DBConfig.ConnectionString used by
                // the other methods in this class.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataList(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 取得记录总数
		/// </summary>
		/// <param name="sqlFilter">SQL查询条件(不能以"WHERE"或"AND"开始)</param>
		/// <returns>记录总数</returns>
		public int GetDataListCnt(string sqlFilter)
        {
			// The filter checks throw inside the try here, so a rejected filter comes back wrapped
			// with CODE_PATH, unlike in the GetDataList overloads.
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
					// Here the filter follows WHERE directly, with no 1=1 AND. Operator_Code='A01'
					// gives SELECT COUNT(*) FROM {prefix}Operator_Login_Logs WHERE
					// Operator_Code='A01'. An empty filter leaves only a trailing space.
					sqlFilter = "WHERE " + sqlFilter;
				}
				string sSql = SQL_GETLIST_CNT + " " + sqlFilter;
				// SQL Server types COUNT(*) as int, so the unboxing cast to int matches.
				return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sSql);
			}
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataListCnt(...):" + ex.Message);
            }
        }

        private SqlParameter[] GetParameters(OperatorLoginLogInfo entity)
        {
            //初始化参数
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID), 
				SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code), 
				SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name), 
				SQLHelper.MakeInParam("@Login_DateTime", SqlDbType.DateTime, entity.Login_DateTime), 
				SQLHelper.MakeInParam("@Login_IP", SqlDbType.VarChar, entity.Login_IP), 
				SQLHelper.MakeInParam("@Login_System", SqlDbType.VarChar, entity.Login_System), 
				SQLHelper.MakeInParam("@Login_Shop_Code", SqlDbType.VarChar, entity.Login_Shop_Code), 
				SQLHelper.MakeInParam("@Login_Shop_Name", SqlDbType.VarChar, entity.Login_Shop_Name)};
            return parms;
        }
        /// <summary>
        /// Single-parameter array for Delete, ExistsByID and GetEntity, whose statements all filter
        /// on RID alone.
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)};
            return parms;
        }
	}
}
