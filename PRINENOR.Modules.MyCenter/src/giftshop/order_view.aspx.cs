/*
 * Shows one gift-shop order to its owner and serves two script calls on the same page, chosen by
 * act: orderTake and orderCancel. On a normal first load, the id comes from the orderID query
 * value. The order and its items are loaded, ownership is checked against the signed-in member,
 * and the id is written to hfKey. The script calls read that id back from the posted hfKey field
 * and pass it, with the member's identity, to the Order business object.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;

namespace PRINENOR.Modules.MyCenter.giftshop
{
    public class order_view : BasePage_Edit
    {
        Order order = new Order();

        /// <summary>
        /// Set only on the first, non-postback load; on postbacks it stays null.
        /// </summary>
        public OrderInfo orderInfo;

        private int RID;

        protected System.Web.UI.HtmlControls.HtmlForm form1;

      
        protected Repeater rpOrderItems;

        protected HiddenField hfKey;

        protected DropDownList ddlReason;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ret = false;
                string promptInfo = null;
                switch (act)
                {
                    case "orderTake":
                        ret = OrderTake(out promptInfo);
                        break;
                    case "orderCancel":
                        ret = OrderCancel(out promptInfo);
                        break;
                }
                // An unknown act leaves ret false and promptInfo null, so ResponseError receives
                // the unknown-parameter text that includes the act value.
                if (ret)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(promptInfo))
                    {
                        promptInfo = "未知的参数值：act=" + act;
                    }

                    this.ResponseError(promptInfo);
                }
                return;
            }
            // -1 marks an absent or non-numeric orderID, and the response ends there.
            RID = this.context.GetIntFromQueryString("orderID");
            if (RID == -1)
            {
                Response.Write("参数orderID的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                this.orderInfo = this.order.GetEntity(this.RID, true);
                // A RID of 0 on the loaded entity stands for "not found".
                if (this.orderInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                // Orders belonging to another member are refused before hfKey is filled or items
                // are bound.
                if (this.orderInfo.MemberID != this.MemberID)
                {
                    Response.Write("该订单不是您提交的，不能查看!");
                    Response.End();
                }

                // This writes the order id into the form, and OrderTake and OrderCancel read it
                // back from Request.Form.
                this.hfKey.Value = this.RID.ToString();
                this.rpOrderItems.DataSource = this.orderInfo.Items;
                this.rpOrderItems.DataBind();
            }
        }

        private bool OrderTake(out string errorInfo)
        {
            errorInfo = string.Empty;
            string ID = Request.Form["hfKey"];
            try
            {
                string sysLogWriteInfo = null;
                // Int32.Parse throws on a missing or non-numeric hfKey. The catch turns that into
                // an exception message instead of a business reply.
                bool ret = order.TakeByMember(Int32.Parse(ID), MemberID, MemberName, out sysLogWriteInfo);
                if (ret)
                {
                    return true;
                }
                else
                {
                    errorInfo = sysLogWriteInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }

        }

        private bool OrderCancel(out string errorInfo)
        {
            errorInfo = string.Empty;
            string ID = Request.Form["hfKey"];
            string reason = Request.Form["reason"];
            try
            {
                string sysLogWriteInfo = null;
                // OperatorType.Member.ToString("d") passes the enum as its decimal number text.
                // The reason comes straight from the posted "reason" field and can be null.
                bool ret =this.order.Cancel(Int32.Parse(ID), this.SystemConfig, OperatorType.Member.ToString("d"), this.MemberID, this.MemberName, reason, out sysLogWriteInfo);
                if (ret)
                {
                    return true;
                }
                else
                {
                    errorInfo = sysLogWriteInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
