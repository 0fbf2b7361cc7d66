/*
 * Reads and writes the voucher tables: voucher definitions, individual voucher numbers, release
 * logs, per-shop tallies and member holdings. The write methods run on a SqlTransaction the caller
 * supplies, so one flow can commit or roll back several steps together, for example adding a
 * release log, inserting the numbered instances and raising Released_Quantity. The reads open
 * their own connection. Every SQL text is an instance field, built at construction from the static
 * Tb_Prefix. Each write method first replaces the shared parms array and then executes, and every
 * failure comes back as a new Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Voucher;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Voucher
{
    public class Voucher : DAOBase
    {       
        /// <summary>
        /// Message prefix for wrapped errors; a failed insert yields text such as
        /// "DAL.VoucherAllocate.InsertVoucherDict(...):" followed by the database message.
        /// </summary>
        private const string CODE_PATH = "DAL.VoucherAllocate.";
        /// <summary>
        /// Instance-level array that each write method reassigns just before it executes. The
        /// single-row reads, paged lists and count queries declare or build their own parameters
        /// instead of using it.
        /// </summary>
        private SqlParameter[] parms = null;

        /// <summary>
        /// Sets all thirteen columns explicitly, including the three counters, so a new definition
        /// starts with whatever counts the entity carries.
        /// </summary>
        private string SQL_INSERT_VOUCHER_DICT = "INSERT INTO " + Tb_Prefix + "Voucher_Dict(Voucher_Code,Voucher_Name,Face_Value,Limit_MaxUseTimes_PerDay,Limit_MinConsumeAmount_PerBill,Create_Date,Operator_Code,Operator_Name,Operator_Shop_Code,Operator_Shop_Name,Released_Quantity,Distributed_Quantity,Used_Quantity)VALUES(@Voucher_Code,@Voucher_Name,@Face_Value,@Limit_MaxUseTimes_PerDay,@Limit_MinConsumeAmount_PerBill,@Create_Date,@Operator_Code,@Operator_Name,@Operator_Shop_Code,@Operator_Shop_Name,@Released_Quantity,@Distributed_Quantity,@Used_Quantity)";
        /// <summary>
        /// One row per voucher number. Allocation, distribution and use columns are filled here
        /// from the entity and later overwritten by the UPDATE statements below.
        /// </summary>
        private string SQL_INSERT_VOUCHER_INSTANCE = "INSERT INTO " + Tb_Prefix + "Voucher_Instances(VoucherNo,Voucher_Code,MasterID,Voucher_TakeEffect_Date,Voucher_Expire_Date,BelongTo_Shop_Code,BelongTo_Shop_Name,Allocate_Date,Allocate_Operator_Code,Allocate_Operator_Name,Distribute_Date,Distribute_Operator_Code,Distribute_Operator_Name,Customer_Type,MemberID,Using_Flag,Used_Date,Used_Shop_Code,Used_Shop_Name)VALUES(@VoucherNo,@Voucher_Code,@MasterID,@Voucher_TakeEffect_Date,@Voucher_Expire_Date,@BelongTo_Shop_Code,@BelongTo_Shop_Name,@Allocate_Date,@Allocate_Operator_Code,@Allocate_Operator_Name,@Distribute_Date,@Distribute_Operator_Code,@Distribute_Operator_Name,@Customer_Type,@MemberID,@Using_Flag,@Used_Date,@Used_Shop_Code,@Used_Shop_Name)";
        /// <summary>
        /// Runs as a two-statement batch. SCOPE_IDENTITY() returns the identity generated by this
        /// INSERT in the same scope, and ExecuteScalar reads it as the first column of the first
        /// row.
        /// </summary>
        private string SQL_INSERT_VOUCHER_RELEASELOG = "INSERT INTO " + Tb_Prefix + "Voucher_ReleaseLogs(Voucher_Code,Release_Quantity,Voucher_TakeEffect_Date,Voucher_Expire_Date,Operator_Code,Operator_Name,Operator_Shop_Code,Operator_Shop_Name,Release_Date)VALUES(@Voucher_Code,@Release_Quantity,@Voucher_TakeEffect_Date,@Voucher_Expire_Date,@Operator_Code,@Operator_Name,@Operator_Shop_Code,@Operator_Shop_Name,@Release_Date);SELECT SCOPE_IDENTITY() AS ID";
        /// <summary>
        /// Adds to the stored count rather than replacing it, so releasing 50 and then 30 of one
        /// code leaves Released_Quantity 80 higher than before. A negative delta subtracts.
        /// </summary>
        private string SQL_UPDATE_VOUCHER_RELEASEQUANTITY = "UPDATE " + Tb_Prefix + "Voucher_Dict SET Released_Quantity=Released_Quantity + @Release_Quantity WHERE Voucher_Code=@Voucher_Code";
        /// <summary>
        /// Claims only rows whose BelongTo_Shop_Code is empty or NULL, so numbers already held by a
        /// shop are never moved. BETWEEN compares the varchar numbers as text, so the range works
        /// numerically only when all numbers have the same width.
        /// </summary>
        private string SQL_ALLOCATE_VOUCHERS = "UPDATE " + Tb_Prefix + "Voucher_Instances SET BelongTo_Shop_Code=@BelongTo_Shop_Code,BelongTo_Shop_Name=@BelongTo_Shop_Name,Allocate_Date=@Allocate_Date,Allocate_Operator_Code=@Allocate_Operator_Code,Allocate_Operator_Name=@Allocate_Operator_Name WHERE Voucher_Code=@Voucher_Code AND VoucherNo Between @VoucherNo_Begin AND @VoucherNo_End AND (BelongTo_Shop_Code='' OR BelongTo_Shop_Code IS NULL)";
        /// <summary>
        /// Creates the per-shop tally row that the three Shop_Vouchers updates below increment.
        /// </summary>
        private string SQL_INSERT_SHOPVOUCHER = "INSERT INTO " + Tb_Prefix + "Shop_Vouchers(Voucher_Code,Got_Quantity,Distributed_Quantity,Used_Quantity,Shop_Code)VALUES(@Voucher_Code,@Got_Quantity,@Distributed_Quantity,@Used_Quantity,@Shop_Code)";
        /// <summary>
        /// Matches on both code and shop. It changes nothing when the shop has no tally row yet for
        /// this voucher code.
        /// </summary>
        private string SQL_UPDATE_SHOPVOUCHER_QUANTITY = "UPDATE " + Tb_Prefix + "Shop_Vouchers SET Got_Quantity=Got_Quantity+@Quantity WHERE Voucher_Code=@Voucher_Code AND Shop_Code=@Shop_Code";
        /// <summary>
        /// Targets a single instance by VoucherNo alone and overwrites any earlier customer or
        /// distribution data on that row.
        /// </summary>
        private string SQL_DISTRIBUTE_VOUCHER = "UPDATE " + Tb_Prefix + "Voucher_Instances SET Customer_Type=@Customer_Type,MemberID=@MemberID,Distribute_Date=@Distribute_Date,Distribute_Operator_Code=@Distribute_Operator_Code,Distribute_Operator_Name=@Distribute_Operator_Name WHERE VoucherNo=@VoucherNo";
        private string SQL_INSERT_MEMBER_VOUCHER = "INSERT INTO " + Tb_Prefix + "Member_Vouchers(MemberID,VoucherNo,Voucher_Code,Face_Value,Operator_Code,Operator_Name,Distribute_Date,Distribute_Shop_Code,Distribute_Shop_Name,Using_Flag,Used_Date,Used_Shop_Code,Used_Shop_Name,Status)VALUES(@MemberID,@VoucherNo,@Voucher_Code,@Face_Value,@Operator_Code,@Operator_Name,@Distribute_Date,@Distribute_Shop_Code,@Distribute_Shop_Name,@Using_Flag,@Used_Date,@Used_Shop_Code,@Used_Shop_Name,@Status)";
        /// <summary>
        /// Marks a member's holding with the literal status '2'. The row is kept, and the matching
        /// Voucher_Instances row is not touched.
        /// </summary>
        private string SQL_RECYCLE_MEMBER_VOUCHER = "UPDATE " + Tb_Prefix + "Member_Vouchers SET Status='2' WHERE MemberID=@MemberID AND VoucherNo=@VoucherNo";
        private string SQL_UPDATE_SHOPVOUCHER_DISTRIBUTE_QUANTITY = "UPDATE " + Tb_Prefix + "Shop_Vouchers SET Distributed_Quantity=Distributed_Quantity+@Quantity WHERE Voucher_Code=@Voucher_Code AND Shop_Code=@Shop_Code";
        private string SQL_UPDATE_VOUCHERDICT_DISTRIBUTE_QUANTITY = "UPDATE " + Tb_Prefix + "Voucher_Dict SET Distributed_Quantity=Distributed_Quantity+@Quantity WHERE Voucher_Code=@Voucher_Code";
        /// <summary>
        /// Records use on the instance row only. The used counters in Voucher_Dict and
        /// Shop_Vouchers are raised by the two statements that follow.
        /// </summary>
        private string SQL_CONSUME_VOUCHER = "UPDATE " + Tb_Prefix + "Voucher_Instances SET Using_Flag=@Using_Flag,Used_Date=@Used_Date,Used_Shop_Code=@Used_Shop_Code,Used_Shop_Name=@Used_Shop_Name WHERE VoucherNo=@VoucherNo";
        private string SQL_UPDATE_VOUCHERDICT_USED_QUANTITY = "UPDATE " + Tb_Prefix + "Voucher_Dict SET Used_Quantity=Used_Quantity+@Quantity WHERE Voucher_Code=@Voucher_Code";
        private string SQL_UPDATE_SHOPVOUCHER_USED_QUANTITY = "UPDATE " + Tb_Prefix + "Shop_Vouchers SET Used_Quantity=Used_Quantity+@Quantity WHERE Voucher_Code=@Voucher_Code AND Shop_Code=@Shop_Code";
        /// <summary>
        /// The four deletes each remove every row for a voucher code from one table, and any of
        /// them can run on its own.
        /// </summary>
        private string SQL_DELETE_VOUCHER_DICT = "DELETE FROM " + Tb_Prefix + "Voucher_Dict WHERE Voucher_Code=@Voucher_Code";
        private string SQL_DELETE_VOUCHER_RELEASELOG = "DELETE FROM " + Tb_Prefix + "Voucher_ReleaseLogs WHERE Voucher_Code=@Voucher_Code";
        private string SQL_DELETE_VOUCHER_INSTANCES = "DELETE FROM " + Tb_Prefix + "Voucher_Instances WHERE Voucher_Code=@Voucher_Code";
        private string SQL_DELETE_SHOP_VOUCHERS = "DELETE FROM " + Tb_Prefix + "Shop_Vouchers WHERE Voucher_Code=@Voucher_Code";
        /// <summary>
        /// Single-row lookups by key. The readers below take only the first row returned.
        /// </summary>
        private string SQL_GET_VOUCHER_ENTITY = "SELECT * FROM " + Tb_Prefix + "Voucher_Dict WHERE Voucher_Code=@Voucher_Code";
        private string SQL_GET_VOUCHER_INSTANCE_ENTITY = "SELECT * FROM " + Tb_Prefix + "Voucher_Instances WHERE VoucherNo=@VoucherNo";
        private string SQL_GET_VOUCHER_DICT_LIST = "SELECT * FROM " + Tb_Prefix + "Voucher_Dict";
        private string SQL_GET_VOUCHER_DICT_LIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Voucher_Dict";
        private string SQL_GET_VOUCHER_INSTANCE_LIST = "SELECT * FROM " + Tb_Prefix + "Voucher_Instances";
        private string SQL_GET_VOUCHER_INSTANCE_LIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Voucher_Instances";
        /// <summary>
        /// Joins each shop tally to its voucher definition and wraps the join as derived table T,
        /// so appended filters and orderings can name columns from both tables without aliases. The
        /// table names here carry a literal va_ prefix, so a change to DBConfig.Tb_Prefix does not
        /// reach this query.
        /// </summary>
        private string SQL_GET_SHOPVOUCHER_LIST = "SELECT * FROM (SELECT sv.Shop_Code,sv.Got_Quantity,sv.Distributed_Quantity,sv.Used_Quantity,d.Voucher_Code,d.Voucher_Name,d.Face_Value,d.Limit_MaxUseTimes_PerDay,d.Limit_MinConsumeAmount_PerBill,d.Create_Date,d.Operator_Code,d.Operator_Name,d.Operator_Shop_Code,d.Operator_Shop_Name FROM va_Shop_Vouchers sv INNER JOIN va_Voucher_Dict d on sv.Voucher_Code=d.Voucher_Code) AS T";
        /// <summary>
        /// The {0} placeholder receives the wrapped shop-voucher SELECT in the shop count methods.
        /// </summary>
        private string SQL_GET_SHOPVOUCHER_LIST_CNT = "SELECT COUNT(*) FROM {0}";
        /// <summary>
        /// Name of the stored procedure used by the three paged list methods. It is given a table
        /// name, filter, key field, ordering, page index and page size.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Read from DBConfig once, when the type initializes and before any instance exists, so
        /// every SQL field above already contains the prefix at construction.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// 卡券管理员新建一批卡券,添加到卡券管理模板表中
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool InsertVoucherDict(VoucherDictInfo entity, SqlTransaction trans)
        {
            // Returns true when the INSERT reports at least one affected row. A database error
            // does not return false; it surfaces as the wrapped exception.
            try
            {
                // The parameters are matched to the SQL by name, so their order in this array does
                // not need to follow the column list.
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,entity.Voucher_Code) 
				       ,SQLHelper.MakeInParam("@Voucher_Name",SqlDbType.VarChar,entity.Voucher_Name)
                       ,SQLHelper.MakeInParam("@Face_Value",SqlDbType.Decimal,entity.Face_Value)
			            ,SQLHelper.MakeInParam("@Limit_MaxUseTimes_PerDay",SqlDbType.Int,entity.Limit_MaxUseTimes_PerDay)
			            ,SQLHelper.MakeInParam("@Limit_MinConsumeAmount_PerBill",SqlDbType.Decimal,entity.Limit_MinConsumeAmount_PerBill)
			            ,SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime,entity.Create_Date)
			            ,SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code)
			            ,SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name)
			            ,SQLHelper.MakeInParam("@Operator_Shop_Code",SqlDbType.VarChar,entity.Operator_Shop_Code)
			            ,SQLHelper.MakeInParam("@Operator_Shop_Name",SqlDbType.VarChar,entity.Operator_Shop_Name)
			            ,SQLHelper.MakeInParam("@Released_Quantity",SqlDbType.Int,entity.Released_Quantity)
			            ,SQLHelper.MakeInParam("@Distributed_Quantity",SqlDbType.Int,entity.Distributed_Quantity)
                        ,SQLHelper.MakeInParam("@Used_Quantity",SqlDbType.Int,entity.Used_Quantity)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_VOUCHER_DICT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Rethrows with the CODE_PATH prefix. Callers running a transaction must catch
                // this exception and roll back themselves, because nothing here touches trans.
                throw new Exception(CODE_PATH + "InsertVoucherDict(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Inserts one numbered voucher row within the caller's transaction and returns true when a
        /// row was added.
        /// </summary>
        public bool InsertVoucherInstance(VoucherInstanceInfo entity, SqlTransaction trans)
        {
            try
            {
                // The two shop-name parameters are declared as fixed-size Char of length 10, while
                // the other text parameters are VarChar.
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,entity.VoucherNo) 
				       ,SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,entity.Voucher_Code)
                       ,SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID)
			            ,SQLHelper.MakeInParam("@Voucher_TakeEffect_Date",SqlDbType.DateTime,entity.Voucher_TakeEffect_Date)
			            ,SQLHelper.MakeInParam("@Voucher_Expire_Date",SqlDbType.DateTime,entity.Voucher_Expire_Date)
			            ,SQLHelper.MakeInParam("@BelongTo_Shop_Code",SqlDbType.VarChar,entity.BelongTo_Shop_Code)
			            ,SQLHelper.MakeInParam("@BelongTo_Shop_Name",SqlDbType.Char,10,entity.BelongTo_Shop_Name)
			            ,SQLHelper.MakeInParam("@Allocate_Date",SqlDbType.DateTime,entity.Allocate_Date)
			            ,SQLHelper.MakeInParam("@Allocate_Operator_Code",SqlDbType.VarChar,entity.Allocate_Operator_Code)
			            ,SQLHelper.MakeInParam("@Allocate_Operator_Name",SqlDbType.VarChar,entity.Allocate_Operator_Name)
			            ,SQLHelper.MakeInParam("@Distribute_Date",SqlDbType.DateTime,entity.Distribute_Date)
			            ,SQLHelper.MakeInParam("@Distribute_Operator_Code",SqlDbType.VarChar,entity.Distribute_Operator_Code)
			            ,SQLHelper.MakeInParam("@Distribute_Operator_Name",SqlDbType.VarChar,entity.Distribute_Operator_Name)
			            ,SQLHelper.MakeInParam("@Customer_Type",SqlDbType.VarChar,entity.Customer_Type)
			            ,SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID)
			            ,SQLHelper.MakeInParam("@Using_Flag",SqlDbType.VarChar,entity.Using_Flag)
			            ,SQLHelper.MakeInParam("@Used_Date",SqlDbType.DateTime,entity.Used_Date)
			            ,SQLHelper.MakeInParam("@Used_Shop_Code",SqlDbType.VarChar,entity.Used_Shop_Code)
			            ,SQLHelper.MakeInParam("@Used_Shop_Name",SqlDbType.Char,10,entity.Used_Shop_Name)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_VOUCHER_INSTANCE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InsertVoucherInstance(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Inserts a release log and returns its new identity through keyValue. The method returns
        /// true whenever no exception occurs, whether or not an identity came back.
        /// </summary>
        public bool InsertVoucherReleaseLog(VoucherReleaseLog entity, SqlTransaction trans, out int keyValue)
        {
            // An out parameter must be assigned before any exit path; 0 is what a caller sees if
            // no positive identity is returned.
            keyValue = 0;

            try
            {
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,entity.Voucher_Code) 
				       ,SQLHelper.MakeInParam("@Release_Quantity",SqlDbType.Int,entity.Release_Quantity)
                       ,SQLHelper.MakeInParam("@Voucher_TakeEffect_Date",SqlDbType.DateTime,entity.Voucher_TakeEffect_Date)
			            ,SQLHelper.MakeInParam("@Voucher_Expire_Date",SqlDbType.DateTime,entity.Voucher_Expire_Date)
			            ,SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code)
			            ,SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name)
			            ,SQLHelper.MakeInParam("@Operator_Shop_Code",SqlDbType.VarChar,entity.Operator_Shop_Code)
			            ,SQLHelper.MakeInParam("@Operator_Shop_Name",SqlDbType.VarChar,entity.Operator_Shop_Name)
			            ,SQLHelper.MakeInParam("@Release_Date",SqlDbType.DateTime,entity.Release_Date)};
                // ExecuteScalar returns the SCOPE_IDENTITY value selected after the insert, not a
                // row count.
                object appResult = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT_VOUCHER_RELEASELOG, parms);
                // Accepts only a non-null, positive identity. For example, a returned value of 57
                // passes, and keyValue becomes 57.
                if (appResult != null && Convert.ToInt32(appResult) > 0)
                {
                    // Converts through the value's text form. SCOPE_IDENTITY yields a whole
                    // number, so "57" parses directly.
                    keyValue = int.Parse(appResult.ToString());
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InsertVoucherReleaseLog(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新卡券模板表中的已发放数量
        /// </summary>
        /// <param name="voucherCode"></param>
        /// <param name="releaseQuantity"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateVoucherRelesaeQuantity(string voucherCode, int releaseQuantity, SqlTransaction trans)
        {
            try
            {
                // Two parameters, matched by name: the quantity to add and the voucher code
                // selecting the Voucher_Dict row.
                parms = new SqlParameter[]{					      
				      SQLHelper.MakeInParam("@Release_Quantity",SqlDbType.Int,releaseQuantity),
				      SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_VOUCHER_RELEASEQUANTITY, parms);
                // False means no Voucher_Dict row has that code; for example, a mistyped code
                // updates 0 rows, and nothing changes.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateVoucherRelesaeQuantity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分配卡券给店铺,卡券全部指派给一个操作员来操作
        /// </summary>
        /// <param name="voucherCode"></param>
        /// <param name="beginNumber"></param>
        /// <param name="endNumber"></param>
        /// <param name="belongToShopCode"></param>
        /// <param name="belongToShopName"></param>
        /// <param name="operatorCode"></param>
        /// <param name="operatorName"></param>
        /// <param name="operateDate"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public int AllocateVouchers(string voucherCode, string beginNumber, string endNumber, string belongToShopCode,
            string belongToShopName, string operatorCode, string operatorName, DateTime operateDate, SqlTransaction trans)
        {
            // Assigns a range of voucher numbers of one code to a shop, with an operator and date,
            // and returns how many rows actually changed.
            try
            {
                // The begin and end numbers are passed as VarChar and compared as text by BETWEEN,
                // so "0001" to "0100" selects 100 numbers when every number is four characters
                // wide.
                parms = new SqlParameter[] { 
                SQLHelper.MakeInParam("@BelongTo_Shop_Code",SqlDbType.VarChar,belongToShopCode) ,
                SQLHelper.MakeInParam("@BelongTo_Shop_Name",SqlDbType.VarChar,belongToShopName),
              
                SQLHelper.MakeInParam("@Allocate_Date",SqlDbType.DateTime,operateDate),
                SQLHelper.MakeInParam("@Allocate_Operator_Code",SqlDbType.VarChar,operatorCode),
                 SQLHelper.MakeInParam("@Allocate_Operator_Name",SqlDbType.VarChar,operatorName),
                SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode),
                 SQLHelper.MakeInParam("@VoucherNo_Begin",SqlDbType.VarChar,beginNumber),
                SQLHelper.MakeInParam("@VoucherNo_End",SqlDbType.VarChar,endNumber)};

                // Returns the raw row count so that callers can see partial allocation. If 30 of
                // 100 numbers in the range already belong to a shop, only the other 70 are
                // claimed, and the method returns 70.
                return SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_ALLOCATE_VOUCHERS, parms);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AllocateVouchers(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Creates the Shop_Vouchers row for a voucher code and shop, with its starting Got,
        /// Distributed and Used counts.
        /// </summary>
        public bool InsertShopVoucher(ShopVoucherInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,entity.Voucher_Code) 
				       ,SQLHelper.MakeInParam("@Got_Quantity",SqlDbType.Int,entity.Got_Quantity)
                       ,SQLHelper.MakeInParam("@Distributed_Quantity",SqlDbType.Int,entity.Distributed_Quantity)
			            ,SQLHelper.MakeInParam("@Used_Quantity",SqlDbType.Int,entity.Used_Quantity)
			            ,SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_SHOPVOUCHER, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InsertShopVoucher(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Adds addQuantity to Got_Quantity for one voucher code and shop. A false result means no
        /// Shop_Vouchers row exists for that pair, which is the row InsertShopVoucher creates.
        /// </summary>
        public bool UpdateShopVoucherQuantity(string voucherCode, string shopCode, int addQuantity, SqlTransaction trans)
        {
            try
            {
                // The same @Quantity, @Voucher_Code and @Shop_Code trio is used by the distributed
                // and used counter updates further down.
                parms = new SqlParameter[]{
				      SQLHelper.MakeInParam("@Quantity",SqlDbType.Int,addQuantity),
                      SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode),
                      SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_SHOPVOUCHER_QUANTITY, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateShopVoucherQuantity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Writes the customer type, member and distribution details onto one voucher instance.
        /// Returns false only when no instance has that VoucherNo.
        /// </summary>
        public bool DistributeVoucher(string voucherNo, string customerType, string memberID,
            string operatorCode, string operatorName, DateTime operateDate, SqlTransaction trans)
        {
            try
            {
                // All values go through parameters; operateDate becomes Distribute_Date unchanged.
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Customer_Type",SqlDbType.VarChar,customerType)
				        ,SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID)                      
			            ,SQLHelper.MakeInParam("@Distribute_Date",SqlDbType.DateTime,operateDate)
			            ,SQLHelper.MakeInParam("@Distribute_Operator_Code",SqlDbType.VarChar,operatorCode)
			            ,SQLHelper.MakeInParam("@Distribute_Operator_Name",SqlDbType.VarChar,operatorName)
			            ,SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,voucherNo)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DISTRIBUTE_VOUCHER, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DistributeVoucher(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Records a voucher held by a member, including its face value and use state, as a new
        /// Member_Vouchers row.
        /// </summary>
        public bool InsertMemberVoucher(MemberVoucherInfo entity, SqlTransaction trans)
        {
            try
            {
                // Distribute_Shop_Name and Used_Shop_Name are Char of size 10, matching the
                // shop-name handling in InsertVoucherInstance.
                parms = new SqlParameter[]{
				        SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID) 
				       ,SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,entity.VoucherNo)
			           ,SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,entity.Voucher_Code)
			           ,SQLHelper.MakeInParam("@Face_Value",SqlDbType.Decimal,entity.Face_Value)
			            ,SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code)
			            ,SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name)
			            ,SQLHelper.MakeInParam("@Distribute_Date",SqlDbType.DateTime,entity.Distribute_Date)
			            ,SQLHelper.MakeInParam("@Distribute_Shop_Code",SqlDbType.VarChar,entity.Distribute_Shop_Code)
			            ,SQLHelper.MakeInParam("@Distribute_Shop_Name",SqlDbType.Char,10,entity.Distribute_Shop_Name)
			            ,SQLHelper.MakeInParam("@Using_Flag",SqlDbType.VarChar,entity.Using_Flag)
			            ,SQLHelper.MakeInParam("@Used_Date",SqlDbType.DateTime,entity.Used_Date)
			            ,SQLHelper.MakeInParam("@Used_Shop_Code",SqlDbType.VarChar,entity.Used_Shop_Code)
			            ,SQLHelper.MakeInParam("@Used_Shop_Name",SqlDbType.Char,10,entity.Used_Shop_Name)
			            ,SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_MEMBER_VOUCHER, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InsertMemberVoucher(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Sets Status to '2' on the holding that matches both the member and the voucher number.
        /// Returns false when that member does not hold that number.
        /// </summary>
        public bool RecycleMemberVoucher(string memberID, string voucherNo, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
				      SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID) 
				     ,SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,voucherNo)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_RECYCLE_MEMBER_VOUCHER, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RecycleMemberVoucher(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Adds addQuantity to Distributed_Quantity of one shop's tally. Returns false when the
        /// shop has no tally row for the code.
        /// </summary>
        public bool UpdateShopVoucherDistributedQuantity(string voucherCode, string shopCode, int addQuantity, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
				      SQLHelper.MakeInParam("@Quantity",SqlDbType.Int,addQuantity),
                      SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode),
                      SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_SHOPVOUCHER_DISTRIBUTE_QUANTITY, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateShopVoucherDistributedQuantity (...):" + ex.Message);
            }
        }

        /// <summary>
        /// Adds addQuantity to Distributed_Quantity in Voucher_Dict. Together with the shop-level
        /// update above, it keeps both totals in step when called in the same transaction.
        /// </summary>
        public bool UpdateVoucherDictDistributedQuantity(string voucherCode, int addQuantity, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
				      SQLHelper.MakeInParam("@Quantity",SqlDbType.Int,addQuantity),
                      SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_VOUCHERDICT_DISTRIBUTE_QUANTITY, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateVoucherDictDistributedQuantity (...):" + ex.Message);
            }
        }

        /// <summary>
        /// Stamps the use flag, date and shop on one instance by VoucherNo. It neither checks nor
        /// changes any counter, and it overwrites earlier use data if called twice.
        /// </summary>
        public bool ConsumeVoucher(string voucherNo, string shopCode, string shopName, DateTime consumeDate, string usingFlag, SqlTransaction trans)
        {
            try
            {
                // Used_Shop_Name is VarChar here, while the insert methods declare the same column
                // as Char of size 10.
                parms = new SqlParameter[]{
                      SQLHelper.MakeInParam("@Using_Flag",SqlDbType.VarChar,usingFlag)
                       ,SQLHelper.MakeInParam("@Used_Date",SqlDbType.DateTime,consumeDate)
			            ,SQLHelper.MakeInParam("@Used_Shop_Code",SqlDbType.VarChar,shopCode)
			            ,SQLHelper.MakeInParam("@Used_Shop_Name",SqlDbType.VarChar,shopName)                
			            ,SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,voucherNo)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_CONSUME_VOUCHER, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConsumeVoucher(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Adds addQuantity to the Used_Quantity of one shop's tally; false when that voucher code
        /// and shop pair has no row.
        /// </summary>
        public bool UpdateShopVoucherUsedQuantity(string voucherCode, string shopCode, int addQuantity, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
				      SQLHelper.MakeInParam("@Quantity",SqlDbType.Int,addQuantity),
                      SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode),
                      SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_SHOPVOUCHER_USED_QUANTITY, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateShopVoucherUsedQuantity (...):" + ex.Message);
            }
        }

        /// <summary>
        /// Adds addQuantity to Used_Quantity in Voucher_Dict; false when the code does not exist.
        /// </summary>
        public bool UpdateVoucherDictUsedQuantity(string voucherCode, int addQuantity, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
				      SQLHelper.MakeInParam("@Quantity",SqlDbType.Int,addQuantity),
                      SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_VOUCHERDICT_USED_QUANTITY, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateVoucherDictUsedQuantity (...):" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes the definition row for the code. False means no row existed, which is not an
        /// error.
        /// </summary>
        public bool DeleteVoucherDict(string voucherCode, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                      SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_VOUCHER_DICT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteVoucherDict (...):" + ex.Message);
            }
        }

        /// <summary>
        /// Removes every release log for the code. A code that was never released returns false
        /// even though nothing failed.
        /// </summary>
        public bool DeleteVoucherReleaseLog(string voucherCode, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                      SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_VOUCHER_RELEASELOG, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteVoucherReleaseLog (...):" + ex.Message);
            }
        }

        /// <summary>
        /// Removes every numbered instance of the code. The return value only says whether at least
        /// one row went.
        /// </summary>
        public bool DeleteVoucherInstances(string voucherCode, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                      SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_VOUCHER_INSTANCES, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteVoucherInstances (...):" + ex.Message);
            }
        }

        /// <summary>
        /// Removes the per-shop tallies of the code in every shop.
        /// </summary>
        public bool DeleteShopVouchers(string voucherCode, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                      SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_SHOP_VOUCHERS, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteShopVouchers (...):" + ex.Message);
            }
        }

        /// <summary>
        /// Loads one voucher definition by code and outside any transaction, so it does not see
        /// uncommitted changes made through a caller's transaction.
        /// </summary>
        public VoucherDictInfo GetVoucherEntity(string voucher_Code)
        {
            // Created before the query, so a code with no row yields this object with default
            // values instead of null.
            VoucherDictInfo appInfo = new VoucherDictInfo();
            try
            {
                // This local array shadows the parms field, so the read does not disturb
                // parameters held by the instance.
                SqlParameter[] parms = { 
                      SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucher_Code)};
                SqlDataReader objReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GET_VOUCHER_ENTITY, parms);
                // Reads at most one row. Further rows, if any, are ignored.
                if (objReader.Read())
                {
                    appInfo.Voucher_Code = objReader["Voucher_Code"].ToString();
                    appInfo.Voucher_Name = objReader["Voucher_Name"].ToString();
                    // The Convert calls turn the database values into decimal, int and DateTime. A
                    // value that cannot be converted raises an exception, which the catch below
                    // wraps.
                    appInfo.Face_Value = Convert.ToDecimal(objReader["Face_Value"]);
                    appInfo.Limit_MaxUseTimes_PerDay = Convert.ToInt32(objReader["Limit_MaxUseTimes_PerDay"]);
                    appInfo.Limit_MinConsumeAmount_PerBill = Convert.ToDecimal(objReader["Limit_MinConsumeAmount_PerBill"]);
                    appInfo.Create_Date = Convert.ToDateTime(objReader["Create_Date"]);
                    appInfo.Operator_Code = objReader["Operator_Code"].ToString();
                    appInfo.Operator_Name = objReader["Operator_Name"].ToString();
                    appInfo.Operator_Shop_Code = objReader["Operator_Shop_Code"].ToString();
                    appInfo.Operator_Shop_Name = objReader["Operator_Shop_Name"].ToString();
                    appInfo.Released_Quantity = Convert.ToInt32(objReader["Released_Quantity"]);
                    appInfo.Distributed_Quantity = Convert.ToInt32(objReader["Distributed_Quantity"]);
                    appInfo.Used_Quantity = Convert.ToInt32(objReader["Used_Quantity"]);
                }
                // Reached only after a successful mapping. The reader is closed before the object
                // is returned.
                objReader.Close();
                return appInfo;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Loads one voucher instance by its number. As with GetVoucherEntity, a missing number
        /// gives a default-valued object rather than null.
        /// </summary>
        public VoucherInstanceInfo GetVoucherInstanceEntity(string voucherNo)
        {
            VoucherInstanceInfo appInfo = new VoucherInstanceInfo();
            try
            {
                // Local parameters shadow the field for the same reason as in GetVoucherEntity.
                SqlParameter[] parms = { 
                      SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,voucherNo)};
                SqlDataReader objReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GET_VOUCHER_INSTANCE_ENTITY, parms);
                // Only the first matching row is mapped.
                if (objReader.Read())
                {
                    appInfo.VoucherNo = objReader["VoucherNo"].ToString();
                    appInfo.Voucher_Code = objReader["Voucher_Code"].ToString();
                    // Each column goes through Convert or ToString. A value that cannot be
                    // converted ends in the wrapped exception.
                    appInfo.MasterID = Convert.ToInt32(objReader["MasterID"]);
                    appInfo.Voucher_TakeEffect_Date = Convert.ToDateTime(objReader["Voucher_TakeEffect_Date"]);
                    appInfo.Voucher_Expire_Date = Convert.ToDateTime(objReader["Voucher_Expire_Date"]);
                    appInfo.BelongTo_Shop_Code = objReader["BelongTo_Shop_Code"].ToString();
                    appInfo.BelongTo_Shop_Name = objReader["BelongTo_Shop_Name"].ToString();
                    appInfo.Allocate_Date = Convert.ToDateTime(objReader["Allocate_Date"]);
                    appInfo.Allocate_Operator_Code = objReader["Allocate_Operator_Code"].ToString();
                    appInfo.Allocate_Operator_Name = objReader["Allocate_Operator_Name"].ToString();
                    appInfo.Distribute_Date = Convert.ToDateTime(objReader["Distribute_Date"]);
                    appInfo.Distribute_Operator_Code = objReader["Distribute_Operator_Code"].ToString();
                    appInfo.Distribute_Operator_Name = objReader["Distribute_Operator_Name"].ToString();
                    appInfo.Customer_Type = objReader["Customer_Type"].ToString();
                    appInfo.MemberID = objReader["MemberID"].ToString();
                    appInfo.Using_Flag = objReader["Using_Flag"].ToString();
                    appInfo.Used_Date = Convert.ToDateTime(objReader["Used_Date"]);
                    appInfo.Used_Shop_Code = objReader["Used_Shop_Code"].ToString();
                    appInfo.Used_Shop_Name = objReader["Used_Shop_Name"].ToString();
                }
                // Closed here, after the fields are copied and before the object is returned.
                objReader.Close();
                return appInfo;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Gets the voucher dict Data List.
        /// return DataTable
        /// </summary>
        public DataTable GetVoucherDictDataList(string sqlFilter, string orderBy)
        {
            // Treats a null filter as no filter, so a null and an empty filter give the same
            // unfiltered query.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Upper-casing and trimming make the two checks below ignore case and leading spaces,
            // so " where x=1" and "And x=1" are both rejected.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // The filter must be a bare condition because the method supplies "WHERE 1=1 AND"
                // itself. These checks run outside the try, so this message reaches the caller
                // without the CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string strSql = SQL_GET_VOUCHER_DICT_LIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter text is appended verbatim. For example, "Face_Value > 10" produces
                // "SELECT * FROM <prefix>Voucher_Dict WHERE 1=1 AND Face_Value > 10".
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended verbatim as well, for example "Create_Date DESC".
                strSql = strSql + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, parms);
                // Returns the first result table, which is the only one this single SELECT
                // produces.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherDictDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Gets the voucher dict Data List.
        /// Returns DataTable
        /// </summary>
        public DataTable GetVoucherDictDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // 检查入参的合法性
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Applies the same null handling and WHERE/AND checks as the unpaged overload.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter and ordering go to the procedure as values, together with the table name
            // and Voucher_Code as the key field.
            SqlParameter[] parms = {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Voucher_Dict")
                   ,SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter)
                   ,SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Voucher_Code")
                   ,SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy)
                   ,SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage)
                   ,SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
            try
            {
                // Runs the paging procedure and returns its first result table.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherDictDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Counts definitions that match the filter. The checks run inside the try, so even the
        /// WHERE/AND rejections come back with the CODE_PATH prefix.
        /// </summary>
        public int GetVoucherDictDataListCnt(string sqlFilter)
        {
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
                    // Only "WHERE " is prepended here, without "1=1 AND". For example, "Face_Value
                    // > 10" gives "SELECT COUNT(*) FROM <prefix>Voucher_Dict WHERE Face_Value >
                    // 10".
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlSelect = SQL_GET_VOUCHER_DICT_LIST_CNT + " " + sqlFilter;
                // COUNT(*) is returned as an int, so the boxed scalar unboxes directly with the
                // cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlSelect);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherDictDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Unpaged list of voucher instances, built the same way as GetVoucherDictDataList.
        /// </summary>
        public DataTable GetVoucherInstanceDataList(string sqlFilter, string orderBy)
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

            // Starts from all instance columns. The filter and ordering are then appended after
            // "WHERE 1=1 AND" and "ORDER BY".
            string strSql = SQL_GET_VOUCHER_INSTANCE_LIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql = strSql + " ORDER BY " + orderBy;
            }
            try
            {
                // Runs the query and returns the first table of the result.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Paged list of instances. Same filter rules as the other paged overloads.
        /// </summary>
        public DataTable GetVoucherInstanceDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // 检查入参的合法性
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

            // VoucherNo is passed as the key field because the Voucher_Instances rows are keyed by
            // number, not by code.
            SqlParameter[] parms = {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Voucher_Instances")
                   ,SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter)
                   ,SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"VoucherNo")
                   ,SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy)
                   ,SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage)
                   ,SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
            try
            {
                // Returns the page produced by the paging procedure.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Counts the instances that match the filter. The same rules and wrapping apply as in
        /// GetVoucherDictDataListCnt.
        /// </summary>
        public int GetVoucherInstanceDataListCnt(string sqlFilter)
        {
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
                    // A non-empty filter becomes "WHERE <filter>"; an empty one leaves a trailing
                    // space, which SQL ignores.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlSelect = SQL_GET_VOUCHER_INSTANCE_LIST_CNT + " " + sqlFilter;
                // The scalar is unboxed directly as the COUNT(*) result.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlSelect);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Lists shop tallies joined with their definitions. Because the base query ends in derived
        /// table T, the appended WHERE and ORDER BY see plain column names such as Shop_Code.
        /// </summary>
        public DataTable GetShopVoucherDictDataList(string sqlFilter, string orderBy)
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

            // Starts from the join query. The filter and ordering are appended exactly as in the
            // other unpaged lists.
            string strSql = SQL_GET_SHOPVOUCHER_LIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql = strSql + " ORDER BY " + orderBy;
            }
            try
            {
                // Returns the first result table of the joined query.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Paged form of the shop tally list, passing the whole join to the paging procedure as its
        /// table.
        /// </summary>
        public DataTable GetShopVoucherDictDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // 检查入参的合法性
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
            // Parentheses make the join SELECT usable where the procedure expects a table name.
            string tableName = "(" + SQL_GET_SHOPVOUCHER_LIST + ")";
            // Voucher_Code is the key field here, although one code can appear once per shop in
            // this join.
            SqlParameter[] parms = {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tableName)
                   ,SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter)
                   ,SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Voucher_Code")
                   ,SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy)
                   ,SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage)
                   ,SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
            try
            {
                // Returns the first table of the paging procedure's result.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Counts the joined shop tallies that match the filter, using the caller-independent
        /// connection.
        /// </summary>
        public int GetShopVoucherDictDataListCnt(string sqlFilter)
        {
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
                // Overwrites the shared field with the formatted text. After the first call the
                // field no longer holds {0}, so string.Format returns it unchanged and later calls
                // reuse the same query.
                SQL_GET_SHOPVOUCHER_LIST_CNT = string.Format(SQL_GET_SHOPVOUCHER_LIST_CNT, "(" + SQL_GET_SHOPVOUCHER_LIST + ") as t");
                string sqlSelect = SQL_GET_SHOPVOUCHER_LIST_CNT + " " + sqlFilter;
                // Returns the count, unboxed directly from the scalar.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlSelect);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Same count as the overload above, but run on the caller's transaction, so it sees
        /// changes that are not yet committed in that transaction.
        /// </summary>
        public int GetShopVoucherDictDataListCnt(string sqlFilter, SqlTransaction trans)
        {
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
                // Applies the same field formatting as the other overload; whichever overload runs
                // first fills the placeholder for both.
                SQL_GET_SHOPVOUCHER_LIST_CNT = string.Format(SQL_GET_SHOPVOUCHER_LIST_CNT, "(" + SQL_GET_SHOPVOUCHER_LIST + ") as t");
                string sqlSelect = SQL_GET_SHOPVOUCHER_LIST_CNT + " " + sqlFilter;
                // Executes on trans rather than on a new connection, then unboxes the count.
                return (int)SQLHelper.ExecuteScalar(trans, CommandType.Text, sqlSelect);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataListCnt(...):" + ex.Message);
            }
        }

    }
}
