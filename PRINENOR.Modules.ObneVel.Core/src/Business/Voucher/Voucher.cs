/*
 * Voucher business logic over one voucher data-access object: it releases voucher types, allocates
 * numbered instances to shops, and distributes, recycles, consumes, deletes and queries them.
 * ReleaseVouchers checks the name, picks the next Voucher_Code and, in one transaction, inserts
 * the dictionary row and calls the private ReleaseVouchersOnly. That method logs the release,
 * inserts consecutive instance numbers, updates the released count and, when SoftType is "1",
 * allocates the new range through the private AllocateVouchers. The public release, allocate and
 * delete entry points open their own TransactionWrapper. DistributeVoucher, RecycleVoucher and
 * ConsumeVoucher work on a caller-supplied SqlTransaction and keep the dictionary and shop-voucher
 * counters in step by adding or subtracting per voucher.
 */
using System;
using PRINENOR.FX.Core;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Voucher;
using PRINENOR.Modules.ObneVel.Core.Model.Voucher;
using PRINENOR.Utils;
using static PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;
using static PRINENOR.Modules.ObneVel.Core.Enums.Voucher;

namespace PRINENOR.Modules.ObneVel.Core.Business.Voucher
{
    ///<summary>
    ///Voucher
    ///</summary>
    public class Voucher
    {
        /// <summary>
        /// Prefix for rethrown messages, so a failed release surfaces as
        /// "Core.VoucherAllocate.ReleaseVouchers(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.VoucherAllocate.";
		/// <summary>
		/// One data-access instance per Voucher object, created in the constructor and used by
		/// every method, including the counter updates.
		/// </summary>
		private ObneVel.Core.DataAccess.Voucher.Voucher voucherObj;

		public Voucher()
		{
            voucherObj = new ObneVel.Core.DataAccess.Voucher.Voucher();
		}

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal built by
        /// concatenation; for example a'b becomes a''b. Null stays null, and concatenating null
        /// then gives an empty literal such as Voucher_Code=''.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #region 总部独立
        /// <summary>
        /// 发行代金券
        /// </summary>
        /// <param name="voucherInfo"></param>
        /// <param name="releaseQuantity"></param>
        /// <param name="takeEffectDate"></param>
        /// <param name="expireDate"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool ReleaseVouchers(VoucherDictInfo voucherInfo,int releaseQuantity,DateTime takeEffectDate,DateTime expireDate, out string errorMsg, params object[] args)
        {
            // Only the duplicate-name branch sets a message here; the call to ReleaseVouchersOnly
            // overwrites errorMsg through its out parameter, and every other failure is thrown.
            errorMsg = null;
			
			try
			{
                #region 查重
                // The name check runs before any transaction is opened. An existing name returns
                // false with errorMsg set and does not throw.
                if (voucherObj.GetVoucherDictDataListCnt("Voucher_Name='" + EscapeSqlValue(voucherInfo.Voucher_Name) + "'") > 0)
                {
                    errorMsg = "系统中已存在名称为[" + voucherInfo.Voucher_Name + "]的代金券！";
                    return false;
                }
                #endregion
                #region 处理默认值
                // A new voucher type always starts with zero counts; the release step below then
                // passes Release_Quantity to UpdateVoucherRelesaeQuantity inside the same
                // transaction.
                voucherInfo.Released_Quantity = 0;
                voucherInfo.Distributed_Quantity = 0;
                voucherInfo.Used_Quantity = 0;
                #endregion
                //获取代金券编号
                string maxCode = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Voucher_Dict", "Voucher_Code", true).ToString();
                // The text of the max-value lookup becomes the new Voucher_Code as it is, except
                // that a result of "1" is replaced with "1001".
                if (maxCode == "1")
                {
                    maxCode = "1001";
                }
                voucherInfo.Voucher_Code = maxCode;
                #region 执行事务
                // The dictionary insert and all release steps share this transaction, so a failure
                // in any of them also removes the dictionary row.
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();

                        //1.创建代金券字典
                        if (!voucherObj.InsertVoucherDict(voucherInfo, trans.Transaction))
                        {
                            throw new Exception("创建代金券字典失败！");
                        }

                        // Release_Date is taken from voucherInfo.Create_Date, and when
                        // auto-allocation runs it is also the allocation date given to the
                        // instances.
                        VoucherReleaseLog entity = new VoucherReleaseLog();
                        entity.Voucher_Code = voucherInfo.Voucher_Code;
                        entity.Release_Quantity = releaseQuantity;
                        entity.Voucher_TakeEffect_Date = takeEffectDate;
                        entity.Voucher_Expire_Date = expireDate;
                        entity.Operator_Code = voucherInfo.Operator_Code;
                        entity.Operator_Name = voucherInfo.Operator_Name;
                        entity.Operator_Shop_Code = voucherInfo.Operator_Shop_Code;
                        entity.Operator_Shop_Name = voucherInfo.Operator_Shop_Name;
                        entity.Release_Date = voucherInfo.Create_Date;
                        // Passing trans.Transaction selects the private overload, which works
                        // inside this transaction instead of opening another one.
                        if (!ReleaseVouchersOnly(entity, out errorMsg, trans.Transaction))
                        {
                            throw new Exception("发行代金券失败！");
                        }

                        trans.Complete();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        // After rolling back, the exception is rethrown; the outer catch then
                        // replaces it with a new Exception that keeps only its message, prefixed
                        // with CODE_PATH and the method name.
                        trans.Rollback();
                        throw;
                    }
                }
                #endregion
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ReleaseVouchers(...):" + ex.Message);
			}
        }
        /// <summary>
        /// 发行代金券
        /// 1、插入代金券发行日志表
        /// 2、插入代金券实例表（如果为总部独立：belongto_shop_code为当前登录门店编号；如果为连锁管理：belongto_shop_code发行时为空，待拨发时再更新belongto_shop_code）
        /// 3、更新代金券字典表代金券发行数量released_quantity
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        private bool ReleaseVouchersOnly(VoucherReleaseLog entity, out string errorMsg, SqlTransaction trans)
        {
            errorMsg = null;

            #region 插入发行日志
            // The log insert returns the new log row's id in masterID, and every instance inserted
            // below stores it as MasterID, which ties the instances to this release.
            int masterID = 0;
            if (!voucherObj.InsertVoucherReleaseLog(entity, trans, out masterID))
            {
                throw new Exception("添加发行日志失败！");
            }
            #endregion
            #region 初始化实例纪录
            // One instance object is reused for every row inserted below, and only VoucherNo
            // changes between inserts. All instances of a release therefore share the dates, the
            // MasterID and the blank owner, distribution and use fields.
            VoucherInstanceInfo voucherInstanceInfo = new VoucherInstanceInfo();
            voucherInstanceInfo.Voucher_Code = entity.Voucher_Code;
            voucherInstanceInfo.MasterID = masterID;
            voucherInstanceInfo.Voucher_TakeEffect_Date = entity.Voucher_TakeEffect_Date;
            voucherInstanceInfo.Voucher_Expire_Date = entity.Voucher_Expire_Date;
            voucherInstanceInfo.BelongTo_Shop_Code = string.Empty;
            voucherInstanceInfo.BelongTo_Shop_Name = string.Empty;
            voucherInstanceInfo.Allocate_Date = DateHelper.NULL_DATE;
            voucherInstanceInfo.Allocate_Operator_Code = string.Empty;
            voucherInstanceInfo.Allocate_Operator_Name = string.Empty;
            voucherInstanceInfo.Distribute_Date = DateHelper.NULL_DATE;
            voucherInstanceInfo.Distribute_Operator_Code = string.Empty;
            voucherInstanceInfo.Distribute_Operator_Name = string.Empty;
            voucherInstanceInfo.Customer_Type = string.Empty;
            voucherInstanceInfo.MemberID = string.Empty;
            // New instances start with the NoUse flag, written as its decimal text.
            voucherInstanceInfo.Using_Flag = ((int)VoucherUsingFlag.NoUse).ToString("d");
            voucherInstanceInfo.Used_Date = DateHelper.NULL_DATE;
            voucherInstanceInfo.Used_Shop_Code = string.Empty;
            voucherInstanceInfo.Used_Shop_Name = string.Empty;
            
            #endregion
            #region 插入实例记录
            // Highest VoucherNo among the instances of this code; the filter is built with the
            // escaped code.
            long maxNo = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Voucher_Instances", "VoucherNo", "Voucher_Code='" + EscapeSqlValue(entity.Voucher_Code) + "'", true);
            // When the lookup yields 1, numbering starts at the code followed by 100001: for
            // Voucher_Code "1001" that gives long.Parse("1001100001"), which is 1001100001. A code
            // that is not all digits, or one too long for a long, makes long.Parse throw and the
            // transaction roll back.
            if (maxNo == 1)
            {
                maxNo = long.Parse(voucherInstanceInfo.Voucher_Code + "100001");
            }
            string endVoucherNo = "";
            // Numbers are consecutive from maxNo. With maxNo 1001100001 and Release_Quantity 3,
            // rows 1001100001, 1001100002 and 1001100003 are inserted and endVoucherNo becomes
            // "1001100003". A quantity of 0 or less inserts nothing and leaves endVoucherNo empty.
            for (int i = 0; i < entity.Release_Quantity; i++)
            {
                voucherInstanceInfo.VoucherNo = (maxNo + i).ToString();
                if (i == entity.Release_Quantity - 1)
                {
                    endVoucherNo = voucherInstanceInfo.VoucherNo;
                }
                if (!voucherObj.InsertVoucherInstance(voucherInstanceInfo, trans))
                {
                    throw new Exception("添加代金券实例记录失败！");
                }
            }
            #endregion
            #region 更新发行代金券数量
            // Runs only after all instances were inserted, so a failed insert leaves this counter
            // untouched once the transaction rolls back.
            if (!voucherObj.UpdateVoucherRelesaeQuantity(entity.Voucher_Code, entity.Release_Quantity, trans))
            {
                throw new Exception("更新代金券发行数量失败！");
            }

            #endregion
            #region 如果为独立门店，则自动领用
            // Only when SoftType is "1" is the range from maxNo to endVoucherNo allocated at once
            // to the operator's shop, on the same transaction and dated Release_Date. For other
            // values the instances keep an empty BelongTo_Shop_Code until a later AllocateVouchers
            // call.
            if (SystemInfo.SoftInfo.SoftType == "1")
            {
                string voucherCode = entity.Voucher_Code;
                string beginNumber = maxNo.ToString();
                string endNumber=endVoucherNo ;
                string belongToShopCode = entity.Operator_Shop_Code;
                string belongToShopName = entity.Operator_Shop_Name;
                string operatorCode = entity.Operator_Code;
                string operatorName = entity.Operator_Name;
                DateTime operateDate = entity.Release_Date;
                AllocateVouchers(voucherCode, beginNumber, endNumber, belongToShopCode, belongToShopName, operatorCode, operatorName, operateDate, trans);
            }
            #endregion
            return true;
        }
        /// <summary>
        /// 发行代金券
        /// 1、插入代金券发行日志表
        /// 2、插入代金券实例表（如果为总部独立：belongto_shop_code为当前登录门店编号；如果为连锁管理：belongto_shop_code发行时为空，待拨发时再更新belongto_shop_code）
        /// 3、更新代金券字典表代金券发行数量released_quantity
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool ReleaseVouchersOnly(VoucherReleaseLog entity, out string errorMsg,params object[] args)
        {
            // Public entry for a release of an already existing voucher code: it runs the private
            // overload in a transaction of its own. The call below picks the SqlTransaction
            // overload because that one matches without expanding params.
            errorMsg = null;
			
			try
			{
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        if (!ReleaseVouchersOnly(entity, out errorMsg, trans.Transaction))
                        {
                            throw new Exception("发行代金券失败！");
                        }

                        trans.Complete();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        trans.Rollback();
                        throw;
                    }
                }
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "ReleaseVouchersOnly(...):" + ex.Message);
			}
        }
        #endregion

        #region 连锁总店
        /// <summary>
        /// 领用券
        /// 1、更新代金券实例.belongto_shop_code，belongto_shop_name，allocate_date，allocate_operator_code，allocate_operator_name
        /// 2、更新代金券字典门店代金券表代金券所属門市领用数量Got_quantity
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
        private int AllocateVouchers(string voucherCode, string beginNumber, string endNumber, 
            string belongToShopCode, string belongToShopName, string operatorCode,string operatorName, DateTime operateDate, SqlTransaction trans)
        {
            // vouchersCount is the number the data layer returns for the range from beginNumber to
            // endNumber. If it is 0 or less, no shop bookkeeping is done and that number is
            // returned.
            int vouchersCount = 0;
            vouchersCount = voucherObj.AllocateVouchers(voucherCode, beginNumber, endNumber, belongToShopCode, belongToShopName, operatorCode, operatorName, operateDate, trans);
            if (vouchersCount > 0)
            {
                //更新门店代金券表中领用数量
                bool isInserted = true;
                // Whether a shop-voucher row already exists for this code and shop decides between
                // insert and update. The count query runs inside the same transaction, so it sees
                // rows written earlier in it.
                if (voucherObj.GetShopVoucherDictDataListCnt("Voucher_Code='"+EscapeSqlValue(voucherCode)+"' AND Shop_Code='"+EscapeSqlValue(belongToShopCode)+"'",trans)>0)
                {
                    isInserted = false;
                }
                else
                {
                    isInserted = true;
                }
                if (isInserted)
                {
                    // The first allocation to a shop creates its row with Got_Quantity equal to
                    // this allocation's count and zero distributed and used.
                    int generateNumber = vouchersCount;
                    ShopVoucherInfo entity = new ShopVoucherInfo { Voucher_Code = voucherCode, Shop_Code = belongToShopCode, Got_Quantity = generateNumber, Distributed_Quantity = 0, Used_Quantity = 0 };
                    if (!voucherObj.InsertShopVoucher(entity, trans))
                    {
                        throw new Exception("插入ShopVoucher失败！");
                    }
                }
                else
                {
                    // Later allocations hand this allocation's count, not a running total, to
                    // UpdateShopVoucherQuantity. A second allocation of 50, for example, passes
                    // 50.
                    int generateNumber = vouchersCount;
                    if (!voucherObj.UpdateShopVoucherQuantity(voucherCode, belongToShopCode, generateNumber, trans))
                    {
                        throw new Exception("更新ShopVoucher-Quantity失败！");
                    }
                }
            }
            return vouchersCount;
        }
        /// <summary>
        /// 领用券
        /// 1、更新代金券实例.belongto_shop_code，belongto_shop_name，allocate_date，allocate_operator_code，allocate_operator_name
        /// 2、更新代金券字典门店代金券表代金券所属門市领用数量Got_quantity
        /// </summary>
        /// <param name="voucherCode"></param>
        /// <param name="beginNumber"></param>
        /// <param name="endNumber"></param>
        /// <param name="belongToShopCode"></param>
        /// <param name="belongToShopName"></param>
        /// <param name="operatorCode"></param>
        /// <param name="operatorName"></param>
        /// <param name="operateDate"></param>
        /// <returns></returns>
        public int AllocateVouchers(string voucherCode, string beginNumber, string endNumber, string belongToShopCode, string belongToShopName, string operatorCode, string operatorName, DateTime operateDate)
        {
			
			try
			{
                #region 执行事务
                // Runs the private overload in its own transaction and returns its count. Any
                // exception undoes both the instance update and the shop-voucher change.
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        int vouchersCount = AllocateVouchers(voucherCode, beginNumber, endNumber, belongToShopCode, belongToShopName, operatorCode, operatorName, operateDate, trans.Transaction);

                        trans.Complete();
                        return vouchersCount;
                    }
                    catch (System.Exception ex)
                    {
                        trans.Rollback();
                        throw;
                    }
                }
                #endregion
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "AllocateVouchers(...):" + ex.Message);
			}
        }
        #endregion
        /// <summary>
        /// Works on the caller's transaction and never commits or rolls back, so the caller must do
        /// both. The instance is marked by VoucherNo with the customer, member and operator data,
        /// and then 1 is passed as the distributed change for the shop row and for the dictionary
        /// row.
        /// </summary>
        public bool DistributeVoucher(VoucherInstanceInfo voucherInstanceEntity, string customerType, string memberID, string operatorCode, string operatorName, DateTime operateDate, 
            string operatorShopCode, string operatorShopName, SqlTransaction trans)
        {
            try
            {

                if (!voucherObj.DistributeVoucher(voucherInstanceEntity.VoucherNo, customerType, memberID, operatorCode, operatorName, operateDate, trans))
                {
                    throw new Exception("DistributeVoucher失败！");
                }

                // The shop row is chosen by operatorShopCode, the caller's shop, not by the
                // instance's BelongTo_Shop_Code.
                if (!voucherObj.UpdateShopVoucherDistributedQuantity(voucherInstanceEntity.Voucher_Code, operatorShopCode, 1, trans))
                {
                    throw new Exception("UpdateShopVoucherDistributedQuantity失败！");
                }

                if (!voucherObj.UpdateVoucherDictDistributedQuantity(voucherInstanceEntity.Voucher_Code, 1, trans))
                {
                    throw new Exception("UpdateVoucherDictDistributedQuantity失败！");
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DistributeVoucher(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Undoes a distribution on the caller's transaction. It uses the same data call as
        /// DistributeVoucher to write empty customer, member and operator fields with NULL_DATE,
        /// then passes -1 to both distributed counters.
        /// </summary>
        public bool RecycleVoucher(string voucherNo, string voucherCode, string customerType, string memberID, string operatorCode, string operatorName, DateTime operateDate,
            string operatorShopCode, string operatorShopName, SqlTransaction trans)
        {
            try
            {

                if (!voucherObj.DistributeVoucher(voucherNo, "", "", "", "", DateHelper.NULL_DATE, trans))
                {
                    throw new Exception("RecycleVoucher失败！");
                }

                if (!voucherObj.UpdateShopVoucherDistributedQuantity(voucherCode, operatorShopCode, -1, trans))
                {
                    throw new Exception("UpdateShopVoucherDistributedQuantity失败！");
                }

                if (!voucherObj.UpdateVoucherDictDistributedQuantity(voucherCode, -1, trans))
                {
                    throw new Exception("UpdateVoucherDictDistributedQuantity失败！");
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "RecycleVoucher(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Records a use or its reversal on the caller's transaction. The usingFlag text decides
        /// which shop row changes and the sign of the change.
        /// </summary>
        public bool ConsumeVoucher(VoucherInstanceInfo voucherInstanceEntity, string shopCode, string shopName, DateTime consumeDate, string usingFlag, SqlTransaction trans)
        {
            try
            {

                if (!voucherObj.ConsumeVoucher(voucherInstanceEntity.VoucherNo, shopCode, shopName, consumeDate, usingFlag, trans))
                {
                    throw new Exception("DistributeVoucher失败！");
                }
                string shopCodeTemp = string.Empty;
                int usedQuantityTemp = 1;
                // For Used, the change is +1 on shopCode. For NoUse, it is -1 on the instance's
                // Used_Shop_Code, so the entity passed in must still carry the shop that used the
                // voucher. Any other flag keeps +1 with an empty shop code.
                if (usingFlag == ((int)VoucherUsingFlag.Used).ToString("d"))
                {
                    shopCodeTemp = shopCode;
                    usedQuantityTemp = 1;
                }
                else if (usingFlag == ((int)VoucherUsingFlag.NoUse).ToString("d"))
                {
                    shopCodeTemp = voucherInstanceEntity.Used_Shop_Code;
                    usedQuantityTemp = -1;
                }

                // The dictionary's used count is changed first, then the shop row's, both by the
                // same delta and inside the same transaction.
                if (!voucherObj.UpdateVoucherDictUsedQuantity(voucherInstanceEntity.Voucher_Code, usedQuantityTemp, trans))
                {
                    throw new Exception("UpdateVoucherDictUsedQuantity失败！");
                }

                if (!voucherObj.UpdateShopVoucherUsedQuantity(voucherInstanceEntity.Voucher_Code, shopCodeTemp, usedQuantityTemp, trans))
                {
                    throw new Exception("UpdateShopVoucherUsedQuantity失败！");
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConsumeVoucher(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除代金券
        /// </summary>
        /// <param name="voucherCode"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool DeleteVoucher(string voucherCode, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The guard depends on SoftType. For "1", any instance with a non-empty
                // Customer_Type blocks deletion; for "2", any instance with a non-empty
                // BelongTo_Shop_Code blocks it; other values skip the guard. A blocked delete
                // returns false with errorMsg set.
                if (SystemInfo.SoftInfo.SoftType == "1")
                {
                    int voucherInstanceCount = GetVoucherInstanceDataListCnt(voucherCode, "Customer_Type<>''");
                    if (voucherInstanceCount > 0)
                    {
                        errorMsg = "该代金券已存在分发记录，不允许删除！";
                        return false;
                    }
                }
                else if (SystemInfo.SoftInfo.SoftType == "2")
                {
                    int voucherInstanceCount = GetVoucherInstanceDataListCnt(voucherCode, "BelongTo_Shop_Code<>''");
                    if (voucherInstanceCount > 0)
                    {
                        errorMsg = "该代金券已存在分配记录，不允许删除！";
                        return false;
                    }
                }
                #region 执行事务
                // The dictionary row, the release logs and the instances are deleted in one
                // transaction. Any step that returns false throws, and all three are rolled back.
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();

                        //1.删除代金券字典记录
                        if (!voucherObj.DeleteVoucherDict(voucherCode, trans.Transaction))
                        {
                            throw new Exception("删除代金券字典失败！");
                        }

                        //2.删除代金券发行日志
                        if (!voucherObj.DeleteVoucherReleaseLog(voucherCode, trans.Transaction))
                        {
                            throw new Exception("删除代金券发行日志失败！");
                        }

                        //3.删除代金券明细
                        if (!voucherObj.DeleteVoucherInstances(voucherCode, trans.Transaction))
                        {
                            throw new Exception("删除代金券明细失败！");
                        }

                        trans.Complete();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        trans.Rollback();
                        throw;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteVoucher(...):" + ex.Message);
            }
        }

        #region 各获取方法
        public VoucherDictInfo GetVoucherEntity(string voucher_Code)
        {
			try
			{
                return voucherObj.GetVoucherEntity(voucher_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherEntity(...):" + ex.Message);
            }
        }
        public VoucherInstanceInfo GetVoucherInstanceEntity(string voucherNo)
        {
			try
			{
                // A second lookup attaches the voucher's dictionary data, found through the
                // instance's Voucher_Code, to the returned instance.
                VoucherInstanceInfo entity = voucherObj.GetVoucherInstanceEntity(voucherNo);
                entity.VoucherDictInfo = voucherObj.GetVoucherEntity(entity.Voucher_Code);
                return entity;

			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "GetVoucherInstanceEntity(...):" + ex.Message);
			}
        }
        /// <summary>
        /// The dictionary filter reaches the data layer exactly as given; no code condition is
        /// added, unlike the instance and shop queries below.
        /// </summary>
        public DataTable GetVoucherDictDataList(string sqlFilter, string orderBy)
        {
			try
			{
                return voucherObj.GetVoucherDictDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherDictDataList(...):" + ex.Message);
            }
        }
        public DataTable GetVoucherDictDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
			try
			{
                return voucherObj.GetVoucherDictDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherDictDataList(...):" + ex.Message);
            }
        }
        public int GetVoucherDictDataListCnt(string sqlFilter)
        {
			try
			{
                return voucherObj.GetVoucherDictDataListCnt(sqlFilter);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "GetVoucherDictDataListCnt(...):" + ex.Message);
			}
        }

        public DataTable GetVoucherInstanceDataList(string voucherCode,string sqlFilter, string orderBy)
        {
			try
			{
                // The code condition is always ANDed on. An empty filter becomes Voucher_Code='X',
                // and "Using_Flag='0'" becomes "Using_Flag='0' AND Voucher_Code='X'". A caller
                // filter that contains OR needs its own parentheses, since AND binds tighter.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Voucher_Code='" + EscapeSqlValue(voucherCode) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND Voucher_Code='" + EscapeSqlValue(voucherCode) + "'";
                }

                return voucherObj.GetVoucherInstanceDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Builds the filter the same way as the unpaged overload; currPage and pageSize reach the
        /// data layer unchanged.
        /// </summary>
        public DataTable GetVoucherInstanceDataList(string voucherCode, int currPage, int pageSize, string sqlFilter, string orderBy)
        {
			try
			{
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Voucher_Code='" + EscapeSqlValue(voucherCode) + "'";
                }
                else
                {
                    sqlFilter =  sqlFilter+" AND Voucher_Code='" + EscapeSqlValue(voucherCode) + "'";
                }
                return voucherObj.GetVoucherInstanceDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Same filter building; DeleteVoucher calls this to count the instances of one code that
        /// meet its guard condition.
        /// </summary>
        public int GetVoucherInstanceDataListCnt(string voucherCode, string sqlFilter)
        {
			try
			{
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Voucher_Code='" + EscapeSqlValue(voucherCode) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND Voucher_Code='" + EscapeSqlValue(voucherCode) + "'";
                }
                return voucherObj.GetVoucherInstanceDataListCnt(sqlFilter);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataListCnt(...):" + ex.Message);
			}
        }
        public DataTable GetShopVoucherDictDataList(string shopCode, string sqlFilter, string orderBy)
        {
            try
            {
                // The Shop_Code condition is ANDed on the same way as Voucher_Code in the instance
                // queries, so the result is always limited to one shop.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Shop_Code='" + EscapeSqlValue(shopCode) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND Shop_Code='" + EscapeSqlValue(shopCode) + "'";
                }

                return voucherObj.GetShopVoucherDictDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Paged form of the shop query, with the same filter building.
        /// </summary>
        public DataTable GetShopVoucherDictDataList(string shopCode, int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Shop_Code='" + EscapeSqlValue(shopCode) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND Shop_Code='" + EscapeSqlValue(shopCode) + "'";
                }
                return voucherObj.GetShopVoucherDictDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Row count for the same shop-limited filter, usable with the paged query to work out the
        /// number of pages.
        /// </summary>
        public int GetShopVoucherDictDataListCnt(string shopCode, string sqlFilter)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Shop_Code='" + EscapeSqlValue(shopCode) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND Shop_Code='" + EscapeSqlValue(shopCode) + "'";
                }
                return voucherObj.GetShopVoucherDictDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
    }
}
