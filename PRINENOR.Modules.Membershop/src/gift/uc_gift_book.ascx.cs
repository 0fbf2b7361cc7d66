/*
 * Shows the gift book as a two-level list, with enabled categories in the outer repeater and,
 * inside each one, the enabled product gifts of that category. Page_Load reads all categories and
 * all gifts once, and rpGiftCategory_ItemDataBound filters the gift table by each category's code
 * to bind the nested repeater, so the gift data is read once rather than once per category.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.gift
{
    /// <summary>
    /// 积分兑换礼品册的查看
    /// </summary>
    public class uc_gift_book : System.Web.UI.UserControl
    {
        private DataTable dtbCategoryAll;
        private DataTable dtbGiftAll;
        protected System.Web.UI.WebControls.Repeater rpGiftCategory;
        GiftCategory category = new GiftCategory();
        Gift gift = new Gift();
        #region 对外公开的属性或方法

        private int _MainHeight = 400;

        /// <summary>
        /// Must be set before Page_Load runs, because the gift query uses it.
        /// </summary>
        public string ShopCode { get; set; }
        public int MainHeight
        {
            get { return _MainHeight; }
            set { _MainHeight = value; }
        }

        #endregion 对外公开的属性或方法



        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {                

                #region 加载左右区域的数据

                dtbCategoryAll = category.GetDataList("Status='"+DictDataStatus.Enabled.ToString("d")+"'", "Category_Code ASC");

                // Gifts of the current shop and gifts with shop code "000" are both included,
                // ordered by input code.
                dtbGiftAll = gift.GetDataList("Item_Type='" + PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift.GiftType.Product.ToString("d") + "' AND (Shop_Code='" + ShopCode + "' OR Shop_Code='000') AND Status='" + DictDataStatus.Enabled.ToString("d") + "'", "Input_Code ASC");
               


                rpGiftCategory.DataSource = dtbCategoryAll;
                rpGiftCategory.DataBind();

                #endregion 加载左右区域的数据

            }
        }


        protected void rpGiftCategory_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpGiftDict = (Repeater)e.Item.FindControl("rpGiftDict");
                DataRowView drv = (DataRowView)e.Item.DataItem;
                string category_Code = drv["Category_Code"].ToString();


                if (dtbGiftAll != null)
                {
                    DataRow[] drs = dtbGiftAll.Select("Category_Code='" + category_Code + "'");
                    // A category without matching gifts leaves its nested repeater unbound, so it
                    // shows no gift rows.
                    if (drs != null && drs.Length > 0)
                    {
                        DataTable dt = drs.CopyToDataTable();
                        rpGiftDict.DataSource = dt;
                        rpGiftDict.DataBind();
                    }
                }
            }
        }

        /// <summary>
        /// 显示字母索引
        /// </summary>
        /// <param name="inputCode"></param>
        /// <returns></returns>
        protected string ShowLetterIndex(string inputCode)
        {
            if (!String.IsNullOrEmpty(inputCode))
            {
                // Returns the first character of the input code in upper case; for example, "hb"
                // gives "H", and null or empty gives "".
                return inputCode.Substring(0, 1).ToUpper();
            }
            else
            {
                return "";
            }
        }
    }
}
