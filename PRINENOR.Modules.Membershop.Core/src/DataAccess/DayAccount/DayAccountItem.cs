/*
 * Reads and writes rows of the prefixed Charge_DayAccount_Items table, each with a MasterID, pay
 * type code and name, Yj_Amount and Biz_Type, as DayAccountItemInfo objects. Insert runs inside a
 * transaction the caller supplies, so these rows can be written together with the caller's other
 * statements; the other single-row methods run on their own against DBConfig.ConnectionString. The
 * list and count methods splice in a filter written by the caller after rejecting a leading WHERE
 * or AND, and the paged list and the count use the inherited ConnectionString. Errors are rethrown
 * as plain Exception carrying CODE_PATH, the method name and the inner message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.DayAccount;
namespace PRINENOR.Modules.Membershop.Core.DataAccess.DayAccount
{
    public class DayAccountItem : DAOBase
    {
        //代码路径
        private const string CODE_PATH = "DAL.DayAccountItem.";
        /// <summary>
        /// Static copy of the prefix, taken once when the class is first used, which hides
        /// DAOBase's Tb_Prefix and builds every table name below.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region SQLStr
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "Charge_DayAccount_Items(MasterID,PayType_Code,PayType_Name,Yj_Amount,Biz_Type)" +
                                  @"VALUES(@MasterID,@PayType_Code,@PayType_Name,@Yj_Amount,@Biz_Type)";
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + "Charge_DayAccount_Items WHERE RID=@RID";
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + "Charge_DayAccount_Items SET MasterID=@MasterID,PayType_Code=@PayType_Code,PayType_Name=@PayType_Name,Yj_Amount=@Yj_Amount,Biz_Type=@Biz_Type " + "WHERE RID=@RID";
        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "Charge_DayAccount_Items WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + "Charge_DayAccount_Items WHERE RID=@RID";
        /// <summary>
        /// Matches on PayType_Name alone, so several items with the same pay type name still give a
        /// single true.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + "Charge_DayAccount_Items WHERE PayType_Name=@PayType_Name";
        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + "Charge_DayAccount_Items";
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + "Charge_DayAccount_Items";
        /// <summary>
        /// Name of the shared paging procedure, prefixed like the table names.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        //数据库参数
        private SqlParameter[] parms;

        #region Insert 方法组
        public bool Insert(DayAccountItemInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // Executes on trans, so the row becomes permanent only when the caller commits.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // false when no row was inserted, without an exception.
                return (result > 0);
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept, for example
                // "DAL.DayAccountItem.DayAccountItem.Insert(...):" followed by it, so the inner
                // exception is dropped.
                throw new Exception(CODE_PATH + "DayAccountItem.Insert(...):" + ex.Message);
            }
        }
        #endregion

        #region Delete 方法组
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms_key = GetKeyParameter(rID);
                // Not part of any transaction; returns false when no row had this RID.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms_key);
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccountItem.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region Update 方法组
        public bool Update(DayAccountItemInfo entity)
        {
            try
            {
                // entity.RID picks the row, and all five data columns are overwritten from the
                // entity.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccountItem.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region Exists 方法组
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms_key = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms_key);
                // One Read suffices, since any returned row proves a match.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccountItem.ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string payType_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms_key = new SqlParameter[]{
                    SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar,payType_Name)};
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms_key);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccountItem.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region GetEntity 方法组
        public DayAccountItemInfo GetEntity(int rID)
        {
            // Returned unfilled, not null, when no row has this RID.
            DayAccountItemInfo entity = new DayAccountItemInfo();
            try
            {
                SqlParameter[] parms_key = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms_key);
                if (dr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on a DBNull column, which
                    // surfaces as the wrapped exception; ToString gives an empty string for a
                    // DBNull text column.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                    entity.PayType_Code = dr["PayType_Code"].ToString();
                    entity.PayType_Name = dr["PayType_Name"].ToString();
                    entity.Yj_Amount = Convert.ToDecimal(dr["Yj_Amount"]);
                    entity.Biz_Type = dr["Biz_Type"].ToString();
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccountItem.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region GetDataList 方法组
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Trimming after ToUpper makes the prefix test ignore case and leading spaces; for
            // example, " where Biz_Type='A'" is rejected.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // Thrown before the try block, so this message carries no CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, filter "MasterID=7" with orderBy "RID" yields SELECT * FROM
                // Tb_Prefix+Charge_DayAccount_Items WHERE 1=1 AND MasterID=7 ORDER BY RID.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccountItem.GetDataList(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // This local parms hides the class field, so the paged query leaves the field
            // untouched.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Charge_DayAccount_Items"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                // Uses the inherited ConnectionString; the procedure receives the filter without
                // WHERE, RID as the key, and the page values as given.
                DataSet ds = SQLHelper.ExecuteDataset(base.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccountItem.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region GetCount 方法
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The guard sits inside try here, so a rejected filter is rethrown with the
                // GetDataListCnt prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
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
                    // For example, "Biz_Type='A'" becomes SELECT COUNT(*) FROM
                    // Tb_Prefix+Charge_DayAccount_Items WHERE Biz_Type='A'; an empty filter counts
                    // every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string cmdText = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns int, which the cast unboxes directly.
                return (int)(SQLHelper.ExecuteScalar(base.ConnectionString, CommandType.Text, cmdText));
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccountItem.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region DataReaderToEntity 方法组
        private SqlParameter[] GetParameters(DayAccountItemInfo entity)
        {
            // One entry for each column plus @RID, serving both SQL_INSERT and SQL_UPDATE, so a
            // new column needs an entry here; Yj_Amount is sent as Decimal.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID),
                SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,entity.PayType_Code),
                SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar,entity.PayType_Name),
                SQLHelper.MakeInParam("@Yj_Amount",SqlDbType.Decimal,entity.Yj_Amount),
                SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar,entity.Biz_Type)

            };
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
                };
        }
        #endregion
    }
}
