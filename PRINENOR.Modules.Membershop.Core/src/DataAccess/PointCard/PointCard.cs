/*
 * Reads and writes point card rows in the prefixed PointCards table, with every SQL text built
 * once per instance. Insert, Update and Delete run on a transaction the caller supplies and treat
 * any affected row as success. UpdateStatus, the existence checks and the readers open their own
 * connection, so they run outside that transaction. Insert and Update share GetParameters, and
 * Delete, ExistsByID and GetEntity share GetKeyParameter. The list methods take a raw SQL filter
 * fragment that must not begin with WHERE or AND, and every failure is rethrown as a plain
 * Exception prefixed with the class path.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.PointCard
{
    public class PointCard : DAOBase
    {
        /// <summary>
        /// Starts every rethrown message, so a failed insert reads
        /// "DAL.PointCard.PointCard.Insert(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.PointCard.";

        /// <summary>
        /// Read once when the type initialises, and every SQL text below is built from it. A later
        /// change to DBConfig.Tb_Prefix therefore reaches no query of this class, including queries
        /// on instances created afterwards.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;
        /// <summary>
        /// Overwritten by Insert, Update and UpdateStatus on each call; the other methods build
        /// local arrays instead.
        /// </summary>
        private SqlParameter[] parms;

        #region SQL Query

        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "PointCards(PointCard_ID,PointCard_Type,PointCard_Name,PointCard_Price,PointCard_SrvCount,PointCard_ValidTerm_Number,PointCard_ValidTerm_Unit,PointCard_Enable_Rule,Remark,Create_Date,Operator_Code,Operator_Name,Shop_Name,Shop_Code,Status)VALUES(@PointCard_ID,@PointCard_Type,@PointCard_Name,@PointCard_Price,@PointCard_SrvCount,@PointCard_ValidTerm_Number,@PointCard_ValidTerm_Unit,@PointCard_Enable_Rule,@Remark,@Create_Date,@Operator_Code,@Operator_Name,@Shop_Name,@Shop_Code,@Status)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "PointCards WHERE PointCard_ID=@PointCard_ID";
        /// <summary>
        /// Rewrites every column except the key, including Create_Date and Status. The entity
        /// passed in must therefore carry all current values, or the stored ones are replaced by
        /// whatever it holds.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "PointCards SET PointCard_Type=@PointCard_Type,PointCard_Name=@PointCard_Name,PointCard_Price=@PointCard_Price,PointCard_SrvCount=@PointCard_SrvCount,PointCard_ValidTerm_Number=@PointCard_ValidTerm_Number,PointCard_ValidTerm_Unit=@PointCard_ValidTerm_Unit,PointCard_Enable_Rule=@PointCard_Enable_Rule,Remark=@Remark,Create_Date=@Create_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Name=@Shop_Name,Shop_Code=@Shop_Code,Status=@Status WHERE PointCard_ID=@PointCard_ID";
        /// <summary>
        /// Changes only Status and leaves every other column as stored.
        /// </summary>
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "PointCards SET Status=@Status WHERE PointCard_ID=@PointCard_ID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "PointCards WHERE PointCard_ID=@PointCard_ID";
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only asks whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "PointCards WHERE PointCard_ID=@PointCard_ID";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "PointCards WHERE PointCard_Name=@PointCard_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "PointCards";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "PointCards";
        /// <summary>
        /// Name of the stored procedure that the paged GetDataList calls; it carries the table
        /// prefix just as the table names do.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

        #region 插入

        /// <summary>
        /// 插入
        /// </summary>
        public bool Insert(PointCardInfo entity, SqlTransaction trans)
        {
            try
            {
                // Uses the same parameter builder as Update, so the entity's PointCard_ID becomes
                // the new row's key.
                parms = GetParameters(entity);//参数集合
                // Runs on the caller's transaction, so the row stays uncommitted until the caller
                // commits and disappears if the caller rolls back.
                int rows = SQLHelper.ExecuteNonQuery(trans, System.Data.CommandType.Text, this.SQL_INSERT, parms);

                if (rows > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Only the inner message survives; the original exception type and stack trace are
                // dropped, so callers see one plain Exception for every kind of failure.
                throw new Exception(CODE_PATH + "PointCard.Insert(...):" + ex.Message);
            }
        }

        #endregion

        #region 删除

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(string pointCard_ID, SqlTransaction trans)
        {
            try
            {
                SqlParameter[] pms = GetKeyParameter(pointCard_ID);

                int rows = SQLHelper.ExecuteNonQuery(trans, System.Data.CommandType.Text, this.SQL_DELETE, pms);

                // False when no row had this key, and that case is not raised as an error.
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.Delete(...):" + ex.Message);
            }
        }

        #endregion

        #region 更新

        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(PointCardInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                int rows = SQLHelper.ExecuteNonQuery(trans, System.Data.CommandType.Text, this.SQL_UPDATE, parms);

                // False when no row matches the entity's PointCard_ID, so updating a missing card
                // creates nothing.
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键ID更新 [按组编辑专用]
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // The key must be numeric text. For example, "12" binds as the integer 12, while
                // "A12" makes int.Parse throw FormatException, which the catch below rewraps.
                parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value),
                    SQLHelper.MakeInParam("@PointCard_ID",SqlDbType.Int,int.Parse(key))
                };

                // Runs on the configured connection rather than a transaction, so the change takes
                // effect at once and does not roll back with any Insert or Update work the caller
                // has open.
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, this.SQL_UPDATE_STATUS, parms);

                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.UpdateStatus(...):" + ex.Message);
            }
        }

        #endregion

        #region 查询
        #region 是否存在
        /// <summary>
        /// 是否存在
        /// </summary>
        public bool ExistsByID(string pointCard_ID)
        {
            bool result = false;
            try
            {
                SqlParameter[] pms = GetKeyParameter(pointCard_ID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, this.SQL_EXISTS_BY_ID, pms);

                // One row is enough; the reader is closed without reading the rest.
                if (reader.Read())
                    result = true;

                reader.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string pointCard_Name)
        {
            bool result = false;
            try
            {
                // The name must match as the database compares text, so the result can be used to
                // spot a duplicate name before Insert.
                SqlParameter[] pms = new SqlParameter[]{
                   SQLHelper.MakeInParam("@PointCard_Name",SqlDbType.VarChar,pointCard_Name)
                };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, this.SQL_EXISTS_BY_NAME, pms);

                if (reader.Read())
                    result = true;

                reader.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体
        /// <summary>
        /// 获取实体
        /// </summary>
        public PointCardInfo GetEntity(string pointCard_ID)
        {
            // Created before the query, so a key that matches nothing returns this entity with the
            // values PointCardInfo's constructor gives it, not null. Callers must check a field or
            // call ExistsByID first.
            PointCardInfo entity = new PointCardInfo();

            try
            {
                SqlParameter[] pms = GetKeyParameter(pointCard_ID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, this.SQL_GETENTITY, pms);

                if (reader.Read())
                {
                    entity.PointCard_ID = reader["PointCard_ID"].ToString();
                    entity.PointCard_Type = reader["PointCard_Type"].ToString();
                    entity.PointCard_Name = reader["PointCard_Name"].ToString();
                    // A NULL in this or any other numeric or date column makes Convert throw
                    // InvalidCastException, which the catch reports. NULL text columns become
                    // empty strings through ToString.
                    entity.PointCard_Price = Convert.ToDecimal(reader["PointCard_Price"]);
                    entity.PointCard_SrvCount = Convert.ToInt32(reader["PointCard_SrvCount"]);
                    entity.PointCard_ValidTerm_Number = Convert.ToInt32(reader["PointCard_ValidTerm_Number"]);
                    entity.PointCard_ValidTerm_Unit = reader["PointCard_ValidTerm_Unit"].ToString();
                    entity.PointCard_Enable_Rule = reader["PointCard_Enable_Rule"].ToString();
                    entity.Remark = reader["Remark"].ToString();
                    entity.Create_Date = Convert.ToDateTime(reader["Create_Date"]);
                    entity.Operator_Code = reader["Operator_Code"].ToString();
                    entity.Operator_Name = reader["Operator_Name"].ToString();
                    entity.Shop_Name = reader["Shop_Name"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();

                    entity.Status = reader["Status"].ToString();
                }

                reader.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取列表
        /// <summary>
        /// 获取所有(暂不使用,效率低)
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which means no WHERE clause at all.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The text is upper-cased and trimmed only for the prefix test, so " where x" and "And
            // x" are both rejected, and the original text is what gets appended. The test is a
            // plain prefix match, so a filter that starts with a column such as AndCode is
            // rejected too.
            string trimSqlFilter = sqlFilter.ToUpper().Trim();

            // These throws sit outside the try, so their messages reach the caller without the
            // CODE_PATH prefix.
            if (trimSqlFilter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (trimSqlFilter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string queryString = this.SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, filter "Status='1'" with orderBy "Create_Date DESC" gives "SELECT *
                // FROM <prefix>PointCards WHERE 1=1 AND Status='1' ORDER BY Create_Date DESC".
                // Both fragments are inserted verbatim, so they must be valid SQL for this table.
                queryString += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                queryString += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, System.Data.CommandType.Text, queryString);

                // The whole matching set comes back unpaged as the first result table.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录集
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">查询表达式</param>
        /// <param name="orderBy">排序列表</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string trimSqlFilter = sqlFilter.ToUpper().Trim();

            if (trimSqlFilter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (trimSqlFilter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter goes to the stored procedure as a parameter value without WHERE.
            // PointCard_ID is named as the key column, and the page values are passed through
            // unchecked.
            SqlParameter[] pms = new SqlParameter[]{ 
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"PointCards") ,
	            SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),     
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"PointCard_ID"),     
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy) ,    
	            SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),     
	            SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };

            try
            {
                // Uses the unqualified ConnectionString, unlike DBConfig.ConnectionString in the
                // unpaged overload; the first result table holds the requested page.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, System.Data.CommandType.StoredProcedure, PRO_GETLIST, pms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录集大小
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the validation runs inside the try, so these messages do get the CODE_PATH
                // prefix, unlike in GetDataList.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string trimSqlFilter = sqlFilter.ToUpper().Trim();

                if (trimSqlFilter.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (trimSqlFilter.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // No "1=1 AND" is added here. For example, "Status='1'" yields "SELECT
                    // COUNT(*) FROM <prefix>PointCards WHERE Status='1'", while an empty filter
                    // leaves only a trailing space and counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string queryString = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) comes back as a boxed int, so the direct cast unboxes it.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, System.Data.CommandType.Text, queryString);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion
        #endregion
        #region 私有方法/共用
        /// <summary>
        /// 获取参数
        /// </summary>
        private SqlParameter[] GetParameters(PointCardInfo entity)
        {
            // The names must match both SQL_INSERT and SQL_UPDATE. PointCard_ID is bound as
            // VarChar, the same way GetKeyParameter binds it.
            return new SqlParameter[]{
                    SQLHelper.MakeInParam("@PointCard_ID",SqlDbType.VarChar,entity.PointCard_ID ),
                    SQLHelper.MakeInParam("@PointCard_Type",SqlDbType.VarChar,entity.PointCard_Type),
                    SQLHelper.MakeInParam("@PointCard_Name",SqlDbType.VarChar,entity.PointCard_Name),
                    SQLHelper.MakeInParam("@PointCard_Price",SqlDbType.Decimal,entity.PointCard_Price),
                    SQLHelper.MakeInParam("@PointCard_SrvCount",SqlDbType.Int,entity.PointCard_SrvCount),
                    SQLHelper.MakeInParam("@PointCard_ValidTerm_Number",SqlDbType.Int,entity.PointCard_ValidTerm_Number),
                    SQLHelper.MakeInParam("@PointCard_ValidTerm_Unit",SqlDbType.VarChar,entity.PointCard_ValidTerm_Unit),
                    SQLHelper.MakeInParam("@PointCard_Enable_Rule",SqlDbType.VarChar,entity.PointCard_Enable_Rule),
                    SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
                    SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime,entity.Create_Date),
                    SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                    SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),

                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
             };
        }

        /// <summary>
        /// 获取主键参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(string pointCard_ID)
        {
            // Shared by Delete, ExistsByID and GetEntity, all of which filter on PointCard_ID as
            // text.
            return new SqlParameter[]{
                    SQLHelper.MakeInParam("@PointCard_ID",SqlDbType.VarChar,pointCard_ID)
             };
        }
        #endregion
    }
}
