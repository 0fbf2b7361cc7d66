/*
 * Declares the page on BasePage_Edit with an empty Page_Load, so this code-behind adds no behavior
 * of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_initin_trans : BasePage_Edit
    {
        

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
