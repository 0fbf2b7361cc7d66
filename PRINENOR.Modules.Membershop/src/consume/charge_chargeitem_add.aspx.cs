/*
 * Code-behind for the add page for charge items. It declares the server controls that the page
 * markup binds to, and its Page_Load is empty, so this file loads, validates and saves nothing
 * itself.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.consume
{
    /// <summary>
    /// 缴费项目管理：添加
    /// </summary>
    public partial class charge_chargeitem_add : BasePage_Edit
    {
       /// <summary>
       /// ASP.NET fills these fields by matching each field name to a control ID in the markup. If
       /// a field is renamed without its control ID, that field stays null.
       /// </summary>
       protected HtmlForm Form1;
       protected PRINENOR.Controls.TextBox txtItemName;
       protected PRINENOR.Controls.TextBox txtUnit;
       protected PRINENOR.Controls.TextBox txtPrice;
       protected PRINENOR.Controls.TextBox txtQuantity;
       protected HiddenField hfKey;
       protected PRINENOR.Controls.Hint Hint1;
       protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
       protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        /// <summary>
        /// 页面加载过程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
