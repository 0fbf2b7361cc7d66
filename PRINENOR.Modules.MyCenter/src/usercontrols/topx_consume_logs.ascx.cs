/*
 * Lists the member's latest in-shop consumption records, each with its item lines nested beneath
 * it. Page_Load first fetches the top TopNumber consume records, then fetches all their items in
 * one query keyed by the records' RIDs. That second table must be ready before rpMain.DataBind,
 * because rpMain_ItemDataBound runs during binding and picks each record's items out of it.
 * SystemApplyMode is exposed to the markup from a database setting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.MyCenter.usercontrols
{
    /// <summary>
    /// 取前x个会员线下消费记录
    /// </summary>
    public partial class topx_consume_logs : System.Web.UI.UserControl
    {
        private int _TopNumber = 5;
        public int TopNumber
        {
            get { return this._TopNumber; }
            set { this._TopNumber = value; }
        }

        private string _MemberID = "";

        public string MemberID
        {
            get { return this._MemberID; }
            set { this._MemberID = value; }
        }

        private string _OrderBy = "RID DESC";

        public string OrderBy
        {
            get { return this._OrderBy; }
            set { this._OrderBy = value; }
        }

        /// <summary>
        /// Holds the items for every listed record. It stays null when there are no records, and
        /// then no item rows are ever bound.
        /// </summary>
        DataTable dtbItemsAll;
        private string _SystemApplyMode = "1";

        protected string SystemApplyMode
        {
            get { return this._SystemApplyMode; }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            string sqlCondition = "MemberID='" + this.MemberID + "'"
                + " AND Consume_Type='" + ((int)MemberConsumeTransaction.ConsumeType.ConsumeInMemberShop).ToString() + "'";


            // The OrderBy property is ignored here; the newest records always come first.
            string orderBy = "RID DESC";
            DataTable dtbConsumes = PRINENOR.BizComponents.Member.API.Member.GetConsumeDataList(1, this.TopNumber, this.MemberID, sqlCondition, orderBy);


            List<string> RIDList = new List<string>();
            if (dtbConsumes != null && dtbConsumes.Rows.Count > 0)
            {
                foreach (DataRow dr in dtbConsumes.Rows)
                {
                    string RID = dr["RID"].ToString();
                    RIDList.Add(RID);
                }
            }

            if (RIDList.Count > 0)
            {
                // Collects all record ids into one IN list. For example, RIDs 12 and 15 give
                // "MasterID IN (12,15)", so there is one item query instead of one per record.
                string cItemCondition = "MasterID IN (" + string.Join(",", RIDList.ToArray()) + ")";
                // A page size of int.MaxValue on page 1 returns every matching item.
                DataTable dtbSaleInfo = PRINENOR.BizComponents.Member.API.Member.GetConsumeItemDataList(1, int.MaxValue, MemberID, cItemCondition, "RID ASC");

                dtbItemsAll = dtbSaleInfo;
            }

            // Binding happens only after dtbItemsAll is filled, because ItemDataBound reads it for
            // each row.
            rpMain.DataSource = dtbConsumes;
            rpMain.DataBind();

            if (dtbConsumes == null || dtbConsumes.Rows.Count == 0)
            {
                lblHidden.Text = "<div style='line-height:100px;text-align:center;'>暂无线下消费记录。</div>";
            }

            // Replaces the default "1" with the stored setting. This runs after DataBind, so only
            // code evaluated later sees the stored value.
            this._SystemApplyMode = SystemConfig.BizConfig.GetConfigItemValueFromDB("SYSTEM_APPLY_MODE");
        }

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no data and are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {

                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");
                DataRowView drv = (DataRowView)e.Item.DataItem;

                string RID = drv["RID"].ToString();

                // Filters the preloaded items by the current record's RID, sorted by line RID.
                // CopyToDataTable throws on an empty array, so a record without items leaves its
                // nested repeater unbound.
                DataRow[] drs = dtbItemsAll.Select("MasterID=" + RID, "RID ASC");
                if (drs != null && drs.Length > 0)
                {
                    DataTable dtbItem = drs.CopyToDataTable();
                    rpItems.DataSource = dtbItem;
                    rpItems.DataBind();
                }
            }
        }
    }
}
