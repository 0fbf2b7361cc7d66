/*
 * Renders enabled charge-item categories in an outer repeater, with a nested repeater under each
 * category listing the enabled charge items in it. Page_Load reads both tables once on the first
 * request, and rpChargeItemCategory_ItemDataBound filters the cached item table by each category's
 * Category_Code. The item table must therefore be loaded before the category repeater binds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.consume
{
    public class uc_chargeitem_book : System.Web.UI.UserControl
    {
        protected Repeater rpChargeItemCategory;

        public string ShopCode { get; set; }

        /// <summary>
        /// Defaults to 400 when the host page doesn't assign MainHeight.
        /// </summary>
        private int _MainHeight = 400;
        /// <summary>
        /// 内容区高度
        /// </summary>
        public int MainHeight
        {
            get { return _MainHeight; }
            set { this._MainHeight = value; }
        }

        ChargeItemCategoryDict category = new ChargeItemCategoryDict();
        private DataTable dtbCategoryAll;

        /// <summary>
        /// 所有的项目
        /// </summary>
        private DataTable dtbChargeItemAll;

        /// <summary>
        /// 收费项目资料定义对象
        /// </summary>
        ChargeItemDict chargeItem = new ChargeItemDict();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                dtbCategoryAll = category.GetDataList("Status='" + (int)ChargeItemCategoryStatus.Enabled + "'", "Category_Code ASC");

                // Keeps items belonging to this ShopCode or to Shop_Code '000', drops item codes
                // '00000' and '00001', and sorts by Input_Code. The host must set ShopCode before
                // Page_Load runs.
                dtbChargeItemAll = chargeItem.GetDataList("Item_Code<>'00000' AND Item_Code<>'00001' AND (Shop_Code='" + ShopCode + "' OR Shop_Code='000') AND Status='" + (int)ChargeItemStatus.Enabled + "'", "Input_Code ASC");

                // DataBind raises ItemDataBound once per category row, and that handler reads
                // dtbChargeItemAll, so the item table is loaded first.
                this.rpChargeItemCategory.DataSource = dtbCategoryAll;
                this.rpChargeItemCategory.DataBind();
            }
        }

        /// <summary>
        /// Binds each category's nested rpChargeItemDict to a copy of the item rows whose
        /// Category_Code matches that category.
        /// </summary>
        protected void rpChargeItemCategory_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items have no data row, so only Item and
            // AlternatingItem are handled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpChargeItemDict = (Repeater)e.Item.FindControl("rpChargeItemDict");
                DataRowView rowv = (DataRowView)e.Item.DataItem;
                string category_code = rowv["Category_Code"].ToString();

                // The item table is only filled on the first request; when it is null the inner
                // repeaters stay unbound.
                if (dtbChargeItemAll != null)
                {
                    DataRow[] drs = dtbChargeItemAll.Select("Category_Code='" + category_code + "'");

                    // CopyToDataTable throws on an empty row set, so a category with no items
                    // keeps an unbound inner repeater and renders no items.
                    if (drs != null && drs.Length > 0)
                    {
                        DataTable dt = drs.CopyToDataTable();
                        rpChargeItemDict.DataSource = dt;
                        rpChargeItemDict.DataBind();
                    }
                }
            }
        }

        /// <summary>
        /// Gives the upper-cased first character of the input code, so "abc" gives "A". Null or
        /// empty input gives "".
        /// </summary>
        protected string ShowLetterIndex(string inputCode)
        {
            if (!string.IsNullOrEmpty(inputCode))
            {
                return inputCode.Substring(0, 1).ToUpper();
            }

            return "";
        }
    }
}
