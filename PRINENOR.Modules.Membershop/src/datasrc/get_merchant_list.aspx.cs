/*
 * Lists merchants in a paged repeater, filtered by keywords, status and category taken from the
 * query string. On the first GET, Page_Load fills the category list, then builds the shared
 * SqlCondition text and the record count that the base page uses for paging. Later calls come
 * through Act, which either renders one page of rows or enables or disables a batch of merchant
 * ids, and leaves its output in result. Filters are never applied on postback: the search button
 * and the category list redirect to a new query string, and the next GET rebuilds the condition.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_merchant_list : WebBase.BasePage_EditList_Pager_NoFresh
    {
        #region 私有变量
        /// <summary>
        /// Business object used for counting, listing and status updates.
        /// </summary>
        private Merchant merchant = new Merchant();
        #endregion

        #region Page_Load
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Categories must be bound before the requested category is selected further down.
                LoadMerchantCategories();

                SaveCurrentPageIndex(hfCurrPage);
              
                IfSearch = false;
                // This condition is always true, so each filter below can append " AND ..."
                // without checking whether it is the first one.
                SqlCondition = "1>0";

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    this.txtKeyWords.Text = keywords;
                    // Single quotes are doubled to stay inside the SQL string literal, e.g. O'Neil
                    // becomes O''Neil. The keyword then matches anywhere in the name or the code.
                    string keywordsLiteral = keywords.Replace("'", "''");
                    SqlCondition = SqlCondition + " AND (Merchant_Name LIKE '%" + keywordsLiteral + "%' OR Merchant_Code LIKE '%" + keywordsLiteral + "%')";
                    IfSearch = true;
                }

                string status = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                if (!string.IsNullOrEmpty(status))
                {
                    // Status must match exactly.
                    SqlCondition = SqlCondition + " AND Merchant_Status='" + status.ToString().Replace("'", "''")  + "'";
                    IfSearch = true;
                }

                string categoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(categoryCode))
                {
                    MerchantCategoryInfo category = PRINENOR.BizComponents.SystemBasic.DataInterface.MerchantCategory.GetEntity(categoryCode);
                    // IsLastNode holds YesNo as the decimal string of its value. A leaf category
                    // is matched directly.
                    if (category.IsLastNode == ((int)YesNo.Yes).ToString("d" ))
                    {
                        SqlCondition = SqlCondition + " AND Category_Code='" + categoryCode.Replace("'", "''") + "'";
                        IfSearch = true;
                    }
                    else 
                    {
                        List<string> categoryCodes = new List<string>();
                        // For a parent category, every category whose Category_Path contains the
                        // segment |code| is collected, so the filter covers all of its
                        // descendants.
                        var categorys = PRINENOR.BizComponents.SystemBasic.DataInterface.MerchantCategory.GetDataList("Category_Path LIKE '%|" + categoryCode.Replace("'", "''") + "|%'", "Order_Index ASC");
                        foreach (System.Data.DataRow row in categorys.Rows)
                        {
                            string code = row["Category_Code"].ToString();
                            categoryCodes.Add("'" + code.Replace("'", "''") + "'");
                        }
                        // If no category path matches, no category filter is added at all.
                        if (categoryCodes.Count > 0)
                        {
                            SqlCondition = SqlCondition + " AND Category_Code IN(" + string.Join(",", categoryCodes.ToArray()) + ")";
                            IfSearch = true;
                        }
                    }
                    try
                    {
                        ddlCategory.ClearSelection();
                        // FindByValue returns null for a code that is not in the list. The
                        // resulting exception is swallowed, so the page still loads with nothing
                        // selected.
                        ddlCategory.Items.FindByValue(categoryCode).Selected = true;
                    }
                    catch { }
                }
                
                // The count is taken once with the final condition; Act refreshes it only for
                // CompletePageTo.
                RdCnt = merchant.GetDataListCnt(SqlCondition);
            }
        }
        #endregion

        #region LoadMainData
        /// <summary>
        /// Returns false and puts the error text in result instead of throwing, so Act can stop
        /// without rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string Order = "Merchant_Code ASC";

                // Fetches only the requested page, ordered by Merchant_Code so that page
                // boundaries stay consistent.
                System.Data.DataTable dt = merchant.GetDataList(currPage, PageSize, SqlCondition, Order);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 数据操作
        protected override void Act(string actName, string customArg, string pageIndex)
        {
			
            // PageTo reuses the stored count, while CompletePageTo recounts first so the pager
            // reflects the current rows.
            if (actName == "PageTo" || actName == "CompletePageTo")
			{
                //　完整刷新数据列表
			    if (actName == "CompletePageTo")
				{
					RdCnt = merchant.GetDataListCnt(SqlCondition);
				}
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // On success, result holds the rendered HTML of the repeater rather than a
                // message.
                result = new PRINENOR.Utils.Control().RenderControl(RpMainData);
			}
            else
            {
                // customArg has the form "ids$lastOper" and must contain a $. The part before it
                // is a comma-separated list of ids.
                string lastOper = customArg.Split(new char[] { '$' })[1];
                string recids = customArg.Split(new char[] { '$' })[0];
                if (recids.Length == 0)
                {
                    // Response.End stops the request, so an empty id list never reaches the update
                    // loops.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] _ids = recids.Split(',');
                if (actName == "Enable")
                {
                    int okCnt = 0, ngCnt = 0;
                    foreach (string id in _ids)
                    {
                        // Each id is updated on its own. An exception counts as a failure and the
                        // loop carries on with the remaining ids.
                        try
                        {
                            if (!merchant.UpdateMerchantStatus(id, ((int)DictDataStatus.Normal).ToString("d")))
                            {
                                ngCnt++;
                            }
                            else
                            {
                                okCnt++;
                            }
                        }
                        catch (Exception ex)
                        {
                            ngCnt++;
                        }
                    }
                    // For example, ids "3,7,9" with one failure report 3 selected, 2 updated and 1
                    // failed.
                    result = "操作完毕！共选中 " + _ids.Length + " 条记录，更新成功 " + okCnt + " 条，失败 " + ngCnt + " 条！";
                }
                else if (actName == "Disable")
                {
                    int okCnt = 0, ngCnt = 0;
                    foreach (string id in _ids)
                    {
                        try
                        {
                            // Same loop as Enable, but it writes the Disabled status value.
                            if (!merchant.UpdateMerchantStatus(id, ((int)DictDataStatus.Disabled).ToString("d")))
                            {
                                ngCnt++;
                            }
                            else
                            {
                                okCnt++;
                            }
                        }
                        catch (Exception ex)
                        {
                            ngCnt++;
                        }
                    }
                    result = "操作完毕！共选中 " + _ids.Length + " 条记录，更新成功 " + okCnt + " 条，失败 " + ngCnt + " 条！";
                }
            } 
        }
        #endregion

        #region 按钮事件
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip is placeholder text and counts as no keyword.
            string keywords = (this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim());
            string category = ddlCategory.SelectedValue;


            string url = "category=" + category + "&keywords=" + Server.UrlEncode(keywords);
            string pageSize = Request.QueryString["pagesize"];
            if (!string.IsNullOrEmpty(pageSize))
            {
                // Keeps the caller's page size across the new search.
                url = url + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting turns the search into a fresh GET, because Page_Load builds filters only
            // when the request is not a postback; true ends the current response.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }
        #endregion

        #region ddlCategory_SelectedIndexChanged
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the category runs the same redirect as the search button, carrying the
            // current keywords along.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region LoadMerchantCategories
        /// <summary>
        /// 绑定商户分类
        /// </summary>
        public void LoadMerchantCategories()
        {
            // Fills ddlCategory through the category data interface; Page_Load calls this before
            // it selects from the list.
            PRINENOR.BizComponents.SystemBasic.DataInterface.MerchantCategory.GetDropdownList(
                this.ddlCategory,
                "商户分类",
                "",
                true,
                false
                );
        }
        #endregion

        #region RpMainData
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                // Supplies rpMain to the base page; Act also renders this repeater after a page
                // load.
                return rpMain;
            }
        }
        #endregion
    }
}
