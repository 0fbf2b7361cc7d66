/*
 * Answers a request with the next item code for a new gift record as plain text, or the text
 * "error" if generating it throws. Page_Load calls LoadData, which asks Gift for the code using
 * the page's SystemConfig.
 */
using System;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_get_newitemcode : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        /// <summary>
        /// 主要用于在新建商品资料时，自动编号自动号码的填充;
        /// 注意:此方法有可能出现并发安全性问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            string strData = string.Empty;
            try
            {
                strData = LoadData();
            }
            catch (Exception)
            {
                // Response.End stops the request here, so the empty strData below is never written
                // after an error.
                Response.Write("error");
                Response.End();
            }

            Response.Write(strData);
            Response.End();

        }

        private string LoadData()
        {
            Gift gift = new Gift();
            // How the code is chosen is up to Gift.GetNewItemCode and the shop settings in
            // SystemConfig.
            return gift.GetNewItemCode(this.SystemConfig);
        }
    }
}
