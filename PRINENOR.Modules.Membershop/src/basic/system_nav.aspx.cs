/*
 * Code-behind with no logic: the page declares its form, and its load handler does nothing.
 */
using System;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// systemconfig_nav
    /// </summary>
    public class systemconfig_nav : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        /// Page_Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) { }
    }
}
