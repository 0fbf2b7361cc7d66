/*
 * Runs a shop order through its life: Create checks a member's items out into a new order, and
 * Prepare, Ship, UpdateExpressTrackingNo, Finish and Close move an existing order on. Create and
 * Close each open their own ReadCommitted transaction so that the stock change, the order rows and
 * the operation log commit or roll back together, and they rethrow any failure with the method
 * name prefixed. The other steps load the order, check its status in memory, then pass a SET
 * clause to ChangeStatus. ChangeStatus updates the row only if Order_Status still equals the value
 * just read, and logs in the same transaction. Business refusals come back as false with a message
 * in errorInfo; database failures come back as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 商城订单：下单（扣库存、清购物车）、查询，以及后台的配货、发货、签收、关闭。
    /// 状态流转（Enums.Order.Status）：103/107 -> 110 配货中 -> 113 已发货 -> 116 已完成；未发货未支付的可关闭（203）。
    /// 实时交易的订单（107）须已支付才能配货。
    /// </summary>
    public partial class Order
    {
        /// <summary>
        /// Static gateways shared by every Order instance: orders is keyed on Order_ID and
        /// orderItems on RID, and each read and write in this part goes through them or through
        /// SQLHelper.
        /// </summary>
        private static readonly TableGateway<OrderInfo> orders = new TableGateway<OrderInfo>("Shop_Orders", "Order_ID");
        private static readonly TableGateway<OrderItemInfo> orderItems = new TableGateway<OrderItemInfo>("Shop_Order_Items", "RID");

        /// <summary>
        /// 创建订单：写入订单及明细，扣减库存，记录操作日志，并把已下单的商品从会员的购物车中移出
        /// </summary>
        public bool Create(OrderInfo model, PRINENOR.FX.Core.Config.SystemConfig systemConfig, PRINENOR.Modules.Shop.Core.Config.SystemConfig shopConfig, out int orderID, out string errorInfo)
        {
            orderID = 0;
            errorInfo = null;
            if (model.Items.Count == 0)
            {
                errorInfo = "01|商品清单不能为空！";
                return false;
            }
            // One transaction covers stock, order, items, log, flash-sale count and cart, so a
            // failure in any step undoes all the earlier ones.
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    List<string> productIDs = new List<string>();
                    foreach (OrderItemInfo item in model.Items)
                    {
                        // Stock is taken before the order row exists, so a shortage on any item
                        // rolls back the stock already taken for earlier items and writes nothing.
                        if (!Commodity.Product.TakeStock(item.Product_ID, item.SKU_ID, item.Quantity, trans.Transaction))
                        {
                            // Rolled back explicitly before returning, because the using block
                            // does not commit on a plain return.
                            trans.Rollback();
                            errorInfo = "01|商品“" + item.Product_Name + "”库存不足！";
                            return false;
                        }
                        productIDs.Add(item.Product_ID.ToString());
                    }
                    // The new key from the insert is copied onto the model and every item, so the
                    // item rows and the log point at this order.
                    orderID = orders.Insert(model, trans.Transaction);
                    model.Order_ID = orderID;
                    foreach (OrderItemInfo item in model.Items)
                    {
                        item.Order_ID = orderID;
                        orderItems.Insert(item, trans.Transaction);
                    }
                    // Always logged as a member action, with the order's Create_Date as the log
                    // time.
                    dalObj.InsertOprLog(orderID, OPERATOR_MEMBER, model.MemberID, model.Member_Name, model.Create_Date, "会员提交订单", trans.Transaction);
                    // Sums the quantities across items, e.g. 2 + 3 gives 5 added to the activity,
                    // inside the same transaction as the stock deduction.
                    if (model.Order_Type == "2" && model.Activity_ID > 0)   // 抢购订单：活动的已抢购量加上本单数量
                    {
                        int quantity = 0;
                        foreach (OrderItemInfo item in model.Items) quantity += (int)item.Quantity;
                        Operation.Flashsale.Activity.AddOrderedQuantity(model.Activity_ID, quantity, trans.Transaction);
                    }

                    string cartError;
                    // The cart is looked up by member; when none comes back, the cart step is
                    // skipped and the order still commits.
                    ShoppingCart cart = ShoppingCart.TakeCart(model.MemberID, null, out cartError);
                    // Product IDs are passed joined by commas, e.g. items of products 5 and 8 give
                    // "5,8"; two SKUs of one product list its ID twice.
                    if (cart != null) cart.ClearCart(string.Join(",", productIDs.ToArray()), trans.Transaction);

                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    // orderID is reset so that callers who catch the exception do not see a key
                    // from the rolled-back insert.
                    trans.Rollback();
                    orderID = 0;
                    throw new Exception("Shop.Core.Sale.Order.Create(...):" + e.Message);
                }
            }
        }

        private const string OPERATOR_MEMBER = "1"; // CommonEntities OperatorType.Member, as the member centre passes for its order steps

        /// <summary>
        /// 按订单ID取订单；没有时返回空订单（Order_ID为0）
        /// </summary>
        public OrderInfo GetEntity(int orderID, bool loadItems)
        {
            // Items are loaded only for a found order (Order_ID not 0), so a missing order keeps
            // whatever Items the gateway's empty object carries.
            OrderInfo info = orders.GetEntity(orderID);
            if (loadItems && info.Order_ID != 0) LoadItems(info);
            return info;
        }

        /// <summary>
        /// Same as GetEntity but looks the order up by its Order_No column.
        /// </summary>
        private static OrderInfo GetFullEntity(string orderNo, bool loadItems)
        {
            OrderInfo info = orders.GetEntityBy("Order_No", orderNo);
            if (loadItems && info.Order_ID != 0) LoadItems(info);
            return info;
        }

        private static void LoadItems(OrderInfo info)
        {
            // Items are read in RID order, which is the order in which Create inserted them.
            info.Items = orderItems.GetList("Order_ID=@Order_ID", "RID ASC", TableGateway<OrderItemInfo>.MakeParam("@Order_ID", info.Order_ID));
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return orders.GetDataList(sqlFilter, orderBy);
        }

        public DataTable GetTopXDataList(int topN, string sqlFilter, string orderBy)
        {
            return orders.GetDataList(topN, sqlFilter, orderBy);
        }

        /// <summary>
        /// 订单的支付记录
        /// </summary>
        public DataTable GetOrderPayLogDataList(int orderID, string orderBy)
        {
            // Only Order_ID is bound as a parameter; orderBy is placed into the SQL text as given.
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,
                "SELECT * FROM " + DBConfig.Tb_Prefix + "Shop_Order_PayLogs WHERE Order_ID=@Order_ID ORDER BY " + orderBy,
                SQLHelper.MakeInParam("@Order_ID", SqlDbType.Int, orderID)).Tables[0];
        }

        /// <summary>
        /// 订单的操作记录
        /// </summary>
        public DataTable GetOrderOprLogDataList(int orderID, string orderBy)
        {
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,
                "SELECT * FROM " + DBConfig.Tb_Prefix + "Shop_OrderOprLogs WHERE Order_ID=@Order_ID ORDER BY " + orderBy,
                SQLHelper.MakeInParam("@Order_ID", SqlDbType.Int, orderID)).Tables[0];
        }

        /// <summary>
        /// 配货（待确认 -> 配货中）；实时交易的订单须已支付
        /// </summary>
        public bool Prepare(int orderID, string operatorType, string operatorCode, string operatorName, out string errorInfo)
        {
            OrderInfo info = orders.GetEntity(orderID);
            if (!CheckExists(info, out errorInfo)) return false;
            // A WaitConfirm order can be prepared at once; a WaitPay order only once Is_Payed is
            // "1". Every other status is refused.
            bool canPrepare = info.Order_Status == Enums.Order.Status.WaitConfirm || (info.Order_Status == Enums.Order.Status.WaitPay && info.Is_Payed == "1");
            if (!canPrepare)
            {
                errorInfo = info.Order_Status == Enums.Order.Status.WaitPay ? "订单尚未支付，不能配货！" : "订单当前的状态不能配货！";
                return false;
            }
            // No extra parameters are needed; ChangeStatus keeps only @Order_Status plus the key
            // and old-status guards.
            return ChangeStatus(info, Enums.Order.Status.Preparing, "Order_Status=@Order_Status", null, operatorType, operatorCode, operatorName, "订单配货", out errorInfo);
        }

        /// <summary>
        /// 发货（配货中 -> 已发货），记录物流公司与快递单号
        /// </summary>
        public bool Ship(int orderID, string operatorType, string operatorCode, string operatorName, string expressCompanyCode, string expressCompanyName, string expressTrackingNo, object systemConfig, out string errorInfo)
        {
            OrderInfo info = orders.GetEntity(orderID);
            if (!CheckExists(info, out errorInfo)) return false;
            if (info.Order_Status != Enums.Order.Status.Preparing)
            {
                errorInfo = "只有配货中的订单才能发货！";
                return false;
            }
            // Null courier fields are stored as empty strings; Shipped_Date takes the @Date value
            // ChangeStatus creates with DateTime.Now.
            return ChangeStatus(info, Enums.Order.Status.Shipped,
                "Order_Status=@Order_Status,Is_Shipped='1',Shipped_Date=@Date,Express_Company_Code=@Code,Express_Company_Name=@Name,Express_TrackingNo=@TrackingNo",
                new[] { SQLHelper.MakeInParam("@Code", SqlDbType.NVarChar, expressCompanyCode ?? ""),
                        SQLHelper.MakeInParam("@Name", SqlDbType.NVarChar, expressCompanyName ?? ""),
                        SQLHelper.MakeInParam("@TrackingNo", SqlDbType.NVarChar, expressTrackingNo ?? "") },
                operatorType, operatorCode, operatorName, "订单发货，物流：" + expressCompanyName + " " + expressTrackingNo, out errorInfo);
        }

        /// <summary>
        /// 更新已发货订单的物流公司与快递单号
        /// </summary>
        public bool UpdateExpressTrackingNo(int orderID, string operatorType, string operatorCode, string operatorName, string expressCompanyCode, string expressCompanyName, string expressTrackingNo, object systemConfig, out string errorInfo)
        {
            OrderInfo info = orders.GetEntity(orderID);
            if (!CheckExists(info, out errorInfo)) return false;
            if (info.Is_Shipped != "1")
            {
                errorInfo = "订单尚未发货！";
                return false;
            }
            // Passing the current status as the new one and leaving Order_Status out of the SET
            // clause changes only the courier columns. The old-status guard still rejects the
            // update if the status moved since it was read.
            return ChangeStatus(info, info.Order_Status,
                "Express_Company_Code=@Code,Express_Company_Name=@Name,Express_TrackingNo=@TrackingNo",
                new[] { SQLHelper.MakeInParam("@Code", SqlDbType.NVarChar, expressCompanyCode ?? ""),
                        SQLHelper.MakeInParam("@Name", SqlDbType.NVarChar, expressCompanyName ?? ""),
                        SQLHelper.MakeInParam("@TrackingNo", SqlDbType.NVarChar, expressTrackingNo ?? "") },
                operatorType, operatorCode, operatorName, "更新快递单号：" + expressCompanyName + " " + expressTrackingNo, out errorInfo);
        }

        /// <summary>
        /// 签收（已发货 -> 已完成）
        /// </summary>
        public bool Finish(int orderID, string operatorType, string operatorCode, string operatorName, out string errorInfo)
        {
            OrderInfo info = orders.GetEntity(orderID);
            if (!CheckExists(info, out errorInfo)) return false;
            if (info.Order_Status != Enums.Order.Status.Shipped)
            {
                errorInfo = "只有已发货的订单才能签收！";
                return false;
            }
            return ChangeStatus(info, Enums.Order.Status.Finished, "Order_Status=@Order_Status", null, operatorType, operatorCode, operatorName, "订单签收", out errorInfo);
        }

        /// <summary>
        /// 关闭订单（未发货且未支付），退回库存
        /// </summary>
        public bool Close(int orderID, string operatorType, string operatorCode, string operatorName, string reason, PRINENOR.FX.Core.Config.SystemConfig systemConfig, PRINENOR.Modules.Shop.Core.Config.SystemConfig shopConfig, out string errorInfo)
        {
            // Items are loaded because each one's quantity must go back to stock.
            OrderInfo info = GetEntity(orderID, true);
            if (!CheckExists(info, out errorInfo)) return false;
            // The checks read the flags as well as the status, so an order that is paid or shipped
            // is refused whatever its Order_Status says.
            if (info.Is_Shipped == "1" || info.Is_Payed == "1" || info.Order_Status == Enums.Order.Status.Closed || info.Order_Status == Enums.Order.Status.Finished)
            {
                errorInfo = "已支付、已发货或已关闭的订单不能关闭！";
                return false;
            }
            if (string.IsNullOrEmpty(reason))
            {
                errorInfo = "请填写关闭原因！";
                return false;
            }
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    // A negative quantity makes TakeStock put stock back, e.g. an item of 3 adds
                    // 3.
                    foreach (OrderItemInfo item in info.Items)
                        Commodity.Product.TakeStock(item.Product_ID, item.SKU_ID, -item.Quantity, trans.Transaction);
                    // The closed status is written as a literal in the SET clause, and the WHERE
                    // matches on Order_ID alone.
                    orders.UpdateFields("Order_Status='203',Close_Reason=@Reason", "Order_ID=@Order_ID", trans.Transaction,
                        SQLHelper.MakeInParam("@Reason", SqlDbType.NVarChar, reason),
                        SQLHelper.MakeInParam("@Order_ID", SqlDbType.Int, orderID));
                    dalObj.InsertOprLog(orderID, operatorType, operatorCode, operatorName, DateTime.Now, "关闭订单，原因：" + reason, trans.Transaction);
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    throw new Exception("Shop.Core.Sale.Order.Close(...):" + e.Message);
                }
            }
        }

        private static bool CheckExists(OrderInfo info, out string errorInfo)
        {
            errorInfo = null;
            // Treats both null and an empty entity (Order_ID 0) as a missing order.
            if (info == null || info.Order_ID == 0)
            {
                errorInfo = "订单不存在或已经删除！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Updates the order to newStatus with setClause as the SET list. The update happens only
        /// if the row still has the status that was read into info; if not, it returns false with a
        /// retry message. A successful update is logged in the same transaction.
        /// </summary>
        private bool ChangeStatus(OrderInfo info, string newStatus, string setClause, SqlParameter[] extra, string operatorType, string operatorCode, string operatorName, string desc, out string errorInfo)
        {
            errorInfo = null;
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    // Common parameters are built every time; a setClause may use @Order_Status
                    // and @Date without supplying them.
                    List<SqlParameter> parms = new List<SqlParameter>();
                    parms.Add(SQLHelper.MakeInParam("@Order_Status", SqlDbType.NVarChar, newStatus));
                    parms.Add(SQLHelper.MakeInParam("@Date", SqlDbType.DateTime, DateTime.Now));
                    parms.Add(SQLHelper.MakeInParam("@Order_ID", SqlDbType.Int, info.Order_ID));
                    parms.Add(SQLHelper.MakeInParam("@OldStatus", SqlDbType.NVarChar, info.Order_Status));
                    if (extra != null) parms.AddRange(extra);
                    string usedSet = setClause;
                    // 只带出语句中用到的参数
                    parms.RemoveAll(p => !usedSet.Contains(p.ParameterName) && p.ParameterName != "@Order_ID" && p.ParameterName != "@OldStatus");
                    // Zero rows means another request changed the status (or deleted the order)
                    // after it was read, so nothing is logged and the transaction is rolled back.
                    if (orders.UpdateFields(setClause, "Order_ID=@Order_ID AND Order_Status=@OldStatus", trans.Transaction, parms.ToArray()) == 0)
                    {
                        trans.Rollback();
                        errorInfo = "订单状态已被修改，请刷新后重试！";
                        return false;
                    }
                    dalObj.InsertOprLog(info.Order_ID, operatorType, operatorCode, operatorName, DateTime.Now, desc, trans.Transaction);
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    throw new Exception("Shop.Core.Sale.Order.ChangeStatus(...):" + e.Message);
                }
            }
        }
    }
}
