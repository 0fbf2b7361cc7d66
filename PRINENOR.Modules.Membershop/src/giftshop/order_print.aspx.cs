/*
 * Prints one gift-shop order chosen by the orderID query value, and ends the response with a
 * message when GetIntFromQueryString returns -1. On the first request the order is loaded with its
 * items, a record with RID 0 is reported as missing, and the items are bound to rpMain.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.API;

using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.Membershop.WebBase;
namespace PRINENOR.Modules.Membershop.giftshop
{
    public partial class order_print : BasePage_Edit
    {
        Order order = new Order();
        public OrderInfo orderInfo;
        int orderID;//记录ID

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 参数合法性校验
            orderID = context.GetIntFromQueryString("orderID");

            if (orderID == -1)
            {
                Response.Write("参数orderID的值无效！");
                Response.End();
            }

            #endregion

            #region 展示
            // Postbacks skip the load, so orderInfo stays null and the repeater is not rebound.
            if (!Page.IsPostBack)//首次加载页面
            {
                orderInfo = order.GetEntity(orderID, true);

                if (orderInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                rpMain.DataSource = orderInfo.Items;
                rpMain.DataBind();
            }
            #endregion
        }
    }
}
