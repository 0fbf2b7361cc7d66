/*
 * Lists articles page by page, with filters and bulk actions. On first load, SqlCondition is built
 * as a SQL WHERE fragment from the keywords, categoryID and status query values, the filter
 * dropdowns are filled, and matching rows are counted into RdCnt. The overridden Act handles
 * paging: PageTo and CompletePageTo load one page through LoadMainData and return the rendered
 * repeater in result. Del, Release, Close, Lock and Unlock each loop over a comma list of IDs and
 * report success and failure counts. Searching redirects to this page with the filters in the
 * query string, so every filter change starts over with a fresh first load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;

using PRINENOR.Modules.Portal.Core.Enums.Article;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class article_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object serves the counts, the page queries and every bulk action on this
        /// page.
        /// </summary>
        Article article = new Article();

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Filters and the row count are built only on a first, non-postback load.
            if (!this.Page.IsPostBack)
            {
                LoadCategories();
                LoadStatusItems();

                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;

                // The always-true 1>0 lets every filter be appended with AND, and with no filters
                // at all the list shows every article.
                SqlCondition = "1>0";

                //判断是否存在关键字
                string keywords = Request.QueryString["keywords"];
                if (!string.IsNullOrEmpty(keywords))
                {
                    // Single quotes are doubled inside the SQL string literal, so the keyword
                    // O'Neil becomes TITLE LIKE '%O''Neil%'.
                    SqlCondition += " AND TITLE LIKE '%" + keywords.Replace("'", "''") + "%'";

                    txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }

                //判断是否存在栏目条件
                string categoryID = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("categoryID"));
                if (!string.IsNullOrEmpty(categoryID))
                {
                    //查询当前栏目是否为最后一层节点

                    ArticleCategory articleCategory_temp = new ArticleCategory();

                    // int.Parse throws if the filtered categoryID is not numeric; nothing here
                    // catches it.
                    ArticleCategoryInfo categoryInfo = articleCategory_temp.GetEntity(int.Parse(categoryID));
                    // A leaf category matches articles directly by its own Category_ID.
                    if (categoryInfo.IsLastNode == 1)//最后一层
                    {
                        SqlCondition += " AND Category_ID=" + categoryID;

                        this.IfSearch = true;
                    }
                    else
                    {
                        
                        List<string> categoryIDs = new List<string>();
                        // For a non-leaf category, descendants are the categories whose
                        // Category_Path contains |id|. For id 5, a path containing |5| matches,
                        // and the filter becomes Category_ID=5 OR Category_ID IN('8','9') for
                        // descendants 8 and 9.
                        DataTable dtCategory = articleCategory_temp.GetDataList("Category_Path LIKE '%|" + categoryID + "|%'", "Order_Index ASC");
                        string tmpCategoryID;
                        foreach (DataRow rowTemp in dtCategory.Rows)
                        {
                            tmpCategoryID = rowTemp["Category_ID"].ToString();
                            categoryIDs.Add("'" + tmpCategoryID + "'");
                        }
                        // If no descendants are found, no category filter is added, so the list is
                        // not narrowed.
                        if (categoryIDs.Count > 0)
                        {
                            SqlCondition += " AND (Category_ID=" + categoryID + " OR Category_ID IN(" + string.Join(",", categoryIDs.ToArray()) + "))";
                            this.IfSearch = true;
                        }
                    }

                    //绑定下拉框的值
                    try
                    {
                        ddlCategories.ClearSelection();
                        // FindByValue returns null when the ID is not in the list; the empty catch
                        // swallows the resulting exception and leaves the dropdown at its default.
                        ddlCategories.Items.FindByValue(categoryID).Selected = true;
                    }
                    catch { }
                }

                //判断是否存在状态条件
                string status = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                // Only values returned by Status.GetList() are accepted, so the quoted value
                // always equals a known status code.
                if (!string.IsNullOrEmpty(status) && Status.GetList().Contains(status))
                {
                    SqlCondition += " AND Status='" + status.ToString() + "'";
                    this.IfSearch = true;

                    //绑定下拉框的值
                    try
                    {
                        ddlStatus.ClearSelection();
                        ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch { }
                }


                //统计满足条件的记录数
                RdCnt = article.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 查询并绑定主数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // With the SQL Server 2000 setting, rows are ordered by Article_ID cast to int,
                // descending; other versions order by the column directly.
                string orderCondition = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Article_ID as int) DESC" : "Article_ID DESC";

                // Fetches only the rows for page currPage, with PageSize rows per page, under the
                // current SqlCondition.
                DataTable dt = article.GetDataList(currPage, PageSize, SqlCondition, orderCondition);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The error is placed in result for the caller instead of being thrown.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 行为选择
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // CompletePageTo recounts RdCnt with the current SqlCondition before loading the page,
            // while PageTo keeps the count made at first load.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    //统计满足条件的记录数
                    RdCnt = article.GetDataListCnt(SqlCondition);
                }
                 
                // pageIndex is parsed without a check, so a non-numeric value throws out of Act.
                if (LoadMainData(int.Parse(pageIndex)))
                {
                    // On success, result carries the rendered repeater HTML; on failure,
                    // LoadMainData has already put the error text there.
                    result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Only the part of customArg before the first $ is used as the ID list, so
                // "3,7,9$x" gives the IDs 3, 7 and 9.
                string comparedIDsString = customArg.Split('$')[0];
                if (comparedIDsString.Length == 0)
                {
                    // Response.End stops the request, so an empty list never reaches the loops
                    // below.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                // Empty entries, as in "3,,9", still count as selected; in Del, int.Parse throws
                // on them and they are counted as failures.
                string[] comparedIDs = comparedIDsString.Split(',');


                if (actName == "Del")
                {
                    int succ = 0;
                    int fail = 0;
                    string errorInfo = null;

                    // Each ID is handled on its own, and a false return or an exception counts as
                    // a failure while the loop carries on, so partial success is possible.
                    // errorInfo is overwritten on every call and never reported.
                    foreach (string idTemp in comparedIDs)
                    {
                        try
                        {
                            if (!article.Delete(int.Parse(idTemp), ref errorInfo))
                            {
                                fail++;
                            }
                            else
                            {
                                succ++;
                            }
                        }
                        catch (Exception)
                        {
                            fail++;
                        }
                    }

                    //操作结果
                    result = "操作完毕！共选中 " + comparedIDs.Length.ToString() + " 条记录，删除成功 " + succ.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }
                else if (actName == "Release")
                {
                    int succ = 0;
                    int fail = 0;


                    foreach (string idTemp in comparedIDs)
                    {
                        try
                        {
                            // UpdateStatus takes the ID as a string, so no int parsing happens in
                            // this loop; Release sets the status to "2".
                            if (!article.UpdateStatus(idTemp, "2"))
                            {
                                fail++;
                            }
                            else
                            {
                                succ++;
                            }
                        }
                        catch (Exception)
                        {
                            fail++;
                        }
                    }

                    //操作结果
                    result = "操作完毕！共选中 " + comparedIDs.Length.ToString() + " 条记录，更新成功 " + succ.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }
                else if (actName == "Close")
                {
                    int succ = 0;
                    int fail = 0;


                    foreach (string idTemp in comparedIDs)
                    {
                        try
                        {
                            // Close follows the same pattern as Release, but sets the status to
                            // "3".
                            if (!article.UpdateStatus(idTemp, "3"))
                            {
                                fail++;
                            }
                            else
                            {
                                succ++;
                            }
                        }
                        catch (Exception)
                        {
                            fail++;
                        }
                    }

                    //操作结果
                    result = "操作完毕！共选中 " + comparedIDs.Length.ToString() + " 条记录，更新成功 " + succ.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }
                else if (actName == "Lock")
                {
                    int succ = 0;
                    int fail = 0;


                    foreach (string idTemp in comparedIDs)
                    {
                        try
                        {
                            // Lock and Unlock change the locked flag to "1" or "0" through
                            // UpdateLockedStatus and leave the status unchanged.
                            if (!article.UpdateLockedStatus(idTemp, "1"))
                            {
                                fail++;
                            }
                            else
                            {
                                succ++;
                            }
                        }
                        catch (Exception)
                        {
                            fail++;
                        }
                    }

                    //操作结果
                    result = "操作完毕！共选中 " + comparedIDs.Length.ToString() + " 条记录，更新成功 " + succ.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }
                else if (actName == "Unlock")
                {
                    int succ = 0;
                    int fail = 0;


                    foreach (string idTemp in comparedIDs)
                    {
                        try
                        {
                            if (!article.UpdateLockedStatus(idTemp, "0"))
                            {
                                fail++;
                            }
                            else
                            {
                                succ++;
                            }
                        }
                        catch (Exception)
                        {
                            fail++;
                        }
                    }

                    //操作结果
                    result = "操作完毕！共选中 " + comparedIDs.Length.ToString() + " 条记录，更新成功 " + succ.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string categoryID = ddlCategories.SelectedValue;
            string status = ddlStatus.SelectedValue;
            // If the text box still holds the tooltip placeholder, the search runs with no
            // keywords.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            // The filters go into the query string and the page reloads, so Page_Load rebuilds
            // SqlCondition from them; pagesize is carried over when it is present.
            string queryString = "categoryID=" + categoryID + "&status=" + status + "&keywords=" + Server.UrlEncode(keywords) + "&issearch=1";

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirect with true ends the current request at this point.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        protected void ddlCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing either dropdown searches immediately, using all three current filter
            // values.
            btnSearch_Click(sender, e);
        }
        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 加载栏目
        /// </summary>
        public void LoadCategories()
        {
            ArticleCategory category = new ArticleCategory();
            category.GetDropdownList(ddlCategories, "文章分类", "");
        }

        /// <summary>
        /// 加载状态的Item
        /// </summary>
        public void LoadStatusItems()
        {
            // The first item has an empty value, so searching with it sends status= and Page_Load
            // then skips the status filter.
            ddlStatus.Items.Add(new ListItem("文章状态", ""));

            List<string> itemList = Status.GetList();
            ListItem item;

            foreach (string itemTemp in itemList)
            {
                // Each item's value is the raw status code, and its text is the label returned by
                // StatusConverter.
                item = new ListItem(Converter.StatusConverter.Convert_Value_ToText(itemTemp, false), itemTemp);
                ddlStatus.Items.Add(item);
            }
        }
        
        /// <summary>
        /// DataBind后的Repeater
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base class access to this page's rpMain repeater.
            get { return rpMain; }
        }
    }
}
