/*
 * Manages the voucher life cycle across the voucher dictionary, per-shop voucher totals and
 * individual voucher instances. ReleaseVouchers creates a dictionary entry and a release log under
 * one transaction. AllocateVouchers assigns a number range to a shop and adds to that shop's
 * received total. DistributeVoucher and RecycleVoucher give a voucher to a customer or take it
 * back, moving the shop and dictionary distributed counts by one, and ConsumeVoucher does the same
 * for the used counts. Methods that take a SqlTransaction join the caller's transaction and leave
 * commit or rollback to it; the others open their own TransactionWrapper. The query helpers add a
 * quote-escaped Voucher_Code or Shop_Code condition to the caller's filter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.Utils;
using static PRINENOR.Modules.Membershop.Core.Enums.Voucher;
using static PRINENOR.FX.Core.SystemInfo;

namespace PRINENOR.Modules.Membershop.Core.Business.Voucher
{
    /// <summary>
    /// 代金券管理类
    /// </summary>
    public partial class Voucher
    {
        /// <summary>
        /// Prefix for this class's wrapped exception messages; each public method rethrows as
        /// CODE_PATH plus the method name plus the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.VoucherAllocate.";
        /// <summary>
        /// Data-access object for all voucher tables, created in the constructor. Transactional
        /// calls pass it the SqlTransaction explicitly.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Voucher.Voucher voucherObj;

        #region 构造函数

        /// <summary>
        /// 构造
        /// </summary>
        public Voucher()
        {
            voucherObj = new DataAccess.Voucher.Voucher();
        }

        #endregion 构造函数

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System.String.</returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example a'b becomes a''b; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 发行代金券

        /// <summary>
        /// 发行代金券
        /// </summary>
        /// <param name="voucherInfo">The voucher information.</param>
        /// <param name="releaseQuantity">The release quantity.</param>
        /// <param name="takeEffectDate">The take effect date.</param>
        /// <param name="expireDate">The expire date.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="Exception">
        /// 系统中已存在名称为[" + voucherInfo.Voucher_Name + "]的代金券！
        /// or
        /// 创建代金券字典失败！
        /// or
        /// 发行代金券失败！
        /// </exception>
        public bool ReleaseVouchers(VoucherDictInfo voucherInfo, int releaseQuantity,
            DateTime takeEffectDate, DateTime expireDate, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                //判断是否已经存在该代金券名称
                if (voucherObj.GetVoucherDictDataListCnt("Voucher_Name='" + EscapeSql(voucherInfo.Voucher_Name) + "'") > 0)
                {
                    errorMsg = "系统中已存在名称为[" + voucherInfo.Voucher_Name + "]的代金券！";
                    return false;
                }

                #region 添加代金券信息，并发行代金券

                // The counters are zeroed on the passed-in object itself, so the caller's
                // VoucherDictInfo changes as a side effect.
                voucherInfo.Released_Quantity = 0; //已发行数量，初始化为0
                voucherInfo.Distributed_Quantity = 0; //已分发数量，初始化为0
                voucherInfo.Used_Quantity = 0; //已使用数量，初始化为0

                // The code comes from the Voucher_Dict maximum given by DBUtils.GetMaxValue and is
                // used as text. A result of "1" is replaced by "1001", and any other value is
                // kept, so "1007" stays "1007".
                string contaxt = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Voucher_Dict", "Voucher_Code", true).ToString();  //代金券编码

                if (contaxt == "1")
                {
                    contaxt = "1001";
                }
                voucherInfo.Voucher_Code = contaxt;

                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        // The dictionary insert and the release share this transaction, so a
                        // failed release also removes the new dictionary row.
                        tran.BeginTrans();

                        //插入数据到代金券字典表
                        if (!voucherObj.InsertVoucherDict(voucherInfo, tran.Transaction))
                            throw new Exception("创建代金券字典失败！");

                        //插入数据到代金券发行日志表
                        VoucherReleaseLog entity = new VoucherReleaseLog();
                        // The release log copies the operator and shop fields from the dictionary
                        // entry and uses its Create_Date as the release date. The quantity and the
                        // effective and expiry dates come from this method's arguments.
                        entity.Voucher_Code = voucherInfo.Voucher_Code;
                        entity.Release_Quantity = releaseQuantity;
                        entity.Voucher_TakeEffect_Date = takeEffectDate;
                        entity.Voucher_Expire_Date = expireDate;
                        entity.Operator_Code = voucherInfo.Operator_Code;
                        entity.Operator_Name = voucherInfo.Operator_Name;
                        entity.Operator_Shop_Code = voucherInfo.Operator_Shop_Code;
                        entity.Operator_Shop_Name = voucherInfo.Operator_Shop_Name;
                        entity.Release_Date = voucherInfo.Create_Date;

                        //执行发行，生成明细数据
                        if (!this.ReleaseVouchersOnly(entity, out errorMsg, tran.Transaction))
                            throw new Exception("发行代金券失败！");

                        // Commits only after the dictionary insert and the release call both
                        // returned true; errorMsg holds whatever the release call left in it.
                        tran.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Undoes both writes, then hands the exception to the outer catch, which
                        // adds the CODE_PATH prefix.
                        tran.Rollback();
                        throw ex;
                    }
                }

                #endregion 添加代金券信息，并发行代金券
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ReleaseVouchers(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 发行代金券
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>System.Boolean.</returns>
        public bool ReleaseVouchersOnly(VoucherReleaseLog entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        // Opens its own transaction and passes tran.Transaction as the last
                        // argument to ReleaseVouchersOnly, committing only if that call returns
                        // true. ReleaseVouchers makes the same call inside its own transaction
                        // after inserting the dictionary row.
                        tran.BeginTrans();

                        //执行发行业务逻辑
                        if (!this.ReleaseVouchersOnly(entity, out errorMsg, tran.Transaction))
                            throw new Exception("发行代金券失败！");

                        tran.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        tran.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ReleaseVouchersOnly(...):" + ex.Message);
            }
        }

        #endregion 发行代金券

        #region 分配代金券

        /// <summary>
        /// 分配代金券
        /// </summary>
        /// <param name="voucherCode">The voucher code.</param>
        /// <param name="beginNumber">The begin number.</param>
        /// <param name="endNumber">The end number.</param>
        /// <param name="belongToShopCode">The belong to shop code.</param>
        /// <param name="belongToShopName">Name of the belong to shop.</param>
        /// <param name="operatorCode">The operator code.</param>
        /// <param name="operatorName">Name of the operator.</param>
        /// <param name="operateDate">The operate date.</param>
        /// <param name="trans">The trans.</param>
        /// <returns>System.Int32.</returns>
        private int AllocateVouchers(string voucherCode, string beginNumber, string endNumber, string belongToShopCode,
            string belongToShopName, string operatorCode, string operatorName, DateTime operateDate, SqlTransaction trans)
        {
            int allocateQuantity = 0;

            // The data layer assigns the range from beginNumber to endNumber to the shop and
            // returns how many vouchers it assigned. This method has no try block, so any
            // exception, including the ShopVoucher failures below, goes straight to the caller's
            // rollback.
            allocateQuantity = voucherObj.AllocateVouchers(voucherCode, beginNumber, endNumber,
                belongToShopCode, belongToShopName, operatorCode, operatorName, operateDate, trans);

            // When nothing was assigned, the ShopVoucher totals are left alone and 0 is returned.
            if (allocateQuantity > 0)
            {
                bool boolInst_ShopVoucher = true;//标记是否将分配给店铺的代金券添加到ShopVoucher表
                // An existing ShopVoucher row for this voucher code and shop leads to an update
                // instead of an insert. The count query runs in the same transaction as the
                // assignment.
                if (voucherObj.GetShopVoucherDictDataListCnt("Voucher_Code='" + EscapeSql(voucherCode) + "' AND Shop_Code='" + EscapeSql(belongToShopCode) + "'", trans) > 0)
                {
                    boolInst_ShopVoucher = false;
                }
                else
                {
                    boolInst_ShopVoucher = true;
                }

                if (boolInst_ShopVoucher)
                {
                    // A shop's first allocation creates its row with Got_Quantity equal to this
                    // allocation and zero distributed and used counts; a first allocation of 50
                    // inserts Got_Quantity 50.
                    int gotQuantity = allocateQuantity;
                    ShopVoucherInfo entityShopVoucher = new ShopVoucherInfo()
                    {
                        Voucher_Code = voucherCode,
                        Shop_Code = belongToShopCode,
                        Got_Quantity = gotQuantity,
                        Distributed_Quantity = 0,
                        Used_Quantity = 0
                    };

                    //如果该店铺是第一次获得此类代金券，将该代金券的信息插入到ShopVoucher表中
                    if (!voucherObj.InsertShopVoucher(entityShopVoucher, trans))
                        throw new Exception("插入ShopVoucher失败！");
                }
                else
                {
                    // Later allocations pass only this allocation's quantity to
                    // UpdateShopVoucherQuantity, so a second allocation of 30 passes 30, not a
                    // running total.
                    int gotQuantity = allocateQuantity;

                    //不是第一次将该代金券，更新该代金券已获得的数量
                    if (!voucherObj.UpdateShopVoucherQuantity(voucherCode, belongToShopCode, gotQuantity, trans))
                        throw new Exception("更新ShopVoucher-Quantity失败！");
                }
            }

            return allocateQuantity;
        }

        /// <summary>
        /// Allocates the vouchers.
        /// </summary>
        /// <param name="voucherCode">The voucher code.</param>
        /// <param name="beginNumber">The begin number.</param>
        /// <param name="endNumber">The end number.</param>
        /// <param name="belongToShopCode">The belong to shop code.</param>
        /// <param name="belongToShopName">Name of the belong to shop.</param>
        /// <param name="operatorCode">The operator code.</param>
        /// <param name="operatorName">Name of the operator.</param>
        /// <param name="operateDate">The operate date.</param>
        /// <returns>System.Int32.</returns>
        /// <exception cref="System.Exception">Core.VoucherAllocate.AllocateVouchers(...):ex.Message</exception>
        public int AllocateVouchers(string voucherCode, string beginNumber, string endNumber, string belongToShopCode,
            string belongToShopName, string operatorCode, string operatorName, DateTime operateDate)
        {
            try
            {
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        // Wraps the private overload in its own transaction and returns its count.
                        // A zero count still commits.
                        tran.BeginTrans();
                        int allocateQuantity = AllocateVouchers(voucherCode, beginNumber, endNumber,
                            belongToShopCode, belongToShopName, operatorCode, operatorName, operateDate, tran.Transaction);

                        tran.Complete();
                        return allocateQuantity;
                    }
                    catch (Exception ex)
                    {
                        tran.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AllocateVouchers(...):" + ex.Message);
            }
        }

        #endregion 分配代金券

        #region 分发代金券

        /// <summary>
        /// 分发代金券
        /// </summary>
        /// <param name="voucherInstanceEntity">The voucher instance entity.</param>
        /// <param name="customerType">Type of the customer.</param>
        /// <param name="memberID">The member identifier.</param>
        /// <param name="operatorCode">The operator code.</param>
        /// <param name="operatorName">Name of the operator.</param>
        /// <param name="operateDate">The operate date.</param>
        /// <param name="operatorShopCode">The operator shop code.</param>
        /// <param name="operatorShopName">Name of the operator shop.</param>
        /// <param name="trans">The trans.</param>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="Exception">
        /// DistributeVoucher失败！
        /// or
        /// UpdateShopVoucherDistributedQuantity失败！
        /// or
        /// UpdateVoucherDictDistributedQuantity失败！
        /// </exception>
        public bool DistributeVoucher(VoucherInstanceInfo voucherInstanceEntity, string customerType, string memberID,
            string operatorCode, string operatorName, DateTime operateDate, string operatorShopCode,
            string operatorShopName, SqlTransaction trans)
        {
            // Opens no transaction and never commits or rolls back. A false result from any step
            // throws, and the caller that owns trans must roll back; VoucherDonate.Add does this.
            try
            {
                // Writes the customer type, member and operator details for the instance's
                // VoucherNo. It then adds 1 to the distributed count of the ShopVoucher row for
                // operatorShopCode and 1 to the dictionary's distributed count. The shop row is
                // picked by the operating shop passed in.
                if (!voucherObj.DistributeVoucher(voucherInstanceEntity.VoucherNo, customerType, memberID,
                        operatorCode, operatorName, operateDate, trans))
                    throw new Exception("DistributeVoucher失败！");

                //更新ShopVoucher
                if (!voucherObj.UpdateShopVoucherDistributedQuantity(voucherInstanceEntity.Voucher_Code,
                    operatorShopCode, 1, trans))
                    throw new Exception("UpdateShopVoucherDistributedQuantity失败！");

                //更新VoucherDict
                if (!voucherObj.UpdateVoucherDictDistributedQuantity(voucherInstanceEntity.Voucher_Code, 1, trans))
                    throw new Exception("UpdateVoucherDictDistributedQuantity失败！");

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DistributeVoucher(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Recycles the voucher.
        /// </summary>
        /// <param name="voucherNo">The voucher no.</param>
        /// <param name="voucherCode">The voucher code.</param>
        /// <param name="customerType">Type of the customer.</param>
        /// <param name="memberID">The member identifier.</param>
        /// <param name="operatorCode">The operator code.</param>
        /// <param name="operatorName">Name of the operator.</param>
        /// <param name="operateDate">The operate date.</param>
        /// <param name="operatorShopCode">The operator shop code.</param>
        /// <param name="operatorShopName">Name of the operator shop.</param>
        /// <param name="trans">The trans.</param>
        /// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
        /// <exception cref="Exception">
        /// RecycleVoucher失败！
        /// or
        /// UpdateShopVoucherDistributedQuantity失败！
        /// or
        /// UpdateVoucherDictDistributedQuantity失败！
        /// </exception>
        public bool RecycleVoucher(string voucherNo, string voucherCode, string customerType, string memberID,
            string operatorCode, string operatorName, DateTime operateDate, string operatorShopCode,
            string operatorShopName, SqlTransaction trans)
        {
            // Undoes DistributeVoucher. It makes the same data-access DistributeVoucher call with
            // empty customer, member and operator values and DateHelper.NULL_DATE, then gives the
            // shop and dictionary distributed counts -1 each. The counts only return to their
            // earlier values if operatorShopCode is the shop code used at distribution.
            try
            {
                //更新代金券 
                if (!voucherObj.DistributeVoucher(voucherNo, string.Empty, string.Empty,
                        string.Empty, string.Empty, DateHelper.NULL_DATE, trans))
                    throw new Exception("RecycleVoucher失败！");

                //更新ShopVoucher
                if (!voucherObj.UpdateShopVoucherDistributedQuantity(voucherCode,
                    operatorShopCode, -1, trans))
                    throw new Exception("UpdateShopVoucherDistributedQuantity失败！");

                //更新VoucherDict
                if (!voucherObj.UpdateVoucherDictDistributedQuantity(voucherCode, -1, trans))
                    throw new Exception("UpdateVoucherDictDistributedQuantity失败！");

                return true;
            }
            catch (Exception ex)
            {
                // Like DistributeVoucher, this joins the caller's transaction; the caller adds its
                // own prefix to this wrapped message.
                throw new Exception(CODE_PATH + "RecycleVoucher(...):" + ex.Message);
            }
        }

        #endregion

        #region 消费代金券

        /// <summary>
        /// 代金券消费
        /// </summary>
        /// <param name="voucherInstanceEntity">The voucher instance entity.</param>
        /// <param name="shopCode">The shop code.</param>
        /// <param name="shopName">Name of the shop.</param>
        /// <param name="consumeDate">The consume date.</param>
        /// <param name="usingFlag">The using flag.</param>
        /// <param name="trans">The trans.</param>
        /// <returns><c>true</c> if XXXX, <c>false</c> otherwise.</returns>
        /// <exception cref="Exception">
        /// DistributeVoucher失败！
        /// or
        /// UpdateVoucherDictUsedQuantity失败！
        /// or
        /// UpdateShopVoucherUsedQuantity失败！
        /// </exception>
        public bool ConsumeVoucher(VoucherInstanceInfo voucherInstanceEntity, string shopCode, string shopName,
            DateTime consumeDate, string usingFlag, SqlTransaction trans)
        {
            // Joins the caller's transaction. usingFlag decides both the direction of the count
            // change and which shop's used count moves.
            try
            {
                //销售退货时 退代金券 注意这种情况
                if (!voucherObj.ConsumeVoucher(voucherInstanceEntity.VoucherNo, shopCode, shopName, consumeDate, usingFlag, trans))
                    throw new Exception("DistributeVoucher失败！");

                //更新VoucherDict
                string use_Shop_Code = string.Empty;
                // These defaults apply to any usingFlag other than Used or NoUse: incQuantity
                // stays 1 and use_Shop_Code stays empty.
                int incQuantity = 1;//+1

                // For Used, the consuming shop's used count and the dictionary's used count each
                // rise by 1.
                if (usingFlag == Convert.ToInt32(VoucherUsingFlag.Used).ToString())
                {
                    use_Shop_Code = shopCode;
                    incQuantity = 1;
                }
                else if (usingFlag == Convert.ToInt32(VoucherUsingFlag.NoUse).ToString())
                {
                    // For NoUse, the shop is the instance's recorded Used_Shop_Code, so the -1
                    // lands on the shop credited with the use, not the one doing the return. That
                    // value comes from the passed-in entity, so the entity must reflect the state
                    // from before this call.
                    use_Shop_Code = voucherInstanceEntity.Used_Shop_Code;
                    incQuantity = -1;
                }

                // The dictionary count moves first and the shop count second, both by the same
                // incQuantity; a return moves both down by 1.
                if (!voucherObj.UpdateVoucherDictUsedQuantity(voucherInstanceEntity.Voucher_Code, incQuantity, trans))
                    throw new Exception("UpdateVoucherDictUsedQuantity失败！");

                //更新ShopVoucher
                if (!voucherObj.UpdateShopVoucherUsedQuantity(voucherInstanceEntity.Voucher_Code,
                    use_Shop_Code, incQuantity, trans))
                    throw new Exception("UpdateShopVoucherUsedQuantity失败！");

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConsumeVoucher(...):" + ex.Message);
            }
        }

        #endregion

        #region 删除代金券

        /// <summary>
        /// 删除代金券
        /// </summary>
        /// <param name="voucherCode">The voucher code.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="System.Exception">Core.VoucherAllocate.DeleteVoucher(...):ex.Message</exception>
        /// <exception cref="Exception">
        /// 删除代金券字典失败！
        /// or
        /// 删除代金券发行日志失败！
        /// or
        /// 删除代金券明细失败！
        /// </exception>
        public bool DeleteVoucher(string voucherCode, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                //判断该代金券是否已经分发
                if (SoftInfo.SoftType == "1")
                {
                    // With SoftType "1" the delete is refused once any instance of this code has a
                    // non-empty Customer_Type. The filter sent is "Customer_Type<>'' AND
                    // Voucher_Code='…'".
                    int cnt = this.GetVoucherInstanceDataListCnt(voucherCode, "Customer_Type<>''");
                    if (cnt > 0)
                    {
                        errorMsg = "该代金券已存在分发记录，不允许删除！";
                        return false;
                    }
                }
                else if (SoftInfo.SoftType == "2")
                {
                    // With SoftType "2" the test is a non-empty BelongTo_Shop_Code. Any other
                    // SoftType skips both checks and goes straight to deletion.
                    int cnt = this.GetVoucherInstanceDataListCnt(voucherCode, "BelongTo_Shop_Code<>''");
                    if (cnt > 0)
                    {
                        errorMsg = "该代金券已存在分配记录，不允许删除！";
                        return false;
                    }
                }
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        // The dictionary, the release log and the instances are deleted in that
                        // order in one transaction. A false from any step throws, and the rollback
                        // undoes the earlier deletes.
                        tran.BeginTrans();
                        //删除代金券字典
                        if (!voucherObj.DeleteVoucherDict(voucherCode, tran.Transaction))
                            throw new Exception("删除代金券字典失败！");

                        //删除代金券发行日志
                        if (!voucherObj.DeleteVoucherReleaseLog(voucherCode, tran.Transaction))
                            throw new Exception("删除代金券发行日志失败！");

                        //删除代金券实例
                        if (!voucherObj.DeleteVoucherInstances(voucherCode, tran.Transaction))
                            throw new Exception("删除代金券明细失败！");

                        tran.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        tran.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteVoucher(...):" + ex.Message);
            }
        }

        #endregion 删除代金券

        #region 查询

        /// <summary>
        /// 获取代金券字典实体
        /// </summary>
        /// <param name="voucher_Code">The voucher_ code.</param>
        /// <returns>PRINENOR.Modules.Membershop.Core.Models.Voucher.VoucherDictInfo.</returns>
        public VoucherDictInfo GetVoucherEntity(string voucher_Code)
        {
            try
            {
                // Passes voucher_Code straight to the data layer and wraps any exception with
                // CODE_PATH.
                return voucherObj.GetVoucherEntity(voucher_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表--代金券
        /// </summary>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns>DataTable.</returns>
        /// <exception cref="System.Exception"></exception>
        public DataTable GetVoucherDictDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy go to the data layer unchanged, unlike the instance and
                // shop queries below, which add a condition.
                return voucherObj.GetVoucherDictDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherDictDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表--代金券
        /// </summary>
        /// <param name="currPage">The curr page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns>DataTable.</returns>
        /// <exception cref="System.Exception"></exception>
        public DataTable GetVoucherDictDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged variant with no extra condition; currPage and pageSize are not checked
                // here.
                return voucherObj.GetVoucherDictDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherDictDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表数量
        /// </summary>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <returns>System.Int32.</returns>
        /// <exception cref="System.Exception"></exception>
        public int GetVoucherDictDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts dictionary rows for a caller filter that is passed unchanged.
                return voucherObj.GetVoucherDictDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherDictDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表--代金券
        /// </summary>
        /// <param name="voucherCode">代金券编号</param>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns>DataTable.</returns>
        /// <exception cref="System.Exception"></exception>
        public DataTable GetVoucherInstanceDataList(string voucherCode, string sqlFilter, string orderBy)
        {
            try
            {
                // The voucher code condition is always added. A null or empty filter becomes just
                // that condition; otherwise the two are joined with AND. The filter
                // "Customer_Type<>''" with code "1001" gives "Customer_Type<>'' AND
                // Voucher_Code='1001'". The caller's filter is used as written, and only the code
                // goes through EscapeSql.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Voucher_Code='" + EscapeSql(voucherCode) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND Voucher_Code='" + EscapeSql(voucherCode) + "'";
                }

                return voucherObj.GetVoucherInstanceDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表--代金券
        /// </summary>
        /// <param name="currPage">The curr page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="voucherCode">代金券编号</param>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns>DataTable.</returns>
        /// <exception cref="System.Exception"></exception>
        public DataTable GetVoucherInstanceDataList(string voucherCode, int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Builds the filter the same way as the unpaged overload, then runs the paged
                // data-layer query.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Voucher_Code='" + EscapeSql(voucherCode) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND Voucher_Code='" + EscapeSql(voucherCode) + "'";
                }

                return voucherObj.GetVoucherInstanceDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表数量
        /// </summary>
        /// <param name="voucherCode">代金券编号.</param>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <returns>System.Int32.</returns>
        /// <exception cref="System.Exception"></exception>
        public int GetVoucherInstanceDataListCnt(string voucherCode, string sqlFilter)
        {
            try
            {
                // Builds the filter the same way. DeleteVoucher relies on this to count the
                // instances of one code that match its extra condition.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Voucher_Code='" + EscapeSql(voucherCode) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND Voucher_Code='" + EscapeSql(voucherCode) + "'";
                }
                return voucherObj.GetVoucherInstanceDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表--店铺代金券
        /// </summary>
        /// <param name="shopCode">The shop code.</param>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns>DataTable.</returns>
        /// <exception cref="System.Exception"></exception>
        public DataTable GetShopVoucherDictDataList(string shopCode, string sqlFilter, string orderBy)
        {
            try
            {
                // Same pattern keyed on Shop_Code, so results are always limited to one shop. The
                // filter "Voucher_Code='1001'" with shop "S01" gives "Voucher_Code='1001' AND
                // Shop_Code='S01'".
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Shop_Code='" + EscapeSql(shopCode) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND Shop_Code='" + EscapeSql(shopCode) + "'";
                }

                return voucherObj.GetShopVoucherDictDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表--店铺代金券
        /// </summary>
        /// <param name="currPage">The curr page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="shopCode">The shop code.</param>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns>DataTable.</returns>
        /// <exception cref="System.Exception"></exception>
        public DataTable GetShopVoucherDictDataList(string shopCode, int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same Shop_Code filter building, then the paged data-layer query.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Shop_Code='" + EscapeSql(shopCode) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND Shop_Code='" + EscapeSql(shopCode) + "'";
                }

                return voucherObj.GetShopVoucherDictDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表数量
        /// </summary>
        /// <param name="shopCode">店铺编号.</param>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <returns>System.Int32.</returns>
        /// <exception cref="System.Exception"></exception>
        public int GetShopVoucherDictDataListCnt(string shopCode, string sqlFilter)
        {
            try
            {
                // Same Shop_Code filter building, then a row count for one shop's voucher totals.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "Shop_Code='" + EscapeSql(shopCode) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND Shop_Code='" + EscapeSql(shopCode) + "'";
                }

                return voucherObj.GetShopVoucherDictDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShopVoucherDictDataListCnt(...):" + ex.Message);
            }
        }

        #endregion 查询
    }
}
