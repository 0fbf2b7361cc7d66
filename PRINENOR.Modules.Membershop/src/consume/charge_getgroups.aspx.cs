/*
 * Lists the current shop's charge groups: it filters ChargeGroup data by the page's ShopCode,
 * orders the rows by Sort_Index, and binds the resulting DataTable to rpMain.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
namespace PRINENOR.Modules.Membershop.consume
{
    /// <summary>
    /// charge_getgroups 的摘要说明
    /// </summary>
    public partial class charge_getgroups : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ChargeGroup group = new ChargeGroup();
            // Ascending Sort_Index is the order that charge_group_sort saves, so this list shows
            // groups in the order set there.
            DataTable dtSource = group.GetDataList("Shop_Code='" + this.ShopCode + "'", "Sort_Index ASC");
            rpMain.DataSource = dtSource;
            rpMain.DataBind();
        }
    }
}
