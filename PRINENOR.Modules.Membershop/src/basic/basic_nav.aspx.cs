/*
 * Code-behind for a menu page whose load handler does nothing, so the page shows only what its
 * markup and the BasePage base class produce.
 */
using System;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business;

/// <summary>
/// 基础数据菜单页
/// </summary>

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// basic_nav 的摘要说明
    /// </summary>
    public partial class basic_nav : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
