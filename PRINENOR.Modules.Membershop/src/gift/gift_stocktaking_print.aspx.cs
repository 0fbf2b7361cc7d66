/*
 * Renders one stocktaking bill and all its items for printing. Page_Load checks rid, loads the
 * bill into billInfo, stops when the bill is absent, and binds every item unpaged to rpMain. Two
 * helpers support each row: SetRowStyle bolds a row whose book and counted quantities differ, and
 * FormatValue shows their difference.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktaking_print : BasePage_Edit
    {
        #region 变量定义

        private PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking stocktaking = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking();

        /// <summary>
        /// Set only on a first load; null on postbacks.
        /// </summary>
        public StocktakingBillInfo billInfo;

        int RID;

        #endregion

        #region 页面加载

        protected void Page_Load(object sender, EventArgs e)
        {
            RID = context.GetIntFromQueryString("rid");
            if (RID == -1)
            {
                //信息展示 - 请求参数有误
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            //如果不是回送
            if (!this.Page.IsPostBack)
            {
                billInfo = stocktaking.GetStocktakingBillEntity(RID);
                if (billInfo == null || billInfo.RID == 0)
                {
                    //信息展示 - 未知的编号
                    Response.Write("该记录不存在或已删除！");
                    Response.End();
                }

                // int.MaxValue as page size puts every item on page 1.
                DataTable table = stocktaking.GetStocktakingBillItemDataList(1,int.MaxValue, "MasterID=" + RID.ToString(),"RID ASC");

                this.rpMain.DataSource = table;
                this.rpMain.DataBind();
            }
        }
        #endregion

        /// <summary>
        /// Compares the quantities as decimals, so "10" and "10.00" are equal. Example: "10" and
        /// "8" differ and return the bold style attribute. Text that does not parse, or is empty,
        /// also counts as different and is bolded.
        /// </summary>
        protected string SetRowStyle(string accountQuantity, string realQuantity)
        {
            bool isSame = true;
            try
            {
                if (decimal.Parse(accountQuantity) != decimal.Parse(realQuantity))
                {
                    isSame = false;
                }
            }
            catch
            {
                isSame = false;
            }
            if (!isSame)
            {
                return " style='font-weight:bold;'";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns counted minus book quantity with two decimals, in the current culture's format.
        /// Example: real 8 and account 10 give "-2.00". A zero difference shows "---" instead of
        /// "0.00".
        /// </summary>
        protected string FormatValue(decimal realQuantity,decimal accountQuantity)
        {
            decimal adjustValue = realQuantity - accountQuantity;
            if (adjustValue == 0)
            {
                return "---";
            }
            else
            {
                return adjustValue.ToString("F2");
            }
        }

    }
}
