/*
 * Stores and queries wallet charge records in the prefixed Member_WalletCharges table. Insert,
 * UpdateBizNo, UpdateBillStatus and UpdateCXBizNo run on a SqlTransaction supplied by the caller,
 * so committing or rolling back stays with the caller. Insert hands back the new row's identity
 * through chargeID, and that value can then be passed as the key to the three update methods
 * within the same transaction. Entity reads map every column through FillEntity. The list, count
 * and total methods append a caller-written filter fragment that must not begin with WHERE or AND.
 * Failures are rethrown as Exception with CODE_PATH and the method name in front of the original
 * message.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Charge
{
    /// <summary>
    /// Inherits from DAOBase the ConnectionString member used by the paged list and the count. The
    /// other reads use DBConfig.ConnectionString.
    /// </summary>
    public class WalletCharge:DAOBase
    {
        private const string CODE_PATH = "DAL.WalletCharge.";
       
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// The insert and SELECT SCOPE_IDENTITY() run as one batch, so the scalar read back is the
        /// identity generated by this insert in this scope, not by triggers or other sessions. SQL
        /// Server returns it as a numeric value, which arrives in .NET as a decimal.
        /// </summary>
        private string SQL_INSERT = string.Format(@"INSERT INTO {0}Member_WalletCharges(CardNo,MemberID,Name,Sex,MobileNo,BizNo,Charge_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name,PayType_Code,PayType_Name,Pay_Amount,Charge_Type,Donate_Amount,Charge_Amount,Remark,Bill_Status,Bill_Type,BCX_BizNo,CX_BizNo,Settle_Account_Flag,Payonline_OrderNo)VALUES(@CardNo,@MemberID,@Name,@Sex,@MobileNo,@BizNo,@Charge_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@PayType_Code,@PayType_Name,@Pay_Amount,@Charge_Type,@Donate_Amount,@Charge_Amount,@Remark,@Bill_Status,@Bill_Type,@BCX_BizNo,@CX_BizNo,@Settle_Account_Flag,@Payonline_OrderNo);SELECT SCOPE_IDENTITY() AS ID", Tb_Prefix);
        
        
        /// <summary>
        /// Changes only BizNo for the row with the given RID.
        /// </summary>
        private string SQL_UPDATE_BIZNO = string.Format(@"UPDATE {0}Member_WalletCharges SET BizNo=@BizNo WHERE RID=@RID", Tb_Prefix);
        /// <summary>
        /// Shared by Insert and all three update methods, each of which reassigns it before use.
        /// </summary>
        private SqlParameter[] parms;
        public bool Insert(WalletChargeInfo entity,SqlTransaction trans, out int chargeID)
        {
            // Out values must be assigned before any return or throw. Zero stays as the result
            // when no positive identity comes back.
            chargeID = 0;
            try
            {
                parms = GetParameters(entity);
                // The transaction overload runs on the transaction's own connection, so the insert
                // becomes permanent only when the caller commits.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // Convert.ToInt32 is needed because the identity arrives as a decimal. A DBNull
                // result would make this conversion throw, and the catch would rewrap it.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    // For an identity of 1052, the decimal formats as 1052 and int.Parse yields
                    // 1052.
                    chargeID = int.Parse(insertedID.ToString());
                }
                // Returns true whenever no exception occurred, even if chargeID stayed 0. Callers
                // should test chargeID to confirm a row was created.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.Insert(...):" + ex.Message);
            }
        }

        public bool UpdateBizNo(string bizNo, int chargeID,SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,bizNo),
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,chargeID)
                };
                // Runs inside the caller's transaction, so it can see a row inserted earlier in
                // the same transaction before commit.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BIZNO, parms);
                // False means no row had that RID.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.UpdateBizNo(...):" + ex.Message);
            }
        }

        

        private string SQL_GETENTITY = string.Format(@"SELECT * FROM {0}Member_WalletCharges WHERE RID=@RID", Tb_Prefix);
        
        /// <summary>
        /// BizNo is not the key. If several rows share it, GetEntityByBizNo takes whichever the
        /// reader returns first, since no ORDER BY is given.
        /// </summary>
        private string SQL_GETENTITY_BY_BIZNO = string.Format(@"SELECT * FROM {0}Member_WalletCharges WHERE BizNo=@BizNo", Tb_Prefix);
        private string SQL_EXISTS_BY_ID = string.Format(@"SELECT * FROM {0}Member_WalletCharges WHERE RID=@RID", Tb_Prefix);
        private string SQL_EXISTS_BY_NAME = string.Format(@"SELECT * FROM {0}Member_WalletCharges WHERE Name=@Name", Tb_Prefix);
        /// <summary>
        /// Returns a fresh WalletChargeInfo left unfilled when RID is not found, never null.
        /// </summary>
        public WalletChargeInfo GetEntity(int RID)
        {
            WalletChargeInfo entity = new WalletChargeInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(RID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    FillEntity(entity, reader);
                }
                // Reached only when no exception occurs. The catch does not close the reader.
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetEntity(...):" + ex.Message);
            }
        }

        public WalletChargeInfo GetEntityByBizNo(string bizNo)
        {

            // As in GetEntity, a missing BizNo yields an unfilled entity rather than null.
            WalletChargeInfo entity = new WalletChargeInfo();
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                 SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,bizNo)
            };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY_BY_BIZNO, parms);
                if (reader.Read())
                {
                    FillEntity(entity, reader);
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetEntityByBizNo(...):" + ex.Message);
            }
        }


        /// <summary>
        /// Copies the current reader row into the entity and expects every listed column in the
        /// result, which SELECT * supplies. A missing column makes the reader's indexer throw. Text
        /// columns turn NULL into an empty string through DBNull.ToString. RID, Charge_Date and the
        /// three amounts go through Convert, which throws InvalidCastException on NULL.
        /// </summary>
        private void FillEntity(WalletChargeInfo entity, SqlDataReader dr)
        {
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Name = dr["Name"].ToString();
            entity.Sex = dr["Sex"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.BizNo = dr["BizNo"].ToString();
            entity.Charge_Date = Convert.ToDateTime(dr["Charge_Date"]);
            entity.Operator_Code = (dr["Operator_Code"]).ToString();
            entity.Operator_Name = (dr["Operator_Name"]).ToString();
            entity.Shop_Code = (dr["Shop_Code"]).ToString();
            entity.Shop_Name = (dr["Shop_Name"]).ToString();
            entity.PayType_Code = (dr["PayType_Code"]).ToString();
            entity.PayType_Name = (dr["PayType_Name"]).ToString();
            entity.Pay_Amount = Convert.ToDecimal(dr["Pay_Amount"]);
            entity.Charge_Type = (dr["Charge_Type"]).ToString();
            entity.Donate_Amount = Convert.ToDecimal(dr["Donate_Amount"]);
            entity.Charge_Amount = Convert.ToDecimal(dr["Charge_Amount"]);
            entity.Remark = (dr["Remark"]).ToString();
            entity.Bill_Status = (dr["Bill_Status"]).ToString();
            entity.Bill_Type = (dr["Bill_Type"]).ToString();
            entity.BCX_BizNo = (dr["BCX_BizNo"]).ToString();
            entity.CX_BizNo = (dr["CX_BizNo"]).ToString();
            entity.Settle_Account_Flag = (dr["Settle_Account_Flag"]).ToString();
            entity.Payonline_OrderNo = (dr["Payonline_OrderNo"]).ToString();
        }

        /// <summary>
        /// Both list overloads work on the whole table: this one by plain SELECT, and the paged one
        /// through the procedure named on the next line.
        /// </summary>
        private string SQL_GETLIST = string.Format(@"SELECT * FROM {0}Member_WalletCharges", Tb_Prefix);
        private string PRO_GETLIST = String.Format(@"{0}Pager201301", Tb_Prefix);
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The trimmed upper-case copy is checked only for a leading WHERE or AND, and the
            // original filter is what gets appended. These checks run before the try, so they
            // escape without CODE_PATH.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For a filter of CardNo='A1', the query becomes SELECT * FROM
                // {prefix}Member_WalletCharges WHERE 1=1 AND CardNo='A1', with the text taken
                // verbatim.
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is added verbatim and must not contain the ORDER BY keywords itself.
                sql = sql + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                // Only the first table of the returned DataSet is given back.
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// Applies the same filter rules but hands filter, order and paging values to the stored
        /// procedure instead of composing SQL here.
        /// </summary>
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
            // The table name and key column RID are passed as VarChar values. currPage and
            // pageSize are passed unchanged, so any bounds on them are enforced inside the
            // procedure.
            SqlParameter[] parms = new SqlParameter[]{            
            SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Member_WalletCharges"),
            SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
            SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
            SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
            SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
		    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
       };
            try
            {
                // Uses the inherited ConnectionString rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,
                                             CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetDataList(...):" + ex.Message);
            }
        }

        private string SQL_GETLIST_CNT = string.Format(@"SELECT COUNT(*) FROM {0}Member_WalletCharges", Tb_Prefix);
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {

                // Validation is inside the try, so a rejected filter comes back wrapped with the
                // CODE_PATH prefix.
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
                    // Here WHERE is prefixed without 1=1. Empty input leaves the count query
                    // followed only by a space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back from SQL Server as an int, so the direct cast matches.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetDataListCnt(...):" + ex.Message);
            }
        }

       
        /// <summary>
        /// Both sums are computed in one row over the same filter, so charges and donations always
        /// describe the same set of records.
        /// </summary>
        private string SQL_GET_TOTALCHARGES = string.Format(@"SELECT SUM(Pay_Amount) as TotalCharges,Sum(Donate_Amount) as TotalDonate FROM {0}Member_WalletCharges", Tb_Prefix);
        /// <summary>
        /// For two matching rows with Pay_Amount 100 and 50 and Donate_Amount 10 and 0,
        /// totalCharges is 150 and totalDonate is 10.
        /// </summary>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges, out decimal totalDonate)
        {
            // Set first so that both outputs are defined on every path, and so they stay 0 when
            // the filter matches nothing.
            totalCharges = 0.0M;
            totalDonate = 0.0M;
            try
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GET_TOTALCHARGES + " " + sqlFilter;
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql);
                if (reader.Read())
                {
                    // SUM over zero rows yields SQL NULL, which the reader exposes as
                    // DBNull.Value. In that case the zero set above is kept.
                    if (reader["TotalCharges"] != null && reader["TotalCharges"] != DBNull.Value)
                    {
                        totalCharges = Convert.ToDecimal(reader["TotalCharges"]);
                    }
                    if (reader["TotalDonate"] != null && reader["TotalDonate"] != DBNull.Value)
                    {
                        totalDonate = Convert.ToDecimal(reader["TotalDonate"]);
                    }
                }
                // Closed only on the normal path. The filter checks above throw before the reader
                // exists.
                reader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetTotalCharges(...):" + ex.Message);
            }
        }


        private SqlParameter[] GetParameters(WalletChargeInfo entity)
        {
            return new SqlParameter[]{
            SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
            SQLHelper.MakeInParam("@Name",SqlDbType.VarChar,entity.Name),
            SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar,entity.Sex),
            SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
            SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,entity.BizNo),
            SQLHelper.MakeInParam("@Charge_Date",SqlDbType.DateTime,entity.Charge_Date), 
            SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
            SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
            SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
            SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
            SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,entity.PayType_Code),
            SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar,entity.PayType_Name),
            SQLHelper.MakeInParam("@Pay_Amount",SqlDbType.Decimal,entity.Pay_Amount),
            SQLHelper.MakeInParam("@Charge_Type",SqlDbType.VarChar,entity.Charge_Type),
            SQLHelper.MakeInParam("@Donate_Amount",SqlDbType.Decimal,entity.Donate_Amount),
            SQLHelper.MakeInParam("@Charge_Amount",SqlDbType.Decimal,entity.Charge_Amount),
            SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
            SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,entity.Bill_Status),
            SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,entity.Bill_Type),
            SQLHelper.MakeInParam("@BCX_BizNo",SqlDbType.VarChar,entity.BCX_BizNo),
            SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,entity.CX_BizNo),
            SQLHelper.MakeInParam("@Settle_Account_Flag",SqlDbType.VarChar,entity.Settle_Account_Flag),
            SQLHelper.MakeInParam("@Payonline_OrderNo",SqlDbType.VarChar,entity.Payonline_OrderNo),
            SQLHelper.MakeInParam("@RID",SqlDbType.Int, entity.RID)

        };
        }

        /// <summary>
        /// The one-element key array used by GetEntity.
        /// </summary>
        private SqlParameter[] GetKeyParameter(int RID)
        {
            return new SqlParameter[]{
             SQLHelper.MakeInParam("@RID",SqlDbType.Int,RID)            
            };
        }

        #region 撤销

        /// <summary>
        /// Changes only Bill_Status for the row with the given RID, leaving every other column as
        /// it was.
        /// </summary>
        private string SQL_UPDATE_BILLSTATUS = string.Format(@"UPDATE {0}Member_WalletCharges SET Bill_Status=@Bill_Status WHERE RID=@RID", Tb_Prefix);

        /// <summary>
        /// key is the row's RID, for example the chargeID returned by Insert. The update joins the
        /// caller's transaction.
        /// </summary>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,key),
                    SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,billStatus)
                 };
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BILLSTATUS, parms);
                // False when no row has that RID.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.UpdateBillStatus(...):" + ex.Message);
            }
        }

        private string SQL_CXBILL = string.Format(@"UPDATE {0}Member_WalletCharges SET  WHERE RID=@RID", Tb_Prefix);


        /// <summary>
        /// Writes only CX_BizNo for the row with the given RID.
        /// </summary>
        private string SQL_UPDATE_CXBIZNO = string.Format(@"UPDATE {0}Member_WalletCharges SET CX_BizNo=@CX_BizNo WHERE RID=@RID", Tb_Prefix);
        /// <summary>
        /// Runs on the caller's transaction like the other updates, so it commits or rolls back
        /// together with whatever else that transaction holds.
        /// </summary>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,key),
                    SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,cxBizNo)
                 };
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_CXBIZNO, parms);
                // True only when the RID matched at least one row.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.UpdateCXBizNo(...):" + ex.Message);
            }
        }
        

        #endregion
    }
}
