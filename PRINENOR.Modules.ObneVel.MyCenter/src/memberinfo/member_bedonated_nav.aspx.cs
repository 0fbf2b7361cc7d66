/*
 * Empty page-load handler, so what the page shows comes from its markup and BasePage alone.
 */
using System;
using System.Web.UI;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    /// <summary>
    /// 会员受赠导航页面
    /// </summary>
    public partial class member_bedonated_nav : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
