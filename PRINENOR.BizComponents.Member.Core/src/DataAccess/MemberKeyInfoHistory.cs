/*
 * Records, reads and maintains change history for a member's key information in the prefixed
 * Member_KeyInfo_Histories table; each row holds an old and a new value with operator, shop and
 * info type. Insert runs on the caller's transaction and hands back the new row's key through
 * SCOPE_IDENTITY. Delete, Update, the two existence checks, GetEntity and the list and count
 * queries each run on a connection string. GetParameters feeds both Insert and Update, and
 * GetKeyParameter feeds every RID lookup. List and count queries take a bare filter that must not
 * start with WHERE or AND, since the code supplies that keyword.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    /// <summary>
    /// 会员关键信息修改记录
    /// </summary>
    public class MemberKeyInfoHistory : DAOBase
    {
        #region Constructor
        #endregion

        #region Defines
        /// <summary>
        /// Each catch builds its message from this prefix, the class and method name, and only the
        /// inner exception's message.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberKeyInfoHistory.";

        /// <summary>
        /// Static, so it is set before the instance SQL strings below are built from it.
        /// </summary>
        private static readonly string Tb_Prefix = PRINENOR.BizComponents.Member.Core.Config.DBConfig.Tb_Prefix;//表名前缀

        /// <summary>
        /// Two statements in one batch: the INSERT, then SELECT SCOPE_IDENTITY(). That returns the
        /// key generated in this same scope, so ExecuteScalar yields the new RID rather than a row
        /// count.
        /// </summary>
        private string SQL_INSERT = string.Format("INSERT INTO {0}Member_KeyInfo_Histories(MemberID,Member_Name,Old_Value,New_Value,Operate_Date,Operator_Type,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Info_Type,Remark)VALUES(@MemberID,@Member_Name,@Old_Value,@New_Value,@Operate_Date,@Operator_Type,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Info_Type,@Remark);SELECT SCOPE_IDENTITY() AS ID", Tb_Prefix);//插入语句
        private string SQL_DELETE = string.Format("DELETE FROM {0}Member_KeyInfo_Histories WHERE RID=@RID", Tb_Prefix);//删除语句
        /// <summary>
        /// Keyed by RID, so entity.RID must name an existing row or nothing is updated and Update
        /// returns false.
        /// </summary>
        private string SQL_UPDATE = string.Format("UPDATE {0}Member_KeyInfo_Histories SET MemberID=@MemberID,Member_Name=@Member_Name,Old_Value=@Old_Value,New_Value=@New_Value,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Info_Type=@Info_Type,Remark=@Remark WHERE RID=@RID", Tb_Prefix);//修改语句
        private string SQL_GETENTITY = string.Format("SELECT * FROM {0}Member_KeyInfo_Histories WHERE RID=@RID", Tb_Prefix);//获取实体语句
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = string.Format("SELECT * FROM {0}Member_KeyInfo_Histories WHERE RID=@RID", Tb_Prefix);//存在ID语句
        /// <summary>
        /// Matches Operator_Name by equality; one match or many gives the same true in
        /// ExistsByName.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = string.Format("SELECT * FROM {0}Member_KeyInfo_Histories WHERE Operator_Name=@Operator_Name", Tb_Prefix);//存在名称语句
        private string SQL_GETLIST = string.Format("SELECT * FROM {0}Member_KeyInfo_Histories",Tb_Prefix);//获取列表语句
	    /// <summary>
	    /// Unlike the list query, GetDataListCnt appends WHERE and the filter with no 1=1 clause.
	    /// </summary>
	    private string SQL_GETLIST_CNT = string.Format("SELECT COUNT(*) FROM {0}Member_KeyInfo_Histories",Tb_Prefix);//获取列表数量语句
        /// <summary>
        /// Paging procedure name built with the same prefix; only the paged GetDataList overload
        /// calls it.
        /// </summary>
        private string PRO_GETLIST = string.Format("{0}Pager201301", Tb_Prefix);
        #endregion

        #region Methods
        /// <summary>
        /// Shared by Insert and Update, which overwrite it on each call; the other methods use a
        /// local of the same name.
        /// </summary>
        private SqlParameter[] parms;

         /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="entity">会员关键信息修改记录实体</param>
        /// <param name="trans">事务</param>
        /// <param name="RID">返回插入唯一标识符</param>
        /// <returns>插入结果</returns>
        public bool Insert(MemberKeyInfoHistoryInfo entity, SqlTransaction trans, out int RID)
        {
            // Set first because an out parameter must be assigned on every path; it stays 0 unless
            // the scalar is a positive number.
            RID = 0;
            try
            {
                parms = GetParameters(entity);

                // Example: if the new row gets key 42, SCOPE_IDENTITY returns 42 as a numeric
                // value, Convert.ToInt32 gives 42, which is above 0, and int.Parse of "42" sets
                // RID to 42.
                object result = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                if ((result != null) && (Convert.ToInt32(result) > 0))
                {
                    RID = int.Parse(result.ToString());
                }
                // Returns true whenever the batch ran without throwing; callers read RID to learn
                // the new key.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="rID">唯一标识符</param>
        /// <returns>删除结果</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Runs outside any transaction, on DBConfig.ConnectionString; a RID with no row
                // gives false.
                int result = SQLHelper.ExecuteNonQuery(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="entity">会员关键信息修改记录实体</param>
        /// <returns>修改结果</returns>
        public bool Update(MemberKeyInfoHistoryInfo entity)
        {
            try
            {
                // Reuses the insert parameter set, which already carries @RID for the WHERE
                // clause.
                parms = GetParameters(entity);
                // Not part of a caller transaction: the UPDATE runs on its own connection from
                // DBConfig.ConnectionString.
                int result = SQLHelper.ExecuteNonQuery(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测唯一标识符是否已经存在
        /// </summary>
        /// <param name="rID">唯一标识符</param>
        /// <returns>检测结果</returns>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Only the first Read matters: any returned row means the RID exists.
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测操作员名称是否已经存在
        /// </summary>
        /// <param name="operator_Name">操作员名称</param>
        /// <returns>检测结果</returns>
        public bool ExistsByName(string operator_Name)
        {
            bool result = false;
            try
            {
                // Built inline because GetKeyParameter only produces the @RID parameter.
                SqlParameter[] parms = new SqlParameter[]{ 
                SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operator_Name)
                };
                SqlDataReader reader = SQLHelper.ExecuteReader(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员关键信息修改记录实体
        /// </summary>
        /// <param name="rID">唯一标识符</param>
        /// <returns>会员关键信息修改记录实体</returns>
        public MemberKeyInfoHistoryInfo GetEntity(int rID)
        {
            // Created up front so a missing RID returns an entity left as its constructor sets it,
            // never null.
            MemberKeyInfoHistoryInfo entity = new MemberKeyInfoHistoryInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Reads only the first row. Text columns go through ToString, so NULL turns into
                // an empty string, but a NULL Operate_Date makes Convert.ToDateTime throw, and the
                // catch wraps that.
                if (reader.Read())
                {
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.MemberID = reader["MemberID"].ToString();
                    entity.Member_Name = reader["Member_Name"].ToString();
                    entity.Old_Value = reader["Old_Value"].ToString();
                    entity.New_Value = reader["New_Value"].ToString();
                    entity.Operate_Date = Convert.ToDateTime(reader["Operate_Date"]);
                    entity.Operator_Type = reader["Operator_Type"].ToString();
                    entity.Operator_Code = reader["Operator_Code"].ToString();
                    entity.Operator_Name = reader["Operator_Name"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();
                    entity.Shop_Name = reader["Shop_Name"].ToString();
                    entity.Info_Type = reader["Info_Type"].ToString();
                    entity.Remark = reader["Remark"].ToString();
                }
                // Closes the reader on the success path before returning.
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件表达式(如:[enabled]!=0 and [gddm] LIKE '010%')</param>
        /// <param name="orderBy">排序表达式(如:[enabled] DESC)</param>
        /// <returns>会员关键信息修改记录查询结果集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null is turned into empty so the keyword checks below can call ToUpper safely.
            sqlFilter = string.IsNullOrEmpty(sqlFilter) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // Checks run on a trimmed upper-case copy and throw outside the try, so the caller
            // gets these messages without the CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter "Info_Type='1'" with orderBy "Operate_Date DESC" gives SELECT *
                // FROM prefixMember_KeyInfo_Histories WHERE 1=1 AND Info_Type='1' ORDER BY
                // Operate_Date DESC.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                // Only the first table of the returned DataSet is returned.
                return SQLHelper.ExecuteDataset(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员关键信息修改记录分页查询结果集
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="sqlFilter">过滤条件表达式</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns>会员关键信息修改记录查询结果集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = string.IsNullOrEmpty(sqlFilter) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The bare filter, the table name and RID as key field go to the pager as parameters;
            // orderBy and the page values pass through unchanged.
            SqlParameter[] parms = new SqlParameter[6]{
            SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Member_KeyInfo_Histories"),
            SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
            SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
            SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
            SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
            SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                // Uses the ConnectionString member instead of DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员关键信息修改记录数量
        /// </summary>
        /// <param name="sqlFilter">过滤条件表达式</param>
        /// <returns>会员关键信息修改记录数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // These checks sit inside the try, so a rejected filter comes back wrapped with
                // the CODE_PATH prefix.
                sqlFilter = string.IsNullOrEmpty(sqlFilter) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Example: "Info_Type='1'" becomes SELECT COUNT(*) FROM
                    // prefixMember_KeyInfo_Histories WHERE Info_Type='1'; with no filter the
                    // statement counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back from SQL Server as int, so the direct cast matches the boxed
                // type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
        #region Helper method
        /// <summary>
        /// 获取会员关键信息修改记录参数数组
        /// </summary>
        /// <param name="entity">会员关键信息修改记录实体</param>
        /// <returns>会员关键信息修改记录参数数组</returns>
        private SqlParameter[] GetParameters(MemberKeyInfoHistoryInfo entity)
        {
            // Thirteen entries, one per column plus @RID; SqlClient binds by name, so SQL_INSERT
            // ignores @RID while SQL_UPDATE uses it in its WHERE clause.
            SqlParameter[] parms = new SqlParameter[13]{
            SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
            SQLHelper.MakeInParam("@Member_Name",SqlDbType.VarChar,entity.Member_Name),
            SQLHelper.MakeInParam("@Old_Value",SqlDbType.VarChar,entity.Old_Value),
            SQLHelper.MakeInParam("@New_Value",SqlDbType.VarChar,entity.New_Value),
            SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),
            SQLHelper.MakeInParam("@Operator_Type",SqlDbType.VarChar,entity.Operator_Type),
            SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
            SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
            SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
            SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
            SQLHelper.MakeInParam("@Info_Type",SqlDbType.VarChar,entity.Info_Type),
            SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark)
            };
            return parms;
        }

        /// <summary>
        /// 获取会员关键信息修改记录唯一标识符参数数组
        /// </summary>
        /// <param name="rID">唯一标识符</param>
        /// <returns>会员关键信息修改记录参数数组</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter used by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms = new SqlParameter[]{ 
            SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
            };
            return parms;
        }
        #endregion
    }
}
