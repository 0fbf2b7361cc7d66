/*
 * Keeps a ledger of member point changes in the prefixed Member_Point_Book table. Each row holds
 * the change, the balance before and after, and operator and shop details. Separately, the running
 * Account_Points total in Member_BasicInfo is adjusted. Insert and UpdateMemberPointInfo both run
 * on a SqlTransaction supplied by the caller, so a ledger row and the balance change can commit or
 * roll back together; commit and rollback stay with the caller. The other methods use a connection
 * string, taking parameters from GetParameters or GetKeyParameter, except list and count queries,
 * which append caller filter and order text.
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
    ///数据层:积分结算表
    ///源表名:Member_Point_Book
    /// </summary>
    public class MemberPointBook:DAOBase
    {
        #region Static Variables
        private const string CODE_PATH = "DAL.MemberPointBook.";
        /// <summary>
        /// Static, so the prefix is read once at type initialization, and every instance builds its
        /// SQL strings from that copy.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #endregion

        #region Dynamic Variables
        /// <summary>
        /// No identity is selected back, so Insert reports only success or failure, not the new
        /// RID.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_Point_Book(MemberID,This_Quantity,Pre_Quantity,After_Quantity,Operate_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Remark)" +
                                    "VALUES(@MemberID,@This_Quantity,@Pre_Quantity,@After_Quantity,@Operate_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Remark)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_Point_Book WHERE RID=@RID";
        /// <summary>
        /// Overwrites every column of the row matched by RID, so the entity passed to Update must
        /// carry all values.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_Point_Book SET MemberID=@MemberID,This_Quantity=@This_Quantity,Pre_Quantity=@Pre_Quantity,After_Quantity=@After_Quantity,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Remark=@Remark WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Point_Book WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_Point_Book WHERE RID=@RID";
        /// <summary>
        /// Matches on operator name, so ExistsByName is true once that operator has made any ledger
        /// entry.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_Point_Book WHERE Operator_Name=@Operator_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_Point_Book";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Point_Book";
        /// <summary>
        /// Paging stored procedure name, prefixed like the tables.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// UpdateMemberPointInfo replaces {0} with the point change. The addition happens inside
        /// the database, so the new total is computed from the stored value at the moment of the
        /// update, not from a value read earlier.
        /// </summary>
        private string SQL_UPDATE_POINTS = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET Account_Points=Account_Points+{0} WHERE MemberID=@MemberID";

        /// <summary>
        /// Instance field written by Insert, Update, the paged GetDataList and
        /// UpdateMemberPointInfo. Delete, ExistsByID, ExistsByName and GetEntity use locals of the
        /// same name instead.
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        #region Constructors And Destructor
        public MemberPointBook() { }
        #endregion

        #region Public Methods
        ///<summary>
        ///增加一行数据
        ///</summary>
        ///<param name="entity">Model实体对象</param>
        ///<param name="trans">SqlTransaction对象</param>
        public bool Insert(MemberPointBookInfo entity, SqlTransaction trans)
        {
            try
            {
                // No relation among This_Quantity, Pre_Quantity and After_Quantity is checked
                // here; they are stored exactly as the entity holds them.
                parms = GetParameters(entity);
                // Runs on the caller's transaction and commits nothing itself.
                var result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return result > 0 ? true : false;
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.Insert(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///删除指定的数据
        ///</summary>
        ///<param name="RID"></param>
        public bool Delete(int rID)
        {
            SqlParameter[] parms = GetKeyParameter(rID);
            try
            {
                var result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no ledger row has this RID.
                return result > 0 ? true : false;
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.Delete(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///更新对象到数据源
        ///</summary>
        ///<param name="entity">Model实体对象</param>
        public bool Update(MemberPointBookInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // @RID from the entity selects the row, so an entity with an unknown RID updates
                // nothing and returns false.
                var result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.Update(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///判断编号是否存在
        ///</summary>
        ///<param name="RID">编号</param>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            SqlParameter[] parms = GetKeyParameter(rID);
            try
            {
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // A single readable row is enough; no column value is inspected.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.ExistsByID(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///判断操作员名称是否存在
        ///</summary>
        ///<param name="operator_Name">操作员名称</param>
        public bool ExistsByName(string operator_Name)
        {
            bool result = false;
            SqlParameter[] parms =
                {
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,operator_Name),
                };
            try
            {
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.ExistsByName(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///取得一个实体对象
        ///</summary>
        ///<param name="RID">编号</param>
        public MemberPointBookInfo GetEntity(int rID)
        {
            // Created before the query, so an RID with no row returns this default-constructed
            // entity rather than null.
            MemberPointBookInfo result = new MemberPointBookInfo();
            SqlParameter[] parms = GetKeyParameter(rID);
            try
            {
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // The integer and date columns go through Convert, which throws on a database
                    // NULL and ends in the wrapped exception, while ToString turns a NULL text
                    // column into an empty string.
                    result.RID = Convert.ToInt32(dr["RID"]);
                    result.MemberID = dr["MemberID"].ToString();
                    result.This_Quantity = Convert.ToInt32(dr["This_Quantity"]);
                    result.Pre_Quantity = Convert.ToInt32(dr["Pre_Quantity"]);
                    result.After_Quantity = Convert.ToInt32(dr["After_Quantity"]);
                    result.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                    result.Operator_Code = dr["Operator_Code"].ToString();
                    result.Operator_Name = dr["Operator_Name"].ToString();
                    result.Shop_Code = dr["Shop_Code"].ToString();
                    result.Shop_Name = dr["Shop_Name"].ToString();
                    result.Remark = dr["Remark"].ToString();
                }
                dr.Close();
                return result;
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.GetEntity(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///取得数据列表
        ///</summary>
        ///<param name="sqlFilter">SQL过滤条件</param>
        ///<param name="orderBy">排序</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty, so ToUpper below cannot fail and no WHERE clause is
            // added.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            var sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // Checked on the upper-cased, trimmed filter, so " where ..." in any case is refused;
            // the method supplies its own WHERE 1=1 AND.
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
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql_getlist).Tables[0];
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.GetDataList(...):" + Ex.Message);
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
            // Assigns the shared field rather than a local. The procedure receives the table name,
            // filter, key column RID, order text and page values as parameters instead of having
            // them appended here.
            parms = new SqlParameter[]{			
                /*指定存储过程参数信息*/
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Member_Point_Book"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
            };
            try
            {
                // Uses ConnectionString from DAOBase rather than DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.GetDataList(...):" + Ex.Message);
            }
        }

        ///<summary>
        ///获取数据条数
        ///</summary>
        ///<param name="sqlFilter">过滤条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            // The filter checks are inside the try, so their messages come back with the class
            // path prefix.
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
                // COUNT(*) yields an int, so the boxed scalar unboxes directly to int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql_getlistcnt);
            }
            catch (Exception Ex)
            {
                throw new Exception("DAL.MemberPointBook.MemberPointBook.GetDataListCnt(...):" + Ex.Message);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// 获取字段
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(MemberPointBookInfo entity)
        {
            // Names match the placeholders in SQL_INSERT and SQL_UPDATE. @RID is included for the
            // UPDATE's WHERE and is not referred to by the INSERT. The three quantities go as Int,
            // Operate_Date as DateTime and the text fields as VarChar.
            return new SqlParameter[]{
				    SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
				    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
				    SQLHelper.MakeInParam("@This_Quantity",SqlDbType.Int,entity.This_Quantity),
				    SQLHelper.MakeInParam("@Pre_Quantity",SqlDbType.Int,entity.Pre_Quantity),
				    SQLHelper.MakeInParam("@After_Quantity",SqlDbType.Int,entity.After_Quantity),
				    SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),
				    SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
				    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
				    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
				    SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
				    SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
			};
        }
        /// <summary>
        /// 获取关键字段
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // The single @RID parameter is used by Delete, ExistsByID and GetEntity.
            return new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};
        }

        /// <summary>
        /// 更新会员账户积分
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="points"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateMemberPointInfo(string memberID, int points, SqlTransaction trans)
        {
            try
            {
                // Only the member ID is a parameter; the point amount is written into the SQL text
                // below.
                parms = new SqlParameter[]{
				    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID)
			    };
                // With points 100 the SET becomes Account_Points=Account_Points+100. With points
                // -50 it becomes Account_Points=Account_Points+-50, which SQL Server reads as
                // subtracting 50. With points 0 the row is still matched and counted as affected.
                string sql_update_points = string.Format(SQL_UPDATE_POINTS, points);
                var result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, sql_update_points, parms);
                // False when no Member_BasicInfo row has that MemberID. A ledger row already
                // inserted on the same transaction stays pending until the caller commits or rolls
                // back.
                return result > 0 ? true : false;
            }
            catch (Exception Ex)
            {
                // This message omits the repeated class name used by the other methods, reading
                // "DAL.MemberPointBook.UpdateMemberPointInfo(...):" plus the original message.
                throw new Exception("DAL.MemberPointBook.UpdateMemberPointInfo(...):" + Ex.Message);
            }
        }
        #endregion

    }
}
