/*
 * Reads and writes rows of the prefixed Member_Relationship table, keyed by MemberID, where each
 * row holds a ParentID, Life_Line, Life_Level and a HasChildren flag. Insert, Update, Delete and
 * UpdateParentInfo run on a caller's SqlTransaction, so a member row and its parent's flag can
 * change in one unit. ExistsByID, GetEntity and the list and count queries run against a
 * connection string, unless the transaction overload of GetDataListCnt is used. Statements come
 * from the string fields below, with parameters from the two private helpers or built inline, and
 * database failures are rethrown as an Exception whose message starts with CODE_PATH.
 */
namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.Modules.ObneVel.Core.Config;
    using PRINENOR.Modules.ObneVel.Core.Model;
    using PRINENOR.Utils;

    /// <summary>
    /// [DAL] DAL of member relationship
    /// </summary>
    public class MemberRelationship : DAOBase
    {
        /// <summary>
        /// Message prefix; together with the method tag, a failed Insert reports
        /// "DAL.MemberRelationship.MemberRelationship.Insert(...):" followed by the original
        /// message.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberRelationship.";

        /// <summary>
        /// Read from DBConfig when the type is initialized; static initializers run before instance
        /// field initializers, so the SQL strings below already carry the prefix when they are
        /// built.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region SQLs

        /// <summary>
        /// SqlClient binds text-command parameters by name, so the order in GetParameters need not
        /// follow this column list.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_Relationship(MemberID,ParentID,Life_Line,Life_Level,HasChildren)VALUES(@MemberID,@ParentID,@Life_Line,@Life_Level,@HasChildren)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_Relationship WHERE MemberID=@MemberID";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_Relationship" +
            " SET" +
            " MemberID=@MemberID,ParentID=@ParentID,Life_Line=@Life_Line,Life_Level=@Life_Level,HasChildren=@HasChildren" +
            " WHERE MemberID=@MemberID";
        private string SQL_UPDATE_PARENTINFO = "UPDATE " + Tb_Prefix + "Member_Relationship" +
            " SET" +
            " HasChildren=@HasChildren" +
            " WHERE MemberID=@MemberID";

        /// <summary>
        /// Same text as SQL_EXISTS_BY_ID; GetEntity reads only the first returned row.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Relationship WHERE MemberID=@MemberID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_Relationship WHERE MemberID=@MemberID";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_Relationship WHERE ";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_Relationship";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Relationship";

        /// <summary>
        /// Prefixed name of the paging stored procedure; the paged GetDataList calls it with table,
        /// filter, key column, order, page index and page size.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion SQLs

        #region Attributes

        /// <summary>
        /// Per-instance state: Insert, Update and UpdateParentInfo store their arrays here, the
        /// other methods declare local arrays of the same name, and the two-argument GetDataList
        /// passes this field to its query.
        /// </summary>
        private SqlParameter[] parms;

        #endregion Attributes

        #region Methods

        /// <summary>
        /// 插入
        /// </summary>
        public bool Insert(MemberRelationshipInfo entity, SqlTransaction trans)
        {
            try
            {
                // Builds all five parameters from the entity; the statement joins the caller's
                // transaction, so committing or rolling back stays with the caller.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_INSERT, parms);
                // True when at least one row was written; a database error does not come back as
                // false but as the wrapped exception below.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // The new Exception is built only from CODE_PATH, the method tag and ex.Message,
                // with no InnerException attached.
                throw (new Exception(CODE_PATH + "MemberRelationship.Insert(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(string memberID, SqlTransaction trans)
        {
            try
            {
                // Local array that shadows the parms field; only @MemberID is bound.
                SqlParameter[] parms = GetKeyParameter(memberID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_DELETE, parms);
                // False when no row has this MemberID.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "MemberRelationship.Delete(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(MemberRelationshipInfo entity, SqlTransaction trans)
        {
            try
            {
                // The same five parameters serve both SET and WHERE, so entity.MemberID picks the
                // row to rewrite.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE, parms);
                // False when entity.MemberID matches no row; no row is inserted in that case.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "MemberRelationship.Update(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 更新ParentInfo
        /// </summary>
        public bool UpdateParentInfo(string parentID, string hasChildren, SqlTransaction trans)
        {
            try
            {
                // parentID is bound to @MemberID, so the row changed is the parent's own:
                // UpdateParentInfo("A", hasChildren, trans) sets HasChildren on the row whose
                // MemberID is "A".
                parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@HasChildren", SqlDbType.VarChar, hasChildren),
					SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, parentID)
				};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_PARENTINFO, parms);
                // False when no row exists for parentID.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "MemberRelationship.UpdateParentInfo(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 按编号判断当前会员编码是否存在（sql连接：连接代码清单中配置的连接）
        /// </summary>
        /// <returns>true:存在; false:不存在</returns>
        public bool ExistsByID(string memberID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(memberID);
                // Runs on DBConfig.ConnectionString, not on any caller's transaction.
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
                // Existence depends only on whether the first Read returns a row; no column is
                // inspected.
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "MemberRelationship.ExistsByID(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 取得某个记录的实体
        /// </summary>
        public MemberRelationshipInfo GetEntity(string memberID)
        {
            // Created before the query, so an unknown MemberID returns this unfilled entity rather
            // than null; use ExistsByID to tell the two cases apart.
            MemberRelationshipInfo entity = new MemberRelationshipInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(memberID);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (rdr.Read())
                {
                    entity.MemberID = rdr["MemberID"].ToString();
                    entity.ParentID = rdr["ParentID"].ToString();
                    entity.Life_Line = rdr["Life_Line"].ToString();
                    // ToString turns a NULL column into an empty string, but Convert.ToInt32
                    // throws on a NULL Life_Level, and that error is rethrown wrapped below.
                    entity.Life_Level = Convert.ToInt32(rdr["Life_Level"]);
                    entity.HasChildren = rdr["HasChildren"].ToString();
                }
                rdr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "MemberRelationship.GetEntity(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 取指定排序和过滤的数据集
        /// </summary>
        /// <param name="sqlFilter">sql过滤条件,不带where或and关键字,格式如:"ID=2 and Name='Data'"</param>
        /// <param name="orderBy">排序字段及式序,格式如:"id desc,name asc"</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty so the prefix checks can run; these checks sit outside
            // the try, so their messages carry no CODE_PATH.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The filter is trimmed and upper-cased before the test, so " where x=1" is rejected
            // just like "WHERE x=1".
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = this.SQL_GETLIST;
            // Trace: filter "ParentID='A'" with orderBy "Life_Level asc" appends " WHERE 1=1 AND
            // ParentID='A' ORDER BY Life_Level asc" to the SELECT on the prefixed table; an empty
            // filter and order leave the bare SELECT.
            if (!string.IsNullOrEmpty(sqlFilter))
            { sql += " WHERE 1=1 AND " + sqlFilter; }
            // 排序，如果排序字段为空，则不排序，例如调用存储过程的产生的结果集直接输出
            if (!string.IsNullOrEmpty(orderBy))
            { sql += " ORDER BY " + orderBy; }
            try
            {
                // The filter and order text go into the SQL as written; the first table of the
                // result set is returned.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "MemberRelationship.GetDataList(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 取分布分页数据集(建议使用存储过程分页)
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">sql过滤条件,不带where或and关键字,格式如:"ID=2 and Name='Data'"</param>
        /// <param name="orderBy">排序字段及式序,格式如:"id desc,name asc"</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same null handling and prefix checks as the unpaged overload; here the filter is
            // passed to the stored procedure as a parameter value instead of being joined into
            // SQL.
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
            // Local six-slot array; the names must match the procedure's parameters, and MemberID
            // is passed as @KeyFieldName.
            SqlParameter[] parms = new SqlParameter[6];
            parms[0] = SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Member_Relationship");
            parms[1] = SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter);
            parms[2] = SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "MemberID");
            parms[3] = SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy);
            parms[4] = SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage);
            parms[5] = SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize);
            try
            {
                // Uses the inherited ConnectionString rather than DBConfig.ConnectionString, which
                // the unpaged reads use.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "MemberRelationship.GetDataList(...):" + ex.Message));
            }
        }

        /// <summary>
        ///  取指定排序和过滤的记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件(不带where关键字,如"name like 'TEST%' and ID>20")</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the prefix checks sit inside the try, so their errors come out wrapped with
                // CODE_PATH and the method tag.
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
                // No 1=1 is added here: filter "ParentID='A'" gives SELECT COUNT(*) on the
                // prefixed table followed by " WHERE ParentID='A'", and an empty filter counts
                // every row.
                if (!string.IsNullOrEmpty(sqlFilter))
                { sqlFilter = "WHERE " + sqlFilter; }

                string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, which the cast unboxes; this overload
                // runs on the inherited ConnectionString.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "MemberRelationship.GetDataListCnt(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 取指定排序和过滤的记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件(不带where关键字,如"name like 'TEST%' and ID>20")</param>
        public int GetDataListCnt(string sqlFilter, SqlTransaction trans)
        {
            try
            {
                // Same filter handling as the overload above.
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
                { sqlFilter = "WHERE " + sqlFilter; }

                string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // Runs on the caller's transaction, so the count includes rows that the
                // transaction has already written.
                return (int)SQLHelper.ExecuteScalar(trans, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "MemberRelationship.GetDataListCnt(...):" + ex.Message));
            }
        }

        #endregion Methods

        #region Methods of Auxiliary Methods

        /// <summary>
        /// Five parameters; Life_Level is the only Int and the rest are VarChar. Insert and Update
        /// both use this array.
        /// </summary>
        private SqlParameter[] GetParameters(MemberRelationshipInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[]{					
					SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, entity.MemberID ),					
					SQLHelper.MakeInParam("@ParentID", SqlDbType.VarChar, entity.ParentID ),					
					SQLHelper.MakeInParam("@Life_Line", SqlDbType.VarChar, entity.Life_Line ),					
					SQLHelper.MakeInParam("@Life_Level", SqlDbType.Int, entity.Life_Level ),					
					SQLHelper.MakeInParam("@HasChildren", SqlDbType.VarChar, entity.HasChildren )
			};
            return parms;
        }

        private SqlParameter[] GetKeyParameter(string memberID)
        {
            SqlParameter[] parms = new SqlParameter[]{					
					SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, memberID)
			};
            return parms;
        }

        #endregion Methods of Auxiliary Methods
    }
}
