/*
 * Does the SQL Server reads and writes for vouchers across five tables whose names start with
 * DBConfig.Tb_Prefix: Voucher_Dict, keyed by Voucher_Code and holding the released, distributed
 * and used counters; Voucher_Instances, looked up by VoucherNo; Voucher_ReleaseLogs;
 * Shop_Vouchers, holding per-shop counters; and Member_Vouchers. Each write method runs on a
 * SqlTransaction passed in by the caller, so a caller can change an instance row and move the
 * matching type and shop counters in one commit; the class itself never opens, commits or rolls
 * back a transaction. Counter methods add a signed quantity inside the UPDATE statement rather
 * than reading and writing the value back. Single-row reads open their own connection, and list
 * methods either append caller filter and sort text to fixed SELECTs or pass it to the Pager201301
 * procedure. Errors inside the try blocks are rethrown with CODE_PATH and the method name
 * prefixed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Voucher
{
    /// <summary>
    /// 日期：2013-1-9 
    /// 模块：电子券
    /// 说明：电子券
    /// </summary>
    public partial class Voucher : DAOBase
    {
        /// <summary>
        /// Prefix for rethrown messages; each catch concatenates CODE_PATH, the method name and the
        /// caught Message, so only that text reaches the caller, not the original exception object.
        /// </summary>
        private const string CODE_PATH = "DAL.VoucherAllocate."; //业务错误信息代码命名空间

        /// <summary>
        /// 表名前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        //---电子券-详情表

        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_INSERT_VOUCHER_DICT = "INSERT INTO " + Tb_Prefix + "Voucher_Dict"
                                + "(Voucher_Code,Voucher_Name,Face_Value,Limit_MaxUseTimes_PerDay,Limit_MinConsumeAmount_PerBill,Create_Date,Operator_Code,Operator_Name,Operator_Shop_Code,Operator_Shop_Name,Released_Quantity,Distributed_Quantity,Used_Quantity)"
                                + "VALUES(@Voucher_Code,@Voucher_Name,@Face_Value,@Limit_MaxUseTimes_PerDay,@Limit_MinConsumeAmount_PerBill,@Create_Date,@Operator_Code,@Operator_Name,@Operator_Shop_Code,@Operator_Shop_Name,@Released_Quantity,@Distributed_Quantity,@Used_Quantity)"; //新增电子券

        /// <summary>
        /// Array that each write method overwrites just before executing. The reads and list
        /// methods declare a local of the same name that hides this field.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 新增电子券
        /// </summary>
        /// <param name="entity">电子券</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool InsertVoucherDict(VoucherDictInfo entity,SqlTransaction trans)
        {
            try
            {
                // The three counters are inserted from the entity as given, so a new voucher type
                // starts with whatever released, distributed and used values the caller set; the
                // Update...Quantity methods then move them relative to those values.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,entity.Voucher_Code),
                                           SQLHelper.MakeInParam("@Voucher_Name",SqlDbType.VarChar,entity.Voucher_Name),
                                           SQLHelper.MakeInParam("@Face_Value",SqlDbType.Decimal,entity.Face_Value),
                                           SQLHelper.MakeInParam("@Limit_MaxUseTimes_PerDay",SqlDbType.Int,entity.Limit_MaxUseTimes_PerDay),
                                           SQLHelper.MakeInParam("@Limit_MinConsumeAmount_PerBill",SqlDbType.Decimal,entity.Limit_MinConsumeAmount_PerBill),
                                           SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime,entity.Create_Date),
                                           SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                                           SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                                           SQLHelper.MakeInParam("@Operator_Shop_Code",SqlDbType.VarChar,entity.Operator_Shop_Code),
                                           SQLHelper.MakeInParam("@Operator_Shop_Name",SqlDbType.VarChar,entity.Operator_Shop_Name),
                                           SQLHelper.MakeInParam("@Released_Quantity",SqlDbType.Int,entity.Released_Quantity),
                                           SQLHelper.MakeInParam("@Distributed_Quantity",SqlDbType.Int,entity.Distributed_Quantity),
                                           SQLHelper.MakeInParam("@Used_Quantity",SqlDbType.Int,entity.Used_Quantity)};

                // Runs on the caller's transaction; other connections do not see the new type
                // until that transaction commits.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_VOUCHER_DICT, parms);
                // True for one inserted row, false for zero rows; a database error is thrown
                // instead and rewrapped below.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InsertVoucherDict(...):" + ex.Message);
            }
        }

        //---电子券实体表
        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_INSERT_VOUCHER_INSTANCE = "INSERT INTO " + Tb_Prefix + "Voucher_Instances"
                                + "(VoucherNo,Voucher_Code,MasterID,Batch_No,Voucher_TakeEffect_Date,Voucher_Expire_Date,BelongTo_Shop_Code,BelongTo_Shop_Name,Allocate_Date,Allocate_Operator_Code,Allocate_Operator_Name,Distribute_Date,Distribute_Operator_Code,Distribute_Operator_Name,Customer_Type,MemberID,Using_Flag,Used_Date,Used_Shop_Code,Used_Shop_Name)"
                                + "VALUES(@VoucherNo,@Voucher_Code,@MasterID,@Batch_No,@Voucher_TakeEffect_Date,@Voucher_Expire_Date,@BelongTo_Shop_Code,@BelongTo_Shop_Name,@Allocate_Date,@Allocate_Operator_Code,@Allocate_Operator_Name,@Distribute_Date,@Distribute_Operator_Code,@Distribute_Operator_Name,@Customer_Type,@MemberID,@Using_Flag,@Used_Date,@Used_Shop_Code,@Used_Shop_Name)"; //新增电子券实体表

        /// <summary>
        /// 新增电子券实体表
        /// </summary>
        /// <param name="entity">电子券</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool InsertVoucherInstance(VoucherInstanceInfo entity, SqlTransaction trans)
        {
            try
            {
                // Maps all twenty instance columns from the entity. MasterID and Batch_No go as
                // Int and the four dates as DateTime. The two shop-name columns use the
                // MakeInParam overload that also takes a size, here SqlDbType.Char with size 10.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,entity.VoucherNo),
                                           SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,entity.Voucher_Code),
                                           SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID),
                                           SQLHelper.MakeInParam("@Batch_No",SqlDbType.Int,entity.Batch_No),
                                           SQLHelper.MakeInParam("@Voucher_TakeEffect_Date",SqlDbType.DateTime,entity.Voucher_TakeEffect_Date),
                                           SQLHelper.MakeInParam("@Voucher_Expire_Date",SqlDbType.DateTime,entity.Voucher_Expire_Date),
                                           SQLHelper.MakeInParam("@BelongTo_Shop_Code",SqlDbType.VarChar,entity.BelongTo_Shop_Code),
                                           SQLHelper.MakeInParam("@BelongTo_Shop_Name",SqlDbType.Char,10,entity.BelongTo_Shop_Name),
                                           SQLHelper.MakeInParam("@Allocate_Date",SqlDbType.DateTime,entity.Allocate_Date),
                                           SQLHelper.MakeInParam("@Allocate_Operator_Code",SqlDbType.VarChar,entity.Allocate_Operator_Code),
                                           SQLHelper.MakeInParam("@Allocate_Operator_Name",SqlDbType.VarChar,entity.Allocate_Operator_Name),
                                           SQLHelper.MakeInParam("@Distribute_Date",SqlDbType.DateTime,entity.Distribute_Date),
                                           SQLHelper.MakeInParam("@Distribute_Operator_Code",SqlDbType.VarChar,entity.Distribute_Operator_Code),
                                           SQLHelper.MakeInParam("@Distribute_Operator_Name",SqlDbType.VarChar,entity.Distribute_Operator_Name),
                                           SQLHelper.MakeInParam("@Customer_Type",SqlDbType.VarChar,entity.Customer_Type),
                                           SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
                                           SQLHelper.MakeInParam("@Using_Flag",SqlDbType.VarChar,entity.Using_Flag),
                                           SQLHelper.MakeInParam("@Used_Date",SqlDbType.DateTime,entity.Used_Date),
                                           SQLHelper.MakeInParam("@Used_Shop_Code",SqlDbType.VarChar,entity.Used_Shop_Code),
                                           SQLHelper.MakeInParam("@Used_Shop_Name",SqlDbType.Char,10,entity.Used_Shop_Name)};

                // Inserts one instance row per call on the caller's transaction, so a batch of
                // numbers is added by calling this once per voucher inside the same transaction.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_VOUCHER_INSTANCE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InsertVoucherInstance(...):" + ex.Message);
            }
        }

        //---电子券发放记录表

        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_INSERT_VOUCHER_RELEASELOG
            = "INSERT INTO " + Tb_Prefix + "Voucher_ReleaseLogs"
              + "(Voucher_Code,Release_Quantity,Voucher_TakeEffect_Date,Voucher_Expire_Date,Operator_Code,Operator_Name,Operator_Shop_Code,Operator_Shop_Name,Release_Date)"
              + "VALUES(@Voucher_Code,@Release_Quantity,@Voucher_TakeEffect_Date,@Voucher_Expire_Date,@Operator_Code,@Operator_Name,@Operator_Shop_Code,@Operator_Shop_Name,@Release_Date);SELECT SCOPE_IDENTITY() AS ID";

        //---电子券统计信息表
        /// <summary>
        /// SQL语句定义，更新发放数量
        /// </summary>
        private string SQL_UPDATE_VOUCHER_RELEASEQUANTITY
            = "UPDATE " + Tb_Prefix + "Voucher_Dict" + " SET Released_Quantity=Released_Quantity + @Release_Quantity WHERE Voucher_Code=@Voucher_Code";

        #region

        /// <summary>
        /// 更新批量发放电子券的数量
        /// </summary>
        /// <param name="voucherCode">优惠券编号</param>
        /// <param name="releaseQuantity">发放数量</param>
        /// <param name="trans">事务</param>
        /// <returns></returns>
        public bool UpdateVoucherRelesaeQuantity(string voucherCode, int releaseQuantity, SqlTransaction trans)
        {
            try
            {
                // The addition happens inside the UPDATE, so the current value is never read into
                // C#. Example: Released_Quantity 100 and releaseQuantity 50 give 150; a negative
                // quantity lowers the counter.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Release_Quantity",SqlDbType.Int,releaseQuantity)
                                          ,SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};

                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_VOUCHER_RELEASEQUANTITY, parms);
                // False means no Voucher_Dict row has that code, so nothing was counted.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateVoucherRelesaeQuantity(...):" + ex.Message);
            }
        }

        #endregion

        //---优惠券实例表
        /// <summary>
        /// SQL语句定义，优惠券实例表
        /// </summary>
        private string SQL_ALLOCATE_VOUCHERS
            = "UPDATE " + Tb_Prefix + "Voucher_Instances"
              + " SET BelongTo_Shop_Code=@BelongTo_Shop_Code,BelongTo_Shop_Name=@BelongTo_Shop_Name,"
              + "Allocate_Date=@Allocate_Date,Allocate_Operator_Code=@Allocate_Operator_Code,"
              + "Allocate_Operator_Name=@Allocate_Operator_Name"
              + " WHERE Voucher_Code=@Voucher_Code"
              + " AND VoucherNo Between @VoucherNo_Begin AND @VoucherNo_End AND (BelongTo_Shop_Code='' OR BelongTo_Shop_Code IS NULL)";

        /// <summary>
        /// 更新优惠券实例表
        /// </summary>
        /// <param name="voucherCode">优惠券编码</param>
        /// <param name="beginNumber">流水号开始</param>
        /// <param name="endNumber">流水号结束</param>
        /// <param name="belongToShopCode">分配的机构编码</param>
        /// <param name="belongToShopName">分配的机构名称</param>
        /// <param name="operatorCode">操作员编码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="trans">事务</param>
        /// <returns>受影响的行数</returns>
        public int AllocateVouchers(string voucherCode, string beginNumber, string endNumber,
            string belongToShopCode, string belongToShopName,
            string operatorCode, string operatorName, DateTime operateDate, SqlTransaction trans)
        {
            try
            {
                // Binds by name to SQL_ALLOCATE_VOUCHERS, which assigns the shop only to instances
                // of voucherCode whose VoucherNo lies between beginNumber and endNumber and whose
                // BelongTo_Shop_Code is empty or NULL; numbers already assigned to a shop are left
                // as they were.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@BelongTo_Shop_Code",SqlDbType.VarChar,belongToShopCode),
                                          SQLHelper.MakeInParam("@BelongTo_Shop_Name",SqlDbType.VarChar,belongToShopName),
                                          SQLHelper.MakeInParam("@Allocate_Date",SqlDbType.DateTime,operateDate),
                                          SQLHelper.MakeInParam("@Allocate_Operator_Code",SqlDbType.VarChar,operatorCode),
                                          SQLHelper.MakeInParam("@Allocate_Operator_Name",SqlDbType.VarChar,operatorName),
                                          SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode),
                                          SQLHelper.MakeInParam("@VoucherNo_Begin",SqlDbType.VarChar,beginNumber),
                                          SQLHelper.MakeInParam("@VoucherNo_End",SqlDbType.VarChar,endNumber)};

                // Returns the number of rows actually assigned, not a bool, and it can be smaller
                // than the range when some numbers were taken or do not exist. VoucherNo is
                // compared as text: with equal-length numbers such as '0001' to '0100' this
                // matches numeric order, but for '10' to '20', '100' falls inside while '9' falls
                // outside.
                return SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_ALLOCATE_VOUCHERS, parms);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AllocateVouchers(...):" + ex.Message);
            }
        }

        //---优惠券吸纳表（门店与优惠券（电子券或交易券））
        /// <summary>
        /// SQL语句定义 门店（优惠券）表
        /// </summary>
        private string SQL_INSERT_SHOPVOUCHER
            = "INSERT INTO " + Tb_Prefix + "Shop_Vouchers"
              + "(Voucher_Code,Got_Quantity,Distributed_Quantity,Used_Quantity,Shop_Code)"
              + "VALUES(@Voucher_Code,@Got_Quantity,@Distributed_Quantity,@Used_Quantity,@Shop_Code)";

        /// <summary>
        /// 插入门店优惠券表
        /// </summary>
        /// <param name="entity">门店与优惠券表</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool InsertShopVoucher(ShopVoucherInfo entity, SqlTransaction trans)
        {
            try
            {

                // Creates the per-shop counter row for one voucher code and shop, with the three
                // counters starting at the entity's values.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,entity.Voucher_Code),
                                           SQLHelper.MakeInParam("@Got_Quantity",SqlDbType.Int,entity.Got_Quantity),
                                           SQLHelper.MakeInParam("@Distributed_Quantity",SqlDbType.Int,entity.Distributed_Quantity),
                                           SQLHelper.MakeInParam("@Used_Quantity",SqlDbType.Int,entity.Used_Quantity),
                                           SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),

                                          };
                // On the caller's transaction, so a later counter call in the same transaction can
                // find this row before it commits.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_SHOPVOUCHER, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InsertShopVoucher(...):" + ex.Message);
            }
        }

        /// <summary>
        /// SQL语句定义，更新门店获得的电子券（交易券）数量
        /// </summary>
        private string SQL_UPDATE_SHOPVOUCHER_QUANTITY
            = "UPDATE " + Tb_Prefix + "Shop_Vouchers"
              + " SET Got_Quantity=Got_Quantity+@Quantity"
              + " WHERE Voucher_Code=@Voucher_Code AND Shop_Code=@Shop_Code";
        /// <summary>
        /// 更新门店的优惠券数量
        /// </summary>
        /// <param name="voucherCode">优惠券编码</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="addQuantity">增加数量</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool UpdateShopVoucherQuantity(string voucherCode, string shopCode, int addQuantity, SqlTransaction trans)
        {
            try
            {
                // Adds addQuantity to Got_Quantity for the single row with this voucher code and
                // shop. Example: Got_Quantity 20 plus 5 gives 25.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Quantity",SqlDbType.Int,addQuantity),
                                           SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode),
                                           SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_SHOPVOUCHER_QUANTITY, parms);
                // False means no Shop_Vouchers row exists for that code and shop;
                // InsertShopVoucher creates such a row.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateShopVoucherQuantity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// SQL语句定义，优惠券实例表
        /// </summary>
        private string SQL_DISTRIBUTE_VOUCHER
            = "UPDATE " + Tb_Prefix + "Voucher_Instances"
              + " SET Customer_Type=@Customer_Type,MemberID=@MemberID,"
              + "Distribute_Date=@Distribute_Date,"
              + "Distribute_Operator_Code=@Distribute_Operator_Code,"
              + "Distribute_Operator_Name=@Distribute_Operator_Name"
              + " WHERE VoucherNo=@VoucherNo";

        /// <summary>
        /// 发放优惠券-修改实例表
        /// </summary>
        /// <param name="voucherNo">优惠券编号</param>
        /// <param name="customerType">顾客类型</param>
        /// <param name="memberID">会员编号（非会员为空）</param>
        /// <param name="operatorCode">操作员编号</param>
        /// <param name="operatorName">操作员名称</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool DistributeVoucher(string voucherNo,
            string customerType, string memberID,
            string operatorCode, string operatorName, DateTime operateDate, SqlTransaction trans)
        {
            try
            {
                // The WHERE clause matches on VoucherNo alone, so a call replaces any customer and
                // distribution details already on that instance.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Customer_Type",SqlDbType.VarChar,customerType),
                                          SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID),
                                          SQLHelper.MakeInParam("@Distribute_Date",SqlDbType.DateTime,operateDate),
                                          SQLHelper.MakeInParam("@Distribute_Operator_Code",SqlDbType.VarChar,operatorCode),
                                          SQLHelper.MakeInParam("@Distribute_Operator_Name",SqlDbType.VarChar,operatorName),
                                          SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,voucherNo)};

                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DISTRIBUTE_VOUCHER, parms);
                // False when no instance has that number.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DistributeVoucher(...):" + ex.Message);
            }
        }

        //---会员优惠券表
        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_INSERT_MEMBER_VOUCHER
            = "INSERT INTO " + Tb_Prefix + "Member_Vouchers(MemberID,VoucherNo,Voucher_Code,Face_Value,Operator_Code,Operator_Name,Distribute_Date,Distribute_Shop_Code,Distribute_Shop_Name,Using_Flag,Used_Date,Used_Shop_Code,Used_Shop_Name,Status)"
              + "VALUES(@MemberID,@VoucherNo,@Voucher_Code,@Face_Value,@Operator_Code,@Operator_Name,@Distribute_Date,@Distribute_Shop_Code,@Distribute_Shop_Name,@Using_Flag,@Used_Date,@Used_Shop_Code,@Used_Shop_Name,@Status)";
        /// <summary>
        /// 插入会员优惠券（会员优惠券表）
        /// </summary>
        /// <param name="entity">会员优惠券</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool InsertMemberVoucher(MemberVoucherInfo entity, SqlTransaction trans)
        {
            try
            {
                // The two shop-name fields go as Char with size 10, the other strings as VarChar,
                // Face_Value as Decimal and the two dates as DateTime.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
                                           SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,entity.VoucherNo),
                                           SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,entity.Voucher_Code),
                                           SQLHelper.MakeInParam("@Face_Value",SqlDbType.Decimal,entity.Face_Value),
                                           SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                                           SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                                           SQLHelper.MakeInParam("@Distribute_Date",SqlDbType.DateTime,entity.Distribute_Date),
                                           SQLHelper.MakeInParam("@Distribute_Shop_Code",SqlDbType.VarChar,entity.Distribute_Shop_Code),
                                           SQLHelper.MakeInParam("@Distribute_Shop_Name",SqlDbType.Char,10,entity.Distribute_Shop_Name),
                                           SQLHelper.MakeInParam("@Using_Flag",SqlDbType.VarChar,entity.Using_Flag),
                                           SQLHelper.MakeInParam("@Used_Date",SqlDbType.DateTime,entity.Used_Date),
                                           SQLHelper.MakeInParam("@Used_Shop_Code",SqlDbType.VarChar,entity.Used_Shop_Code),
                                           SQLHelper.MakeInParam("@Used_Shop_Name",SqlDbType.Char,10,entity.Used_Shop_Name),
                                           SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status),
                                           };
                // Adds one member holding on the caller's transaction, independent of
                // DistributeVoucher, which updates the instance row.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_MEMBER_VOUCHER, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InsertMemberVoucher(...):" + ex.Message);
            }
        }

        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_RECYCLE_MEMBER_VOUCHER
            = "UPDATE " + Tb_Prefix + "Member_Vouchers SET Status='2' WHERE MemberID=@MemberID AND VoucherNo=@VoucherNo";
        /// <summary>
        /// 回收会员优惠券（会员优惠券表）
        /// </summary>
        /// <param name="memberID">顾客编号</param>
        /// <param name="voucherNo">优惠券号</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool RecycleMemberVoucher(string memberID, string voucherNo, SqlTransaction trans)
        {
            try
            {
                // Sets Status to the literal '2' written into SQL_RECYCLE_MEMBER_VOUCHER. Only a
                // row matching both the member and the voucher number changes, so the same number
                // under another member is untouched.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID),
                                           SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,voucherNo)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_RECYCLE_MEMBER_VOUCHER, parms);
                // False when this member has no row for that voucher number.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RecycleMemberVoucher(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Same shape as SQL_UPDATE_SHOPVOUCHER_QUANTITY but moves Distributed_Quantity; the pair
        /// of Voucher_Code and Shop_Code picks the row.
        /// </summary>
        private string SQL_UPDATE_SHOPVOUCHER_DISTRIBUTE_QUANTITY
            = "UPDATE " + Tb_Prefix + "Shop_Vouchers"
              + " SET Distributed_Quantity=Distributed_Quantity+@Quantity"
              + " WHERE Voucher_Code=@Voucher_Code AND Shop_Code=@Shop_Code";

        /// <summary>
        /// 更新门店已经发放优惠券数量  （发放优惠券成功后）
        /// </summary>
        /// <param name="voucherCode">优惠券编码</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="addQuantity">增加数量</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool UpdateShopVoucherDistributedQuantity(string voucherCode, string shopCode, int addQuantity, SqlTransaction trans)
        {
            try
            {
                // Example: Distributed_Quantity 7 plus addQuantity 1 gives 8; the value is added
                // inside the statement, not read back first.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Quantity",SqlDbType.Int,addQuantity),
                                           SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode),
                                           SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_SHOPVOUCHER_DISTRIBUTE_QUANTITY, parms);
                // False when that shop has no row for the voucher code, so no counter moved.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateShopVoucherDistributedQuantity (...):" + ex.Message);
            }
        }

        /// <summary>
        /// SQL语句定义,更新优惠券样式已发放数量
        /// </summary>
        private string SQL_UPDATE_VOUCHERDICT_DISTRIBUTE_QUANTITY
             = "UPDATE " + Tb_Prefix + "Voucher_Dict" + " SET Distributed_Quantity=Distributed_Quantity+@Quantity WHERE Voucher_Code=@Voucher_Code";
        /// <summary>
        /// 更新优惠券样式 已经发放优惠券数量（发放优惠券成功后）
        /// </summary>
        /// <param name="voucherCode">优惠券编码</param>
        /// <param name="addQuantity">已发放数量</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool UpdateVoucherDictDistributedQuantity(string voucherCode, int addQuantity, SqlTransaction trans)
        {
            try
            {
                // Moves the type-wide Distributed_Quantity in Voucher_Dict; the per-shop figure is
                // a separate call to UpdateShopVoucherDistributedQuantity, and passing both the
                // same transaction keeps the two counters changing together.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Quantity",SqlDbType.Int,addQuantity),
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
        /// SQL语句定义，优惠券-消费  （修改电子券 实例表）
        /// </summary>
        private string SQL_CONSUME_VOUCHER
            = "UPDATE " + Tb_Prefix + "Voucher_Instances"
              + " SET Using_Flag=@Using_Flag,Used_Date=@Used_Date,Used_Shop_Code=@Used_Shop_Code,Used_Shop_Name=@Used_Shop_Name"
              + " WHERE VoucherNo=@VoucherNo";

        /// <summary>
        /// 优惠券-消费优惠券
        /// </summary>
        /// <param name="voucherNo">优惠券编码</param>
        /// <param name="shopCode">消费门店编码</param>
        /// <param name="shopName">消费门店名称</param>
        /// <param name="consumeDate">消费时间</param>
        /// <param name="usingFlag">使用标志（正单/反单）</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool ConsumeVoucher(string voucherNo, string shopCode, string shopName, DateTime consumeDate,
            string usingFlag, SqlTransaction trans)
        {
            try
            {
                // Writes the flag, date and shop onto the instance. The WHERE clause matches on
                // VoucherNo only, so a second call for the same number replaces the earlier use
                // details whatever flag value it carries.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Using_Flag",SqlDbType.VarChar,usingFlag),
                                            SQLHelper.MakeInParam("@Used_Date",SqlDbType.DateTime,consumeDate),
                                            SQLHelper.MakeInParam("@Used_Shop_Code",SqlDbType.VarChar,shopCode),
                                            SQLHelper.MakeInParam("@Used_Shop_Name",SqlDbType.VarChar,shopName),
                                            SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,voucherNo)
                                          };
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_CONSUME_VOUCHER, parms);
                // False when no instance has that number.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConsumeVoucher(...):" + ex.Message);
            }
        }

        //---电子券-已经使用数量

        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_UPDATE_VOUCHERDICT_USED_QUANTITY
            = "UPDATE " + Tb_Prefix + "Voucher_Dict" + " SET Used_Quantity=Used_Quantity+@Quantity WHERE Voucher_Code=@Voucher_Code";

        /// <summary>
        /// 优惠券-更新 优惠券表（已经使用数量）
        /// </summary>
        /// <param name="voucherCode">优惠券编码</param>
        /// <param name="addQuantity">使用数量</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool UpdateVoucherDictUsedQuantity(string voucherCode, int addQuantity, SqlTransaction trans)
        {
            try
            {
                // Adds addQuantity to Used_Quantity for the voucher type. Example: Used_Quantity 3
                // with addQuantity -1 gives 2, so a negative quantity can take back a use.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Quantity",SqlDbType.Int,addQuantity),
                                          SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_VOUCHERDICT_USED_QUANTITY, parms);
                // False when no Voucher_Dict row has that code.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateVoucherDictUsedQuantity (...):" + ex.Message);
            }
        }

        //---门店已经使用数量

        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_UPDATE_SHOPVOUCHER_USED_QUANTITY
            = "UPDATE " + Tb_Prefix + "Shop_Vouchers" + " SET Used_Quantity=Used_Quantity+@Quantity WHERE Voucher_Code=@Voucher_Code AND Shop_Code=@Shop_Code";

        /// <summary>
        /// 优惠券-  门店（已经使用数量   优惠券）
        /// </summary>
        /// <param name="voucherCode">优惠券编码</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="addQuantity">使用数量</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool UpdateShopVoucherUsedQuantity(string voucherCode, string shopCode, int addQuantity, SqlTransaction trans)
        {
            try
            {
                // Per-shop counterpart of UpdateVoucherDictUsedQuantity; the row is picked by both
                // voucher code and shop code.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Quantity",SqlDbType.Int,addQuantity),
                                           SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode),
                                           SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_SHOPVOUCHER_USED_QUANTITY, parms);
                // False when the shop has no row for that voucher code.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateShopVoucherUsedQuantity (...):" + ex.Message);
            }
        }

        //---优惠券-详情表

        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_DELETE_VOUCHER_DICT = "DELETE FROM " + Tb_Prefix + "Voucher_Dict WHERE Voucher_Code=@Voucher_Code";

        /// <summary>
        /// 删除优惠券（优惠券样式表）
        /// </summary>
        /// <param name="voucherCode">优惠券编码</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool DeleteVoucherDict(string voucherCode, SqlTransaction trans)
        {
            try
            {
                // Removes the voucher type row for voucherCode on the caller's transaction.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_VOUCHER_DICT, parms);
                // False when no type row had that code.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteVoucherDict (...):" + ex.Message);
            }
        }

        //---优惠券-发放记录表

        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_DELETE_VOUCHER_RELEASELOG = "DELETE FROM " + Tb_Prefix + "Voucher_ReleaseLogs WHERE Voucher_Code=@Voucher_Code";

        /// <summary>
        /// 删除优惠券（优惠券发放记录表）
        /// </summary>
        /// <param name="voucherCode">优惠券编码</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool DeleteVoucherReleaseLog(string voucherCode, SqlTransaction trans)
        {
            try
            {
                // Removes every release-log row of that code in one statement.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_VOUCHER_RELEASELOG, parms);
                // False when the voucher had no log rows, which needs no error here; the caller
                // sees only whether anything was deleted.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteVoucherReleaseLog (...):" + ex.Message);
            }
        }

        //---优惠券实例表

        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_DELETE_VOUCHER_INSTANCES = "DELETE FROM " + Tb_Prefix + "Voucher_Instances WHERE Voucher_Code=@Voucher_Code";

        /// <summary>
        /// 删除优惠券（优惠券实例表）
        /// </summary>
        /// <param name="voucherCode">优惠券编码</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool DeleteVoucherInstances(string voucherCode, SqlTransaction trans)
        {
            try
            {
                // Deletes all instance rows of the code at once; only whether the count was above
                // zero is returned, not the count.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_VOUCHER_INSTANCES, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteVoucherInstances (...):" + ex.Message);
            }
        }

        //---优惠券-门店表
        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_DELETE_SHOP_VOUCHERS = "DELETE FROM " + Tb_Prefix + "Shop_Vouchers WHERE Voucher_Code=@Voucher_Code";

        /// <summary>
        /// 删除优惠券（门店优惠券表）
        /// </summary>
        /// <param name="voucherCode">优惠券编码</param>
        /// <param name="trans">事务</param>
        /// <returns>是否执行成功</returns>
        public bool DeleteShopVouchers(string voucherCode, SqlTransaction trans)
        {
            try
            {
                // Removes the counter rows of every shop holding this voucher code.
                parms = new SqlParameter[]{SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucherCode)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_SHOP_VOUCHERS, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteShopVouchers (...):" + ex.Message);
            }
        }

        /// <summary>
        /// SQL语句定义，这是优惠券样式，获取实体语句
        /// </summary>
        private string SQL_GET_VOUCHER_ENTITY
            = "SELECT * FROM " + Tb_Prefix + "Voucher_Dict WHERE Voucher_Code=@Voucher_Code";

        /// <summary>
        /// 获取优惠券实体
        /// </summary>
        /// <param name="voucher_Code">优惠券样式编码</param>
        /// <returns>电子券数据实体模型</returns>
        public VoucherDictInfo GetVoucherEntity(string voucher_Code)
        {
            //获取实体数据
            VoucherDictInfo entity = new VoucherDictInfo();
            try
            {
                SqlParameter[] parms = {
                            				SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,voucher_Code)};

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GET_VOUCHER_ENTITY, parms);
                // When no row matches, the new VoucherDictInfo created above is returned as
                // constructed, never null, so callers check its fields to tell a missing code
                // apart.
                if (dr.Read())
                {
                    entity.Voucher_Code = dr["Voucher_Code"].ToString();
                    entity.Voucher_Name = dr["Voucher_Name"].ToString();
                    // Face_Value, the two limits, Create_Date and the three counters go through
                    // Convert, which throws InvalidCastException on DBNull; the catch rewraps it.
                    // String columns that hold NULL become empty strings.
                    entity.Face_Value = Convert.ToDecimal(dr["Face_Value"]);
                    entity.Limit_MaxUseTimes_PerDay = Convert.ToInt32(dr["Limit_MaxUseTimes_PerDay"]);
                    entity.Limit_MinConsumeAmount_PerBill = Convert.ToDecimal(dr["Limit_MinConsumeAmount_PerBill"]);
                    entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                    entity.Operator_Shop_Code = dr["Operator_Shop_Code"].ToString();
                    entity.Operator_Shop_Name = dr["Operator_Shop_Name"].ToString();
                    entity.Released_Quantity = Convert.ToInt32(dr["Released_Quantity"]);
                    entity.Distributed_Quantity = Convert.ToInt32(dr["Distributed_Quantity"]);
                    entity.Used_Quantity = Convert.ToInt32(dr["Used_Quantity"]);
                }
                // Closed after the single row is copied, before the entity is returned.
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// SQL语句定义，优惠券实例表 数据实体模型
        /// </summary>
        private string SQL_GET_VOUCHER_INSTANCE_ENTITY
            = "SELECT * FROM " + Tb_Prefix + "Voucher_Instances WHERE VoucherNo=@VoucherNo";
        /// <summary>
        /// 获取优惠券实例数据实体模型
        /// </summary>
        /// <param name="voucherNo">实例（优惠券）号码</param>
        /// <returns>优惠券实例数据实体模型</returns>
        public VoucherInstanceInfo GetVoucherInstanceEntity(string voucherNo)
        {
            //获取实体数据
            VoucherInstanceInfo entity = new VoucherInstanceInfo();
            try
            {
                SqlParameter[] parms = {
                            				SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,voucherNo)};

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GET_VOUCHER_INSTANCE_ENTITY, parms);
                // As in GetVoucherEntity, a number that matches nothing returns the new, unfilled
                // entity instead of null.
                if (dr.Read())
                {


                    // Each date column, including Allocate_Date, Distribute_Date and Used_Date,
                    // goes through Convert.ToDateTime, which throws on DBNull, and MasterID
                    // through Convert.ToInt32; an instance loads only when all of these hold
                    // values.
                    entity.VoucherNo = dr["VoucherNo"].ToString();
                    entity.Voucher_Code = dr["Voucher_Code"].ToString();
                    entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                    entity.Batch_No = dr["Batch_No"].ToString();
                    entity.Voucher_TakeEffect_Date = Convert.ToDateTime(dr["Voucher_TakeEffect_Date"]);
                    entity.Voucher_Expire_Date = Convert.ToDateTime(dr["Voucher_Expire_Date"]);
                    entity.BelongTo_Shop_Code = dr["BelongTo_Shop_Code"].ToString();
                    entity.BelongTo_Shop_Name = dr["BelongTo_Shop_Name"].ToString();
                    entity.Allocate_Date = Convert.ToDateTime(dr["Allocate_Date"]);
                    entity.Allocate_Operator_Code = dr["Allocate_Operator_Code"].ToString();
                    entity.Allocate_Operator_Name = dr["Allocate_Operator_Name"].ToString();
                    entity.Distribute_Date = Convert.ToDateTime(dr["Distribute_Date"]);
                    entity.Distribute_Operator_Code = dr["Distribute_Operator_Code"].ToString();
                    entity.Distribute_Operator_Name = dr["Distribute_Operator_Name"].ToString();
                    entity.Customer_Type = dr["Customer_Type"].ToString();
                    entity.MemberID = dr["MemberID"].ToString();
                    entity.Using_Flag = dr["Using_Flag"].ToString();
                    entity.Used_Date = Convert.ToDateTime(dr["Used_Date"]);
                    entity.Used_Shop_Code = dr["Used_Shop_Code"].ToString();
                    entity.Used_Shop_Name = dr["Used_Shop_Name"].ToString();
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceEntity(...):" + ex.Message);
            }
        }

        //---优惠券SQL相关
        //---优惠券-样式表

        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_GET_VOUCHER_DICT_LIST
            = "SELECT * FROM " + Tb_Prefix + "Voucher_Dict";

        /// <summary>
        /// 获得优惠券数据列表，filter不能以"where"或"and"开头
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetVoucherDictDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty so the string calls below need no null check.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The method writes its own WHERE, so the filter must be a bare condition; trimming
            // and upper-casing first also refuses "  where x=1" and "And x=1". These checks run
            // before the try, so their messages carry no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string mySQL = SQL_GET_VOUCHER_DICT_LIST;
            // Example: filter "Face_Value>10" with orderBy "Create_Date DESC" gives SELECT * FROM
            // <prefix>Voucher_Dict WHERE 1=1 AND Face_Value>10 ORDER BY Create_Date DESC; with
            // both empty every row comes back in no specified order.
            if (!string.IsNullOrEmpty(sqlFilter)) { mySQL += " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy)) { mySQL += " ORDER BY " + orderBy; }
            try
            {
                // Returns every matching row in the first DataSet table, with no paging.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, mySQL);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherDictDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 存储过程名称
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// 获得优惠券数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetVoucherDictDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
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
            // Passes the prefixed table name, the bare filter and Voucher_Code as key column;
            // currPage and pageSize are forwarded unchanged.
            SqlParameter[] parms ={
								  SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Voucher_Dict"),
								  SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
								  SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Voucher_Code"),
								  SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
								  SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
								  SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                  };
            try
            {
                // Uses the ConnectionString inherited from DAOBase, while the unpaged overload
                // uses DBConfig.ConnectionString; only the first result table is returned.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherDictDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// SQL语句定义 ，为了统计总页
        /// </summary>
        private string SQL_GET_VOUCHER_DICT_LIST_CNT
            = "SELECT COUNT(*) FROM " + Tb_Prefix + "Voucher_Dict";

        /// <summary>
        /// 获得优惠券数据列表总条数
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <returns></returns>
        public int GetVoucherDictDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // These checks run inside the try, so a refused filter comes back rewrapped with
                // the CODE_PATH prefix.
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

                // Example: filter "Used_Quantity>0" gives SELECT COUNT(*) FROM
                // <prefix>Voucher_Dict WHERE Used_Quantity>0; an empty filter counts every type.
                string mySQL = SQL_GET_VOUCHER_DICT_LIST_CNT + " " + sqlFilter;
                // COUNT(*) arrives as a boxed int, so the cast unboxes it directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, mySQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherDictDataListCnt(...):" + ex.Message);
            }
        }

        //---优惠券-实例表

        /// <summary>
        /// SQL语句定义，查询语句无分页，电子券返回的数据表可能数据巨大
        /// </summary>
        private string SQL_GET_VOUCHER_INSTANCE_LIST
            = "SELECT * FROM " + Tb_Prefix + "Voucher_Instances";

        /// <summary>
        /// 获得优惠券实例  列表
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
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
            string mySQL = SQL_GET_VOUCHER_INSTANCE_LIST;
            // Same rules as GetVoucherDictDataList; with an empty filter every Voucher_Instances
            // row is loaded into the DataTable at once.
            if (!string.IsNullOrEmpty(sqlFilter)) { mySQL += " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy)) { mySQL += " ORDER BY " + orderBy; }
            try
            {
                // Runs on its own connection from DBConfig, so instances changed in an uncommitted
                // caller transaction are not seen as that transaction sees them.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, mySQL);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得优惠券实例数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetVoucherInstanceDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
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
            // VoucherNo is given as the key column here, the same field the single-instance lookup
            // and the distribute and consume updates match on.
            SqlParameter[] parms ={
								  SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Voucher_Instances"),
								  SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
								  SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"VoucherNo"),
								  SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
								  SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
								  SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                  };
            try
            {
                // Same procedure as the type list, with only the table and key column changed.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// SQL语句定义，统计优惠券实例总条数
        /// </summary>
        private string SQL_GET_VOUCHER_INSTANCE_LIST_CNT
            = "SELECT COUNT(*) FROM " + Tb_Prefix + "Voucher_Instances";
        /// <summary>
        /// 获得优惠券实例数据列表总条数
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <returns></returns>
        public int GetVoucherInstanceDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    // These checks run inside the try, so their messages are rewrapped with the
                    // CODE_PATH prefix.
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

                // Example: filter "MemberID='M1'" gives SELECT COUNT(*) FROM
                // <prefix>Voucher_Instances WHERE MemberID='M1'.
                string mySQL = SQL_GET_VOUCHER_INSTANCE_LIST_CNT + " " + sqlFilter;
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, mySQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataListCnt(...):" + ex.Message);
            }
        }

        //---优惠券-门店
        /// <summary>
        /// SQL语句定义  ,门店优惠券查询
        /// </summary>
        private string SQL_GET_SHOPVOUCHER_LIST
            = "SELECT * FROM ("
              + "SELECT sv.Shop_Code,sv.Got_Quantity,sv.Distributed_Quantity,sv.Used_Quantity,"
              + "d.Voucher_Code,d.Voucher_Name,d.Face_Value,d.Limit_MaxUseTimes_PerDay,d.Limit_MinConsumeAmount_PerBill,d.Create_Date,d.Operator_Code,d.Operator_Name,d.Operator_Shop_Code,d.Operator_Shop_Name"
              + " FROM va_Shop_Vouchers sv INNER JOIN va_Voucher_Dict d on sv.Voucher_Code=d.Voucher_Code) AS T";

        /// <summary>
        /// 获得门店优惠券数据列表，filter不能以"where"或"and"开头
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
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
            // The base query ends in a derived table aliased T, so filter and sort refer to T's
            // columns: Shop_Code, the three shop counters and the Voucher_Dict fields. The inner
            // join leaves out shop rows whose code has no Voucher_Dict row, and the table names
            // inside are written as va_Shop_Vouchers and va_Voucher_Dict rather than built from
            // Tb_Prefix.
            string mySQL = SQL_GET_SHOPVOUCHER_LIST;
            // Example: filter "Shop_Code='01'" gives SELECT * FROM (SELECT ... ) AS T WHERE 1=1
            // AND Shop_Code='01'.
            if (!string.IsNullOrEmpty(sqlFilter)) { mySQL += " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy)) { mySQL += " ORDER BY " + orderBy; }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, mySQL);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得门店优惠券数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetShopVoucherDictDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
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
            // Wraps the whole joined SELECT in parentheses and passes it as @TableName, so the
            // procedure receives a subquery instead of a plain table name as its source.
            string tbName = "(" + SQL_GET_SHOPVOUCHER_LIST + ")";
            SqlParameter[] parms ={
								  SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tbName),
								  SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
								  SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Voucher_Code"),
								  SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
								  SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
								  SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                  };
            try
            {
                // Only the first result table is returned; the page contents come from the
                // procedure.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// SQL语句定义
        /// </summary>
        private string SQL_GET_SHOPVOUCHER_LIST_CNT = "SELECT COUNT(*) FROM {0}";

        /// <summary>
        /// 获得门店优惠券数据列表总条数
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <returns></returns>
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
                // string.Format rewrites the field itself: the first call turns it into SELECT
                // COUNT(*) FROM (SELECT * FROM (...) AS T) as t, and later calls find no {0} left
                // and leave the text unchanged, so every call counts over the same subquery.
                // Example: filter "Shop_Code='01'" appends WHERE Shop_Code='01' after the alias t.
                SQL_GET_SHOPVOUCHER_LIST_CNT = string.Format(SQL_GET_SHOPVOUCHER_LIST_CNT, "(" + SQL_GET_SHOPVOUCHER_LIST + ") as t");
                string mySQL = SQL_GET_SHOPVOUCHER_LIST_CNT + " " + sqlFilter;
                // Counts on its own connection, outside any caller transaction.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, mySQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得门店优惠券数据列表总条数（事务内）
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="trans">事务</param>
        /// <returns></returns>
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
                // Shares the rewrite of SQL_GET_SHOPVOUCHER_LIST_CNT with the overload above;
                // whichever runs first fills the placeholder for both.
                SQL_GET_SHOPVOUCHER_LIST_CNT = string.Format(SQL_GET_SHOPVOUCHER_LIST_CNT, "(" + SQL_GET_SHOPVOUCHER_LIST + ") as t");
                string mySQL = SQL_GET_SHOPVOUCHER_LIST_CNT + " " + sqlFilter;
                // Runs the count on the caller's transaction, so rows that transaction has
                // inserted or changed but not yet committed are included.
                return (int)SQLHelper.ExecuteScalar(trans, CommandType.Text, mySQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataListCnt(...):" + ex.Message);
            }
        }
    }
}
