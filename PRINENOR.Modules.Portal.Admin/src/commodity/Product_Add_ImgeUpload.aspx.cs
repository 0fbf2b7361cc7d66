/*
 * Declares the page form and an empty Page_Load, leaving request handling to the BasePage_Edit
 * base class.
 */
using System;

using PRINENOR.Modules.Portal.WebBase;

namespace PRINENOR.Modules.Portal.Admin.commodity
{
    /// <summary>
    /// product_add_imgeupload 的摘要说明。
    /// </summary>
    public class product_add_imgeupload : PRINENOR.Modules.Portal.WebBase.BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
