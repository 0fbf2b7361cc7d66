/*
 * Serves a page where a user manages their own favourite-menu rows. It lists them in a repeater,
 * deletes selected rows through the client callback, and answers plain AJAX requests chosen by the
 * act query value. Requests that carry act are handled first in Page_Load and end the response
 * with a text result, so the list setup after that runs only for ordinary requests. The filter
 * built on the first GET is kept in SqlCondition, and LoadMainData reads it when the callback asks
 * for the list. CopyFromGlobal and SetGlobal move rows between the current user and the rows
 * stored under user ID "0", and SaveOrderIndex writes the posted order and group values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.Core.Model.UserPreference;
using PRINENOR.FX.Core.Business;
using PRINENOR.FX.Core.Business.UserPreference;
using PRINENOR.Utils;

namespace PRINENOR.FX.Web.userpreferences
{
    public partial class favmenu_editlist : PRINENOR.FX.WebBase.BasePage_Admin_EditList_NoFresh
    {
        #region 页面控件

        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl searchBar;
        protected System.Web.UI.UpdatePanel UpdatePanel1;

        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;

        protected System.Web.UI.WebControls.Repeater myRepeater;
        
        #endregion


        #region 页面初始化、参数传递、权限验证
        
        /// <summary>
        /// 页面初始加载
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // An unknown non-empty act leaves isOk false and errorInfo null, so the caller gets an
            // error message that names the act.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errorInfo = null;

                switch (act)
                {
                    case "copyFromGlobal": //从全局复制
                        {
                            isOk = CopyFromGlobal(out errorInfo);
                            break;
                        }
                    case "setGlobal": //设置为全局
                        {
                            isOk = SetGlobal(out errorInfo);
                            break;
                        }
                    case "save": //保存
                        {
                            isOk = SaveOrderIndex(out errorInfo);
                            break;
                        }
                }

                // ResponseOk and ResponseError write the text result and end the response, so the
                // list setup below never runs for act requests.
                if (isOk)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                    return;
                }
            }

            if (!this.Page.IsPostBack)
            {
                // The filter is built only on the first GET. It is kept in ViewState through
                // SqlCondition, so later callbacks read this value instead of rebuilding it. With
                // IfSearch false, an empty list shows the plain no-records text rather than the
                // no-match text.
                this.IfSearch = false;

                /*
                   数据列表默认查询过滤条件设置在此
                */
                this.SqlCondition = "UserID='" + this.UserID + "'";
                // The keyword passes through the filtering helper and then has its single quotes
                // doubled inside the LIKE pattern. For keyword abc and user u1 the condition
                // becomes UserID='u1' AND MenuName LIKE '%abc%'. The keyword is also written back
                // to the text box.
                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keyWords))
                {
                    this.SqlCondition += " AND MenuName LIKE '%" + keyWords.Replace("'", "''") + "%' ";

                    txtKeyWords.Text = keyWords;

                    this.IfSearch = true;
                }
            }
        }
        #endregion


        #region 数据列表翻页操作

        /// <summary>
        /// 加载主数据
        /// </summary>
        private bool LoadMainData()
        {
            // Rows are always sorted by SortIndex, so the list follows the order saved by
            // SaveOrderIndex. On failure the message goes into result, and the callback returns it
            // instead of rendered HTML.
            try
            {
                string sort = "SortIndex ASC";

                DataTable dt = favMenu.GetDataList(this.SqlCondition, sort);

                this.BindData(dt);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;

                return false;
            }
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Paging rebinds the repeater and sends its rendered HTML back through result. Any
            // other action expects customArg as ids$key, for example 63,67$RID.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //翻页
                if (!LoadMainData())
                    return;

                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);

                return;
            }
            else
            {
                try
                {
                    //组织参数
                    string reqMainKey = customArg.Split('$')[1];

                    // A customArg without '$' makes the Split index above throw, and the outer
                    // catch turns that into a result message. An empty id list writes an error and
                    // ends the response.
                    string keyIDs = customArg.Split('$')[0];
                    if (keyIDs.Length == 0)
                    {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    string[] arrIDs = keyIDs.Split(',');

                    string errorInfo = string.Empty;

                    #region 删除
                    // Each id is deleted on its own, so a bad id (not a number, or rejected by
                    // Delete) is counted as a failure without stopping the rest, and its errorInfo
                    // is not reported. For 63,x,67 with 67 rejected, the result reports 3
                    // selected, 1 deleted and 2 failed.
                    if (actName == "Del")
                    {
                        string reasons = string.Empty;
                        int successCnt = 0, failCnt = 0;
                        foreach (string arrId in arrIDs)
                        {
                            try
                            {
                                if (!this.favMenu.Delete(int.Parse(arrId), out errorInfo))
                                {
                                    failCnt++;
                                }
                                else
                                {
                                    successCnt++;
                                }
                            }
                            catch
                            {
                                failCnt++;
                            }
                        }
                        this.result = "操作完毕！共选中 " + arrIDs.Length + " 条记录，成功删除 " + successCnt + " 条，失败 " + failCnt + " 条！";
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    result = "执行删除时发生异常：" + ex.Message;
                    return;
                }
            }
        }

        #endregion

        /// <summary>
        /// 搜索
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // A text box that still shows the placeholder tip counts as no keyword. The page
            // redirects to itself with the keyword in the query string, and Page_Load builds the
            // filter on that fresh GET.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            string parastr = "keywords=" + Server.UrlEncode(keyWords);

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parastr, true);
        }


        /// <summary>
        /// 复制全局收藏菜单（“我的菜单”中的Tab、其中的菜单）到当前用户
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool CopyFromGlobal(out string errorInfo)
        {
            // Copies each global row (UserID '0', current employee type) into the current user's
            // list with GroupNum reset to "1". The user's existing rows are kept. A failed Add is
            // skipped, so the method returns true even when nothing was copied.
            errorInfo = string.Empty;

            try
            {
                // 1.获取全局收藏菜单
                DataTable dt = favMenu.GetDataList("UserID='0' AND Employee_Type='" + base.EmployeeType + "'", "SortIndex ASC");
                if (dt != null && dt.Rows.Count > 0)
                {
                    FavMenuInfo menuToAdd = null;
                    foreach (DataRow dr in dt.Rows)
                    {
                        menuToAdd = new FavMenuInfo();
                        menuToAdd.UserID = this.UserID;
                        menuToAdd.MenuName = dr["MenuName"].ToString();
                        menuToAdd.MenuFullName = dr["MenuFullName"].ToString();
                        menuToAdd.MenuIcon = dr["MenuIcon"].ToString();
                        menuToAdd.DefaultPageURL = dr["DefaultPageURL"].ToString();
                        menuToAdd.GroupNum = "1";
                        string addError = null;
                        this.favMenu.Add(menuToAdd, out addError);
                    }
                }
                return true;
            }
            catch(Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Replaces the global rows with a copy of the current user's rows; only user IDs admin or
        /// administrator, in any letter case, may do this. Every row with UserID '0' is deleted
        /// first, whatever its employee type, and then each of the user's rows is added under '0'
        /// with its GroupNum kept. Results of Delete and Add are ignored. If an exception stops the
        /// copy part way, the old global rows are already gone.
        /// </summary>
        private bool SetGlobal(out string errorInfo)
        {
            errorInfo = string.Empty;

            string currUserID = this.UserID.ToLower();
            if (currUserID != "admin" && currUserID != "administrator")
            {
                errorInfo = "权限不足";
                return false;
            }

            try
            {
                // 1.删除"全局"收藏菜单（“我的菜单”中的Tab）
                string infoToBak = null;
                string gloablUserID = "0";// "全局"的用户ID
                DataTable dt = favMenu.GetDataList("UserID='" + gloablUserID + "'", "SortIndex ASC");
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        int rid = Convert.ToInt32(dr["RID"]);
                        favMenu.Delete(rid, out infoToBak);
                    }
                }

                // 2.将当前用户的收藏菜单（“我的菜单”中的Tab）复制一份，并设为"全局"的
                dt = favMenu.GetDataList("UserID='" + this.UserID + "'", "SortIndex ASC");
                if (dt != null && dt.Rows.Count > 0)
                {
                    FavMenuInfo menuToCopy = null;
                    FavMenuInfo menuNewAdd = null;
                    foreach (DataRow dr in dt.Rows)
                    {
                        menuToCopy = new FavMenuInfo();
                        menuToCopy.UserID = gloablUserID;
                        menuToCopy.MenuName = dr["MenuName"].ToString();
                        menuToCopy.MenuFullName = dr["MenuFullName"].ToString();
                        menuToCopy.MenuIcon = dr["MenuIcon"].ToString();
                        menuToCopy.DefaultPageURL = dr["DefaultPageURL"].ToString();
                        menuToCopy.GroupNum = dr["GroupNum"].ToString();
                        menuNewAdd = menuToCopy;
                        this.favMenu.Add(menuNewAdd, out infoToBak);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 保存顺序编号
        /// </summary>
        private bool SaveOrderIndex(out string errorInfo)
        {
            // Reads three comma lists posted by the form and matches them by position. A missing
            // sort or group entry falls back to 0 or "1" through the empty catches: txtRID 5,7
            // with txtSortIndex 1 gives row 5 index 1 and row 7 index 0. A missing txtRID, or a
            // non-integer id or sort value, makes the method return false, and the rows before it
            // stay updated.
            errorInfo = string.Empty;

            try
            {
                string ids = Request.Form["txtRID"];
                string indexs = Request.Form["txtSortIndex"];
                string groups = Request.Form["txtGroupNum"];
                string[] arrIDs = ids.Split(',');
                string[] arrIndexs = indexs.Split(',');
                string[] arrGroups = groups.Split(',');
                if (arrIDs.Length > 0)
                {
                    for (int i = 0; i < arrIDs.Length; i++)
                    {
                        string rid = arrIDs[i];
                        string orderIndex = "0";
                        string groupNum = "1";
                        try
                        {
                            orderIndex = arrIndexs[i];
                        }
                        catch { }
                        try
                        {
                            groupNum = arrGroups[i];
                        }
                        catch { }
                        favMenu.UpdateSortIndexAndGroupNum(int.Parse(rid), int.Parse(orderIndex), groupNum);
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

        #region 其它
        /// <summary>
        /// The base class binds through this property, so it must return the page's repeater.
        /// </summary>
        protected override Repeater RpMainData { get { return myRepeater; } }
        /// <summary>
        /// One business object per page instance, shared by the list, delete, copy, set-global and
        /// save paths.
        /// </summary>
        private PRINENOR.FX.Core.Business.UserPreference.FavMenu favMenu = new PRINENOR.FX.Core.Business.UserPreference.FavMenu();
        #endregion
    }
}
