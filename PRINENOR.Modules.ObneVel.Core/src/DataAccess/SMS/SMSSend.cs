/*
 * Reads and writes rows of the SMS send master table (the prefixed SMS_Send_Master) through
 * SQLHelper, one method per operation. Insert runs on a caller's SqlTransaction and returns the
 * new identity through its out parameter. Most other methods open their own connection from
 * DBConfig.ConnectionString. The paged list and the count use the ConnectionString inherited from
 * DAOBase instead. The SQL text is built per instance from the table prefix, and the list methods
 * append a filter and order clause that the caller writes. Every failure is rethrown as a plain
 * Exception whose message begins with CODE_PATH and the method name, followed by the original
 * message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.SMS
{
    /// <summary>
    /// 短信发送数据访问类
    /// </summary>
    public class SMSSend : DAOBase
    {
        #region Declare

        /// <summary>
        /// Prefix for wrapped error messages; for example, a failing Insert reports
        /// "DAL.SMSSend.SMSSend.Insert(...):" followed by the original exception's message.
        /// </summary>
        private const string CODE_PATH = "DAL.SMSSend.";
        #endregion

        #region SQL Define
        /// <summary>
        /// Static, so it is read from DBConfig once, when the class is first used; the instance SQL
        /// strings below are then built from it for each new object.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// The batch ends with SELECT SCOPE_IDENTITY(), which yields the identity created by this
        /// INSERT in the same scope as a one-cell result, so ExecuteScalar in Insert can read the
        /// new RID.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_Send_Master" + "(Shop_Code,Shop_Name,Send_Reason,Send_Count,Planning_Send_Date,SMS_Content,Operator_Code,Operator_Name,Operate_Date)" + "VALUES(@Shop_Code,@Shop_Name,@Send_Reason,@Send_Count,@Planning_Send_Date,@SMS_Content,@Operator_Code,@Operator_Name,@Operate_Date);SELECT SCOPE_IDENTITY() AS ID";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_Send_Master" + " WHERE RID=@RID";
        /// <summary>
        /// Sets every column except RID and Operate_Date; RID only selects the row, and
        /// Operate_Date keeps the value written at insert.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_Send_Master" + " SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Send_Reason=@Send_Reason,Send_Count=@Send_Count,Planning_Send_Date=@Planning_Send_Date,SMS_Content=@SMS_Content,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name" + " WHERE RID=@RID";
        /// <summary>
        /// GetEntity uses this text to read columns by name; ExistsByID uses the same text only to
        /// test whether a first row comes back.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Master" + " WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Master" + " WHERE RID=@RID";
        /// <summary>
        /// Matches on exact Operator_Name equality; ExistsByName only checks whether any row is
        /// returned.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Master" + " WHERE Operator_Name=@Operator_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Master";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_Send_Master";
        /// <summary>
        /// Stored procedure name, carrying the same prefix as the tables; the paged GetDataList
        /// passes it the table name, key field, filter, order and page arguments.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

        #region BaseOpe
        /// <summary>
        /// Shared across calls on this instance: Insert and Update overwrite it, and the unpaged
        /// GetDataList passes whatever it holds at that moment, while the other methods declare a
        /// local of the same name.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity">短信发送实体数据</param>
        /// <returns> true/false:是否成功</returns>
        public bool Insert(SMSSendInfo entity, SqlTransaction trans, out int masterID)
        {
            // An out parameter must be assigned on every path; it stays 0 unless the batch returns
            // a positive identity.
            masterID = 0;
            try
            {
                // The array includes @RID, which the INSERT text does not reference.
                this.parms = this.GetParameters(entity);
                // Runs on the connection that trans belongs to; committing or rolling back is left
                // to whoever owns trans.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, this.SQL_INSERT, this.parms);
                // Convert.ToInt32 accepts the numeric value that SCOPE_IDENTITY returns; for
                // example, a returned 57 gives masterID = 57.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    masterID = int.Parse(insertedID.ToString());
                }
                // Success means that no exception was raised; callers read masterID to get the new
                // key.
                return true;
            }
            catch (Exception ex)
            {
                // Only the message text is carried into the new exception.
                throw new Exception(CODE_PATH + "SMSSend.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键删除
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>true/false:是否成功</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                // True when at least one row was removed; an RID with no row gives false rather
                // than an exception.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键修改
        /// </summary>
        /// <param name="entity">短信发送实体数据</param>
        /// <returns></returns>
        public bool Update(SMSSendInfo entity)
        {
            try
            {
                this.parms = this.GetParameters(entity);
                // Returns false when no row has entity.RID, because the WHERE clause then matches
                // nothing.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 验证该编号的短信发送记录是否存在
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                // The reader stays open until the Close call below; existence is decided only by
                // whether Read finds a first row.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 验证该操作员名称的短信发送记录是否已经存在
        /// </summary>
        /// <returns>true/false:是否存在</returns>
        public bool ExistsByName(string operator_Name)
        {
            bool result = false;
            try
            {
                // Sent as VarChar, so the match follows the column's collation on the server.
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar,operator_Name)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键查询短信发送实体数据
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns></returns>
        public SMSSendInfo GetEntity(int rID)
        {
            // Created before the query, so an RID with no row returns this entity with its
            // constructor defaults instead of null.
            SMSSendInfo entity = new SMSSendInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                    entity.Send_Reason = dr["Send_Reason"].ToString();
                    entity.Send_Count = Convert.ToInt32(dr["Send_Count"]);
                    // Convert.ToDateTime throws on a DBNull column value, and the catch below
                    // wraps that error.
                    entity.Planning_Send_Date = Convert.ToDateTime(dr["Planning_Send_Date"]);
                    entity.SMS_Content = dr["SMS_Content"].ToString();
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                    entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件查询相应的数据列表
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated like an empty one, meaning no WHERE clause at all.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The upper-cased, trimmed copy is used only for the checks; the original text is what
            // gets appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The method writes its own WHERE, so the caller passes only the condition; for
            // example, " where RID>5" is rejected, while "RID>5" becomes "... WHERE 1=1 AND
            // RID>5".
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            string strSQL = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
                strSQL += " WHERE 1=1 AND " + sqlFilter;
            // orderBy is appended as written, for example "RID DESC".
            if (!string.IsNullOrEmpty(orderBy))
                strSQL += " ORDER BY " + orderBy;
            try
            {
                // Passes the instance-level parms field, not a local array.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL, this.parms);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 执行分页查询
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            // Here the filter and order go to the stored procedure as parameter values, with no
            // WHERE added; the key field is always RID.
            SqlParameter[] parms ={
                 SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"SMS_Send_Master"),
                 SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                 SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                 SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                 SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                 SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                // Uses the inherited ConnectionString from DAOBase, not DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据记录数
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The checks here sit inside the try, so a rejected filter comes out wrapped with
                // CODE_PATH, unlike the two GetDataList overloads, which throw before their try.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) yields an int, so unboxing the scalar straight to Int32 matches its
                // type.
                return (Int32)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 组织插入元素
        /// </summary>
        /// <param name="entity">短信发送实体数据</param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(SMSSendInfo entity)
        {
            // One parameter per column, shared by Insert and Update; the UPDATE uses @RID as the
            // key, and the INSERT ignores it.
            SqlParameter[] parms ={
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
					SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
					SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name),
					SQLHelper.MakeInParam("@Send_Reason", SqlDbType.VarChar, entity.Send_Reason),
					SQLHelper.MakeInParam("@Send_Count", SqlDbType.Int, entity.Send_Count),
					SQLHelper.MakeInParam("@Planning_Send_Date", SqlDbType.DateTime, entity.Planning_Send_Date),
					SQLHelper.MakeInParam("@SMS_Content", SqlDbType.VarChar, entity.SMS_Content),
					SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
					SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
					SQLHelper.MakeInParam("@Operate_Date", SqlDbType.DateTime, entity.Operate_Date)
				};
            return parms;
        }

        /// <summary>
        /// 根据主键组织相关主键参数
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // A one-element array used by Delete, ExistsByID and GetEntity, all of which filter on
            // RID=@RID.
            SqlParameter[] parms ={
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
				};
            return parms;
        }
        #endregion

    }
}
