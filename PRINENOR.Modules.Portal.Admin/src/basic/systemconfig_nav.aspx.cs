/*
 * Backs a navigation page for the system settings; its load handler does nothing, so the page
 * shows only its markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Portal.WebBase;

using PRINENOR.Modules.Portal.Core;

namespace PRINENOR.Modules.Portal.admin.basic
{
    /// <summary>
    /// 系统配置
    /// </summary>
    public partial class systemconfig_nav : BasePage_Admin
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
