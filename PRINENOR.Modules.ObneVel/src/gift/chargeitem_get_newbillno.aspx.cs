/*
 * Returns a new bill number as the bare response body. Page_Load reads the billtype query value,
 * and LoadData asks BillNoHelper for the next number for the current shop and system config. Any
 * exception is answered with the text "error" instead.
 */
using System;
using System.Web.UI;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;

namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class chargeitem_get_newbillno : BasePage
    {
        #region 页面基本事件、方法
        protected void Page_Load(object sender, EventArgs e)
        {
            string billType = Request.QueryString["billtype"];

            string ret = string.Empty;
            try
            {
                ret = LoadData(billType);
            }
            catch (Exception)
            {
                // Ending the response here stops the empty result from also being written after
                // the error text.
                Response.Write("error");
                Response.End();
            }

            Response.Write(ret);
            Response.End();
        }
        /// <summary>
        /// 获取新单号
        /// </summary>
        /// <param name="billType"></param>
        private string LoadData(string billType)
        {
            BillNoHelper objBillNoHelper = new BillNoHelper();

            string newBillNo = objBillNoHelper.GetNewBillNo(base.ShopCode, billType, base.SystemConfig);

            return newBillNo;
        }
        #endregion 页面基本事件、方法
    }
}
