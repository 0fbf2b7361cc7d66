/*
 * Shows the items of one stocktaking bill (query parameter rid) in a paged Repeater, with search
 * by item code or name, and deletes selected items. On the first load, Page_Load builds the filter
 * MasterID=rid plus any search clause and stores it, with the record count, in base-page state.
 * Act then serves pager callbacks and Del requests against that stored filter. Searches redirect
 * back to this page with the terms in the query string, so the filter is always rebuilt by
 * Page_Load. Requests that carry an act query parameter go straight to ResponseError and never
 * reach the list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_itemeditlist : BasePage_EditList_Pager_NoFresh
    {
        #region 全局变量
        /// <summary>
        /// Business object used for the count, the paged list and the item deletes.
        /// </summary>
        private Stocktaking stocktaking = new Stocktaking();

        /// <summary>
        /// Bill whose items are listed; every item shown has this value as its MasterID.
        /// </summary>
        int RID;
        #endregion

        #region 页面事件处理
        /// <summary>
        /// 页面载入事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 数据处理

            string act = Request.QueryString["act"];
            // Requests carrying act never reach the rid check or the list below.
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool ifSuccess = false;
                string errorInfo = null;

                if (ifSuccess)
                {
                    ResponseOk();
                    return;
                }
                if (string.IsNullOrEmpty(act)) errorInfo = "未知的参数值：act=" + act;
                ResponseError(errorInfo);
                return;
            }

            RID = context.GetIntFromQueryString("rid");
            // An unparsable rid ends the response before any filter is built.
            if (RID == INT_PARSE_ERROR)
            {
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            #endregion 数据处理

            #region 数据呈现
            // The filter is built only on the first GET; pager callbacks reuse the stored
            // SqlCondition.
            if (!Page.IsPostBack)
            {
                //获取当前页码及改变页面大小时所需的属性值
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // For example, rid=7 gives MasterID=7, and search clauses are appended with AND.
                SqlCondition = "MasterID=" + RID;

                //关键字搜索
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {

                    SqlCondition += " AND";
                    txtKeyWords.Text = keywords;
                    string sField = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {

                        // searchfield 1 maps to Item_Code and 2 maps to Item_Name; any other value
                        // throws.
                        if (searchField == "1")
                        {
                            sField = "Item_Code";
                        }
                        else if (searchField == "2")
                        {
                            sField = "Item_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + sField);
                        }
                    }
                    SqlCondition += " " + sField;
                    // searchType is fixed at 1, so the substring LIKE branch is the one taken. For
                    // example, keywords pen on Item_Name gives MasterID=7 AND Item_Name LIKE
                    // '%pen%'.
                    string searchType = "1";
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + keywords.Replace("'", "''") + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                    }
                    // Reselects the searched field. A value that is not in the list throws; that
                    // exception is swallowed.
                    try
                    {
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch
                    {
                    }
                    IfSearch = true;
                }

                //计算分页总数
                RdCnt = stocktaking.GetStocktakingBillItemDataListCnt(SqlCondition);
                // Copies the bill id into the hidden field on the rendered page.
                hfStockBillID.Value = RID.ToString();
            }
            #endregion 数据呈现
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 执行数据绑定
        /// </summary>
        /// <param name="currPage">分页控件当前页码</param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Items are paged in ascending RID order.
                string orderBy = "RID ASC";
                DataTable dt = stocktaking.GetStocktakingBillItemDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion 辅助方法

        #region 执行用户动作
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // CompletePageTo recounts the items before loading, so the pager total reflects rows
            // added or removed since the first load. PageTo keeps the stored count.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    //计算分页总数
                    RdCnt = stocktaking.GetStocktakingBillItemDataListCnt(SqlCondition);
                }
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                //将最新的数据呈现在Repeater 控件中
                result = new Utils.Control().RenderControl(rpMain);
                return;
            }
            // customArg has the form ids$opType, where ids is a comma-separated list of item ids.
            string[] customArgArr = customArg.Split('$');
            string opType = customArgArr[1];
            string ids = customArgArr[0];
            // An empty id list ends the response with a message prefixed ERROR|.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] strArr = ids.Split(',');
            string eInfo = string.Empty;
            // Del deletes each id on its own. A false return, or any exception (a non-numeric id
            // in int.Parse, for example), counts as one failure and the loop goes on. With ids
            // 3,4,x where 4 is refused, the message reports 3 selected, 1 deleted and 2 failed.
            if (actName == "Del")
            {
                string errorInfo = null;
                int deleteCount = 0;
                int failCount = 0;
                foreach (string itemId in strArr)
                {
                    try
                    {
                        if (!stocktaking.DeleteStocktakingBillItem(int.Parse(itemId), out errorInfo))
                        {
                            failCount++;
                            continue;
                        }
                        deleteCount++;
                    }
                    catch (Exception)
                    {
                        failCount++;
                    }
                }
                // Only the counts are reported; the errorInfo of each individual delete is not
                // included.
                result = "操作完毕！共选中 " + strArr.Length + " 条记录，成功删除 " + deleteCount + " 条，失败 " + failCount + " 条！";
            }
        }
        #endregion 执行用户动作

        #region 搜索事件
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Text equal to the keyword tooltip placeholder counts as no keywords.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;

            // rid keeps the same bill after the redirect. No search type is passed because
            // Page_Load fixes it at 1.
            string param = "rid=" + RID + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField;

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                param += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends this request; the new GET rebuilds the filter from these
            // parameters.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + param, true);
        }
        #endregion

        #region 获取Repeater控件实例
        /// <summary>
        /// 获取Repeater控件
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                // Gives the base paging page this page's Repeater.
                return rpMain;
            }
        }
        #endregion
    }
}
