/*
 * Shows the items of one charge group: it reads the group id from the "groupid" query value, loads
 * that group with its items, and binds the item list to rpMain, with the item count kept in
 * totalCount for the markup.
 */
using System;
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
    /// charge_getgroupitems 的摘要说明
    /// </summary>
    public partial class charge_getgroupitems : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        /// <summary>
        /// Public so the page markup can read it; it stays 0 until Page_Load has bound the items.
        /// </summary>
        public int totalCount = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            int groupId = context.GetIntFromQueryString("groupid");
            ChargeGroup chargeGroup = new ChargeGroup();
            ChargeGroupInfo chargeGroupInfo = chargeGroup.GetEntity(groupId,true);
            
            rpMain.DataSource = chargeGroupInfo.Items;
            rpMain.DataBind();
            // Read after binding from the same Items collection, so it always equals the number of
            // repeater rows.
            totalCount = chargeGroupInfo.Items.Count;

        }
    }
}
