/*
 * Entry-point router for the main system. Passport.Authenticate picks the target: an authenticated
 * user goes to the frame page frame_s_v2.aspx, and everyone else goes to login.aspx. The three
 * values it fills are not used afterwards, and Redirect with true ends the request on either path.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.WebBase;

using Dalrora.UPMS.API;


using PRINENOR.FX.Core.Config;
using static PRINENOR.Modules.ObneVel.Core.Config.SystemConfig;

namespace PRINENOR.FX.Web.entry
{
	/// <summary>
	/// _default 的摘要说明。
	/// </summary>
	public partial class _default : BasePage
	{
        protected void Page_Load(object sender, EventArgs e)
        {
            string userName = null;
            string operatorOfUD = null;
            string expDateAndTime = null;

            // 如果已通过验证：直接进入系统（框架页）
            if (Passport.Authenticate(ref userName, ref operatorOfUD, ref expDateAndTime))
            {
                this.Response.Redirect("frame_s_v2.aspx", true);
            }
            else
            {
                // 如果未通过验证：跳转到登录页面
                this.Response.Redirect("login.aspx", true);
            }
        }
	}
}
