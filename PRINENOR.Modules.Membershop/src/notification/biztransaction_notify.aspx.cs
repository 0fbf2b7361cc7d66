/*
 * Hands an incoming notification request over to the notify page of the SMS interface chosen in
 * the business configuration.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.notification
{
    public class biztransaction_notify : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        string SendStatus = "9";

        private string SMSInterfaceID;
        private string SMSInterfaceName;

        #region 页面加载处理
        protected void Page_Load(object sender, EventArgs e)
        {
            string sms_Interface = SystemConfig.BizConfigInfo.SMS_Interface_ID;

            SMSInterface business = new SMSInterface();

            string smsModelNotifyURL = business.GetEntity(sms_Interface).Interface_NotifyPage_URL;

            // Server.Transfer runs the configured page within the same request on the server, so
            // the caller sees no redirect.
            Server.Transfer(smsModelNotifyURL);
        }
        #endregion
    }
}
