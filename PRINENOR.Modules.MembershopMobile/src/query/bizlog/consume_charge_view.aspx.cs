/*
 * Shows the line items of one consume charge, identified by the bizNo query value. On the first
 * request the charge is loaded through ChargeMaster.GetEntity, and its ChargeItems are bound to
 * rpMain. A missing bizNo or an unknown charge ends the response with a message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.query.bizlog
{
    public class consume_charge_view : BasePage_Admin
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rpMain;

        ChargeMaster charge = new ChargeMaster();

        protected void Page_Load(object sender, EventArgs e)
        {

            bizNo = Request.QueryString["bizNo"];
            if (string.IsNullOrEmpty(bizNo))
            {
                Response.Write("参数[bizNo]的值无效!");
                Response.End();
            }
            if (!IsPostBack)
            {
                chargeInfo = charge.GetEntity(bizNo, true, true);
                // Charge_ID 0 counts as not found, and a charge from another shop is refused, so
                // each shop sees only its own charges.
                if (chargeInfo == null || chargeInfo.Charge_ID == 0 || chargeInfo.Shop_Code != ShopCode)
                {
                    Response.Write("交易不存在!");
                    Response.End();
                }
                rpMain.DataSource = chargeInfo.ChargeItems;
                rpMain.DataBind();
            }
        }

        protected ChargeMasterInfo chargeInfo;

        private string bizNo;
    }
}
