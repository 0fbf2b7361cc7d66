/*
 * Shows the line items of one charge transaction, chosen by the bizNo query value. On first load
 * the transaction is fetched with GetEntity and its ChargeItems are bound to the rpMain repeater.
 * Postbacks reload nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Consume;

namespace PRINENOR.Modules.MembershopMobile.consume
{
    public partial class consume_charge_view : BasePage_Admin
    {
        private ChargeMaster charge = new ChargeMaster();
        protected ChargeMasterInfo chargeInfo;
        private string bizNo;

        protected void Page_Load(object sender, EventArgs e)
        {
            bizNo = Request.QueryString["bizNo"];
            if (string.IsNullOrEmpty(bizNo))
            {
                Response.Write("参数[bizNo]的值无效!");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                chargeInfo = charge.GetEntity(bizNo, true, true);
                // A missing record, a Charge_ID of zero and a record whose Shop_Code differs from
                // the current shop all get the same not-found reply, so another shop's transaction
                // is not shown.
                if (chargeInfo == null || chargeInfo.Charge_ID == 0 || chargeInfo.Shop_Code != ShopCode)
                {
                    Response.Write("交易不存在!");
                    Response.End();
                }

                rpMain.DataSource = chargeInfo.ChargeItems;
                rpMain.DataBind();
            }
        }
    }
}
