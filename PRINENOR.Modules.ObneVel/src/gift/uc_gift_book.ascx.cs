/*
 * Builds a two-level gift picker: a category repeater whose items each hold a nested repeater of
 * that category's gifts. On the first load, Page_Load fetches all enabled categories and, in a
 * single query, all enabled product gifts whose Shop_Code is ShopCode or '000', keeping both
 * tables in fields. Binding the outer repeater then fires rpGiftCategory_ItemDataBound once per
 * category, which filters the cached gift table in memory instead of querying again.
 * ShowLetterIndex gives the markup the first letter of an input code.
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
using PRINENOR.Modules.ObneVel.Core.Business.Gift;

namespace PRINENOR.Modules.ObneVel.gift
{
    ///需要GiftClient.js
    public partial class uc_gift_book : System.Web.UI.UserControl
    {
        /// <summary>
        /// Defaults to 400 unless the host sets MainHeight.
        /// </summary>
        private int _MainHeight = 400;
        GiftCategoryDict category = new GiftCategoryDict();
        GiftDict gift = new GiftDict();
        DataTable dtbCategoryAll;
        DataTable dtbGiftAll;
        
        /// <summary>
        /// Must be set by the host before Page_Load runs, because it is formatted straight into the
        /// gift filter.
        /// </summary>
        public string ShopCode
        {
            get; set;
        }

        public int MainHeight
        {
            set {
                _MainHeight = value;
            }
            get {
                return _MainHeight;
            }
        }
        
        /// <summary>
        /// 页面加载方法，加载礼品分类及礼品数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                
                // Status values are compared as the enum's integer value inside quotes.
                dtbCategoryAll = category.GetDataList(string.Format("Status='{0}'",(int)PRINENOR.Modules.ObneVel.Core.Enums.GiftCategoryStatus.Enabled),"Category_Code ASC");
                dtbGiftAll = gift.GetDataList(string.Format("Item_Type='{0}' AND (Shop_Code='{1}' OR Shop_Code='000') AND Status='{2}'",
                    (int)PRINENOR.Modules.ObneVel.Core.Enums.GiftType.Product,ShopCode,(int)PRINENOR.Modules.ObneVel.Core.Enums.GiftStatus.Enabled),"Input_Code ASC");
                
                rpGiftCategory.DataSource = dtbCategoryAll;
                rpGiftCategory.DataBind();
            }
        }

        protected void rpGiftCategory_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no DataItem, so only data rows are handled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpGiftDict = (Repeater)e.Item.FindControl("rpGiftDict");
                DataRowView rowView = (DataRowView)e.Item.DataItem;
                string catCode = rowView["Category_Code"].ToString();

                // dtbGiftAll is filled only in the first-load request, the same request that binds
                // the category repeater.
                if (dtbGiftAll != null)
                {
                    DataRow[] drs = dtbGiftAll.Select(string.Format("Category_Code='{0}'", catCode));
                    // CopyToDataTable throws on an empty row set, so a category with no gifts
                    // leaves its inner repeater unbound.
                    if (drs != null && drs.Length > 0)
                    {
                        DataTable dtb = drs.CopyToDataTable<DataRow>();
                        rpGiftDict.DataSource = dtb;
                        rpGiftDict.DataBind();
                    }
                }
            }
        }

        protected string ShowLetterIndex(string inputCode)
        {
            if (!string.IsNullOrEmpty(inputCode))
            {
                // For example, "abc" gives "A", while a null or empty code gives an empty string.
                return inputCode.Substring(0, 1).ToUpper();
            }
            else 
            {
                return "";
            }
        }
    }
}
