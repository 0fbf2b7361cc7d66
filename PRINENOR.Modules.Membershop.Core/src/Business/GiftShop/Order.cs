/*
 * Runs the gift-shop order life cycle, in which members pay for gifts with account points:
 * creating, confirming, shipping, receiving and cancelling orders, plus read helpers. Each
 * state-changing method first validates with plain reads and returns false with a message in
 * errorMsg. It then makes all its writes inside one TransactionWrapper, so a thrown failure rolls
 * back points, stock, statistics, logs and out bills together before being rethrown with a
 * CODE_PATH prefix. Confirm moves Daiqueren to Peihuozhong, Ship sets Shangjia_yifahuo, both Take
 * methods set Guke_yishouhuo, and Cancel sets Yiguanbi. Ship links its stock out bills to the
 * order number, and Cancel looks up those links.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Utils;
using OrderDataAccess = PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop.Order;
using OrderItemDataAccess = PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop.OrderItem;
using OrderOprLogDataAccess = PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop.OrderOprLog;
using OrderPayLogDataAccess = PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop.OrderPayLog;
using Member = PRINENOR.BizComponents.Member.API.Member;
using static PRINENOR.Modules.Membershop.Core.Enums.GiftShop.Gift;

namespace PRINENOR.Modules.Membershop.Core.Business.GiftShop
{
    /// <summary>
    /// 订单功能类，支持会员进行礼品购物及积分兑换
    /// </summary>
    public class Order
    {
        /// <summary>
        /// Prefix for rethrown messages. With the method name added, a failed header insert in
        /// Create surfaces as "Core.Order.Order.Create(...):添加订单记录失败！".
        /// </summary>
        private const string CODE_PATH = "Core.Order.";
        /// <summary>
        /// Data-access objects for order headers, order items, payment logs and operation logs. All
        /// methods of this instance share them, and each write passes the current transaction
        /// explicitly.
        /// </summary>
        private OrderDataAccess orderObj;
        private OrderItemDataAccess orderItemObj;
        private OrderPayLogDataAccess orderPayLogObj;
        private OrderOprLogDataAccess orderOprLogObj;

        public Order()
        {
            // Each Order instance builds its own data-access objects, so separate Order objects
            // share no fields.
            this.orderObj = new OrderDataAccess();
            this.orderItemObj = new OrderItemDataAccess();
            this.orderPayLogObj = new OrderPayLogDataAccess();
            this.orderOprLogObj = new OrderOprLogDataAccess();
        }

        /// <summary>
        /// 转义过滤表达式中的字符串值
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' literal in a filter
            // expression, and turns null into an empty string. For example, O'Neil becomes
            // O''Neil, which callers wrap as 'O''Neil'. The result is used both in
            // DataTable.Select expressions and in filter strings handed to GetDataList.
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// 礼品兑换
        /// </summary>
        public bool Create(OrderInfo entity,SystemConfig systemConfig,out int orderID,out string orderNo, out string errorMsg, params object[] args)
        {
            // The out values are set before any check, so every early false return leaves orderID
            // at 0 and orderNo at null.
            errorMsg = null;
            orderID = 0;
            orderNo = null;

            bool wasCreated = false;

            //校验礼品车中礼品价格和积分的变动
            Gift gift = new Gift();
            // Reloads each cart line's gift by Item_ID and compares its current Cost_Points
            // exactly with the price stored on the line.
            PRINENOR.Modules.Membershop.Core.Models.GiftShop.GiftInfo cartGiftEntity = null;
            decimal itemsCostPoints = new decimal(0);
            // A missing gift, a changed price or a non-positive quantity rejects the whole order
            // at the first bad line. The running total adds price × quantity, so 2 × 150 plus 1 ×
            // 80 gives 380.
            foreach (OrderItemInfo oii in entity.Items)
            {
                string giftName = oii.Item_Name;
                decimal cartCostPoints = oii.Price;
                cartGiftEntity = gift.GetEntity(oii.Item_ID);
                if ((cartGiftEntity == null) || (cartGiftEntity.RID == 0))
                {                    
                    errorMsg = "礼品 “" + giftName + "” 不存在或已经删除！";
                    return false;                    
                }
                if (cartGiftEntity.Cost_Points != cartCostPoints)
                {                    
                    errorMsg = "礼品 “" + giftName + "” 的价格已发生变更，请从礼品车中移除并重新选购！";
                    return false;                    
                }
                // Quantity is checked after existence and price, so a deleted gift is reported as
                // missing even if its quantity is also zero.
                if (oii.Quantity <= 0)
                {
                    errorMsg = "礼品 “" + giftName + "” 的兑换数量无效！";
                    return false;
                }
                itemsCostPoints += cartCostPoints * oii.Quantity;
            }

            //校验订单积分与礼品积分合计
            if (entity.Order_Costs < itemsCostPoints)
            {
                // Only an order total below the recomputed item total is rejected; a total equal
                // to or above it passes. From here on Order_Costs, not the item sum, is compared
                // with the balance and deducted.
                errorMsg = "订单积分与礼品积分合计不符，请重新提交订单！";
                return false;
            }

            //校验会员信息
            MemberBasicInfo member = Member.GetEntity(entity.MemberID);
            // A returned member whose MemberID is empty counts as not found, the same as null.
            if ((member == null) || string.IsNullOrEmpty(member.MemberID))
            {
                errorMsg = "该会员不存在或已经删除!";
                return false;
            }

            //校验会员积分
            if (member.Account_Points < entity.Order_Costs)
            {
                // The balance is checked before the freeze status, so a frozen member with too few
                // points gets the points message instead.
                errorMsg = "您的积分（当前积分：" + member.Account_Points.ToString() + "）不足！";
                return false;
            }

            string memberStatus = member.Status;
            // Status is stored as the enum's numeric text, so the enum is formatted with "d"
            // before comparing. Release status below is compared the same way.
            string freezedStatus = MemberStatus.Freezed.ToString("d");
            if (memberStatus == freezedStatus)
            {
                errorMsg = "该会员已经挂失，暂时不能进行礼品兑换！";
                return false;
            }
            
            //校验礼品信息
            List<string> itemCodeList = new List<string>();
            foreach (OrderItemInfo item in entity.Items)
            {
                // Builds a quoted IN list so one query fetches release status and stock for all
                // lines. For example, codes G01 and G02 give Item_Code IN('G01','G02').
                itemCodeList.Add("'" + EscapeFilterValue(item.Item_Code) + "'");
            }
            string itemCodes = string.Join(",", itemCodeList.ToArray());
            string itemFilter = "Item_Code IN(" + itemCodes + ")";
            DataTable dtbGift = gift.GetDataList(itemFilter, "RID ASC");
            DataRow[] rows = null;
            foreach (OrderItemInfo item in entity.Items)
            {
                // Each line is matched against the bulk result, which is sorted by RID, and only
                // the first matching row is used. No match and an unreleased gift produce the same
                // "taken off sale" message.
                rows = dtbGift.Select("Item_Code='" + EscapeFilterValue(item.Item_Code) + "'");
                if (rows == null || rows.Length == 0)
                {
                    errorMsg = item.Item_Name + "　已下架！";
                    return false;
                }
                else
                {
                    string item_Code = rows[0]["Item_Code"].ToString();
                    decimal stock_Count = Convert.ToDecimal(rows[0]["Stock_Count"]);
                    string releaseStatus = rows[0]["Is_Released"].ToString();
                    string releasedCode = ReleaseStatus.Released.ToString("d");
                    if (releaseStatus != releasedCode)
                    {
                        errorMsg = item.Item_Name + "　已下架！";
                        return false;
                    }
                    // Requested quantity is compared with the row's Stock_Count: 3 requested
                    // against 2 in stock fails. The message shows both numbers rounded to integers
                    // by Convert.ToInt32.
                    if (item.Item_Code == item_Code && item.Quantity > stock_Count)
                    {
                        errorMsg = item.Item_Name + "　的库存不足（当前剩余库存：" + Convert.ToInt32(stock_Count).ToString()
                            + "，您订购的数量为：" + Convert.ToInt32(item.Quantity).ToString() + "）！";
                        return false;
                    }
                }
            }

            try
            {
                // The cart is fetched before the transaction and cleared inside it, so the clear
                // commits or rolls back together with the order. This call reuses errorMsg as its
                // out argument.
                ShoppingCart cart = ShoppingCart.TakeCart(entity.MemberID, null, out errorMsg);

                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        // Every write from here to Complete uses tw.Transaction. Any throw reaches
                        // the inner catch, which rolls back and rethrows to the outer catch that
                        // adds the prefix.
                        tw.BeginTrans();

                        //生成订单号
                        entity.Order_No = BizTransactionBillNoCreator.GetNewBillNo("001", Enums.Transaction.BizTransactionType.GIFT_ORDER, systemConfig, tw.Transaction);
                        // The number is taken from the sequence here, but the sequence row is only
                        // advanced by UpdateSequenceNo near the end, in the same transaction. A
                        // rollback therefore leaves the sequence unchanged.
                        orderNo = entity.Order_No;

                        //扣除积分
                        string strTemp = "礼品兑换，订单号：" + entity.Order_No;
                        // Math.Abs then × -1 gives a negative amount whatever the sign of
                        // Order_Costs. Convert.ToInt32 first rounds a decimal half to even, so
                        // 150.5 becomes 150 and then -150, while 151.5 becomes 152 and then -152.
                        int intPointAmount = Math.Abs(Convert.ToInt32(entity.Order_Costs)) * -1;//因为是扣除积分，积分数必须为负数
                        // The point deduction is written before the order row exists, so it is
                        // tied to the order only by the order number in its remark. Empty strings
                        // fill the operator and other text arguments.
                        Member.AddPointBookItem(entity.MemberID, intPointAmount, entity.Create_Date,
                            "", "", "", "", strTemp, systemConfig, tw.Transaction);

                        //创建订单基本信息
                        bool isOK = orderObj.Insert(entity, tw.Transaction, out orderID);
                        // Insert returns the new order key through orderID, and every child record
                        // below needs it. A false result throws, which also undoes the point
                        // deduction above.
                        if (!isOK)
                        {                            
                            throw (new Exception("添加订单记录失败！"));                            
                        }

                        //创建订单明细信息
                        foreach (OrderItemInfo item in entity.Items)
                        {
                            // Stamps the new key onto each caller-supplied item just before
                            // inserting it.
                            item.Order_ID = orderID;
                            isOK = orderItemObj.Insert(item, tw.Transaction);
                            if (!isOK)
                            {                                
                                throw (new Exception("添加订单明细记录失败！"));
                            }
                        }

                        //更新库存（扣减）
                        //更新统计
                        foreach (OrderItemInfo item in entity.Items)
                        {
                            // Stock is lowered by passing the negated quantity, so 2 becomes -2.
                            // On success, the gift's statistics gain one order and the quantity is
                            // added to its exchanged amount, in the same transaction.
                            decimal updateStockCount = item.Quantity * -1;//因为是扣减库存，所以传入的数量应为“负数”
                            isOK = gift.UpdateStockCount(item.Item_Code, updateStockCount, tw.Transaction);
                            if (!isOK)
                            {                                
                                throw (new Exception("更新 " + item.Item_Name + " 的库存数量失败！"));                                
                            }
                            else
                            {
                                decimal exchangeAmount = item.Quantity;
                                int orderTimes = 1;
                                isOK = gift.UpdateStatInfo(item.Item_Code,orderTimes, exchangeAmount, tw.Transaction);
                                if (!isOK)
                                {
                                    throw (new Exception("更新 " + item.Item_Name + " 的统计失败！"));
                                }
                            }
                        }

                        //创建订单支付记录（使用“积分”支付了“订单金额”，所以生成支付记录）
                        entity.PayLogs.Clear();
                        // Any pay logs the caller passed are discarded and replaced by one entry
                        // for the whole Order_Costs paid in points. It uses Pay_Item "1" and takes
                        // the pay type code and display name from PayType.Point.
                        entity.PayLogs.Add(new OrderPayLogInfo()
                        {
                            Order_ID = orderID,
                            MemberID = entity.MemberID,
                            Pay_Amount = entity.Order_Costs,
                            Pay_Date = entity.Create_Date,
                            Pay_IP = "",
                            Pay_Item = "1",
                            PayType_Code = PayType.Point.ToString("d"),
                            PayType_Name = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayTypeConverter.Convert_Value_ToText(PayType.Point.ToString("d")),
                            Remark = "创建并支付订单"
                        });
                        foreach (OrderPayLogInfo opl in entity.PayLogs)
                        {
                            opl.Order_ID = orderID;
                            isOK = orderPayLogObj.Insert(opl, tw.Transaction);
                            if (!isOK)
                            {                                
                                throw (new Exception("添加订单支付记录失败！"));                                
                            }
                        }

                        //创建订单操作记录
                        entity.OprLogs.Clear();
                        // Caller-supplied operation logs are replaced by one creation entry that
                        // names the member as operator, with Operator_Type "1" as TakeByMember
                        // also uses.
                        entity.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = entity.MemberID,
                            Operator_Name = entity.Member_Name,
                            Operator_Type = "1",
                            Opr_Date = entity.Create_Date,
                            Opr_Desc = "创建了该订单。",
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo oll in entity.OprLogs)
                        {
                            oll.Order_ID = orderID;
                            isOK = orderOprLogObj.Insert(oll, tw.Transaction);
                            if (!isOK)
                            {                                
                                throw (new Exception("添加订单操作记录失败！"));                                
                            }
                        }

                        //更新“单据号序列号管理表”中的“当前序列号”
                        isOK = BizTransactionBillNoCreator.UpdateSequenceNo("001", Enums.Transaction.BizTransactionType.GIFT_ORDER, tw.Transaction);
                        // Advances the sequence behind the bill number generated above. Failing
                        // here throws, so the order rows already written are undone.
                        if (!isOK)
                        {                            
                            throw (new Exception("更新单据序号失败！"));                            
                        }                        

                        // The cart is cleared last, inside the transaction, so the member keeps
                        // the cart whenever any earlier write fails.
                        cart.ClearCart(tw.Transaction);

                        //提交事务
                        tw.Complete();
                        // wasCreated is set only after Complete, so true means a committed
                        // transaction. Every other exit is either a false validation return or an
                        // exception.
                        wasCreated = true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }//end using

                return wasCreated;
            }
            catch (Exception ex)
            {
                // Rethrows with the method path in front of the message. Only the message text of
                // the caught exception is carried into the new one.
                throw (new Exception(CODE_PATH + "Order.Create(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 取消订单（会员和商家操作员均可操作）
        /// </summary>
        public bool Cancel(int orderID,SystemConfig systemConfig,string operatorType, string operatorCode, string operatorName, string reason, out string errorMsg, params object[] args)
        {
            // Validation failures return false with errorMsg, and write failures inside the
            // transaction throw. The exception is an out-bill charge failure, which returns false
            // with the message ChargeItemOut produced.
            errorMsg = null;

            bool wasUpdated = false;

            // Items are loaded because each line's quantity is returned to stock.
            PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo entity = this.GetEntity(orderID, true);
            if ((entity == null) || (entity.RID == 0))
            {
                errorMsg = "该订单不存在或已经删除！";
                return false;
            }

            // Only orders awaiting confirmation or being prepared can be cancelled; any other
            // status is refused before anything is written.
            if (entity.Order_Status != OrderStatus.Daiqueren && entity.Order_Status != OrderStatus.Peihuozhong)
            {
                errorMsg = "该订单不是“待确认”或“配货中”状态，不能进行该操作！";
                return false;
            }

            //校验会员信息
            MemberBasicInfo member = Member.GetEntity(entity.MemberID);            
            // The member must still exist, because the refund below adds a point entry to that
            // member.
            if ((member == null) || string.IsNullOrEmpty(member.MemberID))
            {
                errorMsg = "该会员不存在或已经删除!";
                return false;
            }

            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // One timestamp is shared by the point entry, the pay log and the
                        // operation log so they line up.
                        DateTime currDateTime = DateTime.Now;

                        //更改订单状态
                        bool succeeded = orderObj.UpdateStatus(entity.RID, OrderStatus.Yiguanbi, tw.Transaction);
                        if (!succeeded)
                        {                            
                            throw (new Exception("更新订单状态失败！"));                            
                        }

                        //退回礼品库存
                        Gift gift = new Gift();
                        foreach (OrderItemInfo item in entity.Items)
                        {
                            //更新礼品 “库存数量”
                            decimal updateStockCount = item.Quantity;//因为是增加库存数量，所以此参数传“正数”
                            // Mirrors Create: the positive quantity goes back to stock, then
                            // statistics drop by one order and by the quantity. An item of 3 gives
                            // stock +3, orders -1 and exchanged amount -3.
                            succeeded = gift.UpdateStockCount(item.Item_Code, updateStockCount, tw.Transaction);
                            if (!succeeded)
                            {                                
                                throw (new Exception("更新 " + item.Item_Name + " 的库存数量失败！"));                                
                            }
                            else
                            {
                                //更新礼品 “统计” -->总共兑换的总计数量、总计兑换的次数 -->取消订单后：总计兑换次数*-1；兑换数量*-1
                                decimal updateExchangeAmount = item.Quantity * -1; //兑换数量
                                int orderTimes = -1;//统计次数-1                                
                                succeeded = gift.UpdateStatInfo(item.Item_Code,orderTimes, updateExchangeAmount, tw.Transaction);
                                if (!succeeded)
                                {                                    
                                    throw (new Exception("更新 " + item.Item_Name + " 的统计失败！"));                                    
                                }
                            }
                        }

                        //退回积分
                        string strTemp = "取消订单，订单号：" + entity.Order_No;
                        // Refunds the order total as a positive point entry. Convert.ToInt32
                        // rounds half to even, so for a non-negative total the refund equals the
                        // amount Create deducted from the same Order_Costs.
                        Member.AddPointBookItem(entity.MemberID, Convert.ToInt32(entity.Order_Costs), currDateTime,
                            operatorCode, operatorName, "", "", strTemp, systemConfig, tw.Transaction);

                        //创建订单支付记录（取消订单，返还积分为“负数”）
                        entity.PayLogs.Clear();
                        // The refund pay log stores the total negated, so 200 becomes -200 and
                        // sums to zero with the 200 entry that Create wrote.
                        entity.PayLogs.Add(new OrderPayLogInfo()
                        {
                            Order_ID = orderID,
                            MemberID = entity.MemberID,
                            Pay_Amount = entity.Order_Costs * -1,//返还积分为负数
                            Pay_Date = currDateTime,
                            Pay_IP = "",
                            Pay_Item = "1",
                            PayType_Code = PayType.Point.ToString("d"),
                            PayType_Name = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayTypeConverter.Convert_Value_ToText(PayType.Point.ToString("d")),
                            Remark = "取消订单，返还积分"
                        });
                        foreach (OrderPayLogInfo opl in entity.PayLogs)
                        {
                            opl.Order_ID = orderID;
                            succeeded = orderPayLogObj.Insert(opl, tw.Transaction);
                            if (!succeeded)
                            {                                
                                throw (new Exception("添加订单支付记录失败！"));                                
                            }
                        }

                        //创建订单操作记录
                        entity.OprLogs.Clear();
                        // Operator type and identity come from the caller, because both members
                        // and shop operators can cancel. The reason is appended to the description
                        // text.
                        entity.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = operatorCode,
                            Operator_Name = operatorName,
                            Operator_Type = operatorType,
                            Opr_Date = currDateTime,
                            Opr_Desc = "取消了该订单，原因为：" + reason,
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo oll in entity.OprLogs)
                        {
                            oll.Order_ID = orderID;
                            succeeded = orderOprLogObj.Insert(oll, tw.Transaction);
                            if (!succeeded)
                            {                                
                                throw (new Exception("添加订单操作记录失败！"));                                
                            }
                        }                        

                        // Out bills are reversed only when operatorType equals ShopOperator's
                        // numeric value as text; a cancel by a member skips this whole block.
                        if (operatorType == ((int)PRINENOR.Modules.Membershop.Core.Enums.GiftShop.OperatorType.ShopOperator).ToString("d"))
                        {
                            //创建取消订单负发货业务的礼品出库单（负单）
                            List<string> outBillNos = null;
                            PRINENOR.Modules.Membershop.Core.Business.Gift.GiftOutHelper giftOutHelper = new PRINENOR.Modules.Membershop.Core.Business.Gift.GiftOutHelper();
                            // Finds the out-bill numbers linked to this order number under link
                            // type "3", the same type Ship uses when it records the links.
                            bool hasOutBills = giftOutHelper.TryGetOutBillNos("3", entity.Order_No, out outBillNos, tw.Transaction);
                            if (hasOutBills)
                            {
                                List<OutBillInfo> outBills = new List<OutBillInfo>();
                                PRINENOR.Modules.Membershop.Core.Business.Gift.OutBill outBillObj = new PRINENOR.Modules.Membershop.Core.Business.Gift.OutBill();
                                foreach (string giftOutBillNo in outBillNos)
                                {
                                    // Each linked bill is loaded with its items and turned into a
                                    // reversal. Bill amount, item quantities and item amounts are
                                    // negated, so quantity 2 becomes -2. Register and checker
                                    // fields are set to the cancelling operator with the current
                                    // time.
                                    OutBillInfo outBillEntity = outBillObj.GetEntityByBillNo(giftOutBillNo, true, tw.Transaction);
                                    //使单据金额为负值
                                    outBillEntity.Bill_Amount = outBillEntity.Bill_Amount * new decimal(-1);
                                    outBillEntity.Register_Code = operatorCode;
                                    outBillEntity.Register_Name = operatorName;
                                    outBillEntity.Register_Date = DateTime.Now;
                                    outBillEntity.Checker_Code = operatorCode;
                                    outBillEntity.Checker_Name = operatorName;
                                    outBillEntity.Check_Date = DateTime.Now;
                                    outBillEntity.Remark = "订单号：" + entity.Order_No;
                                    // Shop code "001" and name "总店" match the values Ship writes
                                    // on its out bills.
                                    outBillEntity.Shop_Code = "001";
                                    outBillEntity.Shop_Name = "总店";
                                    foreach (BillItemInfo biOut in outBillEntity.Items)
                                    {
                                        //使单据数量和单据金额都为负值
                                        biOut.Quantity = biOut.Quantity * new decimal(-1);
                                        biOut.Amount = biOut.Amount * new decimal(-1);
                                    }
                                    outBills.Add(outBillEntity);
                                }
                                PRINENOR.Modules.Membershop.Core.Business.Gift.BillNoHelper billNoHelper = new PRINENOR.Modules.Membershop.Core.Business.Gift.BillNoHelper();
                                PRINENOR.Modules.Membershop.Core.Business.Gift.OutBill outBill = new PRINENOR.Modules.Membershop.Core.Business.Gift.OutBill();
                                foreach (OutBillInfo outBillEntity in outBills)
                                {
                                    // Each reversal gets a fresh number from BillNoHelper with
                                    // category "2", the same call Ship makes, and is posted
                                    // through ChargeItemOut in the shared transaction.
                                    outBillEntity.Bill_No = billNoHelper.GetNewBillNo(outBillEntity.Shop_Code, "2", systemConfig, tw.Transaction);
                                    bool isOK = outBill.ChargeItemOut(outBillEntity, tw.Transaction, out errorMsg);
                                    if (!isOK)
                                    {
                                        // On a charge failure the transaction is rolled back here
                                        // and false is returned with ChargeItemOut's errorMsg,
                                        // without going through the catch.
                                        tw.Rollback();
                                        return false;
                                    }
                                }
                            }
                        }                        

                        //提交事务
                        tw.Complete();
                        wasUpdated = true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }//end using

                return wasUpdated;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.Cancel(...):" + ex.Message));
            }
        }//Cancel

        /// <summary>
        /// 确认订单（商家操作员操作）
        /// </summary>
        public bool Confirm(int orderID, string operatorCode, string operatorName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            bool wasUpdated = false;

            // Only the header matters here, since confirming writes just a status change and one
            // log entry.
            PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo entity = this.GetEntity(orderID, false);
            if ((entity == null) || (entity.RID == 0))
            {
                errorMsg = "该订单不存在或已经删除！";
                return false;
            }

            // Confirm accepts only Daiqueren, and the order then moves to Peihuozhong.
            if (entity.Order_Status != OrderStatus.Daiqueren)
            {
                errorMsg = "该订单不是“待确认”状态，不能进行确认操作！";
                return false;
            }

            //校验会员信息
            MemberBasicInfo member = Member.GetEntity(entity.MemberID);            
            // The member must still exist even though nothing in this method touches points.
            if ((member == null) || string.IsNullOrEmpty(member.MemberID))
            {
                errorMsg = "下单会员不存在或已经删除!";
                return false;
            }

            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        DateTime currDateTime = DateTime.Now;

                        //更改订单状态
                        bool succeeded = orderObj.UpdateStatus(entity.RID, OrderStatus.Peihuozhong, tw.Transaction);
                        if (!succeeded)
                        {                            
                            throw (new Exception("更新订单状态失败！"));                            
                        }                        

                        //创建订单操作记录
                        entity.OprLogs.Clear();
                        // Operator_Type "2" marks a shop-operator action, as in Ship and
                        // TakeByOperator.
                        entity.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = operatorCode,
                            Operator_Name = operatorName,
                            Operator_Type = "2",
                            Opr_Date = currDateTime,
                            Opr_Desc = "确认了该订单。",
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo oll in entity.OprLogs)
                        {
                            oll.Order_ID = orderID;
                            succeeded = orderOprLogObj.Insert(oll, tw.Transaction);
                            if (!succeeded)
                            {                                
                                throw (new Exception("添加订单操作记录失败！"));                                
                            }
                        }

                        //提交事务
                        tw.Complete();
                        wasUpdated = true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }//end using

                return wasUpdated;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.Confirm(...):" + ex.Message));
            }
        }//Confirm

        /// <summary>
        /// 发货（商家操作员操作）
        /// </summary>
        public bool Ship(int orderID, string operatorCode, string operatorName, string kd_company_code,string kd_company_name,string kd_billno, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            bool wasUpdated = false;

            // Loaded with items because each line drives both the stock pre-check and the out
            // bill.
            PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo entity = this.GetEntity(orderID, true);
            if ((entity == null) || (entity.RID == 0))
            {
                errorMsg = "该订单不存在或已经删除！";
                return false;
            }

            // Shipping is allowed straight from Daiqueren as well as from Peihuozhong, so Confirm
            // is not a required step before it.
            if (entity.Order_Status != OrderStatus.Daiqueren && entity.Order_Status != OrderStatus.Peihuozhong)
            {
                errorMsg = "该订单不是“待确认”或“配货中”状态，不能进行该操作！";
                return false;
            }

            //查询订单所包含的礼品明细清单
            List<string> itemCodeList = new List<string>();
            foreach (OrderItemInfo item in entity.Items)
            {
                itemCodeList.Add("'" + EscapeFilterValue(item.Item_Code) + "'");
            }
            string itemCodes = string.Join(",", itemCodeList.ToArray());
            string itemFilter = "Item_Code IN (" + itemCodes + ")";
            // Reads gift settings and stock for shop 001 once, with the same quoted IN list,
            // before the transaction. Both tables feed the pre-check and the out-bill lines below.
            DataTable dtbGift = new PRINENOR.Modules.Membershop.Core.Business.Basic.Gift().GetDataList(itemFilter, "RID ASC");
            DataTable dtbStock = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stock().GetDataList("Stock_Shop_Code='001' AND " + itemFilter, "Stock_ID ASC");
            //在使用“礼品出库单”进行订单发货前，先判断所有需要自动进行库存管理的礼品，库存是否充足
            for (int i = 0; i < entity.Items.Count; i++)
            {
                decimal quantity = entity.Items[i].Quantity;
                string isAutoStockManage = string.Empty;
                string temp_item_code = entity.Items[i].Item_Code;
                string item_name = entity.Items[i].Item_Name;
                if (dtbGift != null && dtbGift.Rows.Count > 0)
                {
                    DataRow[] rowsGift = dtbGift.Select("Item_Code='" + EscapeFilterValue(temp_item_code) + "'");
                    if (rowsGift != null && rowsGift.Length > 0)
                    {
                        isAutoStockManage = rowsGift[0]["Is_Auto_StockManage"].ToString();
                    }
                }
                // Only gifts whose Is_Auto_StockManage equals the Yes value as text are checked; a
                // gift missing from dtbGift keeps an empty flag and is skipped. A missing stock
                // row counts as 0, so 5 ordered against 3 in stock, or against no row, fails.
                if (isAutoStockManage == ((int)IsAutoStockManage.Yes).ToString("d"))
                {
                    decimal temp_stockCount = new decimal(0);
                    DataRow[] rowsStock = dtbStock.Select("Item_Code='" + EscapeFilterValue(temp_item_code) + "'");
                    if (rowsStock != null && rowsStock.Length > 0)
                    {
                        temp_stockCount = Convert.ToDecimal(rowsStock[0]["Stock_Count"].ToString());
                    }
                    if (quantity > temp_stockCount)
                    {
                        errorMsg = item_name + " 库存不足（订购数量:" + quantity.ToString() + "，当前库存:" + temp_stockCount.ToString()
                            + "），请先增加库存或者通过关闭该礼品的“自动库存管理”特性来解除订单发货对库存数量的依赖。";
                        return false;
                    }
                }
            }

            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // The status and shipping details are written before the out bills in the
                        // same transaction, so a later stock failure undoes them as well.
                        DateTime currDateTime = DateTime.Now;

                        //更改订单状态
                        bool succeeded = orderObj.UpdateStatus(entity.RID, OrderStatus.Shangjia_yifahuo, tw.Transaction);
                        if (!succeeded)
                        {
                            throw (new Exception("更新订单状态失败！"));
                        }

                        //记录物流信息
                        succeeded = orderObj.UpdateShipInfo(entity.RID, kd_company_code, kd_company_name, kd_billno, tw.Transaction);
                        if (!succeeded)
                        {
                            throw (new Exception("更新发货信息失败！"));
                        }

                        //创建订单操作记录
                        entity.OprLogs.Clear();
                        entity.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = operatorCode,
                            Operator_Name = operatorName,
                            Operator_Type = "2",
                            Opr_Date = currDateTime,
                            Opr_Desc = "订单发货，快递公司：" + kd_company_name + "，快递单号：" + kd_billno + "。",
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo oll in entity.OprLogs)
                        {
                            oll.Order_ID = orderID;
                            succeeded = orderOprLogObj.Insert(oll, tw.Transaction);
                            if (!succeeded)
                            {
                                throw (new Exception("添加订单操作记录失败！"));
                            }
                        }

                        //创建订单发货的礼品出库单                    
                        List<BillItemInfo> billItems = new List<BillItemInfo>();
                        BillItemInfo billItem = null;
                        // Bill lines are built only for auto-stock-managed gifts, using the same
                        // flag lookup as the pre-check. Price is fixed at zero, so every line
                        // Amount and every bill total come out as 0 whatever the quantity.
                        for (int i = 0; i < entity.Items.Count; i++)
                        {
                            string temp_isAutoStockManage = string.Empty;
                            string temp_item_name = entity.Items[i].Item_Name;
                            string temp_item_code = entity.Items[i].Item_Code;
                            string unit = entity.Items[i].Unit;
                            decimal price = new decimal(0);
                            decimal quantity = entity.Items[i].Quantity;
                            decimal amount = price * quantity;
                            if (dtbGift != null && dtbGift.Rows.Count > 0)
                            {
                                DataRow[] rowsGift = dtbGift.Select("Item_Code='" + EscapeFilterValue(temp_item_code) + "'");
                                if (rowsGift != null && rowsGift.Length > 0)
                                {
                                    temp_isAutoStockManage = rowsGift[0]["Is_Auto_StockManage"].ToString();
                                }
                            }
                            if (temp_isAutoStockManage == ((int)IsAutoStockManage.Yes).ToString("d"))
                            {
                                billItem = new BillItemInfo();

                                billItem.Item_Name = temp_item_name;
                                billItem.Item_Code = temp_item_code;
                                billItem.Unit = unit;
                                billItem.Price = price;
                                billItem.Quantity = quantity;
                                billItem.Amount = price * quantity;

                                billItems.Add(billItem);
                            }
                        }
                        // If no line is auto-managed, no out bill or link is created and shipping
                        // still commits.
                        if (billItems.Count > 0)
                        {
                            //创建一个“出库单头”                           
                            PRINENOR.Modules.Membershop.Core.Models.Gift.OutBillInfo giftOutBill = new PRINENOR.Modules.Membershop.Core.Models.Gift.OutBillInfo();
                            // The header is a template: Bill_No stays empty until each split bill
                            // gets its own number. Status is Checked, the member is receiver with
                            // Receiver_Type "2", and the out class is the exchange category.
                            giftOutBill.Bill_No = string.Empty;
                            giftOutBill.In_Bill_No = "";
                            giftOutBill.Storage_Code = "";
                            giftOutBill.Storage_Name = "";
                            giftOutBill.Out_Class_Code = Enums.StockManage.Gift.OutClass.兑换出库_Code;//出库分类‘礼品兑换出库’
                            giftOutBill.Out_Class_Name = "兑换出库";
                            giftOutBill.Receiver_Code = entity.MemberID;
                            giftOutBill.Receiver_Name = entity.Member_Name;
                            giftOutBill.Receiver_Type = "2";
                            giftOutBill.Register_Code = operatorCode;
                            giftOutBill.Register_Name = operatorName;
                            giftOutBill.Register_Date = DateTime.Now;
                            giftOutBill.Checker_Code = operatorCode;
                            giftOutBill.Checker_Name = operatorName;
                            giftOutBill.Check_Date = DateTime.Now;
                            giftOutBill.Bill_Amount = new decimal(0);
                            giftOutBill.Print_Count = 0;
                            giftOutBill.Last_Print_Date = PRINENOR.Utils.DateHelper.NULL_DATE;//添加单据时，打印日期设置为一最小日期（默认）
                            giftOutBill.Status = ((int)BillStatus.Checked).ToString("d");//单据状态设置为“已审核”
                            giftOutBill.Remark = "订单号：" + entity.Order_No;
                            giftOutBill.Shop_Code = "001"; //默认为总店的（编号 001）
                            giftOutBill.Shop_Name = "总店";//默认为总店的（名称 总店）
                            giftOutBill.Items = billItems;
                            //创建一个“出库单列表”
                            List<PRINENOR.Modules.Membershop.Core.Models.Gift.OutBillInfo> giftOutBills = new List<PRINENOR.Modules.Membershop.Core.Models.Gift.OutBillInfo>();
                            //以当前单据出库为模板，克隆产生所有出库单
                            int itemCountPerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;
                            int billCount = (giftOutBill.Items.Count % itemCountPerBill == 0) ?
                                (giftOutBill.Items.Count / itemCountPerBill) : (giftOutBill.Items.Count / itemCountPerBill + 1);
                            int itemIndex = 0;
                            for (int i = 0; i < billCount; i++)
                            {
                                // itemIndex runs across all bills, so each line is cloned into
                                // exactly one bill and the inner loop stops adding once it passes
                                // the last line. Each bill's amount is the sum of its cloned
                                // lines.
                                PRINENOR.Modules.Membershop.Core.Models.Gift.OutBillInfo obiTemp = giftOutBill.Clone(false);
                                decimal billAmount = new decimal(0.0);
                                for (int j = 0; j < itemCountPerBill; j++)
                                {
                                    if (itemIndex < giftOutBill.Items.Count)
                                    {
                                        BillItemInfo biTemp = giftOutBill.Items[itemIndex].Clone();
                                        obiTemp.Items.Add(biTemp);
                                        billAmount += biTemp.Amount;
                                        itemIndex++;
                                    }
                                }
                                obiTemp.Bill_Amount = billAmount;
                                giftOutBills.Add(obiTemp);
                            }
                            //对每一个出库单进行“出库”(即保存单据、修改库存、创建库存事务日志)
                            PRINENOR.Modules.Membershop.Core.Business.Gift.BillNoHelper bnHelper = new PRINENOR.Modules.Membershop.Core.Business.Gift.BillNoHelper();
                            PRINENOR.Modules.Membershop.Core.Business.Gift.OutBill vshopOutBill = new PRINENOR.Modules.Membershop.Core.Business.Gift.OutBill();
                            foreach (PRINENOR.Modules.Membershop.Core.Models.Gift.OutBillInfo obiTemp in giftOutBills)
                            {
                                //分配单号
                                obiTemp.Bill_No = bnHelper.GetNewBillNo(obiTemp.Shop_Code, "2", systemConfig, tw.Transaction);
                                bool chargeIsOK = vshopOutBill.ChargeItemOut(obiTemp, tw.Transaction,out errorMsg);                                
                                if (!chargeIsOK)
                                {
                                    tw.Rollback();
                                    return false;
                                }
                            }
                            //创建VShop前台的订单发货单和礼品出库单之间的对照关系
                            //注：在会员取消一个已经发货的订单时，会更加这些对照关系来寻找到这个出库单信息
                            foreach (PRINENOR.Modules.Membershop.Core.Models.Gift.OutBillInfo obiTemp in giftOutBills)
                            {
                                // Links are written only after every bill has posted, using link
                                // type "3" and the order number, which Cancel looks up. A failed
                                // insert throws and undoes all of the shipment.
                                bool isInserted = new PRINENOR.Modules.Membershop.Core.Business.Gift.GiftOutHelper().InsertGiftOutBill("3",entity.Order_No, obiTemp.Bill_No, tw.Transaction);
                                if (!isInserted)
                                {
                                    throw (new Exception("创建订单发货业务与礼品出库单的对照关系！"));
                                }
                            }
                        }                                          

                        //提交事务
                        tw.Complete();
                        wasUpdated = true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }//end using

                return wasUpdated;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.Ship(...):" + ex.Message));
            }
        }//Ship

        /// <summary>
        /// 确认收货（商家操作员操作）
        /// </summary>
        public bool TakeByOperator(int orderID,string operatorCode, string operatorName,out string errorMsg, params object[] args)
        {
            errorMsg = null;

            bool wasUpdated = false;

            PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo entity = this.GetEntity(orderID, false);
            if ((entity == null) || (entity.RID == 0))
            {
                errorMsg = "该订单不存在或已经删除！";
                return false;
            }

            // Receipt can be recorded while the order is still Peihuozhong, not only after
            // shipping; both paths set Guke_yishouhuo.
            if (entity.Order_Status != OrderStatus.Peihuozhong && entity.Order_Status != OrderStatus.Shangjia_yifahuo)
            {
                errorMsg = "该订单不是“配货中”或“商家已发货”状态，不能进行该操作！";
                return false;
            }

            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        DateTime currDateTime = DateTime.Now;

                        bool succeeded = orderObj.UpdateStatus(entity.RID, OrderStatus.Guke_yishouhuo, tw.Transaction);
                        if (!succeeded)
                        {                            
                            throw (new Exception("更新订单状态失败！"));                            
                        }

                        //创建订单操作记录
                        entity.OprLogs.Clear();
                        // Logged as operator type "2" with the operator's identity. TakeByMember
                        // differs only by logging type "1" with the member's identity.
                        entity.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = operatorCode,
                            Operator_Name = operatorName,
                            Operator_Type = "2",
                            Opr_Date = currDateTime,
                            Opr_Desc = "确认收货。",
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo oll in entity.OprLogs)
                        {
                            oll.Order_ID = orderID;
                            succeeded = orderOprLogObj.Insert(oll, tw.Transaction);
                            if (!succeeded)
                            {                                
                                throw (new Exception("添加订单操作记录失败！"));                                
                            }
                        }                        

                        //提交事务
                        tw.Complete();
                        wasUpdated = true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }//end using

                return wasUpdated;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.TakeByOperator(...):" + ex.Message));
            }
        }//TakeByOperator

        /// <summary>
        /// 确认收货（会员操作）
        /// </summary>
        public bool TakeByMember(int orderID, string memberID, string memberName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            bool wasUpdated = false;

            PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo entity = this.GetEntity(orderID, false);
            if ((entity == null) || (entity.RID == 0))
            {
                errorMsg = "该订单不存在或已经删除！";
                return false;
            }

            // Same status rule and change as TakeByOperator: Peihuozhong or Shangjia_yifahuo moves
            // to Guke_yishouhuo.
            if (entity.Order_Status != OrderStatus.Peihuozhong && entity.Order_Status != OrderStatus.Shangjia_yifahuo)
            {
                errorMsg = "该订单不是“配货中”或“商家已发货”状态，不能进行该操作！";
                return false;
            }

            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        DateTime currDateTime = DateTime.Now;

                        bool succeeded = orderObj.UpdateStatus(entity.RID, OrderStatus.Guke_yishouhuo, tw.Transaction);
                        if (!succeeded)
                        {                            
                            throw (new Exception("更新订单状态失败！"));                            
                        }

                        //创建订单操作记录
                        entity.OprLogs.Clear();
                        // The member is recorded as operator with type "1", the same type Create
                        // uses.
                        entity.OprLogs.Add(new OrderOprLogInfo()
                        {
                            Order_ID = orderID,
                            Operator_Code = memberID,
                            Operator_Name = memberName,
                            Operator_Type = "1",
                            Opr_Date = currDateTime,
                            Opr_Desc = "确认收货。",
                            Opr_IP = ""
                        });
                        foreach (OrderOprLogInfo oll in entity.OprLogs)
                        {
                            oll.Order_ID = orderID;
                            succeeded = orderOprLogObj.Insert(oll, tw.Transaction);
                            if (!succeeded)
                            {                                
                                throw (new Exception("添加订单操作记录失败！"));                                
                            }
                        }                       

                        //提交事务
                        tw.Complete();
                        wasUpdated = true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }//end using

                return wasUpdated;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.TakeByMember(...):" + ex.Message));
            }
        }//TakeByMember

        /// <summary>
        /// 删除订单
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Goes straight to the data-access delete by RID. Nothing in this method returns
                // points or stock, and errorMsg is always null.
                return orderObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.Delete(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 根据RID，获取订单实体对象
        /// </summary>
        /// <param name="rID">订单编号</param>
        /// <param name="loadItems">是否加载订单明细</param>
        /// <returns>订单实体对象</returns>
        public PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo GetEntity(int rID,bool loadItems)
        {
            try
            {
                // A null header or one with RID 0 is returned as it is, without items, and callers
                // treat that as not found.
                PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo order = this.orderObj.GetEntity(rID);
                if (order != null && order.RID != 0)
                {
                    List<OrderItemInfo> items = new List<OrderItemInfo>();
                    // Item rows are read here by Order_ID, sorted by RID. Any column holding
                    // DBNull leaves that property at its default.
                    DataTable dtbItems = orderItemObj.GetDataList("Order_ID=" + rID.ToString(), "RID ASC");
                    OrderItemInfo itemInfo = null;
                    for (int i = 0; i < dtbItems.Rows.Count; i++)
                    {
                        itemInfo = new OrderItemInfo();
                        DataRow dr = dtbItems.Rows[i];
                        if (dr["RID"] != DBNull.Value)
                        {
                            itemInfo.RID = Convert.ToInt32(dr["RID"]);
                        }
                        if (dr["Order_ID"] != DBNull.Value)
                        {
                            itemInfo.Order_ID = Convert.ToInt32(dr["Order_ID"]);
                        }
                        if (dr["Item_ID"] != DBNull.Value)
                        {
                            itemInfo.Item_ID = Convert.ToInt32(dr["Item_ID"]);
                        }
                        if (dr["Item_Type"] != DBNull.Value)
                        {
                            itemInfo.Item_Type = dr["Item_Type"].ToString();
                        }
                        if (dr["Item_Category"] != DBNull.Value)
                        {
                            itemInfo.Item_Category = dr["Item_Category"].ToString();
                        }
                        if (dr["Item_Code"] != DBNull.Value)
                        {
                            itemInfo.Item_Code = dr["Item_Code"].ToString();
                        }
                        if (dr["Item_Name"] != DBNull.Value)
                        {
                            itemInfo.Item_Name = dr["Item_Name"].ToString();
                        }
                        if (dr["Unit"] != DBNull.Value)
                        {
                            itemInfo.Unit = dr["Unit"].ToString();
                        }
                        if (dr["Price"] != DBNull.Value)
                        {
                            itemInfo.Price = Convert.ToDecimal(dr["Price"]);
                        }
                        if (dr["Quantity"] != DBNull.Value)
                        {
                            itemInfo.Quantity = Convert.ToDecimal(dr["Quantity"]);
                        }
                        if (dr["Amount"] != DBNull.Value)
                        {
                            itemInfo.Amount = Convert.ToDecimal(dr["Amount"]);
                        }
                        if (dr["Item_Image"] != DBNull.Value)
                        {
                            itemInfo.Item_Image = dr["Item_Image"].ToString();
                        }
                        items.Add(itemInfo);
                    }//end for
                    // The built list replaces whatever Items the data-access entity held.
                    order.Items = items;
                }
                return order;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.GetEntity(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 获取订单支付信息列表
        /// </summary>
        public DataTable GetOrderPayLogDataList(int orderID, string orderBy)
        {
            try
            {
                // The filter is built from an int, so it needs no quoting; orderBy is passed
                // through unchanged.
                string sqlFilter = "Order_ID=" + orderID.ToString();
                return this.orderPayLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.GetOrderPayLogDataList(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 获取订单操作信息信息列表
        /// </summary>
        public DataTable GetOrderOprLogDataList(int orderID, string orderBy)
        {
            try
            {
                // Same pattern as the pay-log read: an int filter on Order_ID, with orderBy passed
                // through unchanged.
                string sqlFilter = "Order_ID=" + orderID.ToString();
                return this.orderOprLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.GetOrderOprLogDataList(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 根据SQL条件表达式和排序表达式，获取订单数据集DataTable
        /// </summary>
        /// <param name="sqlFilter">SQL条件表达式</param>
        /// <param name="orderBy">SQL排序表达式</param>
        /// <returns>订单数据集DataTable</returns>
        public DataTable GetDataList(string sqlFilter,string orderBy)
        {
            try
            {
                // sqlFilter and orderBy reach the data layer unchanged, so callers must quote any
                // string values themselves, for example by doubling single quotes.
                return orderObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.GetDataList(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 根据过滤表达式及排序表达式，获取准备分页的数据集
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging arguments and expressions are forwarded unchanged; a failure is rethrown
                // with the method path.
                return orderObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.GetDataList(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 根据指定过滤条件，获取记录条数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes the same raw filter form as GetDataList and returns the data layer's
                // count.
                return orderObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.GetDataListCnt(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 根据查询条件，获取订单实体对象列表
        /// </summary>
        /// <param name="sqlCondition">SQL条件表达式</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns>订单实体对象列表</returns>
        public List<PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Rows become OrderInfo objects without items; use GetEntity when the lines are
                // needed.
                DataTable dtb = orderObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.GetList(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 根据过滤表达式及排序表达式，获取准备分页的数据集
        /// </summary>
        public List<PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same conversion for a single page, so these entities also have no items.
                DataTable dtb = orderObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.GetList(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 将订单数据集合转换为订单对象列表
        /// </summary>
        /// <param name="dtb">订单数据集合</param>
        /// <returns>订单对象列表</returns>
        private List<PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo> list = new List<PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo>();
            PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo viTemp = null;
            // Every column read below must exist in dtb, because indexing a missing column throws
            // ArgumentException. A DBNull value leaves the property at its default, and an empty
            // table gives an empty list.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                viTemp = new PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo();
                DataRow dr = dtb.Rows[i];
                if (dr["RID"] != DBNull.Value)
                {
                    viTemp.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Order_No"] != DBNull.Value)
                {
                    viTemp.Order_No = dr["Order_No"].ToString();
                }
                if (dr["MemberID"] != DBNull.Value)
                {
                    viTemp.MemberID = dr["MemberID"].ToString();
                }
                if (dr["Member_Name"] != DBNull.Value)
                {
                    viTemp.Member_Name = dr["Member_Name"].ToString();
                }
                if (dr["Order_Costs"] != DBNull.Value)
                {
                    viTemp.Order_Costs = Convert.ToDecimal(dr["Order_Costs"]);
                }
                if (dr["Freight"] != DBNull.Value)
                {
                    viTemp.Freight = Convert.ToDecimal(dr["Freight"]);
                }                
                if (dr["PayType_Code"] != DBNull.Value)
                {
                    viTemp.PayType_Code = dr["PayType_Code"].ToString();
                }
                if (dr["PayType_Name"] != DBNull.Value)
                {
                    viTemp.PayType_Name = dr["PayType_Name"].ToString();
                }
                if (dr["Order_TransactionType"] != DBNull.Value)
                {
                    viTemp.Order_TransactionType = dr["Order_TransactionType"].ToString();
                }
                if (dr["Delivery_Code"] != DBNull.Value)
                {
                    viTemp.Delivery_Code = dr["Delivery_Code"].ToString();
                }
                if (dr["Delivery_Name"] != DBNull.Value)
                {
                    viTemp.Delivery_Name = dr["Delivery_Name"].ToString();
                }
                if (dr["Customer_Name"] != DBNull.Value)
                {
                    viTemp.Customer_Name = dr["Customer_Name"].ToString();
                }
                if (dr["Customer_Mobile"] != DBNull.Value)
                {
                    viTemp.Customer_Mobile = dr["Customer_Mobile"].ToString();
                }
                if (dr["Customer_Phone"] != DBNull.Value)
                {
                    viTemp.Customer_Phone = dr["Customer_Phone"].ToString();
                }
                if (dr["Customer_Email"] != DBNull.Value)
                {
                    viTemp.Customer_Email = dr["Customer_Email"].ToString();
                }
                if (dr["Province_Code"] != DBNull.Value)
                {
                    viTemp.Province_Code = dr["Province_Code"].ToString();
                }
                if (dr["Province_Name"] != DBNull.Value)
                {
                    viTemp.Province_Name = dr["Province_Name"].ToString();
                }
                if (dr["City_Code"] != DBNull.Value)
                {
                    viTemp.City_Code = dr["City_Code"].ToString();
                }
                if (dr["City_Name"] != DBNull.Value)
                {
                    viTemp.City_Name = dr["City_Name"].ToString();
                }
                if (dr["District_Code"] != DBNull.Value)
                {
                    viTemp.District_Code = dr["District_Code"].ToString();
                }
                if (dr["District_Name"] != DBNull.Value)
                {
                    viTemp.District_Name = dr["District_Name"].ToString();
                }
                if (dr["Address"] != DBNull.Value)
                {
                    viTemp.Address = dr["Address"].ToString();
                }
                if (dr["Order_Status"] != DBNull.Value)
                {
                    viTemp.Order_Status = dr["Order_Status"].ToString();
                }
                if (dr["Create_Date"] != DBNull.Value)
                {
                    viTemp.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                }
                if (dr["Express_Company_Code"] != DBNull.Value)
                {
                    viTemp.Express_Company_Code = dr["Express_Company_Code"].ToString();
                }
                if (dr["Express_Company_Name"] != DBNull.Value)
                {
                    viTemp.Express_Company_Name = dr["Express_Company_Name"].ToString();
                }
                if (dr["TrackingNo"] != DBNull.Value)
                {
                    viTemp.TrackingNo = dr["TrackingNo"].ToString();
                }
                
                // One entity is added per row, keeping the table's row order.
                list.Add(viTemp);
            }
            return list;
        }

        /// <summary>
        /// 根据SQL条件表达式和排序表达式，获取订单明细数据集DataTable
        /// </summary>
        /// <param name="sqlFilter">SQL条件表达式</param>
        /// <param name="orderBy">SQL排序表达式</param>
        /// <returns>订单明细数据集DataTable</returns>
        public DataTable GetOrderItemDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Raw filter, as with GetDataList, over the same item records that GetEntity reads
                // by Order_ID.
                return orderItemObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Order.GetOrderItemDataList(...):" + ex.Message));
            }
        }
    }
}
