/*
 * Lists shops page by page, filters them by keyword and status, and enables or disables a batch of
 * them. On first load, Page_Load builds SqlCondition from the keywords and status query values,
 * marks the matching dropdown item and stores the total count in RdCnt. Act, an override of the
 * base page's hook, handles paging, where LoadMainData fetches one page sorted by numeric shop
 * code and renders the repeater, and it also handles batch status changes, which report counts
 * through result. The search button and the dropdown never filter in place. They redirect to this
 * page with the filter in the query string, so every filter state is rebuilt from the URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using WUC = PRINENOR.Utils.Control;

namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class shop_editlist : WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Placeholder text for the keyword box. btnSearch_Click treats a box that still holds
        /// exactly this text as empty.
        /// </summary>
        public string keywords_ToolTip = "在此输入门店名称关键词";

        private Core.Business.Basic.ShopDict shop = new Core.Business.Basic.ShopDict();

        #region Event

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                LoadShopStatusItems();
                this.SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;

                // The condition starts as an always-true clause so that each filter can be
                // appended with " AND ...".
                this.SqlCondition = "1>0";

                // The keyword goes through FiltrateSqlInjectionCharacters before it is placed into
                // the LIKE clause, which matches against either Shop_Name or Input_Code.
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);

                if (!string.IsNullOrEmpty(keywords))
                {
                    this.txtKeyWords.Text = keywords;
                    this.SqlCondition += " AND (Shop_Name LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
                    this.IfSearch = true;
                }

                // The code treats -1 as "no status filter".
                int shopStatus = context.GetIntFromQueryString("status");
                if (shopStatus!=-1)
                {
                    this.SqlCondition +=" AND Status='"+shopStatus+ "'";
                    this.IfSearch = true;  

                    //下拉列表选中
                    try
                    {
                        // FindByValue returns null when no item has this value. The resulting
                        // exception is swallowed, which leaves the list with nothing selected
                        // while the filter still applies.
                        this.ddlShopStatus.ClearSelection();
                        this.ddlShopStatus.Items.FindByValue(shopStatus.ToString()).Selected = true;
                    }
                    catch { }
                }

                // RdCnt is the total number of matching rows that the pager works from.
                this.RdCnt = shop.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 加载主要数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData( int currPage)
        {
            try
            {
                string sortField = string.Empty;
                // Casting makes codes sort as numbers, so "10" comes after "9" rather than after
                // "1".
                sortField = "cast(Shop_Code as int) ASC";
                DataTable dt = shop.GetDataList(currPage, PageSize, SqlCondition, sortField);

                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                const string tip = "绑定数据时发生异常：";
                this.result = tip + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行相关动作：翻页[含搜索]/启用/停用等对数据要作的变动
        /// </summary>
        /// <param name="actName">动作指令：PageTo/CompletePageTo/Enable/Disable等</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">点击翻页条的页码值</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // CompletePageTo recounts the rows before loading, so the pager reflects inserts or
            // deletions. PageTo reuses the stored count.
            if (actName.Equals("PageTo") || actName.Equals("CompletePageTo"))
            {
                if (actName.Equals("CompletePageTo"))
                {
                    this.RdCnt = shop.GetDataListCnt(SqlCondition);
                }

                bool rslt = LoadMainData(int.Parse(pageIndex));

                if (!rslt)
                {
                    return;
                }
                else
                {
                    // On success, result carries the repeater's rendered HTML. On failure,
                    // LoadMainData has already put the error text there.
                    this.result = new WUC().RenderControl(this.myRepeater);
                }
                return;
            }

            // customArg has the form "ids$extra". For example, "3,5,8$" gives ids 3, 5 and 8.
            // There must be a '$', because index 1 is read unconditionally.
            string[] arrCustomArg = customArg.Split('$');

            string idsStr = arrCustomArg[0];
            string extraValue = arrCustomArg[1];

            // An empty id list ends the response with an ERROR| message before any update runs.
            if (idsStr.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }

            string[] ids = idsStr.Split(',');

            string tip = string.Empty;
            // An action name other than Enable or Disable falls through without any update and
            // without setting result.
            if (actName.Equals("Enable"))
            {
                //update
                int succCnt = 0; int failCnt = 0;
                // Each id is updated on its own. A false return or an exception counts as a
                // failure and the loop goes on, so with 3 ids where one fails the report reads 3
                // selected, 2 succeeded, 1 failed.
                foreach (string id in ids)
                {
                    try
                    {
                        if (!shop.UpdateStatus(id,((int)Core.Enums.ShopStatus.Enabled).ToString("d")))
                        {
                            failCnt += 1;
                        }
                        else
                        {
                            succCnt += 1;
                        }
                    }
                    catch (Exception)
                    {
                        failCnt += 1;
                        continue;
                    }
                }
                this.result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + succCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";
            }
            else if (actName.Equals("Disable"))
            {
                //update
                int succCnt = 0; int failCnt = 0;
                foreach (string id in ids)
                {
                    try
                    {
                        if (!shop.UpdateStatus(id, ((int)Core.Enums.ShopStatus.Disabled).ToString("d")))
                        {
                            failCnt += 1;
                        }
                        else
                        {
                            succCnt += 1;
                        }
                    }
                    catch (Exception)
                    {
                        failCnt += 1;
                        continue;
                    }
                }
                this.result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + succCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";
            }
            
        }

        #endregion

        #region Event

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // A keyword box still showing the placeholder is sent as an empty keyword.
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string shopActivityStatus = this.ddlShopStatus.SelectedValue;

            // For example, this builds "keywords=abc&status=1", plus any pagesize from the current
            // URL so the page size survives the redirect.
            string qryStr = "keywords=" + this.Server.UrlEncode(keywords) + "&status=" + shopActivityStatus;
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                qryStr += "&pagesize=" + this.Request.QueryString["pagesize"];
            }
            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + qryStr, true);
        }

        protected void ddlShopStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            //按条件查询
            this.btnSearch_Click(sender, e);
        }

        #endregion

        public void LoadShopStatusItems()
        {
            // The prompt item has an empty value, so choosing it sends an empty status to the
            // redirect.
            this.ddlShopStatus.Items.Add(new ListItem("门店状态", ""));
            Array itmValues = Enum.GetValues(typeof(Core.Enums.ShopStatus));
            ListItem li;
            // Each enum member becomes one item whose value is its number and whose text comes
            // from ShopStatusConverter, so values match what the status filter and UpdateStatus
            // use.
            foreach (int value in itmValues)
            {
                li = new ListItem(Core.Enums.ShopStatusConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlShopStatus.Items.Add(li);
            }
        }
        
        /// <summary>
        /// Gives the base page access to the repeater that holds the list rows.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
