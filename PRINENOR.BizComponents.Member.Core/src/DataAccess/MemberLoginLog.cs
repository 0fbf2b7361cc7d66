/*
 * Records and queries member login events in the prefixed Member_Login_Logs table: who logged in,
 * when, from which system and from which IP. Insert and Delete run parameterized commands through
 * SQLHelper. The list, count and top-N queries append caller-supplied filter and order text to the
 * SQL after rejecting a leading WHERE or AND. ConvertDataRowToEntity turns rows of those
 * DataTables back into MemberLoginLogInfo objects. Failures are rethrown as new Exceptions whose
 * message begins with the class path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.Member.Core;
using PRINENOR.BizComponents.Member.Core.Config;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
	/// <summary>
	/// 会员登陆日志
	/// </summary>
	public class MemberLoginLog : DAOBase
	{
        #region 基本SQL语句
        /// <summary>
        /// Static, so the prefix is read from DBConfig once, at type initialization. Each new
        /// instance builds its SQL strings from that copy.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;
		/// <summary>
		/// There is no SCOPE_IDENTITY select, so Insert reports only whether a row was written, not
		/// the new RID.
		/// </summary>
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix+ "Member_Login_Logs(MemberID,Member_Name,Login_DateTime,Login_System,Login_IP)VALUES(@MemberID,@Member_Name,@Login_DateTime,@Login_System,@Login_IP)";
		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix+ "Member_Login_Logs WHERE RID=@RID";
		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix+ "Member_Login_Logs";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Login_Logs";
        /// <summary>
        /// The {0} is filled with the row count by GetTopXDataList through string.Format, before
        /// any WHERE or ORDER BY is appended.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Member_Login_Logs";

		/// <summary>
		/// Paging stored procedure name, prefixed like the table names.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix+"Pager201301";
		#endregion

		#region 常量定义
		private const string CODE_PATH = "DAL.MemberLoginLog.";		//定义类名路径
		/// <summary>
		/// Instance field set only by Insert; Delete declares a local of the same name that hides
		/// it.
		/// </summary>
		private SqlParameter[] parms;
		#endregion

		#region 方法 Insert

		/// <summary>
		/// 新增
		/// </summary>
		/// <param name="entity">实体对象</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool Insert(MemberLoginLogInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
				// Runs on its own connection string, not a caller transaction, so the row is
				// committed independently of any other work.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, parms);
				// True when the INSERT reports at least one affected row.
				return rowsAffected > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLoginLog.Insert(...):" + ex.Message);
			}
		}

		#endregion

		#region 方法 Delete

		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="rID">主键值</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool Delete(int rID)
		{
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
				// False when no row has that RID.
				return rowsAffected > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLoginLog.Delete(...):" + ex.Message);
			}
		}


		#endregion

		#region 方法 GetDataList

		/// <summary>
		/// 获取列表
		/// </summary>
		/// <param name="orderBy">排序语句</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			// Checked on the upper-cased, trimmed filter, so a leading where or and in any case or
			// after spaces is rejected; the method adds its own WHERE 1=1 AND.
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			string sql = this.SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// With filter "MemberID='M01'" and orderBy "Login_DateTime DESC" this yields
				// SELECT * FROM <prefix>Member_Login_Logs WHERE 1=1 AND MemberID='M01' ORDER BY
				// Login_DateTime DESC.
				sql = sql + " WHERE 1=1 AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				sql = sql + " ORDER BY " + orderBy;
			}
			try
			{
				return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLoginLog.GetDataList(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 获取列表(带分页)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页行数</param>
        /// <param name="sqlFilter">查询过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable</returns>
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

            // The filter and order text are passed to the stored procedure as parameters, along
            // with the table name and RID as the key column, instead of being appended here.
            SqlParameter[] _parms = new SqlParameter[]{
									   SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Member_Login_Logs"), 
									   SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter), 
									   SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"), 
									   SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy), 
									   SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage), 
									   SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize) 
								   };
            try
            {
                // Uses this.ConnectionString from DAOBase rather than DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, _parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLoginLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录数量
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            // Because the filter checks are inside the try, their messages are rethrown with the
            // class path prefix.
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
                    // A plain WHERE without 1=1 AND: "MemberID='M01'" gives SELECT COUNT(*) FROM
                    // <prefix>Member_Login_Logs WHERE MemberID='M01'.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) yields an int, so the boxed scalar unboxes straight to int.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLoginLog.GetDataListCnt(...):" + ex.Message);
            }
        }

        //获取顶部记录数
        //具体应用如:获取排序在前13的记录
        public DataTable GetTopXDataList(int topNum,string sqlFilter, string orderBy)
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

            // For topNum 13 the text becomes SELECT TOP 13 * FROM <prefix>Member_Login_Logs. TOP
            // is applied after the filter and ORDER BY appended below, so the result is the first
            // 13 rows in that order. A topNum of 0 gives an empty table.
            string sql = string.Format(this.SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                // Unlike the other messages, this one does not repeat the class name, giving
                // "DAL.MemberLoginLog.GetTopXDataList(...):" plus the original message.
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

		#endregion

        #region 方法 其它

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="entity">实体对象</param>
        private SqlParameter[] GetParameters(MemberLoginLogInfo entity)
        {
            // @RID is built with the other values even though SQL_INSERT does not refer to it.
            // Login_DateTime goes as DateTime and the rest as VarChar.
            SqlParameter[] _parms = new SqlParameter[]{
								SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID),
								SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar,entity.MemberID),
								SQLHelper.MakeInParam("@Member_Name", SqlDbType.VarChar,entity.Member_Name),
								SQLHelper.MakeInParam("@Login_DateTime", SqlDbType.DateTime,entity.Login_DateTime),
								SQLHelper.MakeInParam("@Login_System", SqlDbType.VarChar,entity.Login_System),
            SQLHelper.MakeInParam("@Login_IP", SqlDbType.VarChar,entity.Login_IP)};
            return _parms;
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="rID">主键值</param>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
			};
            return parms;
        }

        /// <summary>
        /// 把DataRow里的数据转换为Entity对象
        /// </summary>
        public MemberLoginLogInfo ConvertDataRowToEntity(DataRow row)
        {
            // Each column is read only when it is not DBNull, so a NULL leaves that field at the
            // entity's default instead of throwing. The row's table must still contain all six
            // column names, or the DataRow indexer throws.
            MemberLoginLogInfo entity = new MemberLoginLogInfo();
            if (row["RID"] != DBNull.Value)
            {
                entity.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["MemberID"] != DBNull.Value)
            {
                entity.MemberID = row["MemberID"].ToString();
            }
            if (row["Member_Name"] != DBNull.Value)
            {
                entity.Member_Name = row["Member_Name"].ToString();
            }
            if (row["Login_DateTime"] != DBNull.Value)
            {
                entity.Login_DateTime = Convert.ToDateTime(row["Login_DateTime"]);
            }
            if (row["Login_System"] != DBNull.Value)
            {
                entity.Login_System = row["Login_System"].ToString();
            }
            if (row["Login_IP"] != DBNull.Value)
            {
                entity.Login_IP = row["Login_IP"].ToString();
            }

            return entity;
        }

        #endregion 方法 其它
	}
}
