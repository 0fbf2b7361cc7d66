/*
 * Shows one outbound bill with its item lines. The bill number from the query string is filtered,
 * then the bill is loaded through OutBill; a missing number or a missing bill (null or RID 0) ends
 * the response with a message. Otherwise the items are bound to the repeater and the bill's RID is
 * kept in a hidden field.
 */
using System;

namespace PRINENOR.Modules.MembershopMobile.goods
{
    using PRINENOR.Modules.Membershop.Core.Business.Goods;
    using PRINENOR.Modules.Membershop.Core.Models.Goods;
    using PRINENOR.Modules.MembershopMobile.WebBase;
    using PRINENOR.Utils;

    public partial class chargeitem_outbill_view : BasePage_Admin
    {
        private OutBill bill = new OutBill();

        protected OutBillInfo billInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            string billNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["billNo"]);
            if (string.IsNullOrEmpty(billNo))
            {
                Response.Write("参数[billNo]的值无效！");
                // Response.End aborts the request, so nothing after it runs without a valid
                // billNo.
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                billInfo = bill.GetEntity(billNo, true);
                if (billInfo == null || billInfo.RID == 0)
                {
                    Response.Write("出库单不存在!");
                    Response.End();
                }

                rpMain.DataSource = billInfo.Items;
                rpMain.DataBind();

                // The hidden field carries the bill's RID in the page for use after postbacks.
                hfKey.Value = billInfo.RID.ToString();
            }
        }
    }
}
