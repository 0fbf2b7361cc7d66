/*
 * Serves a page where the signed-in user manages their own top-level menu rows, and also answers
 * three AJAX actions picked by the act query value. Page_Load sends act to CopyFromGlobal,
 * SetGlobal or SaveOrderIndex and replies through ResponseOk or ResponseError. On a first normal
 * load it builds SqlCondition for the current UserID plus an optional keyword, and LoadMainData
 * queries with it when the base class calls Act with PageTo. Rows with UserID '0' form a shared
 * set per Employee_Type: CopyFromGlobal copies that set to the user, and SetGlobal replaces it
 * with the caller's rows. Delete and reorder skip any ID not returned by GetOwnRecordIDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.WebBase;
using PRINENOR.Utils;

using PRINENOR.FX.Core.Business.UserPreference;
using PRINENOR.FX.Core.Model.UserPreference;

namespace PRINENOR.FX.Web.userpreferences
{
    public class topestmenu_editlist : BasePage_Admin_EditList_NoFresh
    {
        #region 初始化页面
        /// <summary>
        /// Single business object that every query, add, delete and sort update on this page goes
        /// through.
        /// </summary>
        TopestMenu topestMenu = new TopestMenu();
        #region 页面控件声明
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl searchBar;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"]; //不是所有的AJAX请求都有act参数
            if (!string.IsNullOrEmpty(act))
            {
                bool finishAct = false;
                string errorInfo = null;
                switch (act)
                {
                   case "copyFromGlobal":
                        finishAct = CopyFromGlobal(out errorInfo);break;
                    case "setGlobal":
                        finishAct = SetGlobal(out errorInfo); break;
                    case "save":
                        finishAct = SaveOrderIndex(out errorInfo); break;
                  
                    default: break;
                }

                // An act value not matched above leaves finishAct false and errorInfo null, so the
                // next branch supplies a message that contains the act value.
                if (finishAct)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo)) { errorInfo = "未知的参数值：act=" + act; }
                    ResponseError(errorInfo);
                }
            }

            // Runs only on the first GET. The SqlCondition set here is what LoadMainData queries
            // with. It always limits rows to the current user, and SqlQuote doubles any
            // apostrophes in the UserID.
            if (!this.Page.IsPostBack)
            {
                this.IfSearch = false;
                this.SqlCondition = "UserID='" + SqlQuote(this.UserID) + "'";

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // The keyword has already gone through FiltrateSqlInjectionCharacters and is
                    // wrapped in wildcards on both sides, so "mail" matches any MenuName that
                    // contains it. IfSearch records that a filter is active.
                    this.SqlCondition += " AND MenuName LIKE '%" + keywords + "%' ";
                    txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so that the value can sit inside a '...' SQL literal, for example
        /// O'Neil becomes O''Neil. A null value returns null.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Loads every row of the current user, ignoring the keyword filter, and collects their RID
        /// values into a set. Delete and reorder use this set to decide which submitted IDs they
        /// may touch.
        /// </summary>
        private HashSet<int> GetOwnRecordIDs()
        {
            HashSet<int> ids = new HashSet<int>();
            DataTable dtb = topestMenu.GetDataList("UserID='" + SqlQuote(this.UserID) + "'", "SortIndex ASC");
            if (dtb != null)
            {
                foreach (DataRow row in dtb.Rows)
                {
                    ids.Add(Convert.ToInt32(row["RID"]));
                }
            }
            return ids;
        }

        #region 绑定主数据

        /// <summary>
        /// 绑定主数据
        /// </summary>
        /// <returns>是否绑定成功</returns>
        private bool LoadMainData()
        {
            try
            {
                string orderByExpression = "SortIndex ASC";
                // Uses the filter that Page_Load built. On an exception the message is stored in
                // result and false is returned, so Act stops before rendering.
                DataTable dtbResult = topestMenu.GetDataList(this.SqlCondition, orderByExpression);

                base.BindData(dtbResult);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 定义执行操作的方法 绑定列表

        /// <summary>
        /// PageTo and CompletePageTo query again and return the repeater's rendered HTML in result.
        /// Other actions expect customArg in the form "ids$colID", so "12,15$RID" gives arrIDs
        /// {"12","15"}.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData()) { return; }
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }
            string colID = customArg.Split('$')[1];
            string[] arrIDs = customArg.Split('$')[0].Split(',');

            if (customArg.Split('$')[0].Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            if (actName == "Del")
            {
                string dbExeInfo = null;

                int successNumber = 0;
                int failNumber = 0;
                HashSet<int> ownIDs = GetOwnRecordIDs();
                // Each ID is handled on its own. A non-numeric ID, an ID not owned by the user, a
                // failed Delete or an exception each counts as one failure. For "3,x,99", where
                // only 3 is owned and deletable, the result is 1 success and 2 failures.
                foreach (string rid in arrIDs)
                {
                    try
                    {
                        int recordID = int.Parse(rid);
                        if (!ownIDs.Contains(recordID))
                        {
                            failNumber += 1;
                            continue;
                        }
                        if (!topestMenu.Delete(recordID, true, out dbExeInfo))
                        {
                            failNumber += 1;
                        }
                        else
                        {
                            successNumber += 1;
                        }
                    }
                    catch (Exception) { failNumber += 1; }
                }
                // The selected count is arrIDs.Length, so it always equals successes plus
                // failures.
                this.result = "操作完毕！共选中 " + arrIDs.Length + " 条记录，成功删除 " + successNumber + " 条，失败 " + failNumber + " 条！";
            }
        }
       #endregion
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip, the placeholder, counts as empty. The redirect puts
            // the keyword in the query string so that Page_Load's first-load branch applies it,
            // and passing true ends the current request.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string queryString = "keywords=" + Server.UrlEncode(keywords);
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        #region RpMainData 主数据列表
        /// <summary>获取绑定主数据的 Repeater 控件</summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
        #endregion
        #region 响应AJAX请求


        #region 复制个人菜单
        private bool CopyFromGlobal(out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {
                // Reads the shared rows (UserID '0') for the caller's EmployeeType and adds each
                // one as a row of the current user with GroupNum forced to "1". No existing rows
                // are removed first. An empty shared set returns true without changes. The result
                // of each Add does not affect the return value.
                DataTable dtb = topestMenu.GetDataList("UserID='0' AND Employee_Type='" + SqlQuote(EmployeeType) + "'", "SortIndex ASC");

                if (dtb == null || dtb.Rows.Count==0)
                {
                    return true;
                }

                TopestMenuInfo pref = null;

                foreach (DataRow row in dtb.Rows)
                {
                    pref = new TopestMenuInfo();

                    pref.UserID=this.UserID;
                    pref.MenuName =row["MenuName"].ToString();
                    pref.MenuFullName = row["MenuFullName"].ToString();
                    pref.MenuIcon = row["MenuIcon"].ToString();
                    pref.DefaultPageURL =row["DefaultPageURL"].ToString();
                    pref.GroupNum = "1";
                    

                    string dbExeInfo = null;
                    topestMenu.Add(pref, out dbExeInfo);
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 复制全局菜单
        private bool SetGlobal(out string errorInfo)
        {
            errorInfo = string.Empty;

            // Only the user IDs admin or administrator may run this, compared case-insensitively.
            if (UserID.ToLower() != "admin" &&UserID.ToLower() != "administrator")
            {
                errorInfo = "权限不足";
                return false;
            }

            try
            {
                string dbExecuteInfo = null;
                string user = "0";
                // Step one deletes every shared row for this EmployeeType. Step two copies the
                // caller's rows of the same EmployeeType under UserID "0" and keeps their
                // GroupNum. If the caller has no rows, the shared set is left empty and true is
                // returned.
                DataTable dtb = topestMenu.GetDataList("UserID='" + user + "' AND Employee_Type='" + SqlQuote(EmployeeType) + "'", "SortIndex ASC");
                if (dtb != null && dtb.Rows.Count!=0)
                {
                    foreach (DataRow row in dtb.Rows)
                    {
                       
                        int RID = Convert.ToInt32(row["RID"]);
                        topestMenu.Delete(RID,false, out dbExecuteInfo);
                    }
                }

                dtb = topestMenu.GetDataList("UserID='" + SqlQuote(UserID) + "' AND Employee_Type='" + SqlQuote(EmployeeType) + "'", "SortIndex ASC");
                if (dtb == null || dtb.Rows.Count==0)
                {
                    return true;
                }

                TopestMenuInfo pref = null;
               
                foreach (DataRow row in dtb.Rows)
                {
                    pref = new TopestMenuInfo();
                    pref.UserID = user;
                    pref.MenuName = row["MenuName"].ToString();
                    pref.MenuFullName = row["MenuFullName"].ToString();
                    pref.MenuIcon = row["MenuIcon"].ToString();
                    pref.DefaultPageURL = row["DefaultPageURL"].ToString();
                    pref.GroupNum = row["GroupNum"].ToString();


                    topestMenu.Add(pref, out dbExecuteInfo);
                }

                

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行保存 顶级菜单
       
        /// <summary>
        /// txtRID and txtSortIndex are parallel comma lists. For example, "5,7" with "2,1" sets RID
        /// 5 to 2 and RID 7 to 1. GroupNum is always reset to "1". A missing or absent txtRID
        /// raises an exception, and the method returns false with its message.
        /// </summary>
        private bool SaveOrderIndex(out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {
                ////获取并验证表单发送值
                string strRID = Request.Form["txtRID"];
                string strSortIndex = Request.Form["txtSortIndex"];

                string[] arrRids = strRID.Split(',');
                string[] arrSortIndexes = strSortIndex.Split(',');

                if (arrRids.Length > 0)
                {
                    HashSet<int> ownIDs = GetOwnRecordIDs();
                    string rid, sortIndex,groupNum;
                    for (int i = 0; i < arrRids.Length; i++)
                    {
                        rid = arrRids[i];
                        sortIndex = "0";
                        groupNum = "1";

                        try
                        {
                            // If the sort list is shorter than the ID list, the index error is
                            // swallowed and the sort index stays "0".
                            sortIndex = arrSortIndexes[i];
                        }
                        catch { }

                        // A non-numeric RID or sort index throws here, which ends the loop and
                        // returns false. Updates already made for earlier IDs remain.
                        int recordID = int.Parse(rid);
                        if (!ownIDs.Contains(recordID))
                        {
                            continue;
                        }

                        topestMenu.UpdateSortIndexAndGroupNum(recordID, int.Parse(sortIndex), groupNum);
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
        #endregion
    }
}
