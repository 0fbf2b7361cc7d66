/*
 * Page class that adds no logic beyond what it inherits from BasePage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.goods
{
    public class chargeitem_discountsetting_nav : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        /// Empty, so loading runs no page-specific steps.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
