/*
 * Shows a completed WAP payment looked up by the orderNo query value and exposes it as
 * unifiedOrderInfo for the markup. A lookup exception prints its message and ends the response,
 * and a found order owned by another member is refused.
 */
using System;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Modules.Payonline.Core.Models;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP
{
    using Payonline = global::PRINENOR.Modules.Payonline.Core.Business.Payonline;

    /// <summary>
    /// 支付成功提示页面
    /// </summary>
    public class return_url_suc : BasePage_Admin
    {
        private string orderNo = "";

        public PayonlineSucOrderInfo unifiedOrderInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                orderNo = Request.QueryString["orderNo"];

                // Payonline here is the alias for the core business class, not the namespace of
                // the same name.
                unifiedOrderInfo = Payonline.GetEntityByOrderNo(orderNo);
                
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
                Response.End();
            }

            //只能查看本人的支付订单
            if (unifiedOrderInfo != null && unifiedOrderInfo.RID != 0 && unifiedOrderInfo.MemberID != MemberID)
            {
                // Only a found record (non-null, RID not 0) is checked against the current member.
                Response.Write("该订单不是您提交的，不能查看!");
                Response.End();
            }
        }
    }
}
