/*
 * Handles product reviews. Before a member's review is written, it is checked against the order
 * item, the order's owner and status, the star range and any earlier review of the same product in
 * that order. The review is then inserted in one transaction that also raises the product's
 * counters and flags the order as reviewed. Status changes and deletion act on the review row
 * alone. The four static gateways are shared by all instances.
 */
using System;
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
    /// 商品评论：会员对已完成订单中的商品评论（每单每个商品一条），商城的商品评论页显示已发布的（状态 2），后台发布、关闭（3）或删除。
    /// 评论计入商品的评论数与好评（4、5星）、中评（3星）、差评（1、2星）数。
    /// </summary>
    public class ProductReview
    {
        private static readonly TableGateway<ProductReviewInfo> reviews = new TableGateway<ProductReviewInfo>("Shop_ProductReviews", "RID");
        private static readonly TableGateway<OrderInfo> orders = new TableGateway<OrderInfo>("Shop_Orders", "Order_ID");
        private static readonly TableGateway<OrderItemInfo> orderItems = new TableGateway<OrderItemInfo>("Shop_Order_Items", "RID");
        private static readonly TableGateway<ProductInfo> products = new TableGateway<ProductInfo>("Shop_Products", "Product_ID");

        public int GetDataListCnt(string sqlFilter)
        {
            return reviews.GetDataListCnt(sqlFilter);
        }

        /// <summary>
        /// 评论列表（分页）
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return reviews.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        /// <summary>
        /// 会员评论订单中的一个商品（orderItemID 为该商品的订单明细）
        /// </summary>
        public bool Add(ProductReviewInfo entity, int orderItemID, ref string errorInfo)
        {
            // The checks below treat a missing order item as one whose RID is 0.
            OrderItemInfo item = orderItems.GetEntity(orderItemID);
            OrderInfo order = orders.GetEntity(entity.Order_ID);
            // One guard covers four mismatches, all with the same message: the item must exist,
            // belong to the stated order and be the stated product, and the order must belong to
            // the reviewing member.
            if (item.RID == 0 || item.Order_ID != entity.Order_ID || item.Product_ID != entity.Product_ID || order.MemberID != entity.MemberID)
            {
                errorInfo = "订单中没有该商品！";
                return false;
            }
            if (order.Order_Status != Enums.Order.Status.Finished)
            {
                errorInfo = "订单完成（签收）后才能评论！";
                return false;
            }
            if (entity.Product_Stars < 1 || entity.Product_Stars > 5)
            {
                errorInfo = "综合评分须为1至5星！";
                return false;
            }
            // At most one review is allowed per order and product, even when the product appears
            // on several order items.
            if (reviews.Exists("Order_ID=@Order_ID AND Product_ID=@Product_ID", Param("@Order_ID", entity.Order_ID), Param("@Product_ID", entity.Product_ID)))
            {
                errorInfo = "您已经评论过该商品！";
                return false;
            }
            entity.Order_Item_ID = orderItemID;
            // Stars map to a counter column: 4 or 5 go to Haoping_Count, 3 to Zhongping_Count, and
            // 1 or 2 to Chaping_Count. For example, 4 stars builds
            // "Haoping_Count=Haoping_Count+1". The range check above keeps every value in one of
            // the three.
            string countField = entity.Product_Stars > 3 ? "Haoping_Count" : entity.Product_Stars == 3 ? "Zhongping_Count" : "Chaping_Count";
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    // The insert, the counter update and the order flag commit together; if any of
                    // them throws, the rollback undoes all three and the error is rethrown with
                    // the method name as a prefix.
                    trans.BeginTrans();
                    reviews.Insert(entity, trans.Transaction);
                    products.UpdateFields("Comment_Count=Comment_Count+1," + countField + "=" + countField + "+1", "Product_ID=@Product_ID", trans.Transaction, Param("@Product_ID", entity.Product_ID));
                    // Is_Reviewed is set on the whole order once any one of its products is
                    // reviewed.
                    orders.UpdateFields("Is_Reviewed='1'", "Order_ID=@Order_ID", trans.Transaction, Param("@Order_ID", entity.Order_ID));
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    throw new Exception("Shop.Core.Sale.ProductReview.Add(...):" + e.Message);
                }
            }
        }

        /// <summary>
        /// 发布（2）或关闭（3）一条评论
        /// </summary>
        public bool UpdateStatus(string rid, string status)
        {
            // rid arrives as a string and is parsed here, so a non-numeric value throws
            // FormatException; the status string is stored as given.
            return reviews.UpdateFields("Status=@Status", "RID=@RID", null, Param("@Status", status), Param("@RID", int.Parse(rid))) > 0;
        }

        public bool Delete(int rid, out string errorInfo)
        {
            errorInfo = null;
            if (!reviews.Delete(rid))
            {
                errorInfo = "评论不存在或已经删除！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shorthand for the gateway's parameter factory, used for the parameters of every table in
        /// this class.
        /// </summary>
        private static SqlParameter Param(string name, object value)
        {
            return TableGateway<ProductReviewInfo>.MakeParam(name, value);
        }
    }
}
