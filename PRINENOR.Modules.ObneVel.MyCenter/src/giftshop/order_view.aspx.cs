/*
 * Shows one of the signed-in member's orders with its items, payment log and operation log. The
 * same page also serves actions. When an act query value is present, it runs receipt or
 * cancellation using the hfKey (and reason) posted in the form. It then replies through ResponseOk
 * or ResponseError and returns before any view loading.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Enums.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;

namespace PRINENOR.Modules.ObneVel.MyCenter.giftshop
{
    public partial class order_view : BasePage_Edit
    {
        Order order = new Order();
        public OrderInfo orderInfo;

        private int RID;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 处理方法
            string act = Request.QueryString["act"];
            if (string.IsNullOrEmpty(act) == false)
            {
                bool success = false;
                string errorInfo = null;
                // An act other than orderTake or orderCancel leaves success false and falls
                // through to the error reply.
                switch (act)
                {
                    case "orderTake":
                        success = this.OrderTake(out errorInfo);
                        break;
                    case "orderCancel":
                        success = this.OrderCancel(out errorInfo);
                        break;
                }

                if (success)
                {
                    this.ResponseOk();
                    return;
                }

                // Unknown actions get their own message, replacing the empty errorInfo.
                if (act != "orderTake" && act != "orderCancel")
                {
                    errorInfo = "未知的参数值：act=" + act;
                }

                this.ResponseError(errorInfo);

                return;
            }
            #endregion

            this.RID = this.context.GetIntFromQueryString("RID");
            // The page rejects the value -1 for RID with a message and ends the response.
            if (RID == -1)
            {
                Response.Write("参数RID的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // A returned entity with RID 0 counts as not found.
                this.orderInfo = order.GetEntity(RID, true);
                if (this.orderInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                // Orders of other members are refused by comparing the order's MemberID with the
                // signed-in member.
                if (this.orderInfo.MemberID != this.MemberID)
                {
                    Response.Write("该订单不是您提交的，不能查看!");
                    Response.End();
                }

                // The key goes into hfKey so the action requests post it back as
                // Request.Form["hfKey"].
                this.hfKey.Value = this.RID.ToString();

                this.myRepeater.DataSource = this.orderInfo.Items;
                this.myRepeater.DataBind();

                //支付日志
                DataTable dtPayLogs = this.order.GetOrderPayLogDataList(this.RID, "RID ASC");
                this.rpPayLogs.DataSource = dtPayLogs;
                this.rpPayLogs.DataBind();

                //操作日志
                DataTable dtOprLogs = this.order.GetOrderOprLogDataList(this.RID, "RID ASC");
                this.rpOprLogs.DataSource = dtOprLogs;
                this.rpOprLogs.DataBind();
            }
        }

        private bool OrderTake(out string errorInfo)
        {
            errorInfo = string.Empty;

            // A missing or non-numeric key makes int.Parse throw; that is reported through
            // errorInfo.
            string key = Request.Form["hfKey"];

            try
            {
                string err;
                // The member's ID and name go along with the key; on refusal, the business layer's
                // message becomes errorInfo.
                bool success = order.TakeByMember(int.Parse(key), this.MemberID, this.MemberName, out err);
                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = err;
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

            string key = Request.Form["hfKey"];
            // The posted reason is passed through unchanged, unlike the list page, which prefixes
            // it.
            string reason = Request.Form["reason"];

            try
            {
                string err;
                bool success = order.Cancel(int.Parse(key), this.SystemConfig, OperatorType.Member.ToString("d"), this.MemberID, this.MemberName, reason, out err);
                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = err;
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
