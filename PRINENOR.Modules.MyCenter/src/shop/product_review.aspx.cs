/*
 * Shows one item of a member's order for review and, when called with act=add, stores the review.
 * A plain request with orderID and productID loads the order and rejects it unless it belongs to
 * the signed-in member. It then cuts the order's Items down to the one product, binds that item to
 * rpProducts, and writes the order, product, order item, image and SKU values into hidden fields.
 * The review form later posts those hidden fields with act=add, and Add builds a ProductReviewInfo
 * from them plus the review text and stars. orderIsFinished and isReviewed are public so the
 * markup can read them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MyCenter.shop
{
    /// <summary>
    /// 订单-商品评价
    /// </summary>
    public partial class product_review : BasePage_Edit
    {
        #region 公共属性
        /// <summary>
        /// Filled only on the first, non-postback load; it stays null during add requests and
        /// postbacks.
        /// </summary>
        public OrderInfo orderInfo;
        #endregion

        #region 内部变量
        /// <summary>
        /// 订单
        /// </summary>
        private Order order = new Order();

        /// <summary>
        /// 订单ID
        /// </summary>
        int orderID;

        /// <summary>
        /// 商品ID
        /// </summary>
        int productID;


        /// <summary>
        /// 订单是否已完成
        /// </summary>
        public bool orderIsFinished;

        /// <summary>
        /// 是否已经评论过
        /// </summary>
        public bool isReviewed;
        #endregion

        /// <summary>
        /// The act branch returns before orderID and productID are read, so an add request depends
        /// only on the posted hidden fields.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool result = false;
                string errorInfo = null;
                // Any act other than "add" leaves result false and errorInfo null, and that null
                // is what ResponseError receives.
                switch (act)
                {
                    case "add":
                        result = Add(out errorInfo);
                        break;
                    default:
                        break;
                }
                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }

                return;
            }

            orderID = base.context.GetIntFromQueryString("orderID");
            // -1 is taken as a missing or invalid value, and Response.End stops the page before
            // the order is looked up with it.
            if (orderID == -1)
            {
                Response.Write("参数[orderID]的值无效！");
                Response.End();
            }
            productID = base.context.GetIntFromQueryString("productID");
            if (productID == -1)
            {
                Response.Write("参数[productID]的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                orderInfo = order.GetEntity(orderID,true);
                // An entity whose Order_ID is 0 is treated as no matching row.
                if (orderInfo.Order_ID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                // Orders of other members are refused, so a member cannot review through someone
                // else's orderID.
                if (orderInfo.MemberID != MemberID)
                {
                    Response.Write("该订单不是您提交的，不能查看!");
                    Response.End();
                }

                if (orderInfo.Order_Status == "116")
                {
                    orderIsFinished = true;
                }

                // The loop keeps a Clone of the first item whose Product_ID matches and stops
                // there.
                OrderItemInfo itemInfo = null;
                foreach (OrderItemInfo itemInfo_cur in orderInfo.Items)
                {
                    if (itemInfo_cur.Product_ID == productID)
                    {
                        itemInfo = itemInfo_cur.Clone();
                        break;
                    }
                }

                // Items is reduced to exactly that one item, so the repeater shows only the
                // product under review. For example, in an order of three products with productID
                // naming the second, only the second is bound.
                orderInfo.Items.Clear();
                orderInfo.Items.Add(itemInfo);

                this.rpProducts.DataSource = orderInfo.Items;
                this.rpProducts.DataBind();

                hfOrderID.Value = orderID.ToString();
                hfProductID.Value = productID.ToString();
                hfOrderItemID.Value = itemInfo.RID.ToString();
                hfProductImage.Value = itemInfo.Product_Image;
                hfSKUContent.Value = itemInfo.SKU_Content;

                // Any existing review by this member for the same order and product, meaning a
                // count above 0, marks the item as reviewed. The local variable shadows the field,
                // hence the explicit this.isReviewed below.
                bool isReviewed = new ProductReview().GetDataListCnt("Order_ID=" + orderID.ToString() + " AND Product_ID=" + productID.ToString() + " AND MemberID='" + MemberID + "'") > 0;
                if (isReviewed)
                {
                    this.isReviewed = true;
                }
                else
                {
                    this.isReviewed = false;
                }
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // These values come from the hidden fields written at load. int.Parse runs outside the
            // try, so a missing or non-numeric value throws instead of becoming errorInfo.
            int orderID = int.Parse(Request.Form["hfOrderID"]);
            int orderItemID = int.Parse(Request.Form["hfOrderItemID"]);
            int productID = int.Parse(Request.Form["hfProductID"]);
            string productImage = Request.Form["hfProductImage"];
            string SKUContent = Request.Form["hfSKUContent"];

            ProductReviewInfo entity = new ProductReviewInfo();

            try
            {
                // Both inputs are HTML-encoded before the empty checks, so the checks apply to the
                // encoded text.
                string reviewContent = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtReviewContent"]);
                string stars = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["ddlStars"]);

                if (string.IsNullOrEmpty(reviewContent))
                {
                    errorInfo = "01|评论内容不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(stars))
                {
                    errorInfo = "01|综合评分不能为空!";
                    return false;
                }

                entity.Order_ID = orderID;
                entity.Product_ID = productID;

                entity.MemberID = MemberID;
                entity.Member_Name = MemberName;

                entity.Product_Image = productImage;
                entity.SKU_Content = SKUContent;
                // Stars are parsed after encoding; a non-numeric value throws, and the catch below
                // reports it as an assignment and validation failure.
                entity.Product_Stars = int.Parse(stars);
                entity.Reviewed_Content = reviewContent;
                entity.Reviewed_Date = System.DateTime.Now;
                // A new review starts with status "2", empty checker fields and
                // DateHelper.NULL_DATE as its check date.
                entity.Status = "2";
                entity.Checker_Code = string.Empty;
                entity.Checker_Name = string.Empty;
                entity.Check_Date = DateHelper.NULL_DATE;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {

                string result = null;
                // The order item ID is passed alongside the entity, and on failure the result text
                // filled by Add becomes errorInfo.
                bool areOK = new ProductReview().Add(entity,orderItemID,ref result);
                if (areOK)
                {
                    return true;
                }
                else
                {
                    errorInfo = result;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
