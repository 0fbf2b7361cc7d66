using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Query;

namespace PRINENOR.Modules.Membershop.goods {
    /// <summary>
    /// Renders a two-level list: each normal-status category whose item type is not service item,
    /// with that category's non-service items for the given shop nested beneath it. Page_Load loads
    /// both tables once and binds the outer repeater. rpChargeItemCategory_ItemDataBound then takes
    /// each category's items from the preloaded item table and binds them to the inner repeater, so
    /// items come from one query, not one per category. ShopCode must be set before Page_Load,
    /// because it is read into the item filter.
    /// </summary>
    public class uc_chargeitem_book : UserControl {
        protected Repeater rpChargeItemCategory;

        private PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItemCategory category = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItemCategory();
        private PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem chargeItem = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();

        /// <summary>
        /// Both tables are filled only on the first request and stay null on postback.
        /// </summary>
        private DataTable dtbCategoryAll = null;
        private DataTable dtbChargeItemAll = null;

        #region 公共属性
        /// <summary>
        /// 门店代码
        /// </summary>
        public string ShopCode { get; set; }

        /// <summary>
        /// Default outer frame height, used until MainHeight is set.
        /// </summary>
        private int _MainHeight = 400;
        /// <summary>
        /// 外框高度
        /// </summary>
        public int MainHeight {
            get { return _MainHeight; }
            set { _MainHeight = value; }
        }
        #endregion

        #region 页面加载
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e) {
            if (!this.Page.IsPostBack) {
                dtbCategoryAll = category.GetDataList("Status='" + ((int)DictDataStatus.Normal).ToString() + "' AND Item_Type<>'" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString() + "'", "Category_Code ASC");
                // Items must be loaded before the DataBind below, because the ItemDataBound
                // handler reads this table while the categories bind.
                dtbChargeItemAll = chargeItem.GetDataList("Item_Type<>'" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString() + "' AND Item_Code<>'00000' AND Item_Code<>'00001' AND (Shop_Code='" + this.ShopCode + "' OR Shop_Code='000') AND Status='" + ((int)DictDataStatus.Normal).ToString() + "'", "Input_Code ASC");

                rpChargeItemCategory.DataSource = dtbCategoryAll;
                rpChargeItemCategory.DataBind();
            }
        }
        #endregion

        protected void rpChargeItemCategory_ItemDataBound(object sender, RepeaterItemEventArgs e) {
            // Header, footer and separator items have no data row, so only data rows get a nested
            // list.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
                Repeater rpDetail = (Repeater)e.Item.FindControl("rpChargeItemDict");
                DataRowView dataItem = (DataRowView)e.Item.DataItem;
                string categoryCode = dataItem["Category_Code"].ToString();
                if (dtbChargeItemAll != null) {
                    // Filters the preloaded items in memory by the current category code, with no
                    // further database call.
                    DataRow[] rows = dtbChargeItemAll.Select("Category_Code='" + categoryCode + "'");
                    // CopyToDataTable throws on an empty set, so a category without items is
                    // skipped and its inner repeater is left unbound.
                    if (rows != null && rows.Length > 0) {
                        DataTable dtb = rows.CopyToDataTable<DataRow>();

                        rpDetail.DataSource = dtb;
                        rpDetail.DataBind();
                    }
                }
            }
        }

        /// <summary>
        /// 显示字母索引
        /// </summary>
        /// <param name="inputCode"></param>
        /// <returns></returns>
        protected string ShowLetterIndex(string inputCode) {
            if (!string.IsNullOrEmpty(inputCode)) {
                // Example: "shampoo" gives "S"; an empty or null code gives "".
                return inputCode.Substring(0, 1).ToUpper();
            }
            return "";
        }
    }
}
