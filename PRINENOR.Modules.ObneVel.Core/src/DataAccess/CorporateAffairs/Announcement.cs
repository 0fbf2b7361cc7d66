/*
 * Gives the announcement feature its SQL Server access to the Announcements table. It covers
 * inserts, full-row updates, status and hit-count updates, a soft delete, lookups by id or by
 * creator name, and filtered lists, paged lists and counts. Every statement is a prefixed SQL
 * string built per instance and run through SQLHelper with named parameters from GetParameters or
 * GetKeyParameter. Each call passes only a connection string, so no two calls share a transaction.
 * Database errors inside each try are rethrown as a plain Exception whose message starts with
 * CODE_PATH and the method name. The list and count methods take a bare condition and reject one
 * that starts with WHERE or AND.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.CorporateAffairs;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.CorporateAffairs
{
    /// <summary>
    /// 公告数据层
    /// </summary>
    public class Announcement : DAOBase
    {
        /// <summary>
        /// Each method appends its own name to this prefix. Insert, for example, produces
        /// "DAL.Announcement.Announcement.Insert(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.Announcement.";

        /// <summary>
        /// Insert, Update, UpdateStatus and UpdateHis overwrite this array on each call. Delete,
        /// the Exists methods, GetEntity and the paged GetDataList declare a local array of the
        /// same name that hides it.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// The field is static, so it holds DBConfig's prefix by the time the instance SQL strings
        /// below read it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private string SQL_INSERT = string.Concat("INSERT INTO ", Tb_Prefix, "Announcements(Announcement_Type,Title,Content,Create_Date,Create_Operator_Code,Create_Operator_Name,Release_Date,Release_Operator_Code,Release_Operator_Name,Release_Shop_Code,Release_Shop_Name,Hits,Is_Highlight,Is_SetTop,Status,Last_Edit_Log,Row_State)VALUES(@Announcement_Type,@Title,@Content,@Create_Date,@Create_Operator_Code,@Create_Operator_Name,@Release_Date,@Release_Operator_Code,@Release_Operator_Name,@Release_Shop_Code,@Release_Shop_Name,@Hits,@Is_Highlight,@Is_SetTop,@Status,@Last_Edit_Log,@Row_State)");
        /// <summary>
        /// This is a soft delete: the row stays and only Row_State becomes '2'. ExistsByID,
        /// GetEntity and the list queries still find the row unless a filter excludes that state.
        /// </summary>
        private string SQL_DELETE = string.Concat("UPDATE ", Tb_Prefix, "Announcements SET Row_State='2' WHERE RID=@RID");
        /// <summary>
        /// The statement rewrites every column, including the Create_* columns and Hits, from the
        /// entity. The caller must pass a fully loaded entity, for example one from GetEntity, or
        /// those values are replaced by whatever the entity holds.
        /// </summary>
        private string SQL_UPDATE = string.Concat("UPDATE ", Tb_Prefix, "Announcements SET Announcement_Type=@Announcement_Type,Title=@Title,Content=@Content,Create_Date=@Create_Date,Create_Operator_Code=@Create_Operator_Code,Create_Operator_Name=@Create_Operator_Name,Release_Date=@Release_Date,Release_Operator_Code=@Release_Operator_Code,Release_Operator_Name=@Release_Operator_Name,Release_Shop_Code=@Release_Shop_Code,Release_Shop_Name=@Release_Shop_Name,Hits=@Hits,Is_Highlight=@Is_Highlight,Is_SetTop=@Is_SetTop,Status=@Status,Last_Edit_Log=@Last_Edit_Log,Row_State=@Row_State WHERE RID=@RID");
        /// <summary>
        /// Only Status and the three release columns change; title, content and Hits stay as they
        /// are.
        /// </summary>
        private string SQL_UPDATE_STATUS = string.Concat("UPDATE ", Tb_Prefix, "Announcements SET Status=@Status,Release_Operator_Code=@Release_Operator_Code,Release_Operator_Name=@Release_Operator_Name,Release_Date=@Release_Date WHERE RID=@RID");
        /// <summary>
        /// Hits is set to an absolute value, not incremented, so the caller works out the new
        /// count.
        /// </summary>
        private string SQL_UPDATE_HITS = string.Concat("UPDATE ", Tb_Prefix, "Announcements SET Hits=@Hits WHERE RID=@RID");
        private string SQL_GETENTITY = string.Concat("SELECT * FROM ", Tb_Prefix, "Announcements WHERE RID=@RID");
        /// <summary>
        /// The text is the same as SQL_GETENTITY; ExistsByID only tests whether a first row comes
        /// back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = string.Concat("SELECT * FROM ", Tb_Prefix, "Announcements WHERE RID=@RID");
        /// <summary>
        /// The query matches any announcement with that creator name, whatever its Row_State.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = string.Concat("SELECT * FROM ", Tb_Prefix, "Announcements WHERE Create_Operator_Name=@Create_Operator_Name");
        private string SQL_GETLIST = string.Concat("SELECT * FROM ", Tb_Prefix, "Announcements");
        private string SQL_GETLIST_CNT = string.Concat("SELECT COUNT(*) FROM ", Tb_Prefix, "Announcements");
        /// <summary>
        /// Name of the paging stored procedure, with the table prefix, which the paged GetDataList
        /// calls with the table, filter, key, order and page arguments.
        /// </summary>
        private string PRO_GETLIST = string.Concat(Tb_Prefix, "Pager201301");


        /// <summary>
        /// 向Announcements表插入一条数据。
        /// </summary>
        /// <param name="entity">参数实体</param>
        /// <returns>插入成功即返回true,否则返回false</returns>
        public bool Insert(AnnouncementInfo entity)
        {
            try
            {
                // GetParameters builds all columns plus @RID; the INSERT text just leaves @RID
                // unused.
                parms = GetParameters(entity);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // The new exception keeps only the caught exception's message text, behind the
                // CODE_PATH prefix.
                throw new Exception(CODE_PATH + "Announcement.Insert(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 从Announcements表删除一条数据。(标记Row_State为删除)
        /// </summary>
        /// <param name="rID">参数</param>
        /// <returns>成功返回true,否则返回false</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // Returns false when no row has this RID. A row already marked '2' still matches
                // and is counted, so deleting it again returns true.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.Delete(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 更新Announcements表的一条数据。
        /// </summary>
        /// <param name="entity">参数实体</param>
        /// <returns>成功返回true,否则返回false</returns>
        public bool Update(AnnouncementInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                // entity.RID picks the row through WHERE RID=@RID. An RID that matches no row
                // updates nothing and returns false.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 更新公告发布状态
        /// </summary>
        /// <param name="key">公告ID</param>
        /// <param name="value">发布状态</param>
        /// <returns>成功返回true,否则返回false</returns>
        public bool UpdateStatus(string key, string value, string operatorCode, string operatorName, DateTime operateDateTime)
        {
            try
            {
                // key goes through int.Parse inside the try, so a non-numeric key surfaces as the
                // wrapped exception, not as a FormatException.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar, value),
                    SQLHelper.MakeInParam("@Release_Operator_Code",SqlDbType.VarChar,operatorCode),
                    SQLHelper.MakeInParam("@Release_Operator_Name",SqlDbType.VarChar,operatorName),
                    SQLHelper.MakeInParam("@Release_Date",SqlDbType.VarChar,operateDateTime),
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,int.Parse(key))
                };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.UpdateStatus(...):" + ex.Message);
            }
        }



        /// <summary>
        /// 更新公告浏览人次
        /// </summary>
        /// <param name="key">公告ID</param>
        /// <param name="hits">浏览人次</param>
        /// <returns>成功返回true,否则返回false</returns>
        public bool UpdateHis(string key, int hits)
        {
            try
            {
                // key is parsed the same way as in UpdateStatus, and hits is written as given.
                parms = new SqlParameter[]{                    
                    SQLHelper.MakeInParam("@Hits",SqlDbType.Int, hits),                    
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,int.Parse(key))
                };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_HITS, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.UpdateHits(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 判断ID是否已经存在
        /// </summary>
        /// <param name="rID">公告ID</param>
        public bool ExistsByID(int rID)
        {
            bool result = false;

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One row is enough to return true; no column is read.
                if (sdr.Read())
                {
                    result = true;
                }
                sdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.ExistsByID(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 判断创建人姓名是否已经存在
        /// </summary>
        /// <param name="create_Operator_Name">创建人姓名</param>
        public bool ExistsByName(string create_Operator_Name)
        {
            bool result = false;

            try
            {
                SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@Create_Operator_Name", SqlDbType.VarChar, create_Operator_Name) };
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (sdr.Read())
                {
                    result = true;
                }
                sdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.ExistsByName(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据主键获取一个实体.
        /// </summary>
        /// <param name="rID">公告ID</param>
        /// <returns>公告实体</returns>
        public AnnouncementInfo GetEntity(int rID)
        {
            // The entity is created before the query, so an unknown rID returns this blank
            // instance, not null. Callers have to check a field to tell the two cases apart.
            AnnouncementInfo entity = new AnnouncementInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (sdr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDateTime throw on a NULL column, and that
                    // error lands in the catch. The string columns use ToString, which turns NULL
                    // into an empty string.
                    entity.RID = Convert.ToInt32(sdr["RID"]);
                    entity.Announcement_Type = sdr["Announcement_Type"].ToString();
                    entity.Title = sdr["Title"].ToString();
                    entity.Content = sdr["Content"].ToString();
                    entity.Create_Date = Convert.ToDateTime(sdr["Create_Date"]);
                    entity.Create_Operator_Code = sdr["Create_Operator_Code"].ToString();
                    entity.Create_Operator_Name = sdr["Create_Operator_Name"].ToString();
                    entity.Release_Date = Convert.ToDateTime(sdr["Release_Date"]);
                    entity.Release_Operator_Code = sdr["Release_Operator_Code"].ToString();
                    entity.Release_Operator_Name = sdr["Release_Operator_Name"].ToString();
                    entity.Release_Shop_Code = sdr["Release_Shop_Code"].ToString();
                    entity.Release_Shop_Name = sdr["Release_Shop_Name"].ToString();
                    entity.Hits = Convert.ToInt32(sdr["Hits"]);
                    entity.Is_Highlight = sdr["Is_Highlight"].ToString();
                    entity.Is_SetTop = sdr["Is_SetTop"].ToString();
                    entity.Status = sdr["Status"].ToString();
                    entity.Last_Edit_Log = sdr["Last_Edit_Log"].ToString();
                    entity.Row_State = sdr["Row_State"].ToString();
                }
                sdr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetEntity(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取所有数据
        /// </summary>
        /// <param name="sqlFilter">条件语句(注意:不能以where 和 and开头)</param>
        /// <param name="orderBy">排序字段和方式</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // 检查是否是以非法的字符开头
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            // Trimming and upper-casing make the check ignore case and leading spaces. " where
            // Status='1'" becomes "WHERE STATUS='1'" and is rejected.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // These two checks run before the try, so their messages reach the caller without the
            // CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Example: filter "Status='1'" with order "Release_Date DESC" gives SELECT * FROM
            // <prefix>Announcements WHERE 1=1 AND Status='1' ORDER BY Release_Date DESC. An empty
            // filter adds no WHERE clause.
            string strSQL = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
                strSQL += " WHERE 1=1 AND " + sqlFilter;
            // orderBy is pasted after ORDER BY as raw text, so it must be column names with
            // optional ASC or DESC.
            if (!string.IsNullOrEmpty(orderBy))
                strSQL += " ORDER BY " + orderBy;

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据  分页
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">条件语句(注意:不能以where 和 and开头)</param>
        /// <param name="orderBy">排序字段和方式</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // 检查是否是以非法的字符开头
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            // This is the same prefix check as the unpaged overload. The filter reaches the
            // procedure as a bare condition, with no WHERE.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The table name is passed with its prefix, and RID is the key column. currPage and
            // pageSize go through unchanged, so their numbering is whatever Pager201301 expects.
            SqlParameter[] parms = new SqlParameter[]{
                  SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Announcements"),
                  SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                  SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
                  SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                  SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                  SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                };

            try
            {
                // This call uses the inherited ConnectionString property, where the other methods
                // use DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录数量
        /// </summary>
        /// <param name="sqlFilter">条件语句(注意:不能以where 和 and开头)</param>
        /// <returns>记录数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the prefix check runs inside the try, so its message reaches the caller
                // wrapped with CODE_PATH, unlike in the list methods.
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();

                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                // No 1=1 is added here. "Status='1'" gives SELECT COUNT(*) FROM
                // <prefix>Announcements WHERE Status='1', and an empty filter counts every row,
                // soft-deleted ones included.
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, so the unboxing cast holds. No parameters
                // are sent.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, strSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataListCnt(...):" + ex.Message);
            }
        }


        #region "私有方法"
        /// <summary>
        /// 把模型对应到参数对象
        /// </summary>
        /// <param name="entity">模型</param>
        /// <returns>参数</returns>
        private SqlParameter[] GetParameters(AnnouncementInfo entity)
        {
            // Builds all 18 named parameters with @RID first: INSERT ignores @RID, while UPDATE
            // uses it in its WHERE clause. Content is typed Text, and both dates are typed
            // DateTime.
            return new SqlParameter[] {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID)
,				SQLHelper.MakeInParam("@Announcement_Type", SqlDbType.VarChar,entity.Announcement_Type)
,				SQLHelper.MakeInParam("@Title", SqlDbType.VarChar,entity.Title)
,				SQLHelper.MakeInParam("@Content", SqlDbType.Text,entity.Content)
,				SQLHelper.MakeInParam("@Create_Date", SqlDbType.DateTime,entity.Create_Date)
,				SQLHelper.MakeInParam("@Create_Operator_Code", SqlDbType.VarChar,entity.Create_Operator_Code)
,				SQLHelper.MakeInParam("@Create_Operator_Name", SqlDbType.VarChar,entity.Create_Operator_Name)
,				SQLHelper.MakeInParam("@Release_Date", SqlDbType.DateTime,entity.Release_Date)
,				SQLHelper.MakeInParam("@Release_Operator_Code", SqlDbType.VarChar,entity.Release_Operator_Code)
,				SQLHelper.MakeInParam("@Release_Operator_Name", SqlDbType.VarChar,entity.Release_Operator_Name)
,				SQLHelper.MakeInParam("@Release_Shop_Code", SqlDbType.VarChar,entity.Release_Shop_Code)
,				SQLHelper.MakeInParam("@Release_Shop_Name", SqlDbType.VarChar,entity.Release_Shop_Name)
,				SQLHelper.MakeInParam("@Hits", SqlDbType.Int,entity.Hits)
,				SQLHelper.MakeInParam("@Is_Highlight", SqlDbType.VarChar,entity.Is_Highlight)
,				SQLHelper.MakeInParam("@Is_SetTop", SqlDbType.VarChar,entity.Is_SetTop)
,				SQLHelper.MakeInParam("@Status", SqlDbType.VarChar,entity.Status)
,				SQLHelper.MakeInParam("@Last_Edit_Log", SqlDbType.VarChar,entity.Last_Edit_Log)
,				SQLHelper.MakeInParam("@Row_State", SqlDbType.VarChar,entity.Row_State)
			};
        }

        /// <summary>
        /// 根据主键拼接参数
        /// </summary>
        /// <param name="rID">公告ID</param>
        /// <returns>参数</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Delete, ExistsByID and GetEntity share this single @RID parameter.
            return new SqlParameter[] { 
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
			};
        }

        #endregion
    }
}
