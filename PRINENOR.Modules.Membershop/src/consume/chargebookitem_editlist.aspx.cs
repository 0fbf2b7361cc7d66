/*
 * Shows the line items of one charge record, given by the masterid query value, including extra
 * columns described by extension-column metadata. The first GET loads that metadata into the
 * extendColumns field and into the application cache under a shared key. ShowExtendColumnHeaders
 * builds the header cells from the field, while rpMain_ItemDataBound builds each row's cells from
 * the cache. The two sides apply the same show-in-list filter, so header and row cells line up.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.BizComponents.CommonEntities.Enums;

using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class chargebookitem_editlist : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// 缓存账单扩展项（缓存账单扩展项一致，对于前台，防止数据库查询，对于后台，减少手工表单的拼写）
        /// </summary>
        public List<BizEntityExtendColumnInfo> extendColumns;

        /// <summary>
        /// Source of the extension-column metadata, used on first load and again whenever the cache
        /// entry is missing.
        /// </summary>
        private ConsumeCharge consumeCharge = new ConsumeCharge();

        #region private

        /// <summary>
        /// Read on every request, postbacks included, because LoadMainData uses it for each
        /// "PageTo" call.
        /// </summary>
        private int masterID;
        private ChargeMaster chargeBookItemObj = new ChargeMaster();
       
        #endregion

        #region public /*UI BIND*/

        /// <summary>
        /// 绑定页面控件数据
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            masterID = this.context.GetIntFromQueryString("masterid");
            // The code treats -1 as an absent or invalid masterid and stops the request.
            if (masterID == -1)
            {
                Response.Write("参数bookid的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                extendColumns = consumeCharge.GetChargeItemExtendColumns();

                // Cached for 20 minutes of sliding expiration under the key that
                // rpMain_ItemDataBound reads.
                Cache.Insert("CHARGE_ITEM_EXTENDCOLUMNS", extendColumns, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));

                this.SqlCondition = "";
                this.IfSearch = true;
            }
        }

        #endregion

        #region Business Logic
        //加载数据 
        private bool LoadMainData()
        {
            try
            {
                // Loads every item of the master record; there is no paging here.
                DataTable dt = chargeBookItemObj.GetChargeItemDataList(masterID);
                
                base.BindData(dt);
                  
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// *页面自定义操作统一入口
        /// </summary>
        /// <param name="actName">自定义操作名</param>
        /// <param name="customArg">自定义操作参数</param>
        protected override void Act(string actName, string customArg,string pageIndex)
        {
            // "PageTo" reloads the items and returns the rendered repeater markup in result,
            // ignoring pageIndex.
            if (actName == "PageTo")
            {
                if (!LoadMainData())
                {
                    return;
                }
                this.result = new Control().RenderControl(this.rpMain);
                return;
            }
            string costBack = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            // Response.End stops the request when customArg carries no IDs.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idArray = ids.Split(',');
        }

        /// <summary>
        /// Returns an empty string when extendColumns is null. The field is assigned only on the
        /// first GET, so on postbacks no header cells are produced.
        /// </summary>
        public string ShowExtendColumnHeaders()
        { 
            StringBuilder sb = new StringBuilder();

            if (this.extendColumns != null)
            {
                foreach (BizEntityExtendColumnInfo item in extendColumns)
                {
                    // Only columns whose Col_ShowInList equals YesNo.Yes as a decimal string are
                    // shown; row cells use the same test.
                    if (item.Col_ShowInList == Convert.ToInt32(YesNo.Yes).ToString("d"))
                    { 
                        sb.Append("<td style=\"width:"+item.Col_Width+"px;text-align:center;\">"+item.Col_Title+"</td>");
                    }
                }
            }

            return sb.ToString();
        }

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                DataRowView drv = (DataRowView)e.Item.DataItem;

                // Each repeater item must contain a Literal named ltExtendColumns.
                Literal ltExtendColumns = (Literal)e.Item.FindControl("ltExtendColumns");

                List<BizEntityExtendColumnInfo> extendColumns = (List<BizEntityExtendColumnInfo>)Page.Cache["CHARGE_ITEM_EXTENDCOLUMNS"];

                // If the cache entry has expired or been evicted, the metadata is queried again.
                // The result is not put back into the cache.
                if (extendColumns == null)
                {
                    extendColumns = consumeCharge.GetChargeItemExtendColumns();
                }

                if (extendColumns != null)
                {
                    StringBuilder sb = new StringBuilder();

                    foreach (BizEntityExtendColumnInfo item in extendColumns)
                    {
                        if (item.Col_ShowInList == Convert.ToInt32(YesNo.Yes).ToString("d"))
                        {
                            // Cell values are HTML-encoded. Each Col_Name must exist as a column
                            // in the bound row, otherwise the indexer throws.
                            sb.Append("<td style=\"text-align:" + item.Col_DataTextAlign + ";\">"+System.Web.HttpUtility.HtmlEncode(drv[item.Col_Name].ToString())+"</td>");
                        }
                    }

                    ltExtendColumns.Text = sb.ToString();
                }
	        }
        }
        #endregion

        #region Event
        #endregion

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
