/*
 * Lists a shop's charge groups in Sort_Index order, optionally filtered by name, and saves new
 * sort indexes. A request carrying act=save is answered through ResponseOk or ResponseError.
 * Otherwise the first load builds SqlCondition and IfSearch from the keywords query value. Act
 * reloads rows from SqlCondition for PageTo and CompletePageTo. The search button redirects with
 * the keywords in the query string, so that first-load path runs again.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class charge_group_sort : WebBase.BasePage_EditList_NoFresh
    {
        /// <summary>
        /// One ChargeGroup instance is shared by LoadMainData and Save.
        /// </summary>
        Core.Business.Consume.ChargeGroup group = new Core.Business.Consume.ChargeGroup();

        private void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool ret = false;
                string msg = null;
                switch (act)
                {
                    case "save":
                        ret = Save(out msg);
                        break;
                }
                if (ret)//操作成功
                    ResponseOk();
                else
                {//操作失败
                    // Only an unrecognised act gets this generic message; a failed save keeps the
                    // message Save produced.
                    if (act != "save")
                        msg = "未知的参数值：act=" + act;
                    ResponseError(msg);
                }
            }
            else
            {
                if (!Page.IsPostBack)
                {
                    IfSearch = false;
                    // This runs only on the first request, so postbacks leave SqlCondition as it
                    // was.
                    SqlCondition = "Shop_Code='" + ShopCode + "'";
                    //搜索关键字
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        // For example, keywords abc appends AND Group_Name LIKE '%abc%' to the
                        // shop condition.
                        SqlCondition += " AND Group_Name LIKE '%" + keywords + "%' ";
                        txtKeyWords.Text = keywords;
                        this.IfSearch = true;
                    }
                }//END Page.IsPostBack
            }
        }

        /// <summary>
        /// 载入主表格数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                string sortExpression = "Sort_Index ASC";
                DataTable dt = group.GetDataList(SqlCondition, sortExpression);
                BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!this.LoadMainData())
                {//数据加载失败
                    return;
                }
                // On load failure the method returned early with the error text in result; here
                // result receives the rebound repeater's rendered markup.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // customArg holds ids before a $ and another argument after it, e.g. 3,5$x gives
                // ids 3,5.
                string arg = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] arrId = ids.Split(',');
            }//actName不是PageTo或CompletePageTo
        }

        #region 搜索
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip counts as an empty search, so the tooltip text never
            // becomes a filter.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string query = "keywords=" + Server.UrlEncode(keywords);
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + query, true);
        }
        #endregion

        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        /// <summary>
        /// 排序保存
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Save(out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {
                // txtRID and txtSortIndex are parallel comma-separated lists, so entry i of one
                // pairs with entry i of the other.
                string[] arrRid = Request.Form["txtRID"].Split(',');
                string[] arrSortIndexs = Request.Form["txtSortIndex"].Split(',');

                if (arrRid.Length > 0)
                {
                    for (int i = 0; i < arrRid.Length; i++)
                    {
                        string rid = arrRid[i];
                        string sortIndex = "0";
                        // If txtSortIndex has fewer entries, the index stays 0; e.g. RIDs 4,9 with
                        // indexes 2 store 4 as 2 and 9 as 0.
                        try
                        {
                            sortIndex = arrSortIndexs[i];
                        }
                        catch { }


                        // Updates are applied one by one, so a non-numeric value stops the loop
                        // with earlier rows already updated, and Save returns false.
                        group.UpdateSortIndex(int.Parse(rid), int.Parse(sortIndex));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
