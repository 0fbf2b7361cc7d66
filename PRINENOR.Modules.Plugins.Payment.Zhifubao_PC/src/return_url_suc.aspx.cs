/*
 * Shows a completed payment looked up by the orderNo query value and loads it into
 * unifiedOrderInfo for the page markup. A lookup exception writes its message and ends the
 * response, and a found order that belongs to another member is refused.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC
{
    public partial class return_url_suc : PRINENOR.Modules.MyCenter.WebBase.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                orderNo = Request.QueryString["orderNo"];
                unifiedOrderInfo = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetEntityByOrderNo(orderNo);


            }
            catch (System.Exception ex)
            {
                // Response.End stops the page here, so the ownership check below never sees a
                // failed lookup.
                Response.Write(ex.Message);
                Response.End();
            }

            //只能查看本人的支付订单
            if (unifiedOrderInfo != null && unifiedOrderInfo.RID != 0 && unifiedOrderInfo.MemberID != MemberID)
            {
                // The check applies only to a found record (non-null, RID not 0); otherwise the
                // page renders with no matching order.
                Response.Write("该订单不是您提交的，不能查看!");
                Response.End();
            }


        }

        string orderNo = "";
        public PayonlineSucOrderInfo unifiedOrderInfo;
    }
}
