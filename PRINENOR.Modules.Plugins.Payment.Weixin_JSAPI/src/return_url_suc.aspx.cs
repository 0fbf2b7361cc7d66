/*
 * Looks up a stored payment order by the orderNo query value and ends the response with a message
 * when that order belongs to another member.
 */
using System;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI
{
    public class return_url_suc : BasePage_Mobile
    {
        /// <summary>
        /// Null if the lookup threw; otherwise the record found for orderNo.
        /// </summary>
        public PayonlineSucOrderInfo unifiedOrderInfo;
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                orderNo = Request.QueryString["orderNo"];

                unifiedOrderInfo = Payonline.Core.Business.Payonline.GetEntityByOrderNo(orderNo);
            }
            catch (Exception ex)
            {
                // Only the exception text is written before the response ends.
                Response.Write(ex.Message);
                Response.End();
            }

            //只能查看本人的支付订单
            if (unifiedOrderInfo != null && unifiedOrderInfo.RID != 0 && unifiedOrderInfo.MemberID != MemberID)
            {
                // Not reached when no record is found or its RID is 0, so the page still renders
                // for unknown order numbers.
                Response.Write("该订单不是您提交的，不能查看!");
                Response.End();
            }
        }

        private string orderNo = "";
    }
}
