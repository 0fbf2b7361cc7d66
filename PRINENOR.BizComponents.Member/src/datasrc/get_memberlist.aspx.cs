/*
 * Lists members in pages of ten, filtered by criteria taken from the query string. On first load,
 * Page_Load turns keywords, searchfield, searchtype and status into a SQL WHERE fragment held in
 * SqlCondition. It also restores the filter controls and stores the total row count in RdCnt.
 * Later paging requests reach Act with "PageTo", which calls LoadMainData to fetch that page with
 * the same SqlCondition and returns the rendered repeater markup in result. The search button and
 * status drop-down never filter directly; they redirect to this page with a new query string so
 * the first-load path rebuilds the condition.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.ClassLibrary;

namespace PRINENOR.BizComponents.Member.datasrc
{
    /// <summary>
    /// 会员查询(所有会员)
    /// </summary>
    public class get_memberlist : BasePage_EditList_Pager_NoFresh
    {
        #region 页面控件
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlMemberStatus;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;
        #endregion

        #region 类变量
        /// <summary>
        /// One business object serves both the row count in Page_Load and the page query in
        /// LoadMainData.
        /// </summary>
        private Core.Business.Member memberObj = new Core.Business.Member();
        #endregion

        #region 页事件

        private void Page_Load(object sender, EventArgs e)
        {
            // The condition is built only on the first GET; postbacks and Act calls rely on the
            // SqlCondition kept by the base page.
            if (!Page.IsPostBack)
            {
                //关键的初始化
                //初始化下拉框
                LoadMemberStatusItems();
                //保存当前页码
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // "1>0" is always true, so every later filter can be appended as " AND ..."
                // without checking whether a clause came before it.
                SqlCondition = "1>0";

                //检索栏的处理
                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keyWords))
                {
                    //★重要
                    this.SqlCondition += " AND";

                    txtKeyWords.Text = keyWords;

                    string strSearchField = "";
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Maps the numeric codes to columns: 1 → CardNo, 2 → MobileNo, 3 →
                        // Member_Name; any other non-empty value throws and aborts the load.
                        if (searchField == "1")
                        {
                            strSearchField = "CardNo";
                        }
                        else if (searchField == "2")
                        {
                            strSearchField = "MobileNo";
                        }
                        else if (searchField == "3")
                        {
                            strSearchField = "Member_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + strSearchField);
                        }
                    }

                    SqlCondition += " " + strSearchField;

                    // Doubling single quotes keeps the keyword inside the SQL string literal, e.g.
                    // O'Brien becomes O''Brien.
                    string keyWordsLiteral = keyWords.Replace("'", "''");

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // searchtype 1 gives a contains match and 2 an exact match; with no searchtype
                    // the contains match is used. For example, keyword 138 with field 2 and type 1
                    // yields "1>0 AND MobileNo LIKE '%138%'". Any other non-empty type appends no
                    // operator.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE '%" + keyWordsLiteral + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + keyWordsLiteral + "'";
                        }
                    }
                    else
                    {//默认是1
                        SqlCondition += " LIKE '%" + keyWordsLiteral + "%'";
                    }

                    // FindByValue returns null when no item matches, and the empty catch swallows
                    // the resulting exception, so an unmatched value just leaves nothing selected.
                    try
                    {
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch
                    {
                    }

                    this.IfSearch = true;
                }

                //“会员状态”为状态的处理
                int memberStatus = context.GetIntFromQueryString("status");
                // -1 means no status filter; any other value is appended as an integer, so
                // status=2 adds " AND Status=2".
                if (memberStatus != -1)
                {
                    //★重要
                    this.SqlCondition += " AND Status=" + memberStatus;
                    this.IfSearch = true;

                    try
                    {
                        ddlMemberStatus.ClearSelection();
                        ddlMemberStatus.Items.FindByValue(memberStatus.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                //绑定"当前页面中所有记录总数"的值
                RdCnt = this.memberObj.GetMemberDataListCnt(this.SqlCondition);
            }
        }

        #endregion

        #region 加载主要数据

        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the ordering casts RID to int; otherwise it sorts on RID directly.
                // Either way the highest RID comes first.
                string wOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dtbMain = this.memberObj.GetMemberDataList(currPage, this.PageSize, this.SqlCondition, wOrderBy);
                BindDataAndPager(currPage, dtbMain);
                return true;
            }
            catch (Exception ex)
            {
                // The error text goes into result, and returning false tells Act not to overwrite
                // it with markup.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// "PageTo" loads page pageIndex and returns the repeater HTML; every other action expects
        /// customArg as "ids$level" with comma-separated ids, e.g. "12,15$3".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                //根据条件加载该页面的数据
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    //某个环节往客户端写过东西时，禁止往result中赋值
                    return;
                }

                //把绑定数据的控件返回，让客户端自行填充
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
            }
            else
            {
                // The level is the part after the first '$'; a customArg without '$' makes index 1
                // out of range.
                string _level = customArg.Split(new char[] { '$' })[1];
                string _ridStr = customArg.Split(new char[] { '$' })[0];

                if (_ridStr.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    // Response.End stops the request, so nothing after this runs when the id list
                    // is empty.
                    Response.End();
                }
                string[] _aryRid = _ridStr.Split(new char[] { ',' });
                string _level_Code = string.Empty;

                if (actName == "Del")
                {
                }
                else if (actName == "SetStatus")
                {
                    // SetStatus only echoes the action, level and ids back, e.g.
                    // "Server:SetStatus:3:12,15".
                    this.result = "Server:" + actName + ":" + _level + ":" + _ridStr;
                }
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip is treated as placeholder text and sent as an empty
            // keyword.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;

            const string searchType = "1";
            string memberStatus = ddlMemberStatus.SelectedValue;
            string callbackFunc = Request.QueryString["callback"];

            // The search type is fixed to 1 and the keyword is URL-encoded; the callback value
            // from the current query string is carried over unchanged.
            string url = "keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&status=" + memberStatus + "&callback=" + callbackFunc;
            // Passing true ends the current request; the new GET rebuilds SqlCondition in
            // Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        protected void ddlMemberStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status reruns the search with the current values of all the filter
            // controls.
            this.btnSearch_Click(sender, e);
        }
        //获取维护会员下拉列表
        public void LoadMemberStatusItems()
        {
            // The first item, with an empty value, stands for "no status"; the rest come from
            // every MemberStatus value, shown through MemberStatusConverter with the number as the
            // item value.
            ddlMemberStatus.Items.Add(new ListItem("会员状态", ""));
            Array arrayValues = Enum.GetValues(typeof(Entities.Enums.MemberStatus));
            // Unboxing each element to int requires the enum's underlying type to be int; any
            // other underlying type would fail the cast.
            foreach (int value in arrayValues)
            {
                ListItem item = new ListItem(
                    MemberStatusConverter.Convert_Value_ToText(value.ToString()),
                    value.ToString());
                ddlMemberStatus.Items.Add(item);
            }
        }

        #region 其他功能函数
        public string GetDisablePropertyValue(byte accountState)
        {
            return "";
        }
        #endregion

        #region 某些数据属性所对应的代码

        //“绑定数据”的控件（一般是Repeater）
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        //每页数据条数（可选项）
        protected override int PageSize
        {
            get
            {
                // Ten rows per page, used by LoadMainData when it requests a page.
                return 10;
            }
        }
        #endregion
    }
}
