/*
 * Reads and writes rows of the prefixed Announcements table through SQLHelper. Each public method
 * builds one SQL text or stored-procedure call and returns a bool, an entity, a count or a
 * DataTable. The SQL strings are instance fields built from the static Tb_Prefix. GetParameters
 * and GetKeyParameter turn an AnnouncementInfo or an RID into the parameter arrays that the write
 * and lookup methods pass along, while the list, count and top-N methods splice a caller-supplied
 * filter and order-by into the text after rejecting a filter that begins with WHERE or AND.
 * Insert, Update, UpdateStatus and UpdateHis store their array in the shared parms field, which
 * GetTopXDataList also passes with its query, and every failure is rethrown as a plain Exception
 * whose message is CODE_PATH, the method name and the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.CorporateAffairs
{
	/// <summary>
	/// 数据访问类:Announcement
	/// </summary>
	public class Announcement : DAOBase
	{
		#region 增删改 ...
		/// <summary>
		/// 构造函数
		/// </summary>
		public Announcement()
		{}
		#region 基本方法

		/// <summary>
		/// Read once when the type initializes. Static initializers run before instance ones, so
		/// every SQL string below carries this prefix, and a later change to DBConfig.Tb_Prefix is
		/// not seen here.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region SQL string
        /// <summary>
        /// Prefix of every wrapped exception message; for example, a failed insert reports
        /// "DAL.Announcement.Announcement.Insert(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.Announcement.";
		string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Announcements(Announcement_Type,Title,Content,Create_Date,Create_Operator_Code,Create_Operator_Name,Release_Date,Release_Operator_Code,Release_Operator_Name,Release_Shop_Code,Release_Shop_Name,Hits,Is_Highlight,Is_SetTop,Status,Last_Edit_Log,Row_State)VALUES(@Announcement_Type,@Title,@Content,@Create_Date,@Create_Operator_Code,@Create_Operator_Name,@Release_Date,@Release_Operator_Code,@Release_Operator_Name,@Release_Shop_Code,@Release_Shop_Name,@Hits,@Is_Highlight,@Is_SetTop,@Status,@Last_Edit_Log,@Row_State)";
/// <summary>
/// Delete does not remove the row; it only sets Row_State to '2', so the record stays visible to
/// any query that does not filter on Row_State, and a second Delete on the same RID still matches
/// and returns true.
/// </summary>
string SQL_DELETE = "UPDATE " + Tb_Prefix + "Announcements SET Row_State='2' WHERE RID=@RID";
/// <summary>
/// Overwrites every column from the entity, including Create_Date, Hits and Row_State. A caller
/// changing one field must first load the full record (for example with GetEntity), or the other
/// columns take whatever the entity holds.
/// </summary>
string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Announcements SET Announcement_Type=@Announcement_Type,Title=@Title,Content=@Content,Create_Date=@Create_Date,Create_Operator_Code=@Create_Operator_Code,Create_Operator_Name=@Create_Operator_Name,Release_Date=@Release_Date,Release_Operator_Code=@Release_Operator_Code,Release_Operator_Name=@Release_Operator_Name,Release_Shop_Code=@Release_Shop_Code,Release_Shop_Name=@Release_Shop_Name,Hits=@Hits,Is_Highlight=@Is_Highlight,Is_SetTop=@Is_SetTop,Status=@Status,Last_Edit_Log=@Last_Edit_Log,Row_State=@Row_State WHERE RID=@RID";
        /// <summary>
        /// Changes only Status and the release operator and date, leaving title, content and the
        /// other columns untouched.
        /// </summary>
        string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "Announcements SET Status=@Status,Release_Operator_Code=@Release_Operator_Code,Release_Operator_Name=@Release_Operator_Name,Release_Date=@Release_Date WHERE RID=@RID";
        /// <summary>
        /// Sets Hits to an absolute value, so any increment has to be computed by the caller before
        /// calling UpdateHis.
        /// </summary>
        string SQL_UPDATE_HITS = "UPDATE " + Tb_Prefix + "Announcements SET Hits=@Hits WHERE RID=@RID";
string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Announcements WHERE RID=@RID";
/// <summary>
/// Same text as SQL_GETENTITY; ExistsByID only tests whether a row comes back.
/// </summary>
string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Announcements WHERE RID=@RID";
/// <summary>
/// Matches on the creator's name, so it answers whether that operator has created any announcement,
/// not whether a particular one exists.
/// </summary>
string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Announcements WHERE Create_Operator_Name=@Create_Operator_Name";
string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Announcements";
string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Announcements";
/// <summary>
/// {0} is filled by String.Format in GetTopXDataList; a topNum of 5 gives "SELECT TOP 5 * FROM "
/// followed by the prefixed table name.
/// </summary>
string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM "   + Tb_Prefix + "Announcements";
/// <summary>
/// Stored procedure called by the paged GetDataList with CommandType.StoredProcedure, so a
/// procedure with this prefixed name must exist in the database.
/// </summary>
string PRO_GETLIST = Tb_Prefix + "Pager201301";
		#endregion
        #region SqlParameters
		/// <summary>
		/// Replaced by Insert, Update, UpdateStatus and UpdateHis before they execute, and read by
		/// GetTopXDataList, which sends whatever array the last of those calls on this instance
		/// left, or null if none ran.
		/// </summary>
		private SqlParameter[] parms;
		#endregion

		/// <summary>
		/// 插入操作
		/// </summary>
		/// <param name="entity">实体</param>		
		/// <returns>是否操作成功</returns>
		public bool Insert(AnnouncementInfo entity)
		{
            try
            {
                // Builds a fresh array from the entity and stores it in the shared parms field
                // before the statement runs.
                parms = GetParameters(entity);
                int rowAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_INSERT,
                    parms);
                // True when the server reports at least one affected row; a statement that affects
                // nothing returns false rather than throwing.
                return rowAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message of the original exception is kept; its type and stack trace are
                // not carried into the new Exception.
                throw new Exception(CODE_PATH + "Announcement.Insert(...):" + ex.Message);
            }
		}

		/// <summary>
		/// 删除操作
		/// </summary>
		/// <param name="rID">ID</param>		
		/// <returns>是否操作成功</returns>
		public bool Delete(int rID)
		{		
			try
            {
                // Uses a local array, so Delete leaves the shared parms field unchanged.
                SqlParameter[] parameters = GetKeyParameter(rID);
                int rowAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_DELETE,
                    parameters);
                // An RID with no matching row gives 0 affected rows and so returns false.
                return rowAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.Delete(...):" + ex.Message);
            }
		}

		/// <summary>
		/// 更新操作
		/// </summary>
		/// <param name="entity">实体</param>		
		/// <returns>是否操作成功</returns>
		public bool Update(AnnouncementInfo entity)
		{
			try
            {  
                // @RID from the entity drives the WHERE clause, so an entity whose RID matches no
                // row returns false instead of being inserted.
                parms = GetParameters(entity);
                int rowAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_UPDATE,
                    parms);
                return rowAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.Update(...):" + ex.Message);
            }
		}

        /// <summary>
		/// 更新公告状态
		/// </summary>
		/// <param name="key">主键</param>
		/// <param name="value">值</param>
        /// <param name="operatorCode">操作人代码</param>
        /// <param name="operatorName">操作人名称</param>
        /// <param name="operateDateTime">操作时间</param>
		/// <returns>是否操作成功</returns>
		public bool UpdateStatus(string key, string value, string operatorCode, string operatorName, DateTime operateDateTime)
		{
            try
            {
                // key is parsed to the integer RID inside the try, so a non-numeric key such as
                // "abc" makes int.Parse throw, and the error surfaces through the wrapped
                // exception.
                parms = new SqlParameter[]
				{
                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar, value),
                    SQLHelper.MakeInParam("@Release_Operator_Code",SqlDbType.VarChar, operatorCode),
                    SQLHelper.MakeInParam("@Release_Operator_Name",SqlDbType.VarChar, operatorName),
                    SQLHelper.MakeInParam("@Release_Date",SqlDbType.VarChar, operateDateTime),
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, int.Parse(key))
				};
                int rowAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, 
                    CommandType.Text, 
                    SQL_UPDATE_STATUS,
                    parms);
                // The new status is written together with the operator and time in the Release_*
                // columns, so one call records both the change and who made it.
                return rowAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.UpdateStatus(...):" + ex.Message);
            }
		}

        /// <summary>
		/// 更新公告公告点击量
		/// </summary>
		/// <param name="key">主键</param>
		/// <param name="hits">点击量</param>
		/// <returns>是否操作成功</returns>
		public bool UpdateHis(string key, int hits)
        {
            try
            {
                // Same key handling as UpdateStatus: the string key is parsed to the int RID, and
                // a non-numeric key ends in the wrapped exception.
                parms = new SqlParameter[]
				{
                    SQLHelper.MakeInParam("@Hits", SqlDbType.Int, hits),
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, int.Parse(key))
				};
                int rowAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, 
                    CommandType.Text, 
                    SQL_UPDATE_HITS,
                    parms);
                return rowAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.UpdateHits(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 判断是否存在该记录(传入...)
		/// </summary>
		/// <param name="rID">ID</param>		
		/// <returns>是否存在，true:存在；false:不存在</returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false; //默认不存在该记录
            try
            {
                SqlParameter[] parameters = GetKeyParameter(rID);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_EXISTS_BY_ID,
                    parameters);
                // One Read is enough, because any returned row means the RID exists; the reader is
                // closed before returning in both outcomes.
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在该记录(传入...)
        /// </summary>
        /// <param name="create_Operator_Name">create_Operator_Name</param>		
        /// <returns>是否存在，true:存在；false:不存在</returns>
        public bool ExistsByName(string create_Operator_Name)
        {
            bool exists = false; //默认不存在该记录
            try
            {
                // Built locally rather than through a helper, because the lookup key is the
                // creator name instead of RID.
                SqlParameter[] parameters = {
												SQLHelper.MakeInParam("@Create_Operator_Name",SqlDbType.VarChar,create_Operator_Name)
											};
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_EXISTS_BY_NAME,
                    parameters);
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.ExistsByName(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 检索记录
		/// </summary>
		/// <param name="rID">ID</param>
		/// <returns>实体</returns>
		public AnnouncementInfo GetEntity(int rID)
		{
			// Created before the query, so an RID with no row returns this entity with default
			// property values instead of null. Callers must check a field such as RID to tell a
			// miss from a hit.
			AnnouncementInfo entity = new AnnouncementInfo();
			try
            {
                SqlParameter[] parameters = GetKeyParameter(rID);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_GETENTITY,
                    parameters);
				if(rdr.Read())
				{
					entity.RID =  Convert.ToInt32(rdr["RID"]);
                    entity.Announcement_Type = rdr["Announcement_Type"].ToString();//类型
                    entity.Title = rdr["Title"].ToString();//标题
                    entity.Content = rdr["Content"].ToString();//内容
                    // Convert.ToDateTime and Convert.ToInt32 throw on DBNull, so a NULL in RID,
                    // Create_Date, Release_Date or Hits fails the whole read with the wrapped
                    // exception, while the string columns turn NULL into an empty string through
                    // ToString.
                    entity.Create_Date = Convert.ToDateTime(rdr["Create_Date"]);//发布日期
                    entity.Create_Operator_Code = rdr["Create_Operator_Code"].ToString();//操作者代码
                    entity.Create_Operator_Name = rdr["Create_Operator_Name"].ToString();//操作者名称
                    entity.Release_Date = Convert.ToDateTime(rdr["Release_Date"]);//审核日期
                    entity.Release_Operator_Code = rdr["Release_Operator_Code"].ToString();//操作者代码
                    entity.Release_Operator_Name = rdr["Release_Operator_Name"].ToString();//操作者名称
                    entity.Release_Shop_Code = rdr["Release_Shop_Code"].ToString();//操作店铺代码
                    entity.Release_Shop_Name = rdr["Release_Shop_Name"].ToString();//操作店铺名称
                    entity.Hits = Convert.ToInt32(rdr["Hits"]);//点击量
                    entity.Is_Highlight = rdr["Is_Highlight"].ToString();//公告是否高亮
                    entity.Is_SetTop = rdr["Is_SetTop"].ToString();//是否置顶
                    entity.Status = rdr["Status"].ToString();//公告是否发布
                    entity.Last_Edit_Log = rdr["Last_Edit_Log"].ToString();//修改记录
                    entity.Row_State = rdr["Row_State"].ToString();	//行状态
				}
                rdr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetEntity(...):" + ex.Message);
            }
		}

		/// <summary>
		/// 取得数据集
		/// </summary>
		/// <param name="sqlFilter">Sql过滤字符串</param>
		/// <param name="orderBy">排序表达式</param>
		/// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //==过滤字符串检查 开始==//
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // Trim runs after ToUpper, so leading spaces do not hide a keyword: " where Title='a'"
            // and "And x=1" are both rejected. The check is a plain prefix test, so a filter
            // starting with a column whose name begins with WHERE or AND is rejected too.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //==过滤字符串检查 结束==//


            string sql = SQL_GETLIST;
            // The filter is appended after "WHERE 1=1 AND", which is why it must not start with
            // WHERE or AND. For example, the filter Title='a' with orderBy "RID DESC" gives SELECT
            // * FROM the prefixed table WHERE 1=1 AND Title='a' ORDER BY RID DESC.
            if (!string.IsNullOrEmpty(sqlFilter))
                sql += " WHERE 1=1 AND " + sqlFilter + "";
            // A null or empty orderBy adds no ORDER BY clause, leaving the row order to the
            // server.
            if (!string.IsNullOrEmpty(orderBy))
                sql = sql + " ORDER BY " + orderBy;

            try
            {
                // The filter and order-by are part of the SQL text itself, so no parameters are
                // sent, and their SQL syntax is entirely the caller's.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);

                // Only the first table of the returned DataSet is handed back.
                return ds.Tables[0];


            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paged variant. It performs the same filter check, then hands the table name, the filter
        /// without any WHERE prefix, RID as the key column, the order-by, the page index and the
        /// page size to the paging stored procedure, which builds the query itself.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //==过滤字符串检查 开始==//
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //==过滤字符串检查 结束==//

            SqlParameter[] parameters ={   
                                           SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix +  "Announcements")
                                         , SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter)
                                         , SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID")
                                         , SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy)
                                         , SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage)
                                         , SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
                                      };
            try
            {
                // Runs on the inherited ConnectionString rather than DBConfig.ConnectionString, so
                // both must point at the same database for paged and unpaged results to agree.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,
                    CommandType.StoredProcedure,
                    PRO_GETLIST,
                    parameters);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取得记录数
        /// </summary>
        /// <param name="sqlFilter">sqlFilter</param>
        /// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                //==过滤字符串检查 开始==//
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                // The filter check here runs inside the try, so a filter starting with WHERE or
                // AND comes back wrapped with CODE_PATH, unlike in GetDataList, where it is thrown
                // unwrapped.
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                //==过滤字符串检查 结束==//

                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                // Unlike GetDataList, there is no 1=1 prefix: the filter Title='a' gives SELECT
                // COUNT(*) FROM the prefixed table WHERE Title='a', and an empty filter leaves
                // only a trailing space.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int in SQL Server, so the unboxing cast matches. Like the
                // paged query, the count uses the inherited ConnectionString.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Same filter check and text building as GetDataList, except TOP {0} is filled from topNum
        /// first. A topNum of 10, an empty filter and orderBy "Hits DESC" give SELECT TOP 10 * FROM
        /// the prefixed table ORDER BY Hits DESC.
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            //==过滤字符串检查 开始==//
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //==过滤字符串检查 结束==//


            string sql = String.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
                sql += " WHERE 1=1 AND " + sqlFilter + "";
            if (!string.IsNullOrEmpty(orderBy))
                sql = sql + " ORDER BY " + orderBy;

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }


        }
        #endregion

        #region private

        /// <summary>
        /// 取构造SqlParameter[]
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetParameters(AnnouncementInfo entity)
        {

            // Names must match the @ placeholders in SQL_INSERT and SQL_UPDATE. @RID and @Hits go
            // as Int, @Content as Text, the two dates as DateTime and the rest as VarChar.
            SqlParameter[] parameters = 
{
					SQLHelper.MakeInParam("@RID",SqlDbType.Int, entity.RID),
                    SQLHelper.MakeInParam("@Announcement_Type",SqlDbType.VarChar, entity.Announcement_Type),
                    SQLHelper.MakeInParam("@Title",SqlDbType.VarChar, entity.Title),
                    SQLHelper.MakeInParam("@Content",SqlDbType.Text, entity.Content),
                    SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime, entity.Create_Date),
                    SQLHelper.MakeInParam("@Create_Operator_Code",SqlDbType.VarChar, entity.Create_Operator_Code),
                    SQLHelper.MakeInParam("@Create_Operator_Name",SqlDbType.VarChar, entity.Create_Operator_Name),
                    SQLHelper.MakeInParam("@Release_Date",SqlDbType.DateTime, entity.Release_Date),
                    SQLHelper.MakeInParam("@Release_Operator_Code",SqlDbType.VarChar, entity.Release_Operator_Code),
                    SQLHelper.MakeInParam("@Release_Operator_Name",SqlDbType.VarChar, entity.Release_Operator_Name),
                    SQLHelper.MakeInParam("@Release_Shop_Code",SqlDbType.VarChar, entity.Release_Shop_Code),
                    SQLHelper.MakeInParam("@Release_Shop_Name",SqlDbType.VarChar, entity.Release_Shop_Name),
                    SQLHelper.MakeInParam("@Hits",SqlDbType.Int, entity.Hits),
                    SQLHelper.MakeInParam("@Is_Highlight",SqlDbType.VarChar, entity.Is_Highlight),
                    SQLHelper.MakeInParam("@Is_SetTop",SqlDbType.VarChar, entity.Is_SetTop),
                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar, entity.Status),
                    SQLHelper.MakeInParam("@Last_Edit_Log",SqlDbType.VarChar, entity.Last_Edit_Log),
                    SQLHelper.MakeInParam("@Row_State",SqlDbType.VarChar, entity.Row_State)
				};
            return parameters;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parameters ={ 
                        SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID) 
										};
            return parameters;
        }
 
        #endregion
		#endregion
	}
}
