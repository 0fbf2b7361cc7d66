/*
 * Defines a page whose Page_Load does nothing, so only its markup and BasePage behaviour take
 * effect.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.Log;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop
{
    public class welcome_stock : BasePage
    {
        protected HtmlForm Form1;

        private void Page_Load(object sender, EventArgs e)
        {
        }
                
    }
}
