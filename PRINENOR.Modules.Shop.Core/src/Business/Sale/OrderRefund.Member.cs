/*
 * Handles the member's side of a refund request: submit, edit and resubmit, cancel, ship goods
 * back, and remove a proof image. Each changing method first reloads the stored request or order
 * and checks it, using its own tests, CheckAmount or CheckStatus, and returns false with a message
 * on failure. Create and the status changes then do all their writes in one transaction through
 * Run and add one operation log row; ChangeStatus moves a request only if the status it read is
 * still in place. DeleteRefundImage deletes directly, without a transaction or a log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Enums.Refund;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 退单(服务)申请：会员中心的提交、修改重新申请、取消、寄回商品、删除凭证图片。
    /// 状态流转见 Enums.Refund.RefundStatus；每一步写一条处理记录（va_Shop_OrderRefundOprLogs），并把申请的状态带到原订单上。
    /// </summary>
    public partial class OrderRefund
    {
        /// <summary>
        /// Static gateways shared by all instances; items and images point to their request through
        /// Refund_ID and are read back in RID order.
        /// </summary>
        private static readonly TableGateway<OrderRefundItemInfo> refundItems = new TableGateway<OrderRefundItemInfo>("Shop_OrderRefund_Items", "RID");
        private static readonly TableGateway<OrderRefundImageInfo> refundImages = new TableGateway<OrderRefundImageInfo>("Shop_OrderRefund_Images", "RID");
        private static readonly TableGateway<OrderRefundOprLogInfo> refundOprLogs = new TableGateway<OrderRefundOprLogInfo>("Shop_OrderRefundOprLogs", "RID", false);
        /// <summary>
        /// Used both to read the original order and to write its refund columns, keyed on Order_ID.
        /// </summary>
        private static readonly TableGateway<OrderInfo> refundOrders = new TableGateway<OrderInfo>("Shop_Orders", "Order_ID");

        /// <summary>
        /// 取退单申请（只取申请本身，loadItems 时带出商品）
        /// </summary>
        public OrderRefundInfo GetEntity(int refundID, bool loadItems)
        {
            return GetEntity(refundID, loadItems, false, false);
        }

        /// <summary>
        /// 按退单号取退单申请（同一订单取消后再申请时取最新的一条）；没有时返回空对象（RID为0）
        /// </summary>
        public OrderRefundInfo GetEntity(string refundNo, bool loadItems, bool loadImages, bool loadOprLogs)
        {
            // A refund number can recur when a request is canceled and another is posted, so RID
            // DESC puts the newest first; a null number is searched as an empty string.
            List<OrderRefundInfo> list = refunds.GetList("Refund_No=@Refund_No", "RID DESC", TableGateway<OrderRefundInfo>.MakeParam("@Refund_No", refundNo ?? ""));
            // The first row only supplies its RID; the full entity and its details are then loaded
            // by id.
            return list.Count == 0 ? new OrderRefundInfo() : GetEntity(list[0].RID, loadItems, loadImages, loadOprLogs);
        }

        private static void LoadDetails(OrderRefundInfo info, bool loadItems, bool loadImages)
        {
            if (loadItems) info.Items = refundItems.GetList("Refund_ID=@ID", "RID ASC", Param("@ID", info.RID));
            if (loadImages) info.Images = refundImages.GetList("Refund_ID=@ID", "RID ASC", Param("@ID", info.RID));
        }

        /// <summary>
        /// 会员提交退单申请：写入申请、商品与图片，原订单记为已申请退单
        /// </summary>
        public bool Create(OrderRefundInfo info, string operatorType, string operatorCode, string operatorName, out string errorInfo)
        {
            // The order is read from the database rather than taken from info, and its MemberID
            // later replaces info's, so the request belongs to the order's member.
            OrderInfo order = refundOrders.GetEntity(info.Order_ID);
            if (order.Order_ID == 0)
            {
                errorInfo = "订单不存在或已经删除！";
                return false;
            }
            if (order.Order_Status == Enums.Order.Status.Closed)
            {
                errorInfo = "订单已关闭，不能申请退单！";
                return false;
            }
            // Cancel resets this flag to '0', which is what lets a canceled order pass this check
            // again.
            if (order.Is_Refund_Post == "1")
            {
                errorInfo = "该订单已经申请过退单！";
                return false;
            }
            // The request is refused only when neither flag is '1': for example, paid and
            // unshipped passes, while unpaid and unshipped is refused.
            if (order.Is_Payed != "1" && order.Is_Shipped != "1")
            {
                errorInfo = "订单尚未付款也未发货，不需退单，可直接取消订单！";
                return false;
            }
            if (!CheckAmount(info.Expect_Refund_Amount, order, out errorInfo)) return false;

            // Create_Date is the server time; Refund_Post_Date comes from the caller and is copied
            // to the order below.
            info.MemberID = order.MemberID;
            info.Create_Date = DateTime.Now;
            // The request, items, images, order flags and log are written in one transaction; any
            // exception rolls all of them back and Create returns false with the error text.
            return Run(trans =>
            {
                // RID must be known before the children are inserted, since each item and image
                // stores it as Refund_ID.
                info.RID = refunds.Insert(info, trans);
                // A null Items or Images list throws inside the transaction and is reported as a
                // failed Create.
                foreach (OrderRefundItemInfo item in info.Items)
                {
                    item.Refund_ID = info.RID;
                    refundItems.Insert(item, trans);
                }
                foreach (OrderRefundImageInfo image in info.Images)
                {
                    image.Refund_ID = info.RID;
                    refundImages.Insert(image, trans);
                }
                // Marks the order as having a pending refund, copies the request's number, post
                // date and type to it, and resets Is_Refund_Approved to '0'.
                refundOrders.UpdateFields("Is_Refund_Post='1',Refund_Post_Date=@Date,Refund_No=@Refund_No,Refund_Type=@Refund_Type,Is_Refund_Approved='0'", "Order_ID=@Order_ID", trans,
                    Param("@Date", info.Refund_Post_Date), Param("@Refund_No", info.Refund_No), Param("@Refund_Type", info.Refund_Type ?? ""), Param("@Order_ID", order.Order_ID));
                AddLog(trans, info.RID, operatorType, operatorCode, operatorName, "提交退单申请，原因：" + info.Refund_Reason + "，申退金额：" + info.Expect_Refund_Amount.ToString("F2"));
            }, "Create", out errorInfo);
        }

        /// <summary>
        /// 会员修改重新申请（待审核或已拒绝的申请），凭证图片按 info.Images 同步
        /// </summary>
        public bool Repost(OrderRefundInfo info, string operatorType, string operatorCode, string operatorName, out string errorInfo)
        {
            // The stored request supplies status, owner and order; info only supplies the new
            // values and images.
            OrderRefundInfo old = refunds.GetEntity(info.RID);
            // operatorCode serves as the member id here, so the request must belong to it; only
            // WaitApprove and Refused may be resubmitted.
            if (!CheckStatus(old, operatorCode, out errorInfo, RefundStatus.WaitApprove, RefundStatus.Refused)) return false;
            OrderInfo order = refundOrders.GetEntity(old.Order_ID);
            if (!CheckAmount(info.Expect_Refund_Amount, order, out errorInfo)) return false;

            // Stored images are read before the transaction so they can be compared with the
            // submitted list by Image_URL.
            List<OrderRefundImageInfo> kept = refundImages.GetList("Refund_ID=@ID", "RID ASC", Param("@ID", old.RID));
            // Sets the status back to WaitApprove, rewrites type, reason, post date and amount,
            // copies post date and type to the order, and syncs the images in the same
            // transaction.
            return ChangeStatus(old, RefundStatus.WaitApprove,
                "Refund_Type=@Refund_Type,Refund_Reason=@Reason,Refund_Post_Date=@Date,Expect_Refund_Amount=@Amount",
                new[] { Param("@Refund_Type", info.Refund_Type ?? ""), Param("@Reason", info.Refund_Reason ?? ""), Param("@Date", info.Refund_Post_Date), Param("@Amount", info.Expect_Refund_Amount) },
                "Refund_Post_Date=@Date,Refund_Type=@Refund_Type", new[] { Param("@Date", info.Refund_Post_Date), Param("@Refund_Type", info.Refund_Type ?? "") },
                operatorType, operatorCode, operatorName, "修改并重新提交退单申请，原因：" + info.Refund_Reason + "，申退金额：" + info.Expect_Refund_Amount.ToString("F2"), "Repost", out errorInfo,
                trans =>
                {
                    foreach (OrderRefundImageInfo image in info.Images)
                    {
                        // Images are matched by Image_URL only: with stored {a, b} and submitted
                        // {b, c}, c is inserted, b is kept as it is, and a is deleted below.
                        if (kept.Exists(k => k.Image_URL == image.Image_URL)) continue;
                        image.Refund_ID = old.RID;
                        refundImages.Insert(image, trans);
                    }
                    foreach (OrderRefundImageInfo k in kept)
                    {
                        // Only the row is deleted here; the image files stay on disk.
                        if (!info.Images.Exists(image => image.Image_URL == k.Image_URL)) refundImages.Delete(k.RID, trans);
                    }
                });
        }

        /// <summary>
        /// 会员取消退单申请（待审核、已拒绝，或审核通过尚未寄回商品）；原订单可再次申请退单
        /// </summary>
        public bool Cancel(int refundID, string operatorType, string operatorCode, string operatorName, out string errorInfo)
        {
            OrderRefundInfo info = refunds.GetEntity(refundID);
            if (!CheckStatus(info, operatorCode, out errorInfo, RefundStatus.WaitApprove, RefundStatus.WaitShip, RefundStatus.Refused)) return false;
            // Only the status changes on the request; resetting the order's Is_Refund_Post to '0'
            // lets Create accept a new request for it.
            return ChangeStatus(info, RefundStatus.Canceled, null, null, "Is_Refund_Post='0'", null, operatorType, operatorCode, operatorName, "取消退单申请", "Cancel", out errorInfo);
        }

        /// <summary>
        /// 会员寄回商品（退货退款审核通过后），记录快递公司与快递单号
        /// </summary>
        public bool Ship(int refundID, string memberID, string memberName, string expressCompanyCode, string expressCompanyName, string expressTrackingNo, DateTime shippedDate, out string errorInfo)
        {
            OrderRefundInfo info = refunds.GetEntity(refundID);
            // memberID must own the request, and only WaitShip allows shipping.
            if (!CheckStatus(info, memberID, out errorInfo, RefundStatus.WaitShip)) return false;
            if (string.IsNullOrEmpty(expressCompanyCode))
            {
                errorInfo = "请选择快递公司！";
                return false;
            }
            if (string.IsNullOrEmpty(expressTrackingNo))
            {
                errorInfo = "请填写快递单号！";
                return false;
            }
            // The order row is left unchanged because orderSet is null; the log records a member
            // action under memberID.
            return ChangeStatus(info, RefundStatus.Shipped,
                "Is_Shipped='1',Shipped_Date=@Shipped_Date,Express_Company_Code=@Code,Express_Company_Name=@Name,Express_TrackingNo=@TrackingNo",
                new[] { Param("@Shipped_Date", shippedDate), Param("@Code", expressCompanyCode), Param("@Name", expressCompanyName ?? ""), Param("@TrackingNo", expressTrackingNo) },
                null, null, OPERATOR_MEMBER, memberID, memberName, "寄回商品，物流：" + expressCompanyName + " " + expressTrackingNo, "Ship", out errorInfo);
        }

        /// <summary>
        /// 会员删除自己退单申请的一张凭证图片（申请待审核或已拒绝时），连同其大图与缩略图文件
        /// </summary>
        public bool DeleteRefundImage(int imageID, string memberID, out string errorInfo)
        {
            OrderRefundImageInfo image = refundImages.GetEntity(imageID);
            if (image.RID == 0)
            {
                errorInfo = "图片不存在或已经删除！";
                return false;
            }
            // Images may be removed only while the owning request is in a state Repost also
            // accepts, and only by its member.
            if (!CheckStatus(refunds.GetEntity(image.Refund_ID), memberID, out errorInfo, RefundStatus.WaitApprove, RefundStatus.Refused)) return false;
            // The row is deleted on its own, outside a transaction, before the files.
            refundImages.Delete(imageID);
            string root = ResourceConfig.GetOrderRefundImagesPhyRootFolder();
            // Large ('l') and small ('s') copies sit in subfolders of the refund image root under
            // the file name taken from Image_URL; a copy that is absent is skipped.
            foreach (string size in new[] { "l", "s" })
            {
                string file = System.IO.Path.Combine(System.IO.Path.Combine(root, size), System.IO.Path.GetFileName(image.Image_URL));
                if (System.IO.File.Exists(file)) System.IO.File.Delete(file);
            }
            return true;
        }

        #region 内部方法

        /// <summary>会员（CommonEntities OperatorType.Member）</summary>
        private const string OPERATOR_MEMBER = "1";
        /// <summary>后台操作员（CommonEntities OperatorType.Operator）</summary>
        private const string OPERATOR_ADMIN = "3";

        /// <summary>
        /// All parameters in this file are built through this one helper.
        /// </summary>
        private static SqlParameter Param(string name, object value)
        {
            return TableGateway<OrderRefundInfo>.MakeParam(name, value);
        }

        /// <summary>
        /// The valid range is (0, Order_Charges]: with charges of 100.00, an amount of 100.00
        /// passes, while 0 and 100.01 fail.
        /// </summary>
        private static bool CheckAmount(decimal amount, OrderInfo order, out string errorInfo)
        {
            errorInfo = null;
            if (amount <= 0)
                errorInfo = "申退金额必须为大于0的数字！";
            else if (amount > order.Order_Charges)
                errorInfo = "申退金额不能大于订单金额（" + order.Order_Charges.ToString("F2") + "）！";
            return errorInfo == null;
        }

        /// <summary>
        /// 申请须存在、处于所给状态之一；memberID 不为空时须是该会员的申请
        /// </summary>
        private static bool CheckStatus(OrderRefundInfo info, string memberID, out string errorInfo, params string[] statuses)
        {
            // statuses lists the states that allow the operation; the current status must equal
            // one of them exactly.
            errorInfo = null;
            // A missing request and one owned by another member give the same message; only a null
            // memberID skips the owner check, and an empty one is compared like any other value.
            if (info == null || info.RID == 0 || (memberID != null && info.MemberID != memberID))
                errorInfo = "退单申请不存在或已经删除！";
            else if (Array.IndexOf(statuses, info.Refund_Status) < 0)
                errorInfo = "退单申请当前的状态（" + RefundStatusConverter.Convert_Value_ToText(info.Refund_Status, false) + "）不能进行此操作！";
            return errorInfo == null;
        }

        private static void AddLog(SqlTransaction trans, int refundID, string operatorType, string operatorCode, string operatorName, string desc)
        {
            OrderRefundOprLogInfo log = new OrderRefundOprLogInfo();
            log.Refund_ID = refundID;
            log.Operator_Type = operatorType;
            log.Operator_Code = operatorCode;
            log.Operator_Name = operatorName;
            log.Opr_Date = DateTime.Now;
            log.Opr_Desc = desc;
            // Outside a web request the IP is stored as an empty string.
            log.Opr_IP = System.Web.HttpContext.Current == null ? "" : System.Web.HttpContext.Current.Request.UserHostAddress;
            // The log joins the caller's transaction, so it rolls back together with the change it
            // records.
            refundOprLogs.Insert(log, trans);
        }

        /// <summary>
        /// Opens a new ReadCommitted transaction on the shop connection for work; any exception,
        /// including the concurrency one from ChangeStatus, is rolled back and turned into
        /// errorInfo prefixed with the method name, so callers get false rather than an exception.
        /// </summary>
        private static bool Run(Action<SqlTransaction> work, string method, out string errorInfo)
        {
            errorInfo = null;
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    work(trans.Transaction);
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    errorInfo = "Shop.Core.Sale.OrderRefund." + method + "(...):" + e.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// 改变申请的状态（只在状态未被他人改动时），refundSet/orderSet 为申请与原订单另要更新的列，记录处理日志；more 在同一事务中做其余的更新
        /// </summary>
        private bool ChangeStatus(OrderRefundInfo info, string newStatus, string refundSet, SqlParameter[] refundParms, string orderSet, SqlParameter[] orderParms,
            string operatorType, string operatorCode, string operatorName, string desc, string method, out string errorInfo, Action<SqlTransaction> more = null)
        {
            return Run(trans =>
            {
                // Caller parameters come first and @Status, @RID and @OldStatus are appended, so
                // refundSet cannot use those names for other values.
                List<SqlParameter> parms = new List<SqlParameter>(refundParms ?? new SqlParameter[0]);
                parms.Add(Param("@Status", newStatus));
                parms.Add(Param("@RID", info.RID));
                parms.Add(Param("@OldStatus", info.Refund_Status));
                // The WHERE also requires the status read earlier. If another call changed it in
                // the meantime, no row matches, zero comes back and the exception undoes the
                // transaction; for example, when a request is canceled twice at once, the later
                // update matches 0 rows and fails.
                if (refunds.UpdateFields("Refund_Status=@Status" + (refundSet == null ? "" : "," + refundSet), "RID=@RID AND Refund_Status=@OldStatus", trans, parms.ToArray()) == 0)
                    throw new Exception("退单申请的状态已被修改，请刷新后重试！");
                // A null orderSet leaves the original order untouched; otherwise the order is
                // matched by the request's Order_ID.
                if (orderSet != null)
                {
                    List<SqlParameter> oparms = new List<SqlParameter>(orderParms ?? new SqlParameter[0]);
                    oparms.Add(Param("@Order_ID", info.Order_ID));
                    refundOrders.UpdateFields(orderSet, "Order_ID=@Order_ID", trans, oparms.ToArray());
                }
                // Extra work runs after both updates and before the log, in the same transaction.
                if (more != null) more(trans);
                AddLog(trans, info.RID, operatorType, operatorCode, operatorName, desc);
            }, method, out errorInfo);
        }

        #endregion
    }
}
