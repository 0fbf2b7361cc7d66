/*
 * Stores a row in the prefixed Announcement_View_Log table for each announcement view, holding the
 * announcement, the view date and the operator and shop codes and names, and reads rows back as
 * AnnouncementViewLogInfo objects. Single-row methods bind values through GetParameters or
 * GetKeyParameter. The list and count methods splice in filter text written by the caller after
 * rejecting a leading WHERE or AND, and the paged list passes that text to the Pager201301
 * procedure. Writes and single-row reads use DBConfig.ConnectionString, while the paged list and
 * the count use the instance ConnectionString set up by DAOBase.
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
	/// 数据访问类:AnnouncementViewLog
	/// </summary>
	public class AnnouncementViewLog : DAOBase
	{
		#region 增删改 ...
		/// <summary>
		/// 构造函数
		/// </summary>
		public AnnouncementViewLog()
		{}
		#region 基本方法

		/// <summary>
		/// Taken once from DBConfig when the class is first used, and it hides DAOBase's Tb_Prefix;
		/// the SQL strings below are built from it when each instance is created.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region SQL string
        /// <summary>
        /// Joined with the type and method name, so an Insert failure reads
        /// "DAL.AnnouncementViewLog.AnnouncementViewLog.Insert(...):" followed by the inner
        /// message.
        /// </summary>
        private const string CODE_PATH = "DAL.AnnouncementViewLog.";
		string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Announcement_View_Log(Announcement_ID,View_Date,Operator_Code,Operator_Name,Operator_Shop_Code,Operator_Shop_Name)VALUES(@Announcement_ID,@View_Date,@Operator_Code,@Operator_Name,@Operator_Shop_Code,@Operator_Shop_Name)";
		string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Announcement_View_Log WHERE RID=@RID";
		string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Announcement_View_Log SET Announcement_ID=@Announcement_ID,View_Date=@View_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Operator_Shop_Code=@Operator_Shop_Code,Operator_Shop_Name=@Operator_Shop_Name WHERE RID=@RID";
		string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Announcement_View_Log WHERE RID=@RID";
		/// <summary>
		/// Same text as SQL_GETENTITY; ExistsByID only checks whether a first row returns.
		/// </summary>
		string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Announcement_View_Log WHERE RID=@RID";
		/// <summary>
		/// Looks rows up by operator account, so a true result means that operator has at least one
		/// logged view.
		/// </summary>
		string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Announcement_View_Log WHERE Operator_Name=@Operator_Name";
		string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Announcement_View_Log";
		string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix+"Announcement_View_Log";
		string PRO_GETLIST = Tb_Prefix + "Pager201301";
		#endregion
        #region SqlParameters
		/// <summary>
		/// Holds the array from the most recent Insert or Update; every other method builds its own
		/// local array.
		/// </summary>
		private SqlParameter[] parms;
		#endregion

		/// <summary>
		/// 插入操作
		/// </summary>
		/// <param name="entity">实体</param>		
		/// <returns>是否操作成功</returns>
		public bool Insert(AnnouncementViewLogInfo entity)
		{
            try
            {
                parms = GetParameters(entity);
                // Runs on its own operation rather than in a caller's transaction, so each view
                // row is written independently.
                int rowAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_INSERT,
                    parms);
                // Zero affected rows gives false without an exception.
                return rowAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only ex.Message survives; the original exception type and stack trace are
                // dropped.
                throw new Exception(CODE_PATH + "AnnouncementViewLog.Insert(...):" + ex.Message);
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
                SqlParameter[] parameters = GetKeyParameter(rID);
                int rowAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_DELETE,
                    parameters);
                // false means no row had this RID.
                return rowAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AnnouncementViewLog.Delete(...):" + ex.Message);
            }
		}

		/// <summary>
		/// 更新操作
		/// </summary>
		/// <param name="entity">实体</param>		
		/// <returns>是否操作成功</returns>
		public bool Update(AnnouncementViewLogInfo entity)
		{
			try
            {  
                // entity.RID selects the row, and every other column, View_Date included, is
                // overwritten with the entity's values.
                parms = GetParameters(entity);
                int rowAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_UPDATE,
                    parms);
                return rowAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AnnouncementViewLog.Update(...):" + ex.Message);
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
                // A single Read is enough, since any returned row proves the RID exists.
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AnnouncementViewLog.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在该记录(传入...)
        /// </summary>
        /// <param name="operator_Name">operator_Name</param>		
        /// <returns>是否存在，true:存在；false:不存在</returns>
        public bool ExistsByName(string operator_Name)
        {
            bool exists = false; //默认不存在该记录
            try
            {
                SqlParameter[] parameters = {
												SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,operator_Name)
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
                throw new Exception(CODE_PATH + "AnnouncementViewLog.ExistsByName(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 检索记录
		/// </summary>
		/// <param name="rID">ID</param>
		/// <returns>实体</returns>
		public AnnouncementViewLogInfo GetEntity(int rID)
		{
			// Built before the query, so a missing RID returns this unfilled object instead of
			// null.
			AnnouncementViewLogInfo entity = new AnnouncementViewLogInfo();
			try
            {
                SqlParameter[] parameters = GetKeyParameter(rID);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_GETENTITY,
                    parameters);
				if(rdr.Read())
				{
					// A DBNull in RID, Announcement_ID or View_Date makes the Convert call throw,
					// which surfaces as the wrapped exception; a DBNull in a text column becomes
					// an empty string through ToString.
					entity.RID =  Convert.ToInt32(rdr["RID"]);
                    entity.Announcement_ID =  Convert.ToInt32(rdr["Announcement_ID"]);//公告ID(会员中心)
                    entity.View_Date = Convert.ToDateTime(rdr["View_Date"]);//查看日期
                    entity.Operator_Code = rdr["Operator_Code"].ToString();//操作人编号
                    entity.Operator_Name = rdr["Operator_Name"].ToString();//操作人帐号
                    entity.Operator_Shop_Code = rdr["Operator_Shop_Code"].ToString();//操作人店铺编号
                    entity.Operator_Shop_Name = rdr["Operator_Shop_Name"].ToString();//操作人店铺名称
				}
                // The values are already copied into the entity, so closing the reader here does
                // not affect the returned object.
                rdr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AnnouncementViewLog.GetEntity(...):" + ex.Message);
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
            // Trimming after upper-casing makes the prefix checks ignore case and leading spaces;
            // for example, "  and Operator_Name='x'" becomes "AND OPERATOR_NAME='X'" and is
            // rejected.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // The guard runs outside the try block, so this message reaches the caller without
                // the CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //==过滤字符串检查 结束==//


            string sql = SQL_GETLIST;
            // The 1=1 lets the caller's filter follow AND. For example, "Announcement_ID=3" with
            // orderBy "View_Date DESC" gives SELECT * FROM Tb_Prefix+Announcement_View_Log WHERE
            // 1=1 AND Announcement_ID=3 ORDER BY View_Date DESC.
            if (!string.IsNullOrEmpty(sqlFilter))
                sql += " WHERE 1=1 AND " + sqlFilter + "";
            // A null or empty orderBy adds no ORDER BY, leaving the row order to the database.
            if (!string.IsNullOrEmpty(orderBy))
                sql = sql + " ORDER BY " + orderBy;

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);

                return ds.Tables[0];


            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AnnouncementViewLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paged variant with the same guard. The filter text, the key column RID, orderBy and the
        /// page values go to Pager201301 as parameters instead of being spliced into SQL here.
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
                                           SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix +  "Announcement_View_Log")
                                         , SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter)
                                         , SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID")
                                         , SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy)
                                         , SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage)
                                         , SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
                                      };
            try
            {
                // The instance ConnectionString differs from DBConfig.ConnectionString only if the
                // other DAOBase constructor was used or the public field was reassigned.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,
                    CommandType.StoredProcedure,
                    PRO_GETLIST,
                    parameters);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AnnouncementViewLog.GetDataList(...):" + ex.Message);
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
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // Here the guard is inside the try block, so a rejected filter is rethrown wrapped
                // with the GetDataListCnt prefix.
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
                // Without 1=1 the filter follows WHERE directly. For example,
                // "Operator_Shop_Code='S01'" gives SELECT COUNT(*) FROM
                // Tb_Prefix+Announcement_View_Log WHERE Operator_Shop_Code='S01', and an empty
                // filter counts every row.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) yields an int, so the cast unboxes the scalar directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AnnouncementViewLog.GetDataListCnt(...):" + ex.Message);
            }
        }
		#endregion

        #region private

        /// <summary>
        /// 取构造SqlParameter[]
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetParameters(AnnouncementViewLogInfo entity)
        {

            // One parameter for each column plus @RID, serving both SQL_INSERT and SQL_UPDATE, so
            // a column added to either statement needs an entry here; View_Date is sent as
            // DateTime.
            SqlParameter[] parameters = 
{
					SQLHelper.MakeInParam("@RID",SqlDbType.Int, entity.RID),
                    SQLHelper.MakeInParam("@Announcement_ID",SqlDbType.Int, entity.Announcement_ID),
                    SQLHelper.MakeInParam("@View_Date",SqlDbType.DateTime, entity.View_Date),
                    SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar, entity.Operator_Code),
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar, entity.Operator_Name),
                    SQLHelper.MakeInParam("@Operator_Shop_Code",SqlDbType.VarChar, entity.Operator_Shop_Code),
                    SQLHelper.MakeInParam("@Operator_Shop_Name",SqlDbType.VarChar, entity.Operator_Shop_Name)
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
