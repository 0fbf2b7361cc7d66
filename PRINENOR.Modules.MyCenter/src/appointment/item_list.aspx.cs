/*
 * Lists appointable service items grouped by category. The first load reads normal-status service
 * categories and the matching charge items into two tables and binds the categories to the outer
 * repeater. For each category row, rpMain_ItemDataBound filters the preloaded item table in memory
 * and binds the inner repeater. The item table must be loaded before rpMain.DataBind, because the
 * handler reads it during that call.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.CommonEntities.Enums;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
namespace PRINENOR.Modules.MyCenter.appointment
{
    public class item_list : BasePage_Edit
    {
        /// <summary>
        /// 会员信息
        /// </summary>
        public MemberBasicInfo memberInfo=null;

        private DataTable dtbCategoryAll;
        private DataTable dtbChargeItemAll;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.Label lblHidden;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                dtbCategoryAll = ChargeItemCategory.GetDataList("Status='" + DictDataStatus.Normal.ToString("D") + "'"
                    +" AND Item_Type='"+PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem.ToString("d")+"'", "Category_Code ASC");

                // Items must be in normal status, be service items and support appointments; the
                // three listed item codes are always left out.
                dtbChargeItemAll = ChargeItem.GetDataList("Status='" + DictDataStatus.Normal.ToString("D")+"' AND Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002' AND Item_Type='" + PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem.ToString("d") + "' AND Is_Support_Appointment='"+YesNo.Yes.ToString("d") +"' "
                    , "Category_Code ASC, RID ASC");


                rpMain.DataSource = dtbCategoryAll;
                rpMain.DataBind();

                if (dtbCategoryAll == null || dtbCategoryAll.Rows.Count == 0)
                {
                    // With no categories the repeater stays empty and this label shows the no-data
                    // text instead.
                    lblHidden.Text = "<div class='nodata'>暂无数据.</a>";
                }
            }
        }

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only item and alternating-item rows carry a category record; header, footer and
            // separator rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)(e.Item.FindControl("rpItems"));

                DataRowView drvSelected = (DataRowView)e.Item.DataItem;
                string categoryCode = drvSelected["Category_Code"].ToString();


                // The in-memory Select keeps this category's items in RID order without another
                // database query.
                DataRow[] rows = dtbChargeItemAll.Select("Category_Code='" + categoryCode + "'", "RID ASC");
                DataTable dt;
                // CopyToDataTable throws on an empty row set, so an empty category shows the
                // no-data label instead of binding.
                if (rows != null && rows.Length > 0)
                {
                    dt = rows.CopyToDataTable<DataRow>();

                    rpItems.DataSource = dt;
                    rpItems.DataBind();
                }
                else
                {
                    Label lblNodata = (Label)(e.Item.FindControl("lblNodata"));
                    lblNodata.Text = "<div class='nodata'>暂无数据.</a>";
                }
            }


        }



    }
}
