/*
 * Reads and writes rows of the member relationship table, whose name is the configured table
 * prefix followed by Member_Relationship; each row is keyed by MemberID and holds ParentID,
 * Life_Line, Life_Level and HasChildren. Insert, Delete, Update and UpdateParentInfo take a
 * caller-supplied SqlTransaction, so the caller commits or rolls back several tree changes as one
 * unit. ExistsByID, GetEntity and the list methods open their own connections instead. Each
 * database method rethrows errors as a plain Exception that keeps only a method path and the inner
 * message. List and count methods append a raw SQL filter to the query text after rejecting
 * filters that start with WHERE or AND.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.Config;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    /// <summary>
    ///数据层:会员关系树表
    ///源表名:Member_Relationship
    /// </summary>
    public class MemberRelationship:DAOBase
    {
        #region Static Variables
        private const string CODE_PATH = "DAL.MemberRelationship.";
        /// <summary>
        /// Read once from DBConfig.Tb_Prefix when the class is first used; each instance's SQL
        /// strings are then built from this value when the instance is constructed.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #endregion

        #region Dynamic Variables
        /// <summary>
        /// These statements are instance fields, so every new MemberRelationship builds its own
        /// copies from the prefix.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_Relationship(MemberID,ParentID,Life_Line,Life_Level,HasChildren)" +
                                    "VALUES(@MemberID,@ParentID,@Life_Line,@Life_Level,@HasChildren)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_Relationship WHERE MemberID=@MemberID";
        /// <summary>
        /// MemberID is both set and matched, so this statement cannot change a row's key; the other
        /// four columns are all overwritten with the entity's values.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_Relationship SET MemberID=@MemberID,ParentID=@ParentID,Life_Line=@Life_Line,Life_Level=@Life_Level,HasChildren=@HasChildren WHERE MemberID=@MemberID";
        private string SQL_UPDATE_PARENTINFO = "UPDATE " + Tb_Prefix + "Member_Relationship SET HasChildren=@HasChildren WHERE MemberID=@MemberID";
        /// <summary>
        /// GetEntity and ExistsByID (next line) run the same query; only the use of the result
        /// differs.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Relationship WHERE MemberID=@MemberID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_Relationship WHERE MemberID=@MemberID";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_Relationship WHERE ";
        /// <summary>
        /// Wraps a join of the relationship view and the member basic-info view in a derived table
        /// T, so filters and ORDER BY given to the unpaged GetDataList refer to T's columns:
        /// ParentID, Life_Line, Life_Level, HasChildren and every column of b.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM (SELECT ParentID,Life_Line,Life_Level,HasChildren,b.* FROM va_Member_Relationship r INNER JOIN va_Member_BasicInfo b on r.MemberID=b.MemberID) AS T";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Relationship";
        /// <summary>
        /// Stored procedure used only by the paged GetDataList; its name carries the same table
        /// prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Shared by Insert, Update, UpdateParentInfo and the paged GetDataList, each of which
        /// overwrites it before executing; Delete, ExistsByID and GetEntity use locals instead.
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        #region Constructors And Destructor
        public MemberRelationship() { }
        #endregion

        #region Public Methods
        ///<summary>
        ///增加一行数据
        ///</summary>
        ///<param name="entity">Model实体对象</param>
        ///<param name="trans">SqlTransaction对象</param>
        public bool Insert(MemberRelationshipInfo entity, SqlTransaction trans)
        {
            try
            {
                // Uses the same five-parameter set as Update, so the parameter names must stay in
                // step with both SQL_INSERT and SQL_UPDATE.
                parms = GetParameters(entity);
                var result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // ExecuteNonQuery returns the affected-row count, so a successful single-row
                // insert gives 1 and true.
                return result > 0 ? true : false;
            }
            catch (Exception Ex)
            {
                // Only the message text of the inner exception survives the rethrow, so callers
                // cannot catch SqlException here.
                throw new Exception("DAL.MemberRelationship.MemberRelationship.Insert(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///删除指定的数据
        ///</summary>
        ///<param name="MemberID"></param>
        public bool Delete(string memberID, SqlTransaction trans)
        {
            SqlParameter[] parms = GetKeyParameter(memberID);
            try
            {
                var result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE, parms);
                // Returns false rather than throwing when no row has this MemberID.
                return result > 0 ? true : false;
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberRelationship.MemberRelationship.Delete(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///更新对象到数据源
        ///</summary>
        ///<param name="entity">Model实体对象</param>
        public bool Update(MemberRelationshipInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // Returns false when no row matches entity.MemberID; Update never inserts a
                // missing row.
                var result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberRelationship.MemberRelationship.Update(...):" + Ex.Message);
            }
        }

        /// <summary>
        /// 更新会员上级信息
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="hasChildren"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateParentInfo(string parentID, string hasChildren, SqlTransaction trans)
        {
            try
            {
                // Parameters bind by name in a text command, so listing @HasChildren before
                // @MemberID does not matter. The hasChildren string is stored as given.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@HasChildren",SqlDbType.VarChar,hasChildren),
                    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,parentID)
                };
                var result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_PARENTINFO, parms);
                return result > 0 ? true : false;
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberRelationship.MemberRelationship.UpdateParentInfo(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///判断编号是否存在
        ///</summary>
        ///<param name="MemberID">编号</param>
        public bool ExistsByID(string memberID)
        {
            bool result = false;
            SqlParameter[] parms = GetKeyParameter(memberID);
            try
            {
                // Runs on a new connection from DBConfig.ConnectionString, outside any transaction
                // the caller may be holding.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Only the first row is consulted; one matching row is enough for true.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberRelationship.MemberRelationship.ExistsByID(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///取得一个实体对象
        ///</summary>
        ///<param name="MemberID">编号</param>
        public MemberRelationshipInfo GetEntity(string memberID)
        {
            // On a miss, the method returns this freshly constructed entity with its default
            // values rather than null, so callers must inspect its fields to detect absence.
            MemberRelationshipInfo result = new MemberRelationshipInfo();
            SqlParameter[] parms = GetKeyParameter(memberID);
            try
            {
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    result.MemberID = dr["MemberID"].ToString();
                    // When a column holds NULL, DBNull's ToString gives an empty string. This
                    // differs from ConvertDataRowToEntity, which leaves the property at its
                    // default.
                    result.ParentID = dr["ParentID"].ToString();
                    result.Life_Line = dr["Life_Line"].ToString();
                    // Convert.ToInt32 on a NULL Life_Level throws InvalidCastException, which the
                    // catch below rewraps.
                    result.Life_Level = Convert.ToInt32(dr["Life_Level"]);
                    result.HasChildren = dr["HasChildren"].ToString();
                }
                dr.Close();
                return result;
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberRelationship.MemberRelationship.GetEntity(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///取得数据列表
        ///</summary>
        ///<param name="sqlFilter">SQL过滤条件</param>
        ///<param name="orderBy">排序</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as no filter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The upper-cased, trimmed copy is used only for the prefix checks; the original text
            // is what gets appended. For example, " where x=1" is rejected.
            var sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // These checks sit outside the try, so their exceptions reach the caller unwrapped,
            // unlike the count methods.
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            string sql_getlist = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
                sql_getlist += " WHERE 1=1 AND " + sqlFilter;
            if (!string.IsNullOrEmpty(orderBy))
                sql_getlist += " ORDER BY " + orderBy;
            try
            {
                // Only the first result table is returned.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql_getlist).Tables[0];
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberRelationship.MemberRelationship.GetDataList(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///分页获取数据列表
        ///</summary>
        ///<param name="currPage">当前页</param>
        ///<param name="pageSize">页大小</param>
        ///<param name="sqlFilter">过滤条件</param>
        ///<param name="orderBy">排序</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            var sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            // Passes the base table name and MemberID as the key field to the paging procedure,
            // not the joined query that the unpaged overload uses.
            parms = new SqlParameter[]{			
                /*指定存储过程参数信息*/
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Member_Relationship"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"MemberID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
            };
            try
            {
                // Connects through the inherited ConnectionString rather than
                // DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberRelationship.MemberRelationship.GetDataList(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///获取数据条数
        ///</summary>
        ///<param name="sqlFilter">查询条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The filter checks here are inside the try, so a rejected filter surfaces wrapped
                // with the GetDataListCnt path prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                var sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                string sql_getlistcnt = SQL_GETLIST_CNT + " " + sqlFilter;
                // Counts rows of the base table, not the joined T used by the unpaged GetDataList.
                // COUNT(*) comes back as an int, so the cast is direct.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql_getlistcnt);
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberRelationship.MemberRelationship.GetDataListCnt(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///获取数据条数
        ///</summary>
        ///<param name="sqlFilter">查询条件</param>
        public int GetDataListCnt(string sqlFilter,SqlTransaction trans)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                var sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                string sql_getlistcnt = SQL_GETLIST_CNT + " " + sqlFilter;
                // Runs on the caller's transaction, so the count includes rows that transaction
                // has already written but not committed.
                return (int)SQLHelper.ExecuteScalar(trans, CommandType.Text, sql_getlistcnt);
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberRelationship.MemberRelationship.GetDataListCnt(...):" + Ex.Message);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// 获取字段
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(MemberRelationshipInfo entity)
        {
            // Life_Level is sent as Int and the other four values as VarChar.
            return new SqlParameter[]{
				    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
				    SQLHelper.MakeInParam("@ParentID",SqlDbType.VarChar,entity.ParentID),
				    SQLHelper.MakeInParam("@Life_Line",SqlDbType.VarChar,entity.Life_Line),
				    SQLHelper.MakeInParam("@Life_Level",SqlDbType.Int,entity.Life_Level),
				    SQLHelper.MakeInParam("@HasChildren",SqlDbType.VarChar,entity.HasChildren),
			};
        }
        /// <summary>
        /// 获取关键字段
        /// </summary>
        /// <param name="memberID"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(string memberID)
        {
            // The one-element parameter array used by Delete, ExistsByID and GetEntity.
            return new SqlParameter[]{
				SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, memberID)
			};
        }
        /// <summary>
        /// 将数据行（DataRow）转换为实体类（Entity）
        /// </summary>
        /// <param name="row">数据行DataRow</param>
        /// <returns>实体类</returns>
        public MemberRelationshipInfo ConvertDataRowToEntity(DataRow row)
        {
            // Skips NULL columns so their properties keep default values. The row must still
            // contain all five columns, because the DataRow indexer throws ArgumentException for
            // an unknown column name.
            MemberRelationshipInfo returnEntity = new MemberRelationshipInfo();
            if (row["MemberID"] != DBNull.Value)
            {
                returnEntity.MemberID = row["MemberID"].ToString();
            }
            if (row["ParentID"] != DBNull.Value)
            {
                returnEntity.ParentID = row["ParentID"].ToString();
            }
            if (row["Life_Line"] != DBNull.Value)
            {
                returnEntity.Life_Line = row["Life_Line"].ToString();
            }
            if (row["Life_Level"] != DBNull.Value)
            {
                returnEntity.Life_Level = Convert.ToInt32(row["Life_Level"]);
            }
            if (row["HasChildren"] != DBNull.Value)
            {
                returnEntity.HasChildren = row["HasChildren"].ToString();
            }

            return returnEntity;
        }
        #endregion

    }
}
