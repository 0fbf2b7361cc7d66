/*
 * Gives the read side of refund applications: one application with its optional items, images and
 * processing logs, plus unpaged and top-N lists, all read through the shared refunds gateway. The
 * other OrderRefund parts hold the state-changing steps.
 */
using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 退单(服务)申请：后台查询（申请由会员中心提交）
    /// </summary>
    public partial class OrderRefund
    {
        /// <summary>
        /// Shared by every part of OrderRefund; all status changes in the class update rows through
        /// it.
        /// </summary>
        private static readonly TableGateway<OrderRefundInfo> refunds = new TableGateway<OrderRefundInfo>("Shop_OrderRefund", "RID");

        /// <summary>
        /// 取退单申请；没有时返回空对象（RID为0）。
        /// loadItems、loadImages、loadOprLogs：退单的商品、图片与处理记录（loadOprLogs 时带出 OprLogs）
        /// </summary>
        public OrderRefundInfo GetEntity(int refundID, bool loadItems, bool loadImages, bool loadOprLogs)
        {
            OrderRefundInfo info = refunds.GetEntity(refundID);
            // Items and images are loaded only for a found application (RID not 0).
            if (info.RID != 0) LoadDetails(info, loadItems, loadImages);
            // Logs are read with a gateway built on the spot and appended to the OprLogs list the
            // entity already holds, in RID (insertion) order.
            if (loadOprLogs && info.RID != 0)
                info.OprLogs.AddRange(new TableGateway<OrderRefundOprLogInfo>("Shop_OrderRefundOprLogs", "RID").GetList("Refund_ID=@ID", "RID ASC",
                    TableGateway<OrderRefundOprLogInfo>.MakeParam("@ID", refundID)));
            return info;
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return refunds.GetDataList(sqlFilter, orderBy);
        }

        public DataTable GetTopXDataList(int topN, string sqlFilter, string orderBy)
        {
            return refunds.GetDataList(topN, sqlFilter, orderBy);
        }
    }
}
