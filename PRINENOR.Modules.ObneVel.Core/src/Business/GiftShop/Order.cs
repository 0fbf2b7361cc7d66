/*
 * Handles gift-shop orders paid with member points: it checks and creates orders, moves them
 * through confirmation, shipping, receipt and cancellation, and reads orders and their logs back.
 * Each state-changing method runs its checks first, then opens a TransactionWrapper for status
 * updates, point postings, stock and statistics changes, log inserts and out bills, and rolls back
 * on failure. Failed checks return false with errorMsg. Data failures come out as exceptions whose
 * message starts with CODE_PATH. Ship links its out bills to the order number, and Cancel reads
 * those links to reverse them. The four data-access objects built in the constructor are the only
 * state shared across calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;
using PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Enums.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Business;


namespace PRINENOR.Modules.ObneVel.Core.Business.GiftShop
{
    /// <summary>
    /// 订单。
    /// </summary>
    public class Order
    {
        /// <summary>
        /// 代码path
        /// </summary>
        private const string CODE_PATH = "Core.Order.";
        /// <summary>
        /// Data-access object for order headers, used for the insert, status and shipping updates,
        /// lookups, lists, counts and delete. It is created once per Order instance and reused by
        /// every method.
        /// </summary>
        private DataAccess.GiftShop.Order orderObj = null;
        /// <summary>
        /// Data-access object for order lines: Create inserts lines through it and GetEntity reads
        /// them back by Order_ID.
        /// </summary>
        private OrderItem orderItemObj = null;
        /// <summary>
        /// Data-access object for payment records. Create adds a positive points payment through
        /// it, and Cancel adds a negative one against the same order.
        /// </summary>
        private OrderPayLog orderPayLogObj = null;
        /// <summary>
        /// Data-access object for the operation log. Create, Cancel, Confirm, Ship, TakeByOperator
        /// and TakeByMember each write one entry through it.
        /// </summary>
        private OrderOprLog orderOprLogObj = null;

        /// <summary>
        /// 初始化 Order 类的新实例。
        /// </summary>        
        public Order()
        {
            // The four data-access objects are built once here. Methods pass them the current
            // transaction on each call rather than storing one, so the instance keeps no per-order
            // state between calls.
            orderObj = new DataAccess.GiftShop.Order();
            orderItemObj = new OrderItem();
            orderPayLogObj = new OrderPayLog();
            orderOprLogObj = new OrderOprLog();            
        }

        /// <summary>
        /// 转义查询条件中的单引号。
        /// </summary>
        /// <param name="value">要转义的值</param>
        /// <returns>
        /// 返回转义后的值。
        /// </returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted literal: A'1 becomes
            // A''1, and the callers then wrap it as 'A''1'. The same escaping serves both the SQL
            // filters passed to GetDataList and DataTable.Select expressions, which also read ''
            // as one quote. A null value passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 在事务中创建一个新的订单。
        /// </summary>
        /// <param name="entity">订单实体</param>
        /// <param name="systemConfig">系统设置</param>
        /// <param name="orderID">订单的标识</param>
        /// <param name="orderNo">返回的订单单号，如果不成功则为""</param>
        /// <param name="errorMsg">出现异常时返回的信息</param>
        /// <param name="args">扩展参数列表</param>
        /// <returns>
        /// 成功返回true,不成功抛出异常或者返回false.
        /// </returns>
        public bool Create(OrderInfo entity, SystemConfig systemConfig, out int orderID,out string orderNo, out string errorMsg, params object[] args)
        {
            // Out values are set first, so every early return leaves orderID at 0 and orderNo
            // null. orderNo is set only once a bill number has been issued inside the transaction.
            errorMsg = null;
            orderID = 0;
            orderNo = null;
            bool success = false;
            
            // 检查
            // 会员是否存在
            Member member = new Member();
            // The member lookup is the first check. A null result and a result with an empty
            // MemberID both count as a missing member.
            MemberBasicInfo memberInfo = member.GetEntity(entity.MemberID);
            if (memberInfo == null || (string.IsNullOrEmpty(memberInfo.MemberID)))
            {
                errorMsg = "该会员不存在或已经删除!";
                return false;
            }
            // 积分是否足够抵扣 订单成本（只支持积分支付，其他支付方式在此不作检查，由调用者自行检查）
            if (memberInfo.Account_Points < entity.Order_Costs)
            {
                // Points must cover Order_Costs in full. For example, 120 points against a cost of
                // 150 fails here, while exactly 150 passes.
                errorMsg = "您的积分（当前积分：" + memberInfo.Account_Points .ToString()+ "）不足！";
                return false;
            }
            // 会员是否挂失
            string sMemberStatus = memberInfo.Status;
            // Status is held as a string, so the enum is rendered with ToString("d") to its
            // numeric text for the comparison. Only the Freezed value blocks the order here.
            if (sMemberStatus == MemberStatus.Freezed.ToString("d"))
            {
                errorMsg = "该会员已经挂失，暂时不能进行礼品兑换！";
                return false;
            }
            
            // 礼品是否都下架了或者库存不足     
            List<string> itemCodes = new List<string>();
            // Builds a list of quoted, escaped item codes so that one query fetches every gift row
            // needed. For example, lines X1 and X2 give the filter Item_Code IN('X1','X2').
            foreach (OrderItemInfo itemInfo in entity.Items)
            {
                itemCodes.Add("'" + EscapeSqlValue(itemInfo.Item_Code) + "'");
            }   
            string itemCodeStr = string.Join(",", itemCodes.ToArray());
            string filter = "Item_Code IN(" + itemCodeStr + ")";
            // Gift rows come back ordered by RID. The loop below picks rows out of this table in
            // memory instead of querying again for each line.
            DataTable giftDataTable = new Gift().GetDataList(filter, "RID ASC");
            // 检查每一个订单明细项
            foreach (OrderItemInfo itemInfo in entity.Items)
            {
                // Each ordered line must match a gift row by code. A missing row is reported the
                // same way as an unreleased gift, and the first failing line ends the whole check.
                DataRow[] selectedRows = giftDataTable.Select("Item_Code='" + EscapeSqlValue(itemInfo.Item_Code) + "'");
                if (selectedRows == null || selectedRows.Length == 0)
                {
                    errorMsg = itemInfo.Item_Name + "　已下架！";
                    return false;
                }
                // 礼品编码
                string itemCode = selectedRows[0]["Item_Code"].ToString();
                // 礼品库存数量
                decimal stockCount = Convert.ToDecimal(selectedRows[0]["Stock_Count"]);    
                // 是否下架
                string sIsReleased = selectedRows[0]["Is_Released"].ToString();
                // Only the Released value of ReleaseStatus, as its numeric string, lets the line
                // through. Any other Is_Released value rejects the order.
                if (sIsReleased != Enums.GiftShop.Gift.ReleaseStatus.Released.ToString("d"))
                {
                    errorMsg = itemInfo.Item_Name + "　已下架！";
                    return false;
                }

                // The ordered quantity is checked against Stock_Count from the first matching row.
                // Ordering 5 with 3 in stock fails, and ordering 3 passes. Both figures are
                // converted to int only for the message.
                if (itemInfo.Item_Code == itemCode && itemInfo.Quantity > stockCount)
                {
                    errorMsg = itemInfo.Item_Name + "　的库存不足（当前剩余库存："
                        + Convert.ToInt32(stockCount).ToString()
                        + "，您订购的数量为："
                        + Convert.ToInt32(itemInfo.Quantity).ToString() + "）！";
                    return false;
                } 
            }      
            
            // 创建流水            
            try
            {
                // From here every write shares tw.Transaction. The inner catch rolls back and
                // rethrows, and the outer catch rewraps the message with CODE_PATH, so callers see
                // a false return only from the checks above.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        #region  创建订单

                        // 订单单据编号
                        entity.Order_No = BizTransactionBillNoCreator.GetNewBillNo("001", Enums.BizTransactionType.GIFT_ORDER, systemConfig, tw.Transaction);
                        // The bill number is taken first, with the same code "001" and GIFT_ORDER
                        // type that UpdateSequenceNo uses at the end. Both calls run inside this
                        // transaction, so they commit or roll back together.
                        orderNo = entity.Order_No;

                        // 扣除会员积分
                        string ordLog = "自助礼品兑换，订单号：" + entity.Order_No;
                        // Points are posted as a negative entry. Order_Costs is converted to int
                        // (Convert.ToInt32 rounds to the nearest value, with ties to even), made
                        // positive, then negated, so a cost of 150 posts -150. The entry is dated
                        // Create_Date and its note carries the order number.
                        new MemberPointBook().Add(entity.MemberID, Math.Abs(Convert.ToInt32(entity.Order_Costs)) * -1, entity.Create_Date, "", "", "", "", ordLog, systemConfig, tw.Transaction);

                        // 插入订单
                        if (!orderObj.Insert(entity, tw.Transaction, out orderID))
                        {
                            // A false return from any insert or update becomes an exception, so
                            // the catch below rolls back everything done so far, including the
                            // point deduction.
                            throw new Exception("添加订单记录失败！");
                        }
                        // 插入订单明细
                        foreach (OrderItemInfo itemInfo in entity.Items)
                        {
                            // Lines can only be written after the header insert, because each one
                            // needs the new orderID as its Order_ID. This also stamps the caller's
                            // line objects.
                            itemInfo.Order_ID = orderID;
                            if (!orderItemObj.Insert(itemInfo, tw.Transaction))
                            {
                                throw new Exception("添加订单明细记录失败！");
                            }
                        }
                        // 更新礼品的库存数量（负数）及统计信息
                        Gift giftBiz = new Gift();
                        foreach (OrderItemInfo itemInfo in entity.Items)
                        {
                            // The stock change is passed as the negated quantity: 3 ordered gives
                            // -3. Cancel passes +3 for the same line.
                            decimal newStockCount = itemInfo.Quantity * -1;
                            if (!giftBiz.UpdateStockCount(itemInfo.Item_Code, newStockCount, tw.Transaction))
                            {
                                throw new Exception("更新 " + itemInfo.Item_Name + " 的库存数量失败！");
                            }

                            //更新统计信息
                            decimal giftstat_cost_money = itemInfo.Quantity;
                            // Statistics receive one conversion and the quantity as the cost
                            // figure for each line. Cancel passes -1 and the negated quantity to
                            // undo exactly these values.
                            int giftstat_ConvertNum = 1;
                            if (!giftBiz.UpdateStatInfo(itemInfo.Item_Code, giftstat_ConvertNum, giftstat_cost_money, tw.Transaction))
                            {
                                throw new Exception("更新 " + itemInfo.Item_Name + " 的统计失败！");
                            }
                        }
                        // 插入一笔默认的“已支付”的支付记录
                        entity.PayLogs.Clear();
                        // Any pay logs the caller placed on the entity are discarded. The order
                        // always gets a single points payment for the full Order_Costs, dated
                        // Create_Date.
                        entity.PayLogs.Add(new OrderPayLogInfo() 
                        {
                            Order_ID = orderID,
                            MemberID = entity.MemberID,
                            Pay_Amount = entity.Order_Costs,
                            Pay_Date = entity.Create_Date,
                            Pay_IP = "",
                            Pay_Item = "1",
                            PayType_Code = PayType.Point.ToString("d"),
                            PayType_Name = PayTypeConverter.Convert_Value_ToText(PayType.Point.ToString("d")),
                            Remark = "创建并支付订单"
                        });
                        // Each pay log is stamped with the new orderID and inserted. A false
                        // result aborts the whole transaction.
                        foreach (OrderPayLogInfo payLogInfo in entity.PayLogs)
                        {
                            payLogInfo.Order_ID = orderID;
                            if (!orderPayLogObj.Insert(payLogInfo, tw.Transaction))
                            {
                                throw new Exception("添加订单支付记录失败！");
                            }
                        }
                        // 插入一笔默认的本人操作记录
                        entity.OprLogs.Clear();
                        // Caller-supplied operation logs are replaced the same way, by one entry
                        // that names the member as operator with type Member.
                        entity.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = entity.MemberID,
                            Operator_Name = entity.Member_Name,
                            Operator_Type = Enums.GiftShop.OperatorType.Member.ToString("d"),
                            Opr_Date = entity.Create_Date,
                            Opr_Desc = "创建了该订单。",
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo logInfo in entity.OprLogs)
                        {
                            logInfo.Order_ID = orderID;
                            if (!orderOprLogObj.Insert(logInfo, tw.Transaction))
                            {
                                throw new Exception("添加订单操作记录失败！");
                            }
                        }
                        // The sequence update comes last, after every other write has succeeded. A
                        // failure here still rolls back the whole order, including the points and
                        // stock changes.
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo("001", Enums.BizTransactionType.GIFT_ORDER, tw.Transaction))
                        {
                            throw new Exception("更新单据序号失败！");
                        }
                        #endregion
                        
                        // 操作成功
                        tw.Complete();
                        success = true;
                    }
                    catch (Exception)
                    {
                        // Rollback runs before the rethrow, and the using block then disposes the
                        // wrapper.
                        tw.Rollback();
                        throw;
                    }
                }
                // Reaching this point means Complete ran and success is true; any failure has
                // already left through a catch.
                return success;
            }
            catch (Exception ex)
            {
                // Only the message is carried over, prefixed with the class path and method name,
                // for example "Core.Order.Order.Create(...):添加订单记录失败！".
                throw new Exception(CODE_PATH+"Order.Create(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 在事务中取消订单。
        /// </summary>
        /// <param name="orderID">订单的标识</param>
        /// <param name="systemConfig">系统设置</param>
        /// <param name="operatorType">操作员类型，用于取消后在订单操作记录中显示是谁取消了订单，有：会员、店员，目前暂时还没有系统管理员角色可以取消订单</param>
        /// <param name="operatorCode">操作员编号，会员编号 或者 店员编号</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="reason">取消原因，用于订单操作记录</param>
        /// <param name="errorMsg">出现异常时返回的信息</param>
        /// <param name="args">扩展参数列表</param>
        /// <returns>
        /// 成功返回true,不成功抛出异常或者返回false.
        /// </returns>
        public bool Cancel(int orderID, SystemConfig systemConfig, string operatorType, string operatorCode, string operatorName, string reason, out string errorMsg, params object[] args)
        {
            // Status codes used below, as their messages and comments describe them: "902" is
            // closed, "107" is awaiting confirmation and "116" is received by the customer.
            errorMsg = null;
            bool success = false;

            // 检查
            // 订单是否存在
            OrderInfo orderInfo = GetEntity(orderID, true);
            // GetEntity returns the header with its lines. A null result or RID 0 means there is
            // no such order.
            if (orderInfo == null || orderInfo.RID == 0)
            {
                errorMsg = "该订单不存在或已经删除！";
                return false; 
            }
            // A closed order is refused, so its points, stock and statistics cannot be reversed a
            // second time.
            if (orderInfo.Order_Status == "902")
            {
                errorMsg = "该订单“已关闭”，不能再取消该订单！";
                return false;
            }
            // Members may cancel only from 107, which comes before Ship can have created out
            // bills. Shop operators may cancel any order that is neither received nor closed. An
            // operatorType matching neither value faces only the closed check.
            if (operatorType == Enums.GiftShop.OperatorType.Member.ToString("d"))
            {
                // 如果是顾客，取消订单时，只有顾客下的订单状态为“待确认”才可以
                if (orderInfo.Order_Status != "107")
                {
                    errorMsg = "该订单“已确认”，不能再取消该订单！";
                    return false;
                }
            }
            else if (operatorType == Enums.GiftShop.OperatorType.ShopOperator.ToString("d"))
            {
                // 如果是商店店员，取消订单时，只要订单状态不是“顾客已签收”状态就可以取消了，可能是由于发货后顾客一直未在系统中点“确认收货”，或者是已经发货了但是顾客不要了等情况
                if (orderInfo.Order_Status == "116")
                {
                    errorMsg = "顾客“已收货”的订单，不允许再取消！";
                    return false;
                }
            }
            // 会员是否存在
            Member member = new Member();
            // The member must still exist, because the refund below posts points to this MemberID.
            MemberBasicInfo memberInfo = member.GetEntity(orderInfo.MemberID);
            if (memberInfo == null || (string.IsNullOrEmpty(memberInfo.MemberID)))
            {
                errorMsg = "该会员不存在或已经删除!";
                return false;
            }
            // 取消流水            
            try
            {
                // All reversal steps share one transaction, so any thrown failure undoes them
                // together.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // 更改订单状态为“已关闭”
                        DateTime now = DateTime.Now;
                        // The order is closed first. The steps after it undo Create's stock,
                        // statistics, points and payment, and for shop operators they also reverse
                        // the out bills from Ship.
                        if (!orderObj.UpdateStatus(orderInfo.RID, "902", tw.Transaction))
                        {
                            throw new Exception("更新订单状态失败！");
                        }
                        // 加回礼品的相应的库存数量
                        Gift giftBiz = new Gift();
                        foreach (OrderItemInfo itemInfo in orderInfo.Items)
                        {
                            // 更新礼品的库存数量（正数，因为是取消订单，所以要加回相应的数量）
                            decimal newStockCount = itemInfo.Quantity;
                            // Stock receives the positive quantity, the mirror of the negative
                            // value Create sent: 3 ordered returns +3.
                            if (!giftBiz.UpdateStockCount(itemInfo.Item_Code, newStockCount, tw.Transaction))
                            {
                                throw new Exception("更新 " + itemInfo.Item_Name + " 的库存数量失败！");
                            }
                            // 对统计信息的更新由于是取消订单，所以必须是回减统计量
                            decimal giftstat_cost_money = itemInfo.Quantity * -1;
                            // -1 conversions and the negated quantity offset the +1 and the
                            // quantity that Create recorded for this line.
                            int giftstat_ConvertNum = -1;// 更新统计信息
                            if (!giftBiz.UpdateStatInfo(itemInfo.Item_Code, giftstat_ConvertNum, giftstat_cost_money, tw.Transaction))
                            {
                                throw new Exception("更新 " + itemInfo.Item_Name + " 的统计失败！");
                            }
                        }
                        #region 将取消的积分返还到会员的积分
                        // The point note is the operator type's text from OperatorTypeConverter
                        // followed by the order number.
                        string ordLog = Enums.GiftShop.OperatorTypeConverter.Convert_Value_ToText(operatorType) + " 取消了订单，订单号：" + orderInfo.Order_No ;
                        // The refund posts +Convert.ToInt32(Order_Costs), the same rounding Create
                        // used, so a cost of 150 gives back exactly 150 points. The entry is dated
                        // now and carries the operator code and name.
                        new MemberPointBook().Add(orderInfo.MemberID, Convert.ToInt32(orderInfo.Order_Costs), now, operatorCode, operatorName, "", "", ordLog, systemConfig, tw.Transaction);
                        #endregion

                        #region 添加支付记录的红单
                        orderInfo.PayLogs.Clear();
                        // The reversing payment record holds the negated cost, for example -150,
                        // which offsets the +150 record Create wrote.
                        orderInfo.PayLogs.Add(new OrderPayLogInfo() 
                        {
                            Order_ID = orderID,
                            MemberID = orderInfo.MemberID,
                            Pay_Amount = orderInfo.Order_Costs * -1,
                            Pay_Date = now,
                            Pay_IP = "",
                            Pay_Item = "1",
                            PayType_Code = PayType.Point.ToString("d"),
                            PayType_Name = PayTypeConverter.Convert_Value_ToText(PayType.Point.ToString("d")),
                            Remark = "取消订单，返还积分"
                        });
                        foreach (OrderPayLogInfo payLogInfo in orderInfo.PayLogs)
                        {
                            payLogInfo.Order_ID = orderID;
                            if (!orderPayLogObj.Insert(payLogInfo, tw.Transaction))
                            {
                                throw new Exception("添加订单支付记录失败！");
                            }
                        }
                        #endregion

                        #region 添加操作记录
                        orderInfo.OprLogs.Clear();
                        // The log entry stores the given operator and type and appends reason to
                        // its description.
                        orderInfo.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = operatorCode,
                            Operator_Name = operatorName,
                            Operator_Type = operatorType,
                            Opr_Date = now,
                            Opr_Desc = "取消了该订单，原因为："+reason,
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo logInfo in orderInfo.OprLogs)
                        {
                            logInfo.Order_ID = orderID;
                            if (!orderOprLogObj.Insert(logInfo, tw.Transaction))
                            {
                                throw new Exception("添加订单操作记录失败！");
                            }
                        }
                        #endregion

                        #region 将订单相关的出库单作废并回冲库存（如果订单存在出库单并审核的话）
                        // Out bills are created only by Ship, so the reversal runs only when a
                        // shop operator cancels.
                        if (operatorType == Enums.GiftShop.OperatorType.ShopOperator.ToString("d"))// 如果由店员取消
                        {
                            // 获取关联的出库单
                            List<string> outBillNos = null;
                            // Out bill numbers are looked up by key "3" and the order number, the
                            // same pair Ship writes with InsertGiftOutBill. When the lookup
                            // returns false, nothing is reversed.
                            if (new GiftOutHelper().TryGetOutBillNos("3", orderInfo.Order_No, out outBillNos, tw.Transaction))
                            {                                 
                                List<OutBillInfo> reverseBillItemList = new List<OutBillInfo>();                              
                                // 出库单业务逻辑对象
                                OutBill outBillBiz = new OutBill();
                                foreach (string outBillNo in outBillNos)
                                {
                                    // 获取出库单
                                    OutBillInfo outBillInfo = outBillBiz.GetEntityByBillNo(outBillNo, true, tw.Transaction);

                                    // 构造红单
                                    outBillInfo.Bill_Amount = outBillInfo.Bill_Amount * -1;
                                    // The bill amount, and below it each item's quantity and
                                    // amount, is negated: 2 units worth 20 become -2 and -20. The
                                    // operator is recorded as both register and checker.
                                    outBillInfo.Register_Code = operatorCode;
                                    outBillInfo.Register_Name = operatorName;
                                    outBillInfo.Register_Date = DateTime.Now;
                                    outBillInfo.Checker_Code = operatorCode;
                                    outBillInfo.Checker_Name = operatorName;
                                    outBillInfo.Check_Date = DateTime.Now;
                                    outBillInfo.Remark = "订单号："+orderInfo.Order_No;
                                    // The reversing bill is booked to the head shop code, as Ship
                                    // does for the bills it creates.
                                    outBillInfo.Shop_Code = Enums.GlobalVariables.ZONGDIAN_CODE;
                                    outBillInfo.Shop_Name = "总店";
                                    foreach (BillItemInfo billItemInfo in outBillInfo.Items)
                                    {
                                        // Negating each item alongside the header keeps the item
                                        // totals consistent with the negated Bill_Amount.
                                        billItemInfo.Quantity = billItemInfo.Quantity * -1;
                                        billItemInfo.Amount = billItemInfo.Amount * -1;
                                    }

                                    // All bills are built first and numbered in a second pass, so
                                    // numbers are issued only after every linked bill has loaded.
                                    reverseBillItemList.Add(outBillInfo);
                                }

                                BillNoHelper billNoBiz = new BillNoHelper();
                                OutBill outBizDao = new OutBill();
                                foreach (OutBillInfo outBillInfo in reverseBillItemList)
                                {
                                    // Each reversing bill gets a fresh out-bill number for its
                                    // shop code. This overwrites the number the loaded bill still
                                    // carried.
                                    outBillInfo.Bill_No = billNoBiz.GetNewBillNo(outBillInfo.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, tw.Transaction);
                                    // ChargeItemOut reports failure through errorMsg. The
                                    // transaction is rolled back and false returned directly
                                    // instead of throwing, so that message reaches the caller.
                                    if (!outBizDao.ChargeItemOut(outBillInfo, tw.Transaction, out errorMsg))
                                    {
                                        tw.Rollback();
                                        return false;
                                    }
                                } 
                            }
                        }
                        #endregion
                        
                        // 操作成功
                        tw.Complete();
                        success = true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }
                return success;
            }
            catch (Exception ex)
            {
                // The message is wrapped the same way as in Create, with this method's name.
                throw new Exception(CODE_PATH + "Order.Cancel(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 在事务中确认订单。
        /// 表示商店已经与配货部门进行内部确认，正式确认需要出库的单据。
        /// </summary>
        /// <param name="orderID">订单的标识</param>
        /// <param name="operatorCode">操作员编号</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="errorMsg">出现异常时返回的信息</param>
        /// <param name="args">扩展参数列表</param>
        /// <returns>
        /// 成功返回true,不成功抛出异常或者返回false.
        /// </returns>
        public bool Confirm(int orderID, string operatorCode, string operatorName, out string errorMsg,params object[] args)
        {
            errorMsg = null;
            bool success = false;

            // 检查
            // 订单是否存在
            OrderInfo orderInfo = GetEntity(orderID, false);
            // The order must exist. Only its status is examined below.
            if (orderInfo == null || orderInfo.RID == 0)
            {
                errorMsg = "该订单不存在或已经删除！";
                return false;
            }
            // Only an order awaiting confirmation (107) can be confirmed. On success it moves to
            // "100", which the comment below calls in distribution.
            if (orderInfo.Order_Status != "107")
            {                
                errorMsg = "该订单不是“待确认”状态，不能进行确认操作！";
                return false;
            }
            // 会员是否存在
            Member member = new Member();
            // The member must exist, although nothing below writes to the member.
            MemberBasicInfo memberInfo = member.GetEntity(orderInfo.MemberID);
            if (memberInfo == null || (string.IsNullOrEmpty(memberInfo.MemberID)))
            {
                errorMsg = "下单会员不存在或已经删除!";
                return false;
            }
            
            // 确认流水            
            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // now dates the log entry. The status change and the log entry share one
                        // transaction.
                        DateTime now = DateTime.Now;
                        // 更改订单状态为“配货中”
                        if (!orderObj.UpdateStatus(orderInfo.RID, "100", tw.Transaction))
                        {
                            throw new Exception("更新订单状态失败！");
                        }
                        #region 添加操作记录
                        // The entry always records the operator type as ShopOperator, whatever the
                        // caller is.
                        orderInfo.OprLogs.Clear();
                        orderInfo.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = operatorCode,
                            Operator_Name = operatorName,
                            Operator_Type = Enums.GiftShop.OperatorType.ShopOperator.ToString("d"),
                            Opr_Date = now,
                            Opr_Desc = "确认了该订单。",
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo logInfo in orderInfo.OprLogs)
                        {
                            logInfo.Order_ID = orderID;
                            if (!orderOprLogObj.Insert(logInfo, tw.Transaction))
                            {
                                throw new Exception("添加订单操作记录失败！");
                            }
                        }
                        #endregion 

                        // 操作成功
                        tw.Complete();
                        success = true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }
                return success;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.Confirm(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 在事务中发货。
        /// </summary>
        /// <param name="orderID">订单的标识</param>
        /// <param name="operatorCode">操作员编号</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="kd_company_code">快递公司编号</param>
        /// <param name="kd_company_name">快递公司名称</param>
        /// <param name="kd_billno">快递公司的快递单号</param>
        /// <param name="systemConfig">系统设置</param>
        /// <param name="errorMsg">出现异常时返回的信息</param>
        /// <param name="args">扩展参数列表</param>
        /// <returns>
        /// 成功返回true,不成功抛出异常或者返回false.
        /// </returns>
        public bool Ship(int orderID, string operatorCode, string operatorName, string kd_company_code, string kd_company_name, string kd_billno, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            bool success = false;

            // 检查
            // 订单是否存在
            OrderInfo orderInfo = GetEntity(orderID, true);
            // The lines are needed here because both the stock check and the out bill are built
            // from them.
            if (orderInfo == null || orderInfo.RID == 0)
            {
                errorMsg = "该订单不存在或已经删除！";
                return false;
            }
            // Shipping is allowed from 107 or 100, so Confirm is not a required step. On success
            // the order moves to "113".
            if (orderInfo.Order_Status != "107"
                && orderInfo.Order_Status != "100")
            {
                errorMsg = "该订单不是“待确认”或“配货中”状态，不能进行该操作！";
                return false; 
            }
            
            // 检查所有的订单明细中的礼品的库存数量够不够订购数量（不够就不执行发货操作），这个检查为了确保发货时，能成功出库（因为发货时，会自动创建相应的出库单业务逻辑），否则会出问题
            List<string> itemCodes = new List<string>();
            // The same quoted code list as in Create, used against both the gift dictionary and
            // the stock table.
            foreach (OrderItemInfo itemInfo in orderInfo.Items)
            {
                itemCodes.Add("'" + EscapeSqlValue(itemInfo.Item_Code) + "'");
            }
            string itemCodeStr = string.Join(",", itemCodes.ToArray());
            string giftDictFilter = "Item_Code IN (" + itemCodeStr + ")";
            // GiftDict supplies Is_Auto_StockManage for each item. Only items whose flag equals
            // GiftAutoStockManage.Yes are stock-checked here and placed on an out bill later.
            DataTable giftDictDataTable = new GiftDict().GetDataList(giftDictFilter, "RID ASC");  
            // Stock rows are limited to shop code "001", which the inline comment gives as the
            // head-shop stock, and are ordered by Stock_ID.
            string stockFilter = "Stock_Shop_Code='001' AND " + giftDictFilter;// 目前总店的库存id=001
            DataTable stockDataTable = new Stock().GetDataList(stockFilter, "Stock_ID ASC");//注意：礼品及库存的相关逻辑使用的编码是Item_Code，而不是Stock_Code，因为礼品基础数据是系统通用的，库存数据是各个门店独享的，只共享礼品的基础数据   
            // Lines with no dictionary row, or with a different flag value, skip the stock check.
            for (int i = 0; i < orderInfo.Items.Count; i++)
            {
                decimal quantity = orderInfo.Items[i].Quantity;// 订购数量 
                string sIsAutoStockManage = string.Empty;

                string itemCode = orderInfo.Items[i].Item_Code;
                string itemName = orderInfo.Items[i].Item_Name;

                if (giftDictDataTable != null && giftDictDataTable.Rows.Count > 0)
                {
                    DataRow[] selectedRows = giftDictDataTable.Select("Item_Code='" + EscapeSqlValue(itemCode) + "'");
                    if (selectedRows != null && selectedRows.Length > 0)
                    {
                        sIsAutoStockManage = selectedRows[0]["Is_Auto_StockManage"].ToString();
                    }
                }  
              
                // 如果开启了自动库存管理，则检查该礼品的库存数量是否够订购数量
                if (sIsAutoStockManage == GiftAutoStockManage.Yes.ToString("d"))
                {
                    // 获取该礼品的现有的库存数量
                    decimal stock_qty = 0;// 当前库存数量
                    // The first matching stock row supplies the quantity. With no row the stock
                    // counts as 0, so any positive quantity fails. Ordering 4 with 2 in stock
                    // returns the message before any transaction is opened.
                    DataRow[] selectedStockRows = stockDataTable.Select("Item_Code='" + EscapeSqlValue(itemCode) + "'");
                    if (selectedStockRows != null && selectedStockRows.Length>0)
                    {
                        stock_qty = Convert.ToDecimal(selectedStockRows[0]["Stock_Count"].ToString());
                    }
                    // 检查该礼品的库存数量是否够订购数量
                    if (quantity > stock_qty)
                    {
                        errorMsg = itemName + " 库存不足（订购数量:" + quantity.ToString() + "，当前库存:" + stock_qty.ToString() + "），请先增加库存或者通过关闭该礼品的“自动库存管理”特性来解除订单发货对库存数量的依赖。";
                        return false;
                    }  
                }                
            }


            // 发货流水 
            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();
                        // 更改订单状态为“商家已发货”
                        DateTime now = DateTime.Now;
                        // The status and courier details are written before any out bill, all in
                        // one transaction.
                        if (!orderObj.UpdateStatus(orderInfo.RID, "113", tw.Transaction))
                        {
                            throw new Exception("更新订单状态失败！");
                        }
                        // 更新订单中的快递关联信息
                        if (!orderObj.UpdateShipInfo(orderInfo.RID, kd_company_code, kd_company_name, kd_billno, tw.Transaction))
                        {
                            throw new Exception("更新发货信息失败！");
                        }
                        #region 添加操作记录
                        orderInfo.OprLogs.Clear();
                        // The log description embeds the courier name and the tracking number.
                        orderInfo.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = operatorCode,
                            Operator_Name = operatorName,
                            Operator_Type = Enums.GiftShop.OperatorType.ShopOperator.ToString("d"),
                            Opr_Date = now,
                            Opr_Desc = "订单发货，快递公司："+ kd_company_name +"，快递单号："+kd_billno+"。",
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo logInfo in orderInfo.OprLogs)
                        {
                            logInfo.Order_ID = orderID;
                            if (!orderOprLogObj.Insert(logInfo, tw.Transaction))
                            {
                                throw new Exception("添加订单操作记录失败！");
                            }
                        }
                        #endregion

                        #region 创建商品出库单

                        // 创建订单明细对应的出库单业务逻辑数据对象    
                        List<BillItemInfo> billItemList = new List<BillItemInfo>(); // 构建出库单的明细项，订单发货后自动生成出库单
                        BillItemInfo billItem = null;// 单据明细项，自动出库
                        decimal amount = 0;// 出库单总金额

                        // 获取所有需要出库或者自动扣减库存的礼品的明细项列表，留给后续构建单据使用
                        for (int i = 0; i < orderInfo.Items.Count; i++)
                        {
                            // The flag is read again from the same dictionary table, so the lines
                            // chosen here are exactly the ones checked before the transaction.
                            string sIsAutoStockManage = string.Empty;
                            string itemName = orderInfo.Items[i].Item_Name;
                            string itemCode = orderInfo.Items[i].Item_Code;
                            string unit = orderInfo.Items[i].Unit;
                            decimal price = orderInfo.Items[i].Price;
                            decimal quantity = orderInfo.Items[i].Quantity;
                            decimal sub_amt = orderInfo.Items[i].Amount;

                            if (giftDictDataTable != null && giftDictDataTable.Rows.Count > 0)
                            {
                                DataRow[] selectedRows = giftDictDataTable.Select("Item_Code='" + EscapeSqlValue(itemCode) + "'");
                                if (selectedRows != null && selectedRows.Length > 0)
                                {
                                    sIsAutoStockManage = selectedRows[0]["Is_Auto_StockManage"].ToString();
                                }
                            }

                            // 如果开启了自动库存管理，则将订单礼品作为订单发货出库单的明细项进行出库
                            if (sIsAutoStockManage == GiftAutoStockManage.Yes.ToString("d"))
                            {
                                billItem = new BillItemInfo();
                                billItem.Item_Name = itemName;
                                billItem.Item_Code = itemCode;
                                billItem.Unit = unit;
                                billItem.Price = price;
                                billItem.Quantity = quantity;
                                // The line amount is recomputed as Price × Quantity rather than
                                // taken from the stored Amount. For example, 10 × 2 and 5 × 3 give
                                // 20 and 15, for a bill total of 35.
                                billItem.Amount = billItem.Price * billItem.Quantity;
                                amount += billItem.Amount;

                                billItemList.Add(billItem);
                            }
                        }
                        // If no line is auto-managed, no out bill is created and nothing is
                        // linked, so a later Cancel finds nothing to reverse.
                        if (billItemList.Count > 0)
                        {
                            // 以订单发货作为出库单生成，生成一个新的出库单业务数据对象              
                            OutBillInfo outBillInfo = new OutBillInfo();
                            // A header template is filled first. It is never saved itself, only
                            // cloned into the split bills below.
                            outBillInfo.Bill_No = string.Empty;
                            outBillInfo.In_Bill_No = "";
                            outBillInfo.Storage_Code = "";
                            outBillInfo.Storage_Name = "";

                            outBillInfo.Out_Class_Code = GiftOutClass.订购出库_Code;// 订单出库
                            outBillInfo.Out_Class_Name = "订购出库";
                            outBillInfo.Receiver_Code = orderInfo.MemberID;
                            outBillInfo.Receiver_Name = orderInfo.Member_Name;
                            outBillInfo.Receiver_Type = "2";

                            outBillInfo.Register_Code = operatorCode;
                            outBillInfo.Register_Name = operatorName;
                            outBillInfo.Register_Date = DateTime.Now;
                            outBillInfo.Checker_Code = operatorCode;
                            outBillInfo.Checker_Name = operatorName;
                            outBillInfo.Check_Date = DateTime.Now;
                            outBillInfo.Bill_Amount = amount;
                            outBillInfo.Print_Count = 0;
                            outBillInfo.Last_Print_Date = PRINENOR.Utils.DateHelper.NULL_DATE;
                            // The bill is created already in Checked status, with the operator as
                            // both register and checker and the order number in Remark.
                            outBillInfo.Status = GiftBillStatus.Checked.ToString("d");
                            outBillInfo.Remark = "订单号："+orderInfo.Order_No;
                            outBillInfo.Shop_Code = Enums.GlobalVariables.ZONGDIAN_CODE;
                            outBillInfo.Shop_Name = "总店";
                            outBillInfo.Items = billItemList;

                            // 将出库商品明细拆分到多张单据中（如果商品明细总行数大于系统允许的单据最大明细行数）
                            List<OutBillInfo> newOutBillInfos = new List<OutBillInfo>();
                            // Item_Count_PerBill from the configuration caps the number of lines
                            // on each bill.
                            int perBillMaxRows = systemConfig.BizConfigInfo.Item_Count_PerBill;
                            // Ceiling division: 7 lines at 5 per bill gives 7 % 5 = 2, which is
                            // not zero, so 7 / 5 + 1 = 2 bills. 10 lines give exactly 2.
                            int billCnt = outBillInfo.Items.Count % perBillMaxRows == 0 ? outBillInfo.Items.Count / perBillMaxRows : outBillInfo.Items.Count / perBillMaxRows + 1;
                            int tmpItemCnt = 0;
                            for (int i = 0; i < billCnt; i++)
                            {
                                OutBillInfo newOutBillInfo = outBillInfo.Clone(false);
                                for (int j = 0; j < perBillMaxRows; j++)
                                {
                                    // tmpItemCnt runs across all bills, so the last bill stops
                                    // filling when the lines run out.
                                    if (tmpItemCnt < outBillInfo.Items.Count)
                                    {
                                        BillItemInfo newBillItemInfo = outBillInfo.Items[tmpItemCnt].Clone();
                                        newOutBillInfo.Items.Add(newBillItemInfo);
                                        tmpItemCnt++;
                                    }
                                }
                                newOutBillInfos.Add(newOutBillInfo);
                            }



                            // 保存出库单，并进行审核记账业务操作
                            // 为每一个出库单分配单据编号
                            BillNoHelper billNoBiz = new BillNoHelper();
                            OutBill outBizDao = new OutBill();
                            foreach (OutBillInfo newOutBillInfo in newOutBillInfos)
                            {
                                // Every split bill gets its own new number for its shop code
                                // before it is charged out.
                                newOutBillInfo.Bill_No = billNoBiz.GetNewBillNo(newOutBillInfo.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, tw.Transaction);
                                // 出库保存
                                if (!outBizDao.ChargeItemOut(newOutBillInfo, tw.Transaction, out errorMsg))
                                {
                                    // On a charge failure, errorMsg comes from ChargeItemOut. A
                                    // rollback and a plain false return take the place of the
                                    // usual throw.
                                    tw.Rollback();
                                    return false;
                                }
                            }
                            // 维护订单相关的出库单和业务关联表
                            foreach (OutBillInfo newOutBillInfo in newOutBillInfos)
                            {
                                // Each bill number is linked to the order number under key "3".
                                // Cancel reads these links back to reverse the bills.
                                if (!new GiftOutHelper().InsertGiftOutBill("3", orderInfo.Order_No, newOutBillInfo.Bill_No, tw.Transaction))
                                {
                                    throw new Exception("创建订单发货业务与礼品出库单的对照关系！");
                                }
                            }
                        } 
                        #endregion


                        // 操作成功
                        tw.Complete();
                        success = true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }
                return success;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.Ship(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 由店员在事务中确认顾客已收货（也就是由店员作为操作员来接收订单，并结束订单）。
        /// </summary>
        /// <param name="orderID">订单的标识</param>
        /// <param name="operatorCode">操作员编号</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="errorMsg">出现异常时返回的信息</param>
        /// <param name="args">扩展参数列表</param>
        /// <returns>
        /// 成功返回true,不成功抛出异常或者返回false.
        /// </returns>
        public bool TakeByOperator(int orderID, string operatorCode, string operatorName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            bool success = false;

            // 检查
            // 订单是否存在
            OrderInfo orderInfo = GetEntity(orderID, false);
            // Receipt only changes the status and writes a log entry, so the order lines are not
            // used here.
            if (orderInfo == null || orderInfo.RID == 0)
            {
                errorMsg = "该订单不存在或已经删除！";
                return false;
            }
            // Receipt is accepted from 100 or 113, so an order still in distribution can be closed
            // without going through Ship. On success it moves to "116", after which Cancel refuses
            // it.
            if (orderInfo.Order_Status != "100" && orderInfo.Order_Status != "113")
            {
                errorMsg = "该订单不是“配货中”或“商家已发货”状态，不能进行该操作！";
                return false;
            }

            // 收货流水 
            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();
                        // 更改订单状态为“顾客已收货”
                        DateTime now = DateTime.Now;
                        if (!orderObj.UpdateStatus(orderInfo.RID, "116", tw.Transaction))
                        {
                            throw new Exception("更新订单状态失败！");
                        }
                        #region 添加操作记录
                        orderInfo.OprLogs.Clear();                        
                        // The log records the given operator with operator type ShopOperator.
                        orderInfo.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = operatorCode,
                            Operator_Name = operatorName,
                            Operator_Type = Enums.GiftShop.OperatorType.ShopOperator.ToString("d"),
                            Opr_Date = now,
                            Opr_Desc = "确认收货。",
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo logInfo in orderInfo.OprLogs)
                        {
                            logInfo.Order_ID = orderID;
                            if (!orderOprLogObj.Insert(logInfo, tw.Transaction))
                            {
                                throw new Exception("添加订单操作记录失败！");
                            }
                        }
                        #endregion

                        // 操作成功
                        tw.Complete();
                        success = true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }
                return success;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.TakeByOperator(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 由会员在事务中确认已收货（也就是由会员作为操作员来接收订单，并结束订单）。
        /// </summary>
        /// <param name="orderID">订单的标识</param>
        /// <param name="memberID">会员编号</param>
        /// <param name="memberName">会员姓名</param>
        /// <param name="errorMsg">出现异常时返回的信息</param>
        /// <param name="args">扩展参数列表</param>
        /// <returns>
        /// 成功返回true,不成功抛出异常或者返回false.
        /// </returns>
        public bool TakeByMember(int orderID, string memberID, string memberName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            bool success = false;

            // 检查
            // 订单是否存在
            OrderInfo orderInfo = GetEntity(orderID, false);
            // Same existence check and status change as TakeByOperator. Only the logged operator
            // differs.
            if (orderInfo == null || orderInfo.RID == 0)
            {
                errorMsg = "该订单不存在或已经删除！";
                return false;
            }
            // Only status 100 or 113 is accepted. Orders awaiting confirmation and closed orders
            // are refused.
            if (orderInfo.Order_Status != "100" && orderInfo.Order_Status != "113")
            {
                errorMsg = "该订单不是“配货中”或“商家已发货”状态，不能进行该操作！";
                return false;
            }

            // 收货流水 
            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();
                        // 更改订单状态为“顾客已收货”
                        DateTime now = DateTime.Now;
                        if (!orderObj.UpdateStatus(orderInfo.RID, "116", tw.Transaction))
                        {
                            throw new Exception("更新订单状态失败！");
                        }
                        #region 添加操作记录
                        orderInfo.OprLogs.Clear();  
                        // Logs the given member ID and name with operator type Member.
                        orderInfo.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = memberID,
                            Operator_Name = memberName,
                            Operator_Type = Enums.GiftShop.OperatorType.Member.ToString("d"),
                            Opr_Date = now,
                            Opr_Desc = "确认收货。",
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo logInfo in orderInfo.OprLogs)
                        {
                            logInfo.Order_ID = orderID;
                            if (!orderOprLogObj.Insert(logInfo, tw.Transaction))
                            {
                                throw new Exception("添加订单操作记录失败！");
                            }
                        }
                        #endregion

                        // 操作成功
                        tw.Complete();
                        success = true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }
                return success;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.TakeByMember(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  删除订单，暂时不用。
        /// </summary>
        /// <param name="rID">订单的标识</param>
        /// <param name="errorMsg">出现异常时返回的信息</param>
        /// <param name="args">扩展参数列表</param>
        /// <returns>
        ///  成功返回true,不成功抛出异常或者返回false.
        /// </returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Calls the header delete directly with no transaction. Lines, logs, points, stock and
            // out-bill links are not touched here.
            errorMsg = null;
            try
            {
                return orderObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取订单实体。
        /// </summary>
        /// <param name="rID">订单的标识</param>
        /// <param name="loadItems">是否加载订单项</param>
        /// <returns>
        /// 返回订单实体。
        /// </returns>
        public OrderInfo GetEntity(int rID, bool loadItems)
        {
            try
            {
                // A null result or an entity with RID 0 is returned unchanged, and the callers
                // test for both.
                OrderInfo orderInfo = orderObj.GetEntity(rID);
                if (orderInfo != null && orderInfo.RID != 0)
                {
                    List<OrderItemInfo> items = new List<OrderItemInfo>();
                    // The filter is built from the int ID, so it needs no quoting. The lines come
                    // back in RID order.
                    DataTable dtb = orderItemObj.GetDataList("Order_ID=" + rID.ToString(), "RID ASC");
                    OrderItemInfo itemInfo = null;
                    // One OrderItemInfo is built for each row, keeping the query's order.
                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        itemInfo = new OrderItemInfo();
                        DataRow dr = dtb.Rows[i];
                        // Each column is copied only when it is not DBNull, so a null column
                        // leaves the property at its OrderItemInfo default.
                        if (dr["RID"] != DBNull.Value)
                            itemInfo.RID = Convert.ToInt32(dr["RID"]);
                        if (dr["Order_ID"] != DBNull.Value)
                            itemInfo.Order_ID = Convert.ToInt32(dr["Order_ID"]);
                        if (dr["Item_Type"] != DBNull.Value)
                            itemInfo.Item_Type = dr["Item_Type"].ToString();
                        if (dr["Item_Category"] != DBNull.Value)
                            itemInfo.Item_Category = dr["Item_Category"].ToString();
                        if (dr["Item_Code"] != DBNull.Value)
                            itemInfo.Item_Code = dr["Item_Code"].ToString();
                        if (dr["Item_Name"] != DBNull.Value)
                            itemInfo.Item_Name = dr["Item_Name"].ToString();
                        if (dr["Unit"] != DBNull.Value)
                            itemInfo.Unit = dr["Unit"].ToString();
                        if (dr["Price"] != DBNull.Value)
                            itemInfo.Price = Convert.ToDecimal(dr["Price"]);
                        if (dr["Quantity"] != DBNull.Value)
                            itemInfo.Quantity = Convert.ToDecimal(dr["Quantity"]);
                        if (dr["Amount"] != DBNull.Value)
                            itemInfo.Amount = Convert.ToDecimal(dr["Amount"]);
                        if (dr["Item_Pic"] != DBNull.Value)
                            itemInfo.Item_Pic = dr["Item_Pic"].ToString();
                        items.Add(itemInfo);
                    }
                    // Items is replaced with a new list. Pay and operation logs are not loaded
                    // here.
                    orderInfo.Items = items;
                }
                return orderInfo;
            }
            catch (Exception ex)
            {
                // The message is wrapped with CODE_PATH, as in the other methods.
                throw new Exception(CODE_PATH + "Order.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取订单的支付记录（订单与支付记录是一对多的关系）
        /// </summary>
        /// <param name="orderID">订单的标识</param>
        /// <param name="orderBy">排序字符串</param>
        /// <returns>
        /// 返回查询结果的数据集。
        /// </returns>
        public DataTable GetOrderPayLogDataList(int orderID, string orderBy)
        {             
            try
            {
                // The filter comes from an int, so it needs no escaping. orderBy is passed through
                // unchanged.
                string conditional = "Order_ID=" + orderID.ToString();
                return orderPayLogObj.GetDataList(conditional, orderBy); 
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.GetOrderPayLogDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取订单操作记录（订单与操作记录是一对多的关系）
        /// </summary>
        /// <param name="orderID">订单的标识</param>
        /// <param name="orderBy">排序字符串</param>
        /// <returns>
        /// 返回查询结果的数据集。
        /// </returns>
        public DataTable GetOrderOprLogDataList(int orderID, string orderBy)
        {             
            try
            {
                // Uses the same Order_ID filter as the pay-log query, applied to the operation-log
                // table.
                string conditional = "Order_ID=" + orderID.ToString();
                return orderOprLogObj.GetDataList(conditional, orderBy); 
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.GetOrderOprLogDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取订单的数据集
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序字符串</param>
        /// <returns>
        /// 返回查询结果集。
        /// </returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {             
            try
            {
                // sqlFilter and orderBy are passed through as they are, so any quoting of values
                // is up to the caller, as Create does with EscapeSqlValue.
                return orderObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取分页的订单智能数据集。
        /// </summary>
        /// <param name="currPage">当前页码,用于分页</param>
        /// <param name="pageSize">分页大小,每页返回的记录数</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序字符串</param>
        /// <returns>
        /// 返回查询结果的分页数据集。
        /// </returns>
        public DataTable GetDataList(int currPage,int pageSize, string sqlFilter, string orderBy)
        {             
            try
            {
                // Paging is left to the data-access layer. currPage and pageSize are passed
                // through unchecked.
                return orderObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取与指定查询条件匹配的订单记录数量。
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>
        /// 返回 符合条件的记录数。
        /// </returns>
        public int GetDataListCnt(string sqlFilter)
        {             
            try
            {
                // Takes the same raw filter form as GetDataList and returns only the count.
                return orderObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.GetDataListCnt(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 获取符合条件的订单记录数组。
        /// </summary>
        /// <param name="sqlCondition">查询条件</param>
        /// <param name="orderBy">排序字符串</param>
        /// <returns>
        /// 返回 符合条件的订单记录数组。
        /// </returns>
        public List<OrderInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = orderObj.GetDataList(sqlCondition, orderBy);
                // Only order headers are mapped. This method does not set Items or the logs.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取分页的符合条件的订单记录数组。
        /// </summary>
        /// <param name="currPage">当前页码,用于分页</param>
        /// <param name="pageSize">分页大小,每页返回的记录数</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序字符串</param>
        /// <returns>
        /// 返回 符合条件的订单记录数组。
        /// </returns>
        public List<OrderInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = orderObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // The paged rows are mapped the same way, so only headers come back here too.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Order.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 把订单的数据集转换为订单记录数组。
        /// </summary>
        /// <param name="dtb">要转换的数据集</param>
        /// <returns>
        /// 返回 符合条件的订单记录数组。
        /// </returns>
        private List<OrderInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Every column named below must exist in dtb, because DataRow's string indexer throws
            // for a missing column. Null values are skipped and leave the property at its default.
            List<OrderInfo> list = new List<OrderInfo>();
            OrderInfo model = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                model = new OrderInfo();
                DataRow dr = dtb.Rows[i];
                if (dr["RID"] != DBNull.Value)
                    model.RID = Convert.ToInt32(dr["RID"]);
                if (dr["Order_No"] != DBNull.Value)
                    model.Order_No = dr["Order_No"].ToString();
                if (dr["MemberID"] != DBNull.Value)
                    model.MemberID = dr["MemberID"].ToString();
                if (dr["Member_Name"] != DBNull.Value)
                    model.Member_Name = dr["Member_Name"].ToString();
                if (dr["Order_Costs"] != DBNull.Value)
                    model.Order_Costs = Convert.ToDecimal(dr["Order_Costs"]);
                if (dr["Freight"] != DBNull.Value)
                    model.Freight = Convert.ToDecimal(dr["Freight"]);
                if (dr["PayType_Code"] != DBNull.Value)
                    model.PayType_Code = dr["PayType_Code"].ToString();
                if (dr["PayType_Name"] != DBNull.Value)
                    model.PayType_Name = dr["PayType_Name"].ToString();
                if (dr["Order_TransactionType"] != DBNull.Value)
                    model.Order_TransactionType = dr["Order_TransactionType"].ToString();
                if (dr["Delivery_Code"] != DBNull.Value)
                    model.Delivery_Code = dr["Delivery_Code"].ToString();
                if (dr["Delivery_Name"] != DBNull.Value)
                    model.Delivery_Name = dr["Delivery_Name"].ToString();
                if (dr["Customer_Name"] != DBNull.Value)
                    model.Customer_Name = dr["Customer_Name"].ToString();
                if (dr["Customer_Mobile"] != DBNull.Value)
                    model.Customer_Mobile = dr["Customer_Mobile"].ToString();
                if (dr["Customer_Phone"] != DBNull.Value)
                    model.Customer_Phone = dr["Customer_Phone"].ToString();
                if (dr["Customer_Email"] != DBNull.Value)
                    model.Customer_Email = dr["Customer_Email"].ToString();
                if (dr["Province_Code"] != DBNull.Value)
                    model.Province_Code = dr["Province_Code"].ToString();
                if (dr["Province_Name"] != DBNull.Value)
                    model.Province_Name = dr["Province_Name"].ToString();
                if (dr["City_Code"] != DBNull.Value)
                    model.City_Code = dr["City_Code"].ToString();
                if (dr["City_Name"] != DBNull.Value)
                    model.City_Name = dr["City_Name"].ToString();
                if (dr["District_Code"] != DBNull.Value)
                    model.District_Code = dr["District_Code"].ToString();
                if (dr["District_Name"] != DBNull.Value)
                    model.District_Name = dr["District_Name"].ToString();
                if (dr["Address"] != DBNull.Value)
                    model.Address = dr["Address"].ToString();
                if (dr["Order_Status"] != DBNull.Value)
                    model.Order_Status = dr["Order_Status"].ToString();
                if (dr["Create_Date"] != DBNull.Value)
                    model.Create_Date = Convert.ToDateTime(dr["Create_Date"]);

                if (dr["Express_Company_Code"] != DBNull.Value)
                    model.Express_Company_Code = dr["Express_Company_Code"].ToString();
                if (dr["Express_Company_Name"] != DBNull.Value)
                    model.Express_Company_Name = dr["Express_Company_Name"].ToString();
                if (dr["TrackingNo"] != DBNull.Value)
                    model.TrackingNo = dr["TrackingNo"].ToString();

                // One model is added per row in table order, so an empty table gives an empty
                // list, not null.
                list.Add(model);
            }
            return list;
        }
    }
}
