/*
 * Reads and writes rows of the prefixed Member_Consume_Items_DeviceIDs table, each pairing an
 * integer ItemID with a string DeviceID under the integer key RID. Single-row calls (insert,
 * delete, update, existence check, fetch) bind their values through GetParameters or
 * GetKeyParameter. The list calls either build SQL text from a caller's filter and sort clause or
 * pass them to the paging procedure named by PRO_GETLIST. Insert runs inside the caller's
 * SqlTransaction, while every other call opens its work from a connection string. Insert and
 * Update keep their parameter array in the shared field parms, and each database failure is
 * rethrown as a plain Exception prefixed with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Core.Config;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    /// <summary>
    /// MemberConsumeItemDeviceID数据访问类:Member_Consume_Items_DeviceIDs
    /// </summary>
    public class MemberConsumeItemDeviceID : DAOBase
    {
        /// <summary>
        /// 代码定位路径
        /// </summary>
        private const string CODE_PATH = "DAL.MemberConsumeItemDeviceID.";

        #region 私有字段
        /// <summary>
        /// Static, so it is read from DBConfig once when the type is first used; the instance SQL
        /// strings below are built from it, so every query here targets the same prefixed table
        /// name.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// 插入用的SQL
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_Consume_Items_DeviceIDs(ItemID,DeviceID)VALUES(@ItemID,@DeviceID)";

        /// <summary>
        /// 删除用的SQL
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_Consume_Items_DeviceIDs WHERE RID=@RID";

        /// <summary>
        /// 更新用的SQL
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_Consume_Items_DeviceIDs SET ItemID=@ItemID,DeviceID=@DeviceID WHERE RID=@RID";

        /// <summary>
        /// 读取单实体用的sql
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Consume_Items_DeviceIDs WHERE RID=@RID";

        /// <summary>
        /// 判断是否存在某记录用的SQL
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_Consume_Items_DeviceIDs WHERE RID=@RID";

        /// <summary>
        /// 判断是否存在某记录用的SQL
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_Consume_Items_DeviceIDs WHERE ";

        /// <summary>
        ///取集合用的sql
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_Consume_Items_DeviceIDs";

        /// <summary>
        ///取记录总数用的sql
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Consume_Items_DeviceIDs";

        /// <summary>
        ///取集合用的sql
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Member_Consume_Items_DeviceIDs";

        /// <summary>
        ///集合分页存储过程名称
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";


        /// <summary>
        /// sql参数
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        #region 数据操作方法

        /// <summary>
        /// 增加记录
        /// </summary>
		public bool Insert(MemberConsumeItemDeviceIDInfo entity, SqlTransaction trans)
        {
            try
            {
                // GetParameters also adds @RID, which SQL_INSERT never references, so entity.RID
                // is not written and only ItemID and DeviceID reach the new row.
                parms = GetParameters(entity);
                // Runs on the caller's transaction, so the row is only kept if the caller commits
                // trans; opening, committing and disposing it stay with the caller.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // ExecuteNonQuery returns the affected-row count, so a one-row insert gives 1 and
                // thus true.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // The new Exception carries only the original message text and no inner exception,
                // so callers see "DAL.MemberConsumeItemDeviceID.Insert(...):" followed by the SQL
                // error text.
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
		public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Runs on its own connection, not inside any caller transaction.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False only means no row had that RID; it is not treated as an error.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新记录
        /// </summary>
		public bool Update(MemberConsumeItemDeviceIDInfo entity)
        {
            try
            {
                // SQL_UPDATE finds the row by RID and overwrites both ItemID and DeviceID, so a
                // caller changing one field must pass the other's current value as well.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // Returns false when no row has entity.RID.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        /// <summary>
        ///存在记录
        /// </summary>
		public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // SQL_EXISTS_BY_ID selects whole rows, but only whether a first row can be read
                // decides the answer; the row content is never looked at.
                if (dr.Read()) result = true;
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        ///获取单个实体
        /// </summary>
		public MemberConsumeItemDeviceIDInfo GetEntity(int rID)
        {
            // Created before the query, so a missing RID still yields an entity, never null,
            // holding whatever its constructor set; callers must inspect its fields to tell "not
            // found" apart.
            MemberConsumeItemDeviceIDInfo entity = new MemberConsumeItemDeviceIDInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Only the first row read is copied into the entity.
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 填充实体
        /// </summary>
        private void FillEntity(MemberConsumeItemDeviceIDInfo entity, SqlDataReader dr)
        {
			// Convert.ToInt32 throws InvalidCastException on DBNull, so a NULL RID or ItemID makes
			// GetEntity fail through its catch, unlike ConvertDataRowToEntity, which skips NULL
			// columns.
			entity.RID=Convert.ToInt32(dr["RID"]);
			entity.ItemID=Convert.ToInt32(dr["ItemID"]);
			// A NULL DeviceID becomes an empty string here, because DBNull's ToString returns an
			// empty string.
			entity.DeviceID=dr["DeviceID"].ToString();
		}

        /// <summary>
        ///获取集合
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null is treated as "no filter" so the string checks below can run.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

            // The checks use a trimmed upper-case copy, so " where x=1" or "And x=1" are rejected
            // too, and so is any filter whose first name merely starts with those letters, such as
            // "AndroidFlag=1"; the filter itself is appended untrimmed.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The filter must be a bare condition because the code below adds its own WHERE 1=1
            // AND, and a second WHERE or a leading AND would make invalid SQL.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string SQL_STRING = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: sqlFilter "ItemID=5" with orderBy "RID DESC" gives SELECT * FROM
                // <prefix>Member_Consume_Items_DeviceIDs WHERE 1=1 AND ItemID=5 ORDER BY RID DESC.
                SQL_STRING += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended as raw SQL text; with null or empty orderBy the row order is
                // left to the database.
                SQL_STRING += " ORDER BY " + orderBy;
            }
            try
            {
                // Only the first table of the DataSet is returned; the validation exceptions above
                // are thrown outside this try, so they reach the caller without the CODE_PATH
                // prefix.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_STRING).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }

        }

        /// <summary>
        ///获取分页集合
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //组合查询字符串
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // Same prefix rules as the unpaged overload, though here the filter is not wrapped in
            // WHERE 1=1 AND but passed to the procedure as it is.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The procedure receives the table name, the filter, RID as key column, the sort
            // clause and the page position; how it pages with them is decided inside the procedure
            // named by PRO_GETLIST.
            SqlParameter[] parms = new SqlParameter[6]{
            SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Member_Consume_Items_DeviceIDs"),
            SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
            SQLHelper.MakeInParam("@KeyFieldName" ,SqlDbType.VarChar,"RID"),
            SQLHelper.MakeInParam("@OrderBy" ,SqlDbType.VarChar,orderBy),
            SQLHelper.MakeInParam("@PageIndex" ,SqlDbType.Int,currPage),
            SQLHelper.MakeInParam("@PageSize" ,SqlDbType.Int,pageSize)
            };

            try
            {
                // Uses the ConnectionString member reached through DAOBase, while the unpaged list
                // methods use DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///获取记录行数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // Here the prefix checks sit inside the try, so their message is rethrown with
            // "DAL.MemberConsumeItemDeviceID.GetDataListCnt(...):" in front.
            try
            {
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

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Only WHERE is added, not 1=1 AND: "ItemID=5" gives SELECT COUNT(*) FROM
                    // <prefix>Member_Consume_Items_DeviceIDs WHERE ItemID=5, and an empty filter
                    // leaves just a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string SQL_STRING = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) yields a SQL int, so the boxed scalar unboxes directly to int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQL_STRING);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        ///获取前X条记录集合
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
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

            // topNum fills the {0} placeholder: 10 gives SELECT TOP 10 * FROM
            // <prefix>Member_Consume_Items_DeviceIDs, 0 returns no rows, and a negative value is
            // refused by SQL Server and surfaces through the catch below.
            string SQL_STRING = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Filter and sort are added as in GetDataList, so TOP takes the first rows after
                // ORDER BY is applied.
                SQL_STRING += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                SQL_STRING += " ORDER BY " + orderBy;
            }
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_STRING).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }

        }
        #endregion

        #region 模型->参数
        /// <summary>
        /// 模型转化为参数集合
        /// </summary>
        private SqlParameter[] GetParameters(MemberConsumeItemDeviceIDInfo entity)
        {
            // Shared by Insert and Update; the names here must stay in step with the
            // @-placeholders in SQL_INSERT and SQL_UPDATE, since a placeholder without a matching
            // parameter fails when the command runs.
            return new SqlParameter[]{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
					SQLHelper.MakeInParam("@ItemID", SqlDbType.Int, entity.ItemID),
					SQLHelper.MakeInParam("@DeviceID", SqlDbType.VarChar,entity.DeviceID)};
        }

        /// <summary>
        /// 返回主键参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Used by Delete, ExistsByID and GetEntity, whose SQL all filter on @RID alone.
            return new SqlParameter[]{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)};
        }
        #endregion

        #region 其他辅助方法
        /// <summary>
        /// 将DataRow转化为实体
        /// </summary>
        public MemberConsumeItemDeviceIDInfo ConvertDataRowToEntity(DataRow row)
        {
            // Meant for rows from the DataTable list methods; a missing column makes the row
            // indexer throw, while a NULL column is skipped and the property keeps the value the
            // new entity started with.
            MemberConsumeItemDeviceIDInfo entity = new MemberConsumeItemDeviceIDInfo();
            if (row["RID"] != DBNull.Value) entity.RID = Convert.ToInt32(row["RID"]);
            if (row["ItemID"] != DBNull.Value) entity.ItemID = Convert.ToInt32(row["ItemID"]);
            if (row["DeviceID"] != DBNull.Value) entity.DeviceID = row["DeviceID"].ToString();
            return entity;
        }
        #endregion

    }
}
