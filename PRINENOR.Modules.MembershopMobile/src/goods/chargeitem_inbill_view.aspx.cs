/*
 * Shows one stock-in bill read-only: billNo comes from the query string, and on first load the
 * matching bill's items are bound to rpMain and its RID is kept in hfKey.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.goods
{
    public partial class chargeitem_inbill_view : BasePage_Admin
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string billNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["billNo"]);
            if (string.IsNullOrEmpty(billNo))
            {
                Response.Write("参数[billNo]的值无效！");
                // Response.End stops the request here, so an empty billNo never reaches the
                // lookup.
                Response.End();
            }

            // billInfo is loaded only here, so on postbacks it stays null.
            if (!Page.IsPostBack)
            {
                #region 初始化数据
                billInfo = bill.GetEntity(billNo, true);
                // A bill with RID 0 counts as missing, as null does.
                if (billInfo == null || billInfo.RID == 0)
                {
                    Response.Write("入库单不存在!");
                    Response.End();
                }

                rpMain.DataSource = billInfo.Items;
                rpMain.DataBind();

                hfKey.Value = billInfo.RID.ToString();
                #endregion
            }
        }

        #region 页面属性声明
        protected InBillInfo billInfo;
        #endregion

        #region 页面方法声明
        private InBill bill = new InBill();
        #endregion
    }
}
