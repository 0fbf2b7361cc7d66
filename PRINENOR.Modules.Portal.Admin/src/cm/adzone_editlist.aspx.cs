/*
 * Lists ad zones in a paged repeater, filtered by keyword and category, and deletes them one at a
 * time. A search posts back to btnSearch_Click, which redirects with the filters in the query
 * string. The first GET in Page_Load then turns those values into SqlCondition and RdCnt for the
 * base pager. Later paging and delete calls arrive through the Act override and read the same
 * condition in LoadMainData.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;
using PRINENOR.Modules.Portal.WebBase;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class adzone_editlist : BasePage_EditList_Pager_NoFresh
    {
        AdZone zone = new AdZone();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadCategories();
                SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;
                // The always-true "1>0" lets each filter below be appended as " AND ..." without
                // checking whether another filter came first.
                this.SqlCondition = "1>0";

                // 根据关键字进行查询
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // After SecurityHelper's filtering, single quotes are doubled for the SQL
                    // literal. For example, a'b becomes a''b, giving Zone_Name LIKE '%a''b%'.
                    SqlCondition += " AND Zone_Name LIKE '%" + keywords.Replace("'", "''") + "%'";
                    this.txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }
                string categoryID = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("categoryID"));
                int categoryValue;
                // Only an integer category ID is used. The blank first item from LoadCategories
                // gives "" and adds no category filter.
                if (!string.IsNullOrEmpty(categoryID) && int.TryParse(categoryID, out categoryValue))
                {
                    SqlCondition += " AND Category_ID=" + categoryValue.ToString();
                    this.IfSearch = true;
                    try
                    {
                        this.ddlCategories.ClearSelection();
                        // FindByValue returns null when the ID is not in the list. The empty catch
                        // then keeps the filter applied with no item selected.
                        this.ddlCategories.Items.FindByValue(categoryID.ToString()).Selected = true;
                    }
                    catch { }
                }
                // RdCnt is the pager's total row count under the finished condition.
                this.RdCnt = zone.GetDataListCnt(this.SqlCondition);
            }
        }
        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <param name="currPage"></param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Under the SQL2000 DB version, Zone_ID is cast to int before sorting; other
                // versions sort the column directly.
                string orderString = PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Zone_ID as int) ASC" : "Zone_ID ASC";
                DataTable dt = zone.GetDataList(currPage, PageSize, this.SqlCondition, orderString);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region PageTo||CompletedPageTo
            if (actName == "PageTo" ||
                actName == "CompletePageTo")
            {
                // CompletePageTo recounts rows first, as after a delete; PageTo keeps the stored
                // count.
                if (actName == "CompletePageTo")
                    this.RdCnt = zone.GetDataListCnt(this.SqlCondition);
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
            #endregion
            // customArg carries the selected ids before the '$'. For example, "4$x" gives value
            // "4".
            string id = customArg.Split('$')[1];
            string value = customArg.Split('$')[0];
            if (value.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] keyIds = value.Split(',');
            string errorInfo = string.Empty;

            if (actName.Equals("Del"))
            {
                // Only a single id may be deleted per call, so "4,9" is refused before Delete
                // runs.
                if (keyIds.Length > 1)
                {
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    errorInfo = null;
                    bool deleted = zone.Delete(int.Parse(value), ref errorInfo);
                    if (!deleted)
                    {
                        this.result = "删除失败：" + errorInfo;
                    }
                    else
                    {
                        this.result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    this.result = "删除失败：" + ex.Message;
                }
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string categoryID = ddlCategories.SelectedValue;
            // Text equal to keywords_ToolTip counts as no keyword.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();

            // For example, category 3 and keyword "top" give categoryID=3&keywords=top&issearch=1.
            // A pagesize in the current query string is carried over so the page size survives the
            // search.
            string parms = "categoryID=" + categoryID + "&keywords=" + Server.UrlEncode(keywords) + "&issearch=1";
            {
                if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                    parms = parms + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting turns the search into a fresh GET, so Page_Load's first-request path
            // builds the filter from the query string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);

        }

        protected void ddlCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        public void LoadCategories()
        {
            AdZoneCategory _cate = new AdZoneCategory();
            DataTable dt = _cate.GetDataList("", "Category_ID ASC");

            ddlCategories.DataSource = dt;
            ddlCategories.DataTextField = "Category_Name";
            ddlCategories.DataValueField = "Category_ID";
            ddlCategories.DataBind();

            // The placeholder item has an empty value, so leaving it selected searches all
            // categories.
            ddlCategories.Items.Insert(0, new ListItem("广告位分类", ""));
        }

        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
