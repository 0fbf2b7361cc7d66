/*
 * Lists extend columns with an optional entity filter and handles paging and single-row deletes.
 * On the first request it builds filter text from the entityname query value into SqlCondition,
 * which Act reads when asked for a page, a count or a delete. Picking an entity redirects back
 * with that entity in the query string, so every filter goes through the first-request path.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class member_extendcolumns_editlist : BasePage_EditList_NoFresh
    {
        BizEntityExtendColumn extendColumn = new BizEntityExtendColumn();

        #region 页面加载
        private void Page_Load(object sender, System.EventArgs e)
        {
            // At soft levels 1 and 2 only the limit note is shown, and Response.End stops all
            // further work.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" ||
                PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2")
            {
                ShowSoftFunctionLimitNote(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                // 1>0 is an always-true base, so each filter can be appended with AND.
                SqlCondition = "1>0";
                IfSearch = false;
                if (Request.QueryString["issearch"] != null)
                {
                    string entityName = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["entityname"]);

                    if (!string.IsNullOrEmpty(entityName))
                    {
                        // Single quotes are doubled inside the literal; for example, A'B becomes
                        // Entity_Name='A''B'.
                        SqlCondition += " AND (Entity_Name='" + entityName.Replace("'", "''") + "')";
                        IfSearch = true;

                        try
                        {
                            ddlEntity.ClearSelection();
                            ddlEntity.SelectedValue = entityName;
                        }
                        catch { }
                    }
                }
            }
        }
        #endregion

        #region  ==加载主列表==
        /// <summary>
        /// Reads the rows for the current filter in RID order and binds them; on failure the
        /// message goes into result and the false return stops the caller from rendering.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                string orderBy = "RID ASC";
                DataTable dt = extendColumn.GetDataList(SqlCondition, orderBy);
                BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 相应操作如数据删除等的处理
        /// <summary>
        /// PageTo and CompletePageTo render the list. Any other action expects customArg as
        /// ids$sortField, for example 12$RID.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // Only CompletePageTo recounts rows into RdCnt; plain PageTo keeps the count
                    // already held.
                    RdCnt = extendColumn.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData()) return;
                // The repeater is rendered to HTML and sent back through result.
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }

            string s_sortField = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                // An empty ids part ends the response with an ERROR line before any action runs.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrSelectIds = ids.Split(',');

            if (actName == "Del")
            {
                // Only one row can be deleted per request; a selection such as 3,4 is refused with
                // a message.
                if (arrSelectIds.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                //从数据库删除记录
                try
                {
                    string errorInfo = null;
                    // A non-numeric id makes int.Parse throw, which the catch reports as a delete
                    // failure.
                    if (!extendColumn.Delete(int.Parse(ids), out errorInfo))
                    {
                        result = "删除失败：" + errorInfo;
                    }
                    else
                    {
                        result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }
            }
        }
        #endregion

        #region btnSearch_Click
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Only the entity name before the bar is sent; for example, A|T sends entityname=A.
            // Any pagesize is carried along so the page size survives the redirect.
            string entityName = ddlEntity.SelectedValue.Split('|')[0];
            string queryString = "entityname=" + Server.UrlEncode(entityName) + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        /// <summary>
        /// Changing the entity runs the same redirect, so the selection alone applies the filter.
        /// </summary>
        protected void ddlEntity_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        #endregion

        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
