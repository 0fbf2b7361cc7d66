/*
 * Runs on the first load only. It stores the current shop code in a hidden field and sets both
 * date boxes to today in yyyy-MM-dd, so the day report starts on a single-day range. Postbacks
 * keep whatever dates the user entered.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Consume;

using PRINENOR.FX.WebBase;
namespace PRINENOR.Modules.Membershop.consume
{
    public partial class master_dayreport : BasePage_Edit
    {
        #region UI
        protected void Page_Load(object sender, EventArgs e)
        { 
            if(!Page.IsPostBack)
            {
                this.hfShopCode.Value = base.ShopCode;
                this.txtBeginDate.Text = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                this.txtEndDate.Text = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        #endregion
    }
}
