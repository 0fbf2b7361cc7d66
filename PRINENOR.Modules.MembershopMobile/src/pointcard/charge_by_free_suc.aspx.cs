/*
 * The page for a successful charge: its load handler is empty, so any behaviour comes from
 * BasePage_Admin.
 */
using System;

namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    /// <summary>
    /// 计次会员充值-充值成功页面
    /// </summary>
    public partial class charge_by_free_suc : WebBase.BasePage_Admin
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
