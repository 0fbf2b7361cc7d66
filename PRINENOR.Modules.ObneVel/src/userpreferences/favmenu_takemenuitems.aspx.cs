/*
 * Lists the menu privileges the current user holds so that they can be added to the user's
 * favourite menu. All data comes from Privilege.GetUserPrivilegesOfNode as one DataTable. In it,
 * rows with ParentID 0 are categories and all other rows are menu items under the category whose
 * PrivilegeID they hold. SqlCondition here is a DataTable.Select filter expression, built on first
 * load from the keywords and category query values. LoadMainData applies it in memory each time
 * Act pages. Ajax calls with act=add create FavMenu rows for the posted IDs, and act=get returns
 * every child privilege ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Dalrora.UPMS.API;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.userpreferences
{
    public class favmenu_takemenuitems : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Holds the user's full privilege table. LoadMainData and Add each fetch it again before
        /// use.
        /// </summary>
        public DataTable dtbAllNodePrivs;

        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlCategory;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater myRepeater;

        private void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool ifok = false;
                string errorInfo = null;
                // Two Ajax actions are handled: "add" saves favourites, and "get" returns the list
                // of IDs.
                switch (act)
                {
                    case "add":
                        ifok = Add(out errorInfo);
                        break;

                    case "get":
                        string data = null;
                        ifok = GetAll(out data, out errorInfo);
                        // On success, the "get" action writes the raw ID list instead of "ok" and
                        // ends the response. On failure it falls through to ResponseError.
                        if (ifok)
                        {
                            Response.Write(data);
                            Response.End();
                            return;
                        }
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

            if (!Page.IsPostBack)
            {
                LoadPrivilegeCategories();

                this.IfSearch = false;
                // Leaves out category rows (ParentID 0) and items with empty names, so only
                // addable menu items are listed.
                this.SqlCondition = "ParentID<>0 AND PrivilegeName<>''";

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // For example, keywords "order" and category 12 give "ParentID<>0 AND
                    // PrivilegeName<>'' AND PrivilegeName LIKE '%order%' AND ParentID=12".
                    this.SqlCondition += " AND PrivilegeName LIKE '%" + keywords + "%'";

                    this.txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }

                string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(category))
                {
                    // The category value is the PrivilegeID of a category row. Matching it against
                    // ParentID keeps only that category's children.
                    this.SqlCondition += " AND ParentID=" + category.ToString();

                    this.IfSearch = true;

                    #region 设置分类下拉列表的“选中”状态
                    // FindByValue returns null when no item has that value. The exception that
                    // follows is swallowed, leaving no item selected.
                    try
                    {
                        this.ddlCategory.ClearSelection();
                        this.ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                    }
                    catch { }
                    #endregion
                }
            }
        }

        private bool LoadMainData()
        {
            try
            {
                dtbAllNodePrivs = Privilege.GetUserPrivilegesOfNode(this.UserID);

                // Sorts by category, then group, then sort index, so items of one category appear
                // together.
                DataRow[] mainRows = dtbAllNodePrivs.Select(this.SqlCondition, "ParentID ASC,GroupNum ASC,SortIndex ASC");
                // CopyToDataTable throws on an empty array. When nothing matches, an empty clone
                // keeps the schema, so the bind still works and shows no rows.
                DataTable dtbMain = mainRows.Length > 0 ? mainRows.CopyToDataTable() : dtbAllNodePrivs.Clone();

                this.BindData(dtbMain);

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
            #region 1)翻页-操作
            if (actName == "PageTo"
            || actName == "CompletePageTo"
            )
            {
                // If loading fails, result already holds the error text, so the repeater is not
                // rendered.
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
            // For other actions, the IDs come before the first '$' of customArg.
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idArray = ids.Split(',');
            #endregion
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string category = this.ddlCategory.SelectedValue;
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();

            // For example, category 12 and keywords "order" give "category=12&keywords=order". The
            // first dropdown item has an empty value, which gives "category=", and the first-load
            // path treats that as no category filter.
            string queryString = "category=" + category + "&keywords=" + Server.UrlEncode(keywords);

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the category runs the same redirect as the search button, so the filter is
            // applied at once.
            btnSearch_Click(sender, e);
        }

        public void LoadPrivilegeCategories()
        {
            #region 显示分类
            // The first item has an empty value and stands for all categories.
            this.ddlCategory.Items.Add(new ListItem("权限分类", ""));

            DataTable _dtbAllNodePrivs = Privilege.GetUserPrivilegesOfNode(this.UserID);
            // Only top-level rows (ParentID 0) become categories. Each item's value is a
            // PrivilegeID, which children match through ParentID.
            DataRow[] categoryRows = _dtbAllNodePrivs.Select("ParentID=0", "SortIndex ASC");
            DataTable dtb = categoryRows.Length > 0 ? categoryRows.CopyToDataTable() : _dtbAllNodePrivs.Clone();

            string _value, _text;
            foreach (DataRow dr in dtb.Rows)
            {
                _value = dr["PrivilegeID"].ToString();
                _text = dr["PrivilegeName"].ToString();
                this.ddlCategory.Items.Add(new ListItem(_text, _value));
            }
            #endregion
        }

        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }

        #region 保存数据

        /// <summary>
        /// Ajax响应：成功
        /// </summary>
        protected void ResponseOk()
        {
            // The client sees the plain text "ok" as success. Response.End stops the rest of the
            // page.
            Response.Write("ok");
            Response.End();
        }

        /// <summary>
        /// Ajax响应：失败
        /// </summary>
        protected void ResponseError(string errorInfo)
        {
            // The error text is written as the whole reply. Replies starting with "01|" come from
            // Add's input check or from GetAll.
            Response.Write(errorInfo);
            Response.End();
        }

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region 1)赋值 && 校验
            string keyString = "";
            try
            {
                keyString = Request.Form["keyString"];

                // An empty or missing keyString gives an error with the "01|" prefix, and nothing
                // is saved.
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
            #endregion

            #region 2)保存

            try
            {
                // The privilege table is the source for the name, description, default URL and
                // icon copied into each new favourite.
                dtbAllNodePrivs = Privilege.GetUserPrivilegesOfNode(this.UserID);

                int Cnt = 0;
                PRINENOR.Modules.ObneVel.Core.Business.UserPreference.FavMenu favMenu = new Core.Business.UserPreference.FavMenu();

                string[] idArray = keyString.Split(',');
                // keyString is a comma list of PrivilegeIDs, for example "15,22", giving one
                // favourite per ID.
                foreach (string str in idArray)
                {
                    try
                    {
                        Core.Model.UserPreference.FavMenuInfo mInfo = new Core.Model.UserPreference.FavMenuInfo();
                        // Builds the filter "PrivilegeID=15". An ID that is not in the user's
                        // privilege table matches no row and is skipped.
                        DataRow[] selRow = dtbAllNodePrivs.Select("PrivilegeID=" + str);
                        if (selRow != null && selRow.Length > 0)
                        {
                            mInfo.UserID = this.UserID;
                            mInfo.MenuName = selRow[0]["PrivilegeName"].ToString();
                            mInfo.MenuFullName = selRow[0]["PrivilegeDesc"].ToString();
                            mInfo.DefaultPageURL = selRow[0]["DefaultPageURL"].ToString();
                            // New favourites start in group "1", the same group default Save uses
                            // on the edit list page.
                            mInfo.GroupNum = "1";
                            mInfo.MenuIcon = selRow[0]["Icon"].ToString();

                            if (favMenu.Add(mInfo, out errorInfo))
                            {
                                ++Cnt;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string message = ex.Message;
                        errorInfo = ex.Message;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }

        private bool GetAll(out  string data, out string errorInfo)
        {
            errorInfo = string.Empty;
            data = string.Empty;

            try
            {
                {
                    DataTable dtbAllPrivileges = Privilege.GetUserPrivilegesOfNode(this.UserID);
                    // Child rows are those with ParentID other than 0. If there are none,
                    // CopyToDataTable throws, and the catch returns an error with the "01|"
                    // prefix.
                    DataTable dtbChildren = dtbAllPrivileges.Select("ParentID<>0").CopyToDataTable();

                    string _value;
                    foreach (DataRow dr in dtbChildren.Rows)
                    {
                        _value = dr["PrivilegeID"].ToString();

                        // Each ID gets a leading comma, and the first one is stripped afterwards.
                        // For example, IDs 3 and 7 build ",3,7", which becomes "3,7".
                        data += "," + _value;
                    }
                    if (data.StartsWith(","))
                    {
                        data = data.Remove(0, 1);
                    }

                    return true;
                }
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
