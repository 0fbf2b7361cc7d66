/*
 * Renders charge-item categories in an outer repeater and, under each category, the charge items
 * that belong to it. Page_Load loads both tables once, on a non-postback request: enabled
 * categories, and enabled items for ShopCode or shop "000", excluding service items and item codes
 * "00000" and "00001". Binding the outer repeater fires rpChargeItemCategory_ItemDataBound once
 * per category, which filters the preloaded items in memory instead of querying again. ShopCode
 * must be set before Page_Load runs.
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
using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using Enums = PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.goods
{
    ///需要GiftClient.js
    public partial class uc_chargeitem_book : System.Web.UI.UserControl
    {
        /// <summary>
        /// Backing value for MainHeight; it stays 400 unless the host sets it.
        /// </summary>
        private int _MainHeight = 400;
        ChargeItemCategoryDict category = new ChargeItemCategoryDict();
        ChargeItemDict chargeItem = new ChargeItemDict();
        DataTable dtbCategoryAll;
        DataTable dtbChargeItemAll;

        public string ShopCode
        {
            get;
            set;
        }

        public int MainHeight
        {
            set
            {
                _MainHeight = value;
            }
            get
            {
                return _MainHeight;
            }
        }

        /// <summary>
        /// 页面加载方法，加载项目分类及收费项目数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {

                dtbCategoryAll = category.GetDataList(string.Format("Status='{0}'", (int)Enums.ChargeItemCategoryStatus.Enabled), "Category_Code ASC");
                // dtbChargeItemAll must be filled before the DataBind below, because ItemDataBound
                // reads it while the outer repeater binds.
                dtbChargeItemAll = chargeItem.GetDataList(
                    string.Format("Item_Type<>'{0}' AND Item_Code<>'00000' AND Item_Code<>'00001' AND (Shop_Code='{1}' OR Shop_Code='000') AND Status='{2}'",
                    (int)Enums.ChargeItemType.ServiceItem, ShopCode, (int)Enums.ChargeItemStatus.Enabled), "Input_Code ASC");

                rpChargeItemCategory.DataSource = dtbCategoryAll;
                rpChargeItemCategory.DataBind();
            }
        }

        protected void rpChargeItemCategory_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no data item, so only item and alternating
            // rows are processed.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpChargeItemDict = (Repeater)e.Item.FindControl("rpChargeItemDict");
                DataRowView rowView = (DataRowView)e.Item.DataItem;
                string catCode = rowView["Category_Code"].ToString();

                // The null check covers a bind that happens without the item table loaded.
                if (dtbChargeItemAll != null)
                {
                    DataRow[] drs = dtbChargeItemAll.Select(string.Format("Category_Code='{0}'", catCode));
                    // A category with no matching items leaves its inner repeater unbound, so
                    // nothing is rendered under it.
                    if (drs != null && drs.Length > 0)
                    {
                        // The matching rows are copied into a new table with the same columns,
                        // which becomes the inner repeater's data source.
                        DataTable dtb = drs.CopyToDataTable<DataRow>();
                        rpChargeItemDict.DataSource = dtb;
                        rpChargeItemDict.DataBind();
                    }
                }
            }
        }

        protected string ShowLetterIndex(string inputCode)
        {
            if (!string.IsNullOrEmpty(inputCode))
            {
                // Returns the upper-cased first character, e.g. "abc" gives "A"; null or empty
                // input gives "".
                return inputCode.Substring(0, 1).ToUpper();
            }
            else
            {
                return "";
            }
        }
    }
}
