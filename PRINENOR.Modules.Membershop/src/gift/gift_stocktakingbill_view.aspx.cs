/*
 * Shows a summary of one stocktaking bill once its taking stage is over. Page_Load checks rid and
 * loads the bill. Bills still at NotBegin are sent to step 2 and bills at Taking are sent to step
 * 3, so only later statuses reach the item count and the hidden fields filled at the end.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktakingbill_view : BasePage_Edit
    {
        Stocktaking stocktaking = new Stocktaking();
        public StocktakingBillInfo billInfo;
        private int RID;

       

        protected void Page_Load(object sender, EventArgs e)
        {
            // -1 marks a missing or unparseable rid, and Response.End stops the request.
            this.RID = this.context.GetIntFromQueryString("rid");
            if (this.RID == -1)
            {
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                this.billInfo = this.stocktaking.GetStocktakingBillEntity(this.RID);
                if (this.billInfo == null || this.billInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已删除！");
                    Response.End();
                }
                // Status holds the enum's integer as text, so each comparison uses that form.
                if (this.billInfo.Status == ((int)Core.Enums.StockManage.StocktakingBillStatus.NotBegin).ToString("d"))
                {
                    Response.Redirect("gift_stocktaking_step2.aspx?rid=" + this.RID.ToString());
                    return;
                }
                if (this.billInfo.Status == ((int)Core.Enums.StockManage.StocktakingBillStatus.Taking).ToString("d"))
                {
                    Response.Redirect("gift_stocktaking_step3.aspx?rid=" + this.RID.ToString());
                    return;
                }

                // Only the number of items is shown, taken with a MasterID filter on this bill;
                // the items themselves are not loaded here.
                int itemCnt = this.stocktaking.GetStocktakingBillItemDataListCnt("MasterID=" + this.RID.ToString());
                this.ltItemCount.Text = itemCnt.ToString();
                this.hfStockBillID.Value = this.RID.ToString();
                this.hfStockBillNo.Value = this.billInfo.Bill_No;
            }
        }
    }
}
