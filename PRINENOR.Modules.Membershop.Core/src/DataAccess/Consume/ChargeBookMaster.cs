/*
 * Reads and writes charge bill master rows in the prefixed ChargeBook_Master table through
 * SQLHelper. Insert, UpdateBillStatus and UpdateCXBizNo run on a transaction supplied by the
 * caller, so they can join other writes. Update, Delete, the existence checks and the reads take a
 * connection string instead. Insert and Update share one parameter array from GetParameters, and
 * FillEntity maps a reader row back to a ChargeBookMasterInfo for both single-row lookups. The
 * list, count and sum methods take a raw SQL condition fragment that must not begin with WHERE or
 * AND; errors raised inside the query blocks come back as a plain Exception prefixed with the
 * class path.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
    /// <summary>
    /// Rows are keyed by Book_ID, which Insert reads back through SCOPE_IDENTITY.
    /// </summary>
    public class ChargeBookMaster : DAOBase
    {
        #region 常量及变量

        /// <summary>
        /// Prefix for each rethrown error message, followed by the class and method name, for
        /// example "DAL.ChargeBookMaster.ChargeBookMaster.Update(...):" and the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.ChargeBookMaster.";

        /// <summary>
        /// Writes every column except Book_ID; the new key comes back from the SELECT
        /// SCOPE_IDENTITY() in the same batch.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"ChargeBook_Master(
Shop_Code,
Shop_Name,
BizID,
Charge_Biz_Type,
BizNo,
CardNo,
MemberID,
Name,
Sex,
MobileNo,
Operate_Date,
Operator_Code,
Operator_Name,
PayType_Desc,
Charges,
Donate_Points,
Customer_Type,
Gift_Desc,
Member_PointCardID,
PointCard_ConsumeQuantity,
PointCard_ID,
PointCard_Name,
Remark,
Bill_Status,
Bill_Type,
BCX_BizNo,
CX_BizNo,
Settle_Account_Flag)VALUES(
@Shop_Code,
@Shop_Name,
@BizID,
@Charge_Biz_Type,
@BizNo,
@CardNo,
@MemberID,
@Name,
@Sex,
@MobileNo,
@Operate_Date,
@Operator_Code,
@Operator_Name,
@PayType_Desc,
@Charges,
@Donate_Points,
@Customer_Type,
@Gift_Desc,
@Member_PointCardID,
@PointCard_ConsumeQuantity,
@PointCard_ID,
@PointCard_Name,
@Remark,
@Bill_Status,
@Bill_Type,
@BCX_BizNo,
@CX_BizNo,
@Settle_Account_Flag);"
+@"SELECT SCOPE_IDENTITY() AS ID";

        /// <summary>
        /// Matches at most the one row with the given Book_ID.
        /// </summary>
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"ChargeBook_Master WHERE Book_ID=@Book_ID";

        /// <summary>
        /// Donate_Points, Bill_Status, Bill_Type, BCX_BizNo and CX_BizNo are not set here, so
        /// Update leaves their stored values unchanged. Bill_Status and CX_BizNo change only
        /// through the two single-column statements below.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"ChargeBook_Master SET 
Shop_Code=@Shop_Code,
Shop_Name=@Shop_Name,
BizID=@BizID,
Charge_Biz_Type=@Charge_Biz_Type,
BizNo=@BizNo,
CardNo=@CardNo,
MemberID=@MemberID,
Name=@Name,
Sex=@Sex,
MobileNo=@MobileNo,
Operate_Date=@Operate_Date,
Operator_Code=@Operator_Code,
Operator_Name=@Operator_Name,
PayType_Desc=@PayType_Desc,
Charges=@Charges,
Customer_Type=@Customer_Type,
Gift_Desc=@Gift_Desc,
Member_PointCardID=@Member_PointCardID,
PointCard_ConsumeQuantity=@PointCard_ConsumeQuantity,
PointCard_ID=@PointCard_ID,
PointCard_Name=@PointCard_Name,
Remark=@Remark,
Settle_Account_Flag=@Settle_Account_Flag
WHERE Book_ID=@Book_ID";

        // 更新单据状态
        private string SQL_UPDATE_BILLSTATUS = @"UPDATE " + Tb_Prefix + @"ChargeBook_Master SET 
Bill_Status=@Bill_Status
WHERE Book_ID=@Book_ID";

        // 签单CX流水号
        private string SQL_UPDATE_CXBIZNO = @"UPDATE " + Tb_Prefix + @"ChargeBook_Master SET 
CX_BizNo=@CX_BizNo
WHERE Book_ID=@Book_ID";

        /// <summary>
        /// GetEntity reads the full row by Book_ID; ExistsByID runs the same query but only checks
        /// whether a row comes back.
        /// </summary>
        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"ChargeBook_Master WHERE Book_ID=@Book_ID";

        private string SQL_GETENTITY_BY_BIZNO = @"SELECT * FROM " + Tb_Prefix + @"ChargeBook_Master WHERE BizNo=@BizNo";

        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"ChargeBook_Master WHERE Book_ID=@Book_ID";

        /// <summary>
        /// Exact match on Shop_Name; whether case matters depends on the column's collation in SQL
        /// Server.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"ChargeBook_Master WHERE Shop_Name=@Shop_Name";

        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"ChargeBook_Master";

        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"ChargeBook_Master";

        /// <summary>
        /// SUM returns NULL when no row matches; GetTotalCharges maps that NULL to 0.
        /// </summary>
        private string SQL_GET_TOTALCHARGES = @"SELECT SUM(Charges) as TotalCharges FROM " + Tb_Prefix + @"ChargeBook_Master";

        /// <summary>
        /// The same paging procedure name pattern used across the module, with this class passing
        /// Book_ID as the key column.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + @"Pager201301";

        /// <summary>
        /// Although declared after the SQL strings, this static field is set when the type is
        /// initialized, before any instance field initializer runs. This ordering is why the
        /// strings above already see the prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #endregion

        #region 构造方法

        public ChargeBookMaster()
        {
        }

        #endregion


        /// <summary>
        /// Holds the parameter array last built by Insert, Update, UpdateBillStatus or
        /// UpdateCXBizNo on this instance; each of those calls overwrites it.
        /// </summary>
        private SqlParameter[] parms;

        #region 新增记录
        /// <summary>
        /// 新增记录
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns>true:成功</returns>
        public bool Insert(ChargeBookMasterInfo entity, SqlTransaction trans, out int bookID)
        {
            // bookID stays 0 unless a positive identity comes back, yet the method still returns
            // true; only an exception signals failure.
            bookID = 0;
            try
            {
                parms = GetParameters(entity);

                // Runs on the caller's transaction, so the new bill commits or rolls back with
                // that transaction's other writes.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);

                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    // The identity arrives as a numeric value and is parsed from its string form;
                    // a returned 57 gives bookID = 57.
                    bookID = int.Parse(insertedID.ToString());
                }

                return true;
            }
            catch (Exception ex)
            {
                // Only the message of the original error is kept; it is not attached as an inner
                // exception.
                throw new Exception(CODE_PATH + "ChargeBookMaster.Insert(...):" + ex.Message);
            }
        }
        #endregion

        #region 删除记录
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="book_ID">主键</param>
        /// <returns>true:成功</returns>
        public bool Delete(int book_ID)
        {
            try
            {
                SqlParameter[] pk = GetKeyParameter(book_ID);

                // Runs on its own connection string outside any transaction. A Book_ID that
                // matches no row gives false, not an error.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, pk);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 更新记录
        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns>true:成功</returns>
        public bool Update(ChargeBookMasterInfo entity)
        {
            try
            {
                // Book_ID is included in the parameters because the WHERE clause uses it to pick
                // the row.
                parms = GetParameters(entity);

                // Commits on its own connection string, not on a caller's transaction; returns
                // false when Book_ID matches no row.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 是否存在该记录
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="book_ID">主键</param>
        /// <returns>true:存在</returns>
        public bool ExistsByID(int book_ID)
        {
            bool result = false;
            try
            {
                SqlParameter[] pk = GetKeyParameter(book_ID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, pk);

                // Only the presence of a row is tested; its columns are not read.
                if (dr.Read())
                {
                    result = true;
                }

                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.ExistsByID(...):" + ex.Message);
            }
        }


        public bool ExistsByName(string shop_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] pk = new SqlParameter[]
                {
                   SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,shop_Name)
                };

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, pk);

                // Any row carrying this shop name makes the result true, whatever its other
                // columns hold.
                if (dr.Read())
                {
                    result = true;
                }

                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体
        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="book_ID">主键</param>
        /// <returns>数据实体</returns>
        public ChargeBookMasterInfo GetEntity(int book_ID)
        {
            // Created before the query, so a Book_ID with no row returns a fresh
            // ChargeBookMasterInfo with its default values rather than null.
            ChargeBookMasterInfo entity = new ChargeBookMasterInfo();

            try
            {
                SqlParameter[] pk = GetKeyParameter(book_ID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, pk);

                if (dr.Read())
                {
                    // FillEntity reads the row the reader was just advanced to.
                    FillEntity(entity, dr);
                }

                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetEntity(...):" + ex.Message);
            }
        }


        public ChargeBookMasterInfo GetEntityByBizNo(string bizNo)
        {
            // A miss again returns a fresh entity, and if several rows share a BizNo only the
            // first one read is kept.
            ChargeBookMasterInfo entity = new ChargeBookMasterInfo();

            try
            {
                SqlParameter[] pk = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,bizNo)
                };

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_BIZNO, pk);

                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }

                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Maps the reader's current row by column name, so the caller must have called Read and
        /// got true. Text columns use ToString, turning NULL into an empty string. A NULL in
        /// Book_ID, BizID, Operate_Date, Charges, Donate_Points, Member_PointCardID or
        /// PointCard_ConsumeQuantity makes Convert throw, and the calling method's catch rewraps
        /// that error with CODE_PATH.
        /// </summary>
        private void FillEntity(ChargeBookMasterInfo entity, SqlDataReader dr)
        {
            entity.Book_ID = Convert.ToInt32(dr["Book_ID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.BizID = Convert.ToInt32(dr["BizID"]);
            entity.Charge_Biz_Type = dr["Charge_Biz_Type"].ToString();
            entity.BizNo = dr["BizNo"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Name = dr["Name"].ToString();
            entity.Sex = dr["Sex"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.PayType_Desc = dr["PayType_Desc"].ToString();
            entity.Charges = Convert.ToDecimal(dr["Charges"]);
            entity.Donate_Points = Convert.ToInt32(dr["Donate_Points"]);
            entity.Customer_Type = dr["Customer_Type"].ToString();
            entity.Gift_Desc = dr["Gift_Desc"].ToString();
            entity.Member_PointCardID = Convert.ToInt32(dr["Member_PointCardID"]);
            entity.PointCard_ConsumeQuantity = Convert.ToInt32(dr["PointCard_ConsumeQuantity"]);
            entity.PointCard_ID = dr["PointCard_ID"].ToString();
            entity.PointCard_Name = dr["PointCard_Name"].ToString();
            entity.Remark = dr["Remark"].ToString();
            entity.Bill_Status = dr["Bill_Status"].ToString();
            entity.Bill_Type = dr["Bill_Type"].ToString();
            entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
            entity.CX_BizNo = dr["CX_BizNo"].ToString();
            entity.Settle_Account_Flag = dr["Settle_Account_Flag"].ToString();           
        }
        #endregion

        #region 获取DataTable
        /// <summary>
        /// 获取DataTable
        ///如果SQL语句可以指定查询的字段,则性能会更好(该方法使用SELECT *)
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件(选填)</param>
        /// <param name="orderBy">排序字段(选填)</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter counts as empty and gives the unfiltered query.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;


            // Uppercasing and trimming apply only to this check; the original filter text is what
            // gets appended.
            string sqlWhere = sqlFilter.ToUpper().Trim();
            if (sqlWhere.StartsWith("WHERE"))
            {
                // Thrown before the try block, so these validation messages are not prefixed with
                // CODE_PATH.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlWhere.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Filter "Bill_Status='1'" with orderBy "Operate_Date DESC" gives "SELECT * FROM
                // <prefix>ChargeBook_Master WHERE 1=1 AND Bill_Status='1' ORDER BY Operate_Date
                // DESC".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);

                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlWhere = sqlFilter.ToUpper().Trim();
            if (sqlWhere.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlWhere.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter reaches the procedure without WHERE or 1=1, and orderBy gets no prefix,
            // unlike in the unpaged overload. This local array shadows the instance field of the
            // same name.
            SqlParameter[] parms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ChargeBook_Master"),
                    SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Book_ID"),
                    SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy), 
                    SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage), 
                    SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
                };

            try
            {
                // Uses the inherited ConnectionString rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlWhere = sqlFilter.ToUpper().Trim();
                // Here the checks sit inside the try block, so their messages come back prefixed
                // with CODE_PATH and the method name.
                if (sqlWhere.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlWhere.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Filter "CardNo='A1'" gives "SELECT COUNT(*) FROM <prefix>ChargeBook_Master WHERE
                // CardNo='A1'"; an empty filter leaves a trailing space, so all rows are counted.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) comes back as a boxed int, so the unboxing cast works.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataListCnt(...):" + ex.Message);
            }
        }


        public void GetTotalCharges(string sqlFilter,out decimal totalCharges)
        {
            // The out value is preset, so it is 0 whenever no sum is read.
            totalCharges = 0.0M;

            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlWhere = sqlFilter.ToUpper().Trim();
                if (sqlWhere.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlWhere.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // For example, matching rows with Charges of 200.00 and 80.00 give TotalCharges
                // 280.00.
                string sql = SQL_GET_TOTALCHARGES + " " + sqlFilter;

                var dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql);

                // Because of the short-circuit &&, the column is only examined when Read found a
                // row. A SUM over no rows yields DBNull.Value, which leaves the preset 0.
                if (dr.Read() && dr["TotalCharges"]!=null && dr["TotalCharges"]!=DBNull.Value)
                {
                    totalCharges = Convert.ToDecimal(dr["TotalCharges"]); 
                }

                dr.Close();

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetTotalCharges(...):" + ex.Message);
            }
        }


        #region 获取参数数组
        /// <summary>
        /// 获取参数数组
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetParameters(ChargeBookMasterInfo entity)
        {
            // Insert and Update both use this array, so it needs a parameter for every placeholder
            // in either SQL_INSERT or SQL_UPDATE, with names matching exactly.
            SqlParameter[] parms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@Book_ID",SqlDbType.Int,entity.Book_ID),
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                    SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
                    SQLHelper.MakeInParam("@BizID",SqlDbType.Int,entity.BizID),
                    SQLHelper.MakeInParam("@Charge_Biz_Type",SqlDbType.VarChar,entity.Charge_Biz_Type),
                    SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,entity.BizNo),
                    SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
                    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
                    SQLHelper.MakeInParam("@Name",SqlDbType.VarChar,entity.Name),
                    SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar,entity.Sex),
                    SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
                    SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),
                    SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                    SQLHelper.MakeInParam("@PayType_Desc",SqlDbType.VarChar,entity.PayType_Desc),
                    SQLHelper.MakeInParam("@Charges",SqlDbType.Decimal,entity.Charges),
                    SQLHelper.MakeInParam("@Donate_Points",SqlDbType.Decimal,entity.Donate_Points),
                    SQLHelper.MakeInParam("@Customer_Type",SqlDbType.VarChar,entity.Customer_Type),
                    SQLHelper.MakeInParam("@Gift_Desc",SqlDbType.VarChar,entity.Gift_Desc),
                    SQLHelper.MakeInParam("@Member_PointCardID",SqlDbType.Int,entity.Member_PointCardID),
                    SQLHelper.MakeInParam("@PointCard_ConsumeQuantity",SqlDbType.Int,entity.PointCard_ConsumeQuantity),
                    SQLHelper.MakeInParam("@PointCard_ID",SqlDbType.VarChar,entity.PointCard_ID),
                    SQLHelper.MakeInParam("@PointCard_Name",SqlDbType.VarChar,entity.PointCard_Name),
                    SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
                    SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,entity.Bill_Status),
                    SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,entity.Bill_Type),
                    SQLHelper.MakeInParam("@BCX_BizNo",SqlDbType.VarChar,entity.BCX_BizNo),
                    SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,entity.CX_BizNo),
                    SQLHelper.MakeInParam("@Settle_Account_Flag",SqlDbType.VarChar,entity.Settle_Account_Flag)
                };

            return parms;
        }

        /// <summary>
        /// Single-parameter array for the Book_ID key, shared by Delete, ExistsByID and GetEntity.
        /// </summary>
        private SqlParameter[] GetKeyParameter(int book_ID)
        {
            SqlParameter[] pk = new SqlParameter[]
                { 
                    SQLHelper.MakeInParam("@Book_ID",SqlDbType.Int,book_ID)
                };

            return pk;
        }
        #endregion

        #region 更改单据状态
        /// <summary>
        /// 更改单据状态
        /// </summary>
        /// <param name="key">主键</param>
        /// <returns>true:成功</returns>
        public bool UpdateBillStatus(int key,string billStatus,SqlTransaction trans)
        {
           try
           {            
               // Builds only the two parameters this statement needs and stores them in the shared
               // field, replacing any array from an earlier call.
               parms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@Book_ID",SqlDbType.Int,key),
                    SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,billStatus),
                };

               // Runs on the caller's transaction, so the status change commits or rolls back with
               // that transaction's other writes; returns false when no row has this Book_ID.
               int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BILLSTATUS, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.UpdateBillStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region 回填CX流水数据
        /// <summary>
        /// 回填CX流水数据
        /// </summary>
        /// <param name="key">主键</param>
        /// <returns>true:成功</returns>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans)
        {
            try
            {
                // Only Book_ID and CX_BizNo are bound; the array again replaces whatever the
                // shared field held before.
                parms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@Book_ID",SqlDbType.Int,key),
                    SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,cxBizNo),
                };

                // Writes the CX number inside the caller's transaction, leaving every other column
                // of the row untouched; returns false when no row has this Book_ID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_CXBIZNO, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.UpdateCXBizNo(...):" + ex.Message);
            }
        }
        #endregion
    }
}
