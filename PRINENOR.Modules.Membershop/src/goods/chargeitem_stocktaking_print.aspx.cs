/*
 * Printable item list for one stocktaking bill, loaded the same way as the other bill pages: rid
 * is checked, the bill's existence is confirmed, and all items are bound on the first request. Two
 * helpers format each row. SetRowStyle bolds rows whose counted and book quantities differ, and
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


using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;

using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Utils;


namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_print : BasePage_Edit
    {
        Core.Business.Goods.Stocktaking stocktaking = new Core.Business.Goods.Stocktaking();
        public Core.Models.Goods.StocktakingBillInfo billInfo = null;
        private int RID = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            RID = context.GetIntFromQueryString("rid");
            if (RID == -1)
            {
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                billInfo = stocktaking.GetStocktakingBillEntity(RID);
                if (billInfo == null || billInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已删除！");
                    Response.End();
                }

                // Page 1 with a page size of int.MaxValue puts every item on one printed list.
                DataTable itemList = stocktaking.GetStocktakingBillItemDataList(1, int.MaxValue, "MasterID=" + RID + "", "RID ASC");
                rpMain.DataSource = itemList;
                rpMain.DataBind();
            }
        }

        /// <summary>
        /// There is no empty-value check here. An empty counted quantity fails to parse and its row
        /// is bolded as a mismatch.
        /// </summary>
        protected string SetRowStyle(string accountQuantity, string realQuantity)
        {
            bool quantitiesMatch = true;
            try
            {
                if (decimal.Parse(accountQuantity) != decimal.Parse(realQuantity))
                    quantitiesMatch = false;
            }
            catch
            {
                quantitiesMatch = false;
            }

            if (!quantitiesMatch)
                return " style='font-weight:bold;'";
            else
                return "";
        }

        /// <summary>
        /// Returns counted minus book quantity with two decimals in the current culture. A zero
        /// difference shows "---". Example: counted 8 and book 10.5 give "-2.50".
        /// </summary>
        protected string FormatValue(decimal realQuantity, decimal accountQuantity)
        {
            decimal diffQty = realQuantity - accountQuantity;
            if (diffQty == 0)
                return "---";

            return diffQty.ToString("F2");
        }
    }
}
