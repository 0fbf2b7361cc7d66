/*
 * Page class whose Page_Load is empty, so everything it does comes from BasePage_Edit and its
 * markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.giftshop
{
    public partial class settle_suc : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
