/*
 * Serves a list page on which the current user reviews and reorders their favourite menu entries.
 * Page_Load has two paths. When the query string carries an act value, it runs an Ajax action and
 * writes a plain reply; only "save" does any work. Otherwise, on first load it builds SqlCondition
 * from the user ID and optional keywords. Paging and delete requests later arrive through the
 * overridden Act. For paging, Act calls LoadMainData, which queries FavMenu with that condition
 * and renders the repeater into result. Searching posts back to btnSearch_Click, which redirects
 * with the keywords in the query string so that the first-load path rebuilds the filter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using PRINENOR.FX.Log;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.userpreferences
{
    public class favmenu_editlist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_NoFresh
    {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater myRepeater;

        /// <summary>
        /// A single FavMenu business object that LoadMainData, the Del action and Save all use for
        /// reads and writes.
        /// </summary>
        Core.Business.UserPreference.FavMenu favMenu = new Core.Business.UserPreference.FavMenu();

        private void Page_Load(object sender, EventArgs e)
        {
            #region Ajax处理
            // A non-empty act marks an Ajax call. The branch always ends with a return, so none of
            // the initialisation below runs for it.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool ifok = false;
                string errorInfo = null;
                // Only "save" is handled. Any other act value leaves ifok false and reaches
                // ResponseError with errorInfo still null.
                switch (act)
                {
                    case "save":
                        ifok = Save(out errorInfo);
                        break;
                }

                if (ifok)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    ResponseError(errorInfo);
                }

                return;
            }
            #endregion

            #region 初始化
            // The filter is built only on a fresh GET. A search posts back and then redirects, so
            // each new set of keywords arrives on a fresh GET.
            if (!Page.IsPostBack)
            {
                #region 构造SQL查询条件
                this.IfSearch = false;
                // The base filter limits rows to the current user. For example, user 7 with
                // keywords=home gives "UserID='7' AND MenuName LIKE '%home%' ".
                this.SqlCondition = "UserID='" + this.UserID + "'";

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    this.SqlCondition += " AND MenuName LIKE '%" + keywords + "%' ";

                    this.txtKeyWords.Text = keywords;
                    // Marks that a keyword filter is active and puts the keywords back in the box
                    // so the user sees what was searched.
                    this.IfSearch = true;
                }
                #endregion
            }
            #endregion
        }

        #region LoadMainData

        /// <summary>
        /// 加载大数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            #region Logic
            try
            {
                // Rows come back in SortIndex order, the value that Save writes, so a saved order
                // is the order shown on the next load.
                string sqlOrder = "SortIndex ASC";


                DataTable dtbMain = favMenu.GetDataList(this.SqlCondition, sqlOrder);

                this.BindData(dtbMain);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the message is left in result and false is returned, so Act skips
                // rendering and the message becomes the reply.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion

        #region Act
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 1)翻页-操作
            // Both paging actions reload the whole filtered list and render the repeater's HTML
            // into result.
            if (actName == "PageTo"
            || actName == "CompletePageTo"
            )
            {
                if (!LoadMainData())
                {
                    return;
                }

                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }
            #endregion

            #region 2)其它操作行为
            //获取自定义参数
            string pageSize = customArg.Split('$')[1];
            // Other actions expect customArg as "ids$...", with the ids before the first '$'. For
            // example, "3,5,9$20" gives ids "3,5,9".
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                // An empty id list gets an "ERROR|" reply, and Response.End stops the request
                // here.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idArray = ids.Split(',');
            string Output = string.Empty;

            if (actName == "Del")
            {
                #region

                string errorInfo = null;

                int cntOK = 0;
                int cntError = 0;
                // Each id is deleted on its own, so one failure does not stop the rest. A
                // non-numeric id makes int.Parse throw, and that id is counted as failed. For
                // example, "3,x,9" with 3 and 9 deletable reports 2 succeeded and 1 failed.
                foreach (string id in idArray)
                {
                    try
                    {
                        if (!favMenu.Delete(int.Parse(id), out errorInfo))
                        {
                            ++cntError;
                        }
                        else
                        {
                            ++cntOK;
                        }
                    }
                    catch (Exception)
                    {
                        ++cntError;
                    }
                }
                result = "操作完毕！" + "共选中 " + idArray.Length + " 条记录，" + "成功删除 " + cntOK + " 条，" + "失败 " + cntError + " 条！";

                #endregion
            }

            #endregion
        }
        #endregion
        
        /// <summary>
        /// 执行查询操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The placeholder tooltip text in the box counts as no keywords.
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();

            string queryString = "keywords=" + Server.UrlEncode(keywords);

            // The redirect ends this request. The new GET rebuilds SqlCondition from the query
            // string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        #region 保存设置
        /// <summary>
        /// Reads three comma lists posted by the page: row IDs, sort indexes and group numbers. The
        /// lists are matched by position, so the i-th entry of each belongs to the same row.
        /// </summary>
        private bool Save(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                {
                    string txtRID = Request.Form["txtRID"];
                    string txtSortIndex = Request.Form["txtSortIndex"];
                    string txtGroupNum = Request.Form["txtGroupNum"];

                    // If a form field is absent, Split throws, and the outer catch returns false
                    // with the message.
                    string[] txtRIDAry = txtRID.Split(',');
                    string[] txtSortIndexAry = txtSortIndex.Split(',');
                    string[] txtGroupNumAry = txtGroupNum.Split(',');

                    if (txtRIDAry.Length > 0)
                    {
                        for (int i = 0; i < txtRIDAry.Length; i++)
                        {
                            string _RID = txtRIDAry[i];
                            
                            // When the sort or group list is shorter than the ID list, the index
                            // error is swallowed and the defaults 0 and "1" are used. For example,
                            // txtRID "4,6" with txtSortIndex "2" saves row 6 with SortIndex 0.
                            string _SortIndex = "0";
                            try
                            {
                                _SortIndex = txtSortIndexAry[i];
                            }
                            catch { }

                            string _GroupNum = "1";
                            try
                            {
                                _GroupNum = txtGroupNumAry[i];
                            }
                            catch { }

                            // A non-numeric ID or sort index throws, which ends the loop in the
                            // outer catch. Rows updated before that point keep their new values.
                            favMenu.UpdateSortIndexAndGroupNum(int.Parse(_RID), int.Parse(_SortIndex), _GroupNum);
                        }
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
        #endregion

        /// <summary>
        /// Hands the page's repeater to the base class, which binds the loaded data to it.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}//end namespace
