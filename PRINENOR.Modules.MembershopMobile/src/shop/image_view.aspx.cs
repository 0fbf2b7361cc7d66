/*
 * Shows the original images attached to an after-sale refund request. Page_Load takes the refund
 * either by numeric rid or, when rid yields -1, by a filtered refundNo. It loads the refund,
 * checks that its order still exists, and binds the refund's Images to the rpOrderRefundImages
 * repeater. Each failed check writes a message and ends the response, so later steps only run with
 * a valid refund and order.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.shop
{
    /// <summary>
    /// 查看售后申请上传的图片原图集
    /// </summary>
    public partial class orderrefund_image_view : BasePage_Edit
    {
        PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund orderRefund = new PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund();
        PRINENOR.Modules.Shop.Core.Business.Sale.Order order = new PRINENOR.Modules.Shop.Core.Business.Sale.Order();

        /// <summary>
        /// These entity fields are filled only on a first, non-postback request; on postback they
        /// stay null.
        /// </summary>
        public OrderRefundInfo orderRefundInfo;
        public PRINENOR.Modules.Shop.Core.Models.Sale.OrderInfo orderInfo;

        int RID = 0;
        string refundNo = "";
        protected void Page_Load(object sender, System.EventArgs e)
        {
            RID = context.GetIntFromQueryString("rid");

            if (RID == -1)
            {
                // refundNo passes through FiltrateSqlInjectionCharacters before use. A value that
                // is empty after filtering is rejected just like a missing one.
                refundNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["refundNo"]);
                if (string.IsNullOrEmpty(refundNo))
                {
                    Response.Write("参数[rid]或[refundNo]的值无效！");
                    Response.End();
                }
            }

            if (!this.Page.IsPostBack)
            {
                //按退单Id或退单编号加载退单
                if (RID != -1)
                {
                    // Both lookups pass the same three true flags, so loading by id or by number
                    // yields the same data.
                    orderRefundInfo = orderRefund.GetEntity(RID, true, true, true);
                }
                else
                {
                    orderRefundInfo = orderRefund.GetEntity(refundNo, true, true, true);
                }
                // A refund with RID 0 counts as not found, just like null.
                if (orderRefundInfo == null || orderRefundInfo.RID == 0)
                {
                    Response.Write("退单申请不存在或已经删除!");
                    Response.End();
                }

                // An Order_ID of 0 marks a missing order. Response.End stops the request, so the
                // images are never bound without an order.
                orderInfo = order.GetEntity(orderRefundInfo.Order_ID, true);
                if (orderInfo.Order_ID == 0)
                {
                    Response.Write("该申请对应的订单信息不存在或已经删除!");
                    Response.End();
                }

                rpOrderRefundImages.DataSource = orderRefundInfo.Images;
                rpOrderRefundImages.DataBind();

            }
        }

    }
}
