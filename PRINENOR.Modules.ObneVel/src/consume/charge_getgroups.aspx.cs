/*
 * Loads every charge group whose Shop_Code equals the page's ShopCode, ordered by Sort_Index
 * ascending, and binds the whole table to the repeater with no paging or keyword filter.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class charge_getgroups : WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Core.Business.Consume.ChargeGroup group = new Core.Business.Consume.ChargeGroup();
            string searchCondition = "Shop_Code='" + this.ShopCode + "'";
            DataTable dt = group.GetDataList(searchCondition, "Sort_Index ASC");

            myRepeater.DataSource = dt;
            myRepeater.DataBind();
        }
    }
}
