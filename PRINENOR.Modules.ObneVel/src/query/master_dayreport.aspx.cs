/*
 * Prepares the day-report form on the first request. It fills the shop box and hidden field from
 * the page's current shop and defaults both dates to today. Postbacks leave the controls as the
 * user set them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Globalization;

using PRINENOR.Modules.ObneVel.WebBase;
using static PRINENOR.FX.Core.SystemInfo;

namespace PRINENOR.Modules.ObneVel.query
{
    public class master_dayreport : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtShop;
        protected System.Web.UI.WebControls.HiddenField txtShop_hiddenValue;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.HtmlControls.HtmlGenericControl span_czzstotal;
        protected System.Web.UI.HtmlControls.HtmlGenericControl span_xfyhtotal;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // When SoftType is "1", the shop box is shown but cannot be edited, so the report
                // stays on the current shop.
                if (SoftInfo.SoftType == "1")
                {//企业版
                    this.txtShop.Enabled = false;
                }
                this.txtShop.Text = this.ShopName;

                this.txtShop_hiddenValue.Value = this.ShopCode;


                //日期默认为当天日期
                this.txtBeginDate.Text = DateTime.Now.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                this.txtEndDate.Text = DateTime.Now.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
        }
    }
}
