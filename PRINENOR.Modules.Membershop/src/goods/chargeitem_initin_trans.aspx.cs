/*
 * Declares only a form and a title label, and Page_Load is empty, so the page adds nothing beyond
 * its markup and the BasePage_Edit base.
 */
using System;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.goods
{
    public class chargeitem_initin_trans : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
