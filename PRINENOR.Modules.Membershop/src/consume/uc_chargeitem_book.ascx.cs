/*
 * A user control that lists enabled, non-service charge items grouped by category. On the first
 * load it reads all enabled categories, and all matching charge items for this shop or shop '000',
 * into two tables, then binds the category repeater. For each category row, the ItemDataBound
 * handler filters the item table by Category_Code and binds a nested repeater. The host must set
 * ShopCode before this control's Page_Load runs, because the item query embeds it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class uc_chargeitem_book : System.Web.UI.UserControl
    {
        /// <summary>
        /// The default height is 400 unless the host sets MainHeight.
        /// </summary>
        private int _MainHeight = 400;
        private ChargeItemCategory category = new ChargeItemCategory();
        private ChargeItem chargeItem = new ChargeItem();
        /// <summary>
        /// Both tables are filled only on the first request and are not kept across postbacks.
        /// </summary>
        private DataTable dtbCategoryAll;
        private DataTable dtbChargeItemAll;

        public string ShopCode { get; set; }

        public int MainHeight
        {
            set { _MainHeight = value; }
            get { return _MainHeight; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // 类别列表
                dtbCategoryAll = category.GetDataList(
                    "Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "'" +
                          " AND Item_Type<>'" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString("d") + "'",
                    "Category_Code ASC");

                // 列出所有服务项目(费用明细)
                dtbChargeItemAll = chargeItem.GetDataList(
                        "Item_Code<>'00000'" +
                        " AND Item_Code<>'00001' " +
                        " AND Item_Type<>'" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString("d") + "' " +
                        " AND (Shop_Code='" + ShopCode + "' OR Shop_Code='000')" +
                        " AND Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "'",
                        "Input_Code ASC");

                // The items must be loaded before this DataBind, because binding raises
                // ItemDataBound, which reads dtbChargeItemAll.
                rpChargeItemCategory.DataSource = dtbCategoryAll;
                rpChargeItemCategory.DataBind();
            }
        }

        protected void rpChargeItemCategory_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry a DataRowView; header, footer and separator items are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpsub = (Repeater)e.Item.FindControl("rpChargeItemDict");
                DataRowView rv = (DataRowView)e.Item.DataItem;
                string categoryCode = rv["Category_Code"].ToString();
                if (dtbChargeItemAll != null)
                {
                    // Filters the in-memory item table instead of querying the database once per
                    // category.
                    DataRow[] drs = dtbChargeItemAll.Select("Category_Code='" + categoryCode + "'");
                    // CopyToDataTable throws on an empty sequence, so a category without items
                    // leaves its nested repeater unbound.
                    if (drs != null && drs.Length > 0)
                    {
                        DataTable itemTable = drs.CopyToDataTable<DataRow>();
                        rpsub.DataSource = itemTable;
                        rpsub.DataBind();
                    }
                }
            }
        }

        protected string ShowLetterIndex(string inputCode)
        {
            // Returns the first character in upper case, so "abc" gives "A". Null or empty input
            // gives "".
            if (!string.IsNullOrEmpty(inputCode))
            {
                return inputCode.Substring(0, 1).ToUpper();
            }
            return "";

        }

    }
}
