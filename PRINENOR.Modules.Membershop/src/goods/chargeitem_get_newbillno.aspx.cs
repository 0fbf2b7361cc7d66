/*
 * Plain-text endpoint that writes a new bill number for the current shop and for the bill type
 * given in the billtype query value. BillNoHelper produces the number from the shop code, that
 * type and the system config. Any exception writes "error" instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;

namespace PRINENOR.Modules.Membershop.goods
{
    public class chargeitem_get_newbillno : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Passed as-is and may be null when the query value is absent.
            string billType = Request.QueryString["billtype"];
            string billNo = string.Empty;

            try
            {
                billNo = LoadData(billType);
            }
            catch (Exception)
            {
                Response.Write("error");
                // Response.End ends the request here, so the write below is not reached after a
                // failure.
                Response.End();
            }

            Response.Write(billNo);
            Response.End();
        }

        /// <summary>
        /// 向调用页面返回数值
        /// </summary>
        private string LoadData(string billType)
        {
            BillNoHelper billNoHelper = new BillNoHelper();
            return billNoHelper.GetNewBillNo(base.ShopCode, billType, base.SystemConfig);
        }
    }
}
