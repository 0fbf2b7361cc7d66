/*
 * Plain-text endpoint that writes a newly generated charge-item code. ChargeItem.GetNewItemCode
 * produces the code from the system config. Any exception while generating it writes "error" and
 * ends the request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.WebBase;


namespace PRINENOR.Modules.Membershop.sale
{
    /// <summary>
    /// 生成新的项目编号
    /// </summary>
    public class chargeitem_get_newitemcode : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string itemCode = string.Empty;
            try
            {
                itemCode = LoadData();
            }
            catch (Exception)
            {
                Response.Write("error");
                // Response.End ends the request here, so the write below is not reached after a
                // failure.
                Response.End();
            }

            Response.Write(itemCode);
            Response.End();
        }

        /// <summary>
        /// 向调用页面返回数值
        /// </summary>
        private string LoadData()
        {
            ChargeItem item = new ChargeItem();

            // The code depends only on the system config; no shop code or query value is passed.
            return item.GetNewItemCode(base.SystemConfig);
        }
    }
}
