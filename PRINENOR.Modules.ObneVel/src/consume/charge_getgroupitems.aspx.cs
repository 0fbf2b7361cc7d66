/*
 * Reads a group id from the query string, loads that group's items with prices into a DataTable,
 * binds the table to the repeater, and keeps the row count in totalCount for the page to read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class charge_getgroupitems : WebBase.BasePage_Edit
    {
        public int totalCount = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            int groupid = context.GetIntFromQueryString("groupid");

            Core.Business.Consume.ChargeGroup group = new Core.Business.Consume.ChargeGroup();
            DataTable dt = group.GetGroupItemDataListWithPrice(groupid);

            myRepeater.DataSource = dt;
            myRepeater.DataBind();

            totalCount = dt.Rows.Count;
        }
    }
}
