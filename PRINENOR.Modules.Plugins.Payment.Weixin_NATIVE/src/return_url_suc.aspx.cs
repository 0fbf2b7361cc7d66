/*
 * Shows the result page for a returned WeChat native payment. The stored order is loaded by the
 * orderNo query value, and the response ends with a message if that order belongs to another
 * member.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE
{
    /// <summary>
    /// 支付成功返回页面
    /// </summary>
    public partial class return_url_suc : PRINENOR.Modules.MyCenter.WebBase.BasePage
    {
        private string orderNo = "";
        /// <summary>
        /// Null if the lookup threw, otherwise the record found for orderNo.
        /// </summary>
        public PayonlineSucOrderInfo unifiedOrderInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                //返回的订单号
                orderNo = Request.QueryString["orderNo"];

                unifiedOrderInfo = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetEntityByOrderNo(orderNo);

            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
                Response.End();
            }

            //只能查看本人的支付订单
            if (unifiedOrderInfo != null && unifiedOrderInfo.RID != 0 && unifiedOrderInfo.MemberID != MemberID)
            {
                // Not reached when no record is found or its RID is 0.
                Response.Write("该订单不是您提交的，不能查看!");
                Response.End();
            }
        }
    }
}
