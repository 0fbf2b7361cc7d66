/*
 * Stores and loads sale activities in the Sale_Activities table, with the DBConfig.Tb_Prefix
 * prefix. Each activity is identified by the string Activity_Code and carries its limits, date
 * range, status, several Is_* flags and creator details. Insert, Update, Delete and the lookups
 * work on whole rows through SaleActivityInfo, with GetParameters and GetKeyParameter turning an
 * entity or a key into named SqlParameters for SQLHelper. UpdateStatus and UpdateFieldValue change
 * a single column; the latter runs on a caller-supplied SqlTransaction and targets a column chosen
 * at run time. List and count methods take a raw filter fragment that must not begin with WHERE or
 * AND, and every failure comes back as a plain Exception prefixed with CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale.Activity
{
    public class SaleActivity : DAOBase
    {
        /// <summary>
        /// Prefix for rewrapped exception messages, followed by a method tag and the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.SaleActivity.";
        /// <summary>
        /// Holds the array most recently built by Insert, Update, UpdateStatus or UpdateFieldValue.
        /// The lookup and delete methods declare a local array instead.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// Static, so it is read from DBConfig once, before the instance SQL strings below are
        /// built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        public SaleActivity() { }
        #region SQL语句

        /// <summary>
        /// Every column is supplied by the caller, including Activity_Code and Create_Date; this
        /// statement leaves nothing for the database to generate.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"Sale_Activities(Activity_Code,Activity_Name,Activity_Desc,Biz_Type,Category_Code,Limit_Age_Range,Limit_Sex,Limit_Customer_Type,Limit_Member_Level,Discount_Range_Type,Begin_Date,End_Date,Status,Is_Donate_Amount,Is_Donate_Gift,Is_Donate_Point,Is_Donate_Voucher,Is_Discount_Amount,Is_Discount_Rate,Create_Date,Create_Operator_Code,Create_Operator_Name, Shop_Code)VALUES(@Activity_Code,@Activity_Name,@Activity_Desc,@Biz_Type,@Category_Code,@Limit_Age_Range,@Limit_Sex,@Limit_Customer_Type,@Limit_Member_Level,@Discount_Range_Type,@Begin_Date,@End_Date,@Status,@Is_Donate_Amount,@Is_Donate_Gift,@Is_Donate_Point,@Is_Donate_Voucher,@Is_Discount_Amount,@Is_Discount_Rate,@Create_Date,@Create_Operator_Code,@Create_Operator_Name,@Shop_Code)";

        /// <summary>
        /// Deletes by the string key; returns nothing to distinguish a missing code except a zero
        /// row count.
        /// </summary>
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"Sale_Activities WHERE Activity_Code=@Activity_Code";

        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"Sale_Activities SET Activity_Code=@Activity_Code,Activity_Name=@Activity_Name,Activity_Desc=@Activity_Desc,Biz_Type=@Biz_Type,Category_Code=@Category_Code,Limit_Age_Range=@Limit_Age_Range,Limit_Sex=@Limit_Sex,Limit_Customer_Type=@Limit_Customer_Type,Limit_Member_Level=@Limit_Member_Level,Discount_Range_Type=@Discount_Range_Type,Begin_Date=@Begin_Date,End_Date=@End_Date,Status=@Status,Is_Donate_Amount=@Is_Donate_Amount,Is_Donate_Gift=@Is_Donate_Gift,Is_Donate_Point=@Is_Donate_Point,Is_Donate_Voucher=@Is_Donate_Voucher,Is_Discount_Amount=@Is_Discount_Amount,Is_Discount_Rate=@Is_Discount_Rate,Create_Date=@Create_Date,Create_Operator_Code=@Create_Operator_Code,Create_Operator_Name=@Create_Operator_Name,Shop_Code=@Shop_Code WHERE Activity_Code=@Activity_Code";
        private string SQL_UPDATE_STATUS = @"UPDATE " + Tb_Prefix + @"Sale_Activities SET Status=@Status WHERE Activity_Code=@Activity_Code";
        /// <summary>
        /// UpdateFieldValue fills {0} with the quoted column name; the value itself stays a
        /// parameter.
        /// </summary>
        private string SQL_UPDATE_FIELDVALUE = @"UPDATE " + Tb_Prefix + @"Sale_Activities SET {0}=@Field_Value WHERE Activity_Code=@Activity_Code";

        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Sale_Activities WHERE Activity_Code=@Activity_Code";

        /// <summary>
        /// Same query as SQL_GETENTITY; only the presence of a row is used.
        /// </summary>
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Sale_Activities WHERE Activity_Code=@Activity_Code";

        /// <summary>
        /// Exact match on Activity_Name through a parameter.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Sale_Activities WHERE Activity_Name=@Activity_Name";

        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"Sale_Activities";

        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Sale_Activities";

        /// <summary>
        /// Stored procedure used by the paged GetDataList, carrying the same table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + @"Pager201301";
        #endregion


        #region 基本方法

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Insert(SaleActivityInfo entity)
        {
            try
            {
                // Any database error surfaces as the rewrapped exception below rather than as
                // false.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        public bool Delete(string activity_Code)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(activity_Code);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // Returns false when no activity has that code.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新信息
        /// </summary>
        public bool Update(SaleActivityInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Matches on entity.Activity_Code, so an unknown code updates nothing and returns
                // false.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// key is the Activity_Code and value is the new Status text; only Status changes, and
        /// every other column keeps its stored value.
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                parms = new SqlParameter[]{
                                            SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, value),
                                            SQLHelper.MakeInParam("@Activity_Code", SqlDbType.VarChar, key)
                };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.UpdateStatus(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Sets one column, named by fieldName, of the activity whose code is key, inside the
        /// caller's transaction. The value is always sent as VarChar, so SQL Server converts it to
        /// the column's type. A text that does not convert raises an error, which the catch below
        /// rewraps.
        /// </summary>
        public bool UpdateFieldValue(string key, string value, string fieldName, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{                                         
                                            SQLHelper.MakeInParam("@Field_Value", SqlDbType.VarChar, value),
                                            SQLHelper.MakeInParam("@Activity_Code", SqlDbType.VarChar, key)
                };
                // QuoteIdentifier wraps the name in brackets and doubles any closing bracket, so
                // the name is read as one identifier. For example, fieldName "Status" gives UPDATE
                // on the prefixed Sale_Activities SET [Status]=@Field_Value WHERE
                // Activity_Code=@Activity_Code.
                string strSql = string.Format(SQL_UPDATE_FIELDVALUE, new SqlCommandBuilder().QuoteIdentifier(fieldName));
                // Runs on trans, so the change commits or rolls back with the caller's other
                // statements.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, strSql, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.UpdateFieldValue(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测数据是否存在（根据ID判断）
        /// </summary>
        public bool ExistsByID(string activity_Code)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(activity_Code);
                // Only whether a first row exists matters; the returned columns are not read.
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测数据是否存在（根据名称判断）
        /// </summary>
        public bool ExistsByName(string strategy_Name)
        {
            bool exists = false;
            try
            {
                // strategy_Name is matched against the Activity_Name column. The method returns
                // true if any activity has exactly that name.
                SqlParameter[] parms = new SqlParameter[]{SQLHelper.MakeInParam("@Activity_Name", SqlDbType.VarChar, strategy_Name)};
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.ExistsByName(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取对象实体信息(5.5)
        /// </summary>
        public SaleActivityInfo GetEntity(string activity_Code)
        {
            // Created before the query, so an unknown code returns an entity with default property
            // values instead of null.
            SaleActivityInfo entity = new SaleActivityInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(activity_Code);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (rdr.Read())
                {

                    // Text columns go through ToString, so a DBNull becomes an empty string. The
                    // date columns use Convert.ToDateTime, which throws on DBNull; the catch below
                    // rewraps that error.
                    entity.Activity_Code = rdr["Activity_Code"].ToString();
                    entity.Activity_Name = rdr["Activity_Name"].ToString();
                    entity.Activity_Desc = rdr["Activity_Desc"].ToString();
                    entity.Biz_Type = rdr["Biz_Type"].ToString();
                    entity.Category_Code = rdr["Category_Code"].ToString();
                    entity.Limit_Age_Range = rdr["Limit_Age_Range"].ToString();
                    entity.Limit_Sex = rdr["Limit_Sex"].ToString();
                    entity.Limit_Customer_Type = rdr["Limit_Customer_Type"].ToString();
                    entity.Limit_Member_Level = rdr["Limit_Member_Level"].ToString();
                    entity.Discount_Range_Type = rdr["Discount_Range_Type"].ToString();
                    entity.Begin_Date = Convert.ToDateTime(rdr["Begin_Date"]);
                    entity.End_Date = Convert.ToDateTime(rdr["End_Date"]);
                    entity.Status = rdr["Status"].ToString();
                    entity.Is_Donate_Amount = rdr["Is_Donate_Amount"].ToString();
                    entity.Is_Donate_Gift = rdr["Is_Donate_Gift"].ToString();
                    entity.Is_Donate_Point = rdr["Is_Donate_Point"].ToString();
                    entity.Is_Donate_Voucher = rdr["Is_Donate_Voucher"].ToString();
                    entity.Is_Discount_Amount = rdr["Is_Discount_Amount"].ToString();
                    entity.Is_Discount_Rate = rdr["Is_Discount_Rate"].ToString();
                    entity.Create_Date = Convert.ToDateTime(rdr["Create_Date"]);
                    entity.Create_Operator_Code = rdr["Create_Operator_Code"].ToString();
                    entity.Create_Operator_Name = rdr["Create_Operator_Name"].ToString();
                    entity.Shop_Code = rdr["Shop_Code"].ToString();
                }
                rdr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表(5.4)
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            #region
            // A null filter is treated as empty, so the checks and the concatenation below never
            // see null.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check runs on the trimmed upper-case copy, so a leading " where" in any case is
            // rejected. These throws happen outside the try, so their messages carry no CODE_PATH
            // prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For sqlFilter "Shop_Code='S01'" and orderBy "Begin_Date DESC", the text is
                // SELECT * FROM the prefixed Sale_Activities WHERE 1=1 AND Shop_Code='S01' ORDER
                // BY Begin_Date DESC. With both arguments empty, it is the bare SELECT.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            #endregion
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取分页数据列表(5.5)
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            #region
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
            // Here the table name includes Tb_Prefix and the key column is Activity_Code. The
            // PRO_GETLIST procedure does the paging, with currPage and pageSize passed through
            // unchanged.
            SqlParameter[] parms ={
                                   SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix+"Sale_Activities"),
                                   SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                                   SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Activity_Code"),
                                   SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                                   SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                                   SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
                                  };
            #endregion
            try
            {
                // Uses the ConnectionString member reached through DAOBase rather than
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据数量(5.6)
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // The filter checks sit inside the try, so their exceptions are rewrapped with the
            // CODE_PATH prefix.
            try
            {
                #region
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Only WHERE is added, without 1=1 AND. For example, "Status='1'" gives SELECT
                    // COUNT(*) FROM the prefixed Sale_Activities WHERE Status='1'.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                #endregion
                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an SQL int, so the boxed scalar unboxes directly with this
                // cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetDataListCnt(...):" + ex.Message);
            }
        }

        private SqlParameter[] GetParameters(SaleActivityInfo entity)
        {
            return new SqlParameter[]{
                        SQLHelper.MakeInParam("@Activity_Code",SqlDbType.VarChar,entity.Activity_Code),
                        SQLHelper.MakeInParam("@Activity_Name",SqlDbType.VarChar,entity.Activity_Name),
                        SQLHelper.MakeInParam("@Activity_Desc",SqlDbType.VarChar,entity.Activity_Desc),
                        SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar,entity.Biz_Type),
                        SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,entity.Category_Code),
                        SQLHelper.MakeInParam("@Limit_Age_Range",SqlDbType.VarChar,entity.Limit_Age_Range),
                        SQLHelper.MakeInParam("@Limit_Sex",SqlDbType.VarChar,entity.Limit_Sex),
                        SQLHelper.MakeInParam("@Limit_Customer_Type",SqlDbType.VarChar,entity.Limit_Customer_Type),
                        SQLHelper.MakeInParam("@Limit_Member_Level",SqlDbType.VarChar,entity.Limit_Member_Level),
                        SQLHelper.MakeInParam("@Discount_Range_Type",SqlDbType.VarChar,entity.Discount_Range_Type),
                        SQLHelper.MakeInParam("@Begin_Date",SqlDbType.DateTime,entity.Begin_Date),
                        SQLHelper.MakeInParam("@End_Date",SqlDbType.DateTime,entity.End_Date),
                        SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status),
                        SQLHelper.MakeInParam("@Is_Donate_Amount",SqlDbType.VarChar,entity.Is_Donate_Amount),
                        SQLHelper.MakeInParam("@Is_Donate_Gift",SqlDbType.VarChar,entity.Is_Donate_Gift),
                        SQLHelper.MakeInParam("@Is_Donate_Point",SqlDbType.VarChar,entity.Is_Donate_Point),
                        SQLHelper.MakeInParam("@Is_Donate_Voucher",SqlDbType.VarChar,entity.Is_Donate_Voucher),
                        SQLHelper.MakeInParam("@Is_Discount_Amount",SqlDbType.VarChar,entity.Is_Discount_Amount),
                        SQLHelper.MakeInParam("@Is_Discount_Rate",SqlDbType.VarChar,entity.Is_Discount_Rate),
                        SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime,entity.Create_Date),
                        SQLHelper.MakeInParam("@Create_Operator_Code",SqlDbType.VarChar,entity.Create_Operator_Code),
                        SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                        SQLHelper.MakeInParam("@Create_Operator_Name",SqlDbType.VarChar,entity.Create_Operator_Name)};
        }
        private SqlParameter[] GetKeyParameter(string activity_Code)
        {
            return new SqlParameter[] 
            {
                       	  SQLHelper.MakeInParam("@Activity_Code",SqlDbType.VarChar,activity_Code)
            };
        }
        #endregion
    }
}
