/*
 * Returns a newly generated bill number as plain text for the bill type in the "billtype" query
 * parameter, for the current shop and system configuration. If generation throws, the reply is
 * just "error".
 */
using System;
using System.Web;
using System.Web.SessionState;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Gift;

//自动获取订单号
namespace PRINENOR.Modules.Membershop.gift
{
    public class gift_get_newbillno : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string billType = Request.QueryString["billtype"];
            string result = string.Empty;
            try
            {
                result = LoadData(billType);
            }
            catch (Exception)
            {
                // Response.End stops the request here, so the empty result below is never written
                // after "error".
                Response.Write("error");
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private string LoadData(string billType)
        {
            BillNoHelper billNoHelper = new Core.Business.Gift.BillNoHelper();
            // Only passes the shop, bill type and configuration on; BillNoHelper builds the
            // number.
            return billNoHelper.GetNewBillNo(ShopCode, billType, base.SystemConfig);
        }
    }
}
