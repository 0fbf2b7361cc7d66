/*
 * Lists the privilege nodes available to the current user so that they can be picked as top-level
 * menu entries. It also answers two AJAX actions, with act lowercased: add creates menu rows for
 * the chosen PrivilegeIDs, and get returns the comma-separated PrivilegeIDs of all non-root nodes.
 * Privilege data is fetched from Dalrora.UPMS.API.Privilege on each request and filtered in memory
 * with DataTable.Select, using a SqlCondition built on first load from the keywords and category
 * query values. The category dropdown lists modules with their root-level function privileges
 * beneath them. Choosing an entry redirects with that value so the list narrows to its ParentID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;

using PRINENOR.FX.Core.Business.UserPreference;
using PRINENOR.FX.Core.Model.UserPreference;

namespace PRINENOR.FX.Web.userpreferences
{
    public class topestmenu_takemenuitems : BasePage_Admin_EditList_NoFresh
    {
        /// <summary>
        /// Filled by LoadMainData and Add. LoadPrivilegeCategories uses a local variable of the
        /// same name instead of this field.
        /// </summary>
        public DataTable dtbAllNodePrivs = null;

        #region 页面控件声明
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
        #endregion

        #region 初始化页面
        private void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"]; //不是所有的AJAX请求都有act参数
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing lets "Add" or "GET" match the cases below.
                act = act.ToLower();
                bool finishAct = false;
                string errorInfo = null;
                switch (act)
                {

                    case "add": finishAct = Add(out errorInfo); break;
                    case "get":
                        string data = null;
                        // On success the data is written and Response.End stops the request. The
                        // shared ok or error reply below therefore runs only for add or after a
                        // failure.
                        finishAct = GetAll(out data, out errorInfo);
                        if (finishAct)
                        {
                            Response.Write(data);
                            Response.End();
                        }
                        break;

                    default: break;
                }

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

            if (!this.Page.IsPostBack)
            {
                LoadPrivilegeCategories();

                this.IfSearch = false;
                // This is a DataTable.Select filter expression applied in memory, not a database
                // query. It excludes root nodes (ParentID 0) and nodes without a name.
                this.SqlCondition = "ParentID<>0 AND PrivilegeName<>''"; ;
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    this.SqlCondition += " AND PrivilegeName LIKE '%" + keywords + "%'";
                    txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }

                //检查权限分类
                string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(category))
                {
                    // The category is appended without quotes as a numeric ParentID comparison. If
                    // FindByValue finds no item it returns null, and the resulting exception is
                    // caught, so the dropdown is left without a selection.
                    this.SqlCondition += " AND ParentID=" + category + "";
                    this.IfSearch = true;

                    try
                    {
                        ddlCategory.ClearSelection();
                        ddlCategory.Items.FindByValue(category).Selected = true;
                    }
                    catch { }
                }
            }
        }
        #endregion

        #region 绑定主数据--手动编写
        /// <summary>
        /// 绑定主数据--手动编写
        /// </summary>
        /// <returns>是否绑定成功</returns>
        private bool LoadMainData()
        {
            try
            {
                this.dtbAllNodePrivs = Dalrora.UPMS.API.Privilege.GetUserPrivilegesOfNode(this.UserID);
                // Clone gives an empty table with the same columns, so binding still works when
                // nothing matches. CopyToDataTable throws on an empty array, which is why the
                // length check comes first.
                DataTable dtbResult = this.dtbAllNodePrivs.Clone();
                DataRow[] arrDataRows = this.dtbAllNodePrivs.Select(this.SqlCondition, "ParentID ASC,GroupNum ASC,SortIndex ASC");
                if (arrDataRows != null && arrDataRows.Length > 0)
                {
                    dtbResult = arrDataRows.CopyToDataTable();
                }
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
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Only these two actions render output. Any other action only checks that customArg
            // has the "ids$colID" form.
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
        }
        #endregion
        #region 当文本框中用户按Enter键时执行搜索 手动编写
        /// <summary>
        /// 当文本框中用户按Enter键时执行搜索 手动编写
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // An empty value is sent when the placeholder item is selected, which Page_Load treats
            // as no category.
            string category = this.ddlCategory.SelectedValue;
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string queryString = "category=" + category + "&keywords=" + Server.UrlEncode(keywords);
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        /// <summary>
        /// Reuses the search redirect so that the keyword and the new category are kept together.
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }
  
        public  void LoadPrivilegeCategories()
        {
            this.ddlCategory.Items.Add(new ListItem("权限分类", ""));
            DataTable dtbAllModules = Dalrora.UPMS.API.Privilege.GetUserModules(this.UserID);

            DataTable dtbAllNodePrivs = Dalrora.UPMS.API.Privilege.GetUserPrivilegesOfNode(this.UserID);
            DataRow[] functionPrivRows = dtbAllNodePrivs.Select("ParentID=0", "SortIndex ASC");
            // Falls back to an empty clone because CopyToDataTable throws when no rows are
            // selected.
            DataTable dtbAllFunctionPrivs = functionPrivRows.Length > 0 ? functionPrivRows.CopyToDataTable() : dtbAllNodePrivs.Clone();
            foreach (DataRow module_Row in dtbAllModules.Rows)
            {
                string moduleID = module_Row["ModuleID"].ToString();
                string moduleName = module_Row["ModuleName"].ToString();

                this.ddlCategory.Items.Add(new ListItem(moduleName + "=====",
                    moduleID));
                DataRow[] functionRows = dtbAllFunctionPrivs.Select("ModuleID=" + moduleID + "");
                foreach (DataRow item in functionRows)
                {
                    string functionID = item["PrivilegeID"].ToString();
                    string functionName = item["PrivilegeName"].ToString();

                    this.ddlCategory.Items.Add(new ListItem("　　" + functionName,
                        functionID));
                }
            }
        }
        #endregion

        #region RpMainData 主数据列表
        /// <summary>获取绑定主数据的 Repeater 控件</summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
        #endregion
        #region 响应AJAX请求 Add



        /// <summary>
        /// Sends a plain "ok" body, then Response.End stops any further page processing.
        /// </summary>
        protected void ResponseOk()
        {
            Response.Write("ok");
            Response.End();
        }

        protected void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }

        /// <summary>
        /// keyString is a comma list of PrivilegeIDs such as "12,15". Each ID is looked up in the
        /// user's node privileges, and a match becomes a menu row with PrivilegeDesc as its full
        /// name, GroupNum "1" and an empty icon. Keys that are not found are skipped. Per-key
        /// exceptions overwrite errorInfo but the loop continues, and the method returns true even
        /// when nothing was added.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            
            string keyString = "";
            //1.获取并验证表单发送值
            try
            {
                keyString = Request.Form["keyString"] as string;
                

                if (string.IsNullOrEmpty(keyString))
                {
                    errorInfo = "01|请选择要添加的项目!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //2.添加数据
            try
            {
                this.dtbAllNodePrivs = Dalrora.UPMS.API.Privilege.GetUserPrivilegesOfNode(this.UserID);
                int succNumber = 0;
                TopestMenu topestMenu = new TopestMenu();

                TopestMenuInfo binarypref = null;
                string[] arrKeys = keyString.Split(',');
                foreach (string key in arrKeys)
                {
                    try
                    {
                        binarypref = new TopestMenuInfo();

                        // The key is inserted without quotes as a numeric comparison, so a
                        // non-numeric key throws and is caught for that key only.
                        DataRow[] rows = this.dtbAllNodePrivs.Select("PrivilegeID=" + key);
                        if (rows != null && rows.Length > 0)
                        {
                            binarypref.UserID = this.UserID;
                            binarypref.MenuName = rows[0]["PrivilegeName"].ToString();
                            binarypref.MenuFullName = rows[0]["PrivilegeDesc"].ToString();
                            binarypref.DefaultPageURL = rows[0]["DefaultPageURL"].ToString();
                            binarypref.GroupNum = "1";
                            binarypref.MenuIcon = "";

                            if (topestMenu.Add(binarypref, out errorInfo))
                            {
                                succNumber++;
                            }
                        }
                    }
                    catch (Exception ex) { errorInfo = ex.Message; }//忽略错误
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds the list by prefixing a comma to each ID and then removing the leading one, so
        /// IDs 4 and 9 give ",4,9" and then "4,9". If there are no non-root nodes, CopyToDataTable
        /// throws and the method returns false with an "01|" message.
        /// </summary>
        private bool GetAll(out string data, out string errorInfo)
        {
            errorInfo = string.Empty;
            data = string.Empty;
            try
            {
                //全局菜单
                DataTable gloablBinaryPref = null;
                DataTable dtAllPriv = Dalrora.UPMS.API.Privilege.GetUserPrivilegesOfNode(this.UserID);
                gloablBinaryPref = dtAllPriv.Select("ParentID<>0").CopyToDataTable();
                foreach (DataRow row in gloablBinaryPref.Rows)
                {
                    string privilegeID = row["PrivilegeID"].ToString();
                    data += "," + privilegeID;
                }

                if (data.StartsWith(",")) data = data.Remove(0, 1);

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "01|" + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
