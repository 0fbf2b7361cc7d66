/*
 * On first load only, stores the current shop code in a hidden field and sets both date boxes to
 * today in invariant yyyy-MM-dd form, so postbacks keep the dates the user entered.
 */
using System;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class master_dayreport : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                this.hfShopCode.Value = this.ShopCode;
                this.txtBeginDate.Text = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                this.txtEndDate.Text = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
