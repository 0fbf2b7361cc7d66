/*
 * Redirects to saleactivity_editlist.aspx when SystemInfo.SoftInfo.SoftType is "1"; otherwise this
 * page renders normally.
 */
using System;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Membershop.sale
{
    public partial class saleactivity_manage_nav : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            if (SystemInfo.SoftInfo.SoftType == "1")
            {
                // Passing true ends the response, so nothing after the redirect runs.
                Response.Redirect("saleactivity_editlist.aspx", true);
            }
        }
        #endregion
    }
}
