/*
 * Shows a paged, searchable list of members. On the first, non-postback request Page_Load turns
 * the query string into a SQL WHERE fragment in SqlCondition and stores the matching row count in
 * RdCnt. Later page requests arrive in Act as PageTo, where LoadMainData reads one page under that
 * same condition and the repeater's markup is returned through result. Searching never filters in
 * place: btnSearch_Click and the status drop-down encode the form into a new query string and
 * redirect to this page, so every filter goes through Page_Load again.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.datasrc
{
    /// <summary>
    /// member列表
    /// </summary>
    public class get_memberlist : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlMemberStatus;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// 会员业务对象
        /// </summary>
        private Member memberObj = new Member();

        /// <summary>
        /// Does all of its work only when the request is not a postback, so the condition is
        /// rebuilt from the query string each time a search redirect lands here.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // The status items are filled first so the status filter further down can find and
                // select the requested value in the list.
                LoadMemberStatusItems();

                //保存当前的页码号
                base.SaveCurrentPageIndex(hfCurrPage);

                // IfSearch starts false and each filter that is applied below sets it to true. The
                // always-true base condition 1>0 lets every later clause start with AND.
                base.IfSearch = false;

                #region 以下全部是取查询条件

                //基础的SQL条件
                base.SqlCondition = "1>0";

                #region 处理关键字

                // The keyword and the other query values pass through
                // FiltrateSqlInjectionCharacters and are then joined straight into the SQL text.
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                if (!string.IsNullOrEmpty(keywords))
                {
                    // The AND is appended before the column and operator are known; the next steps
                    // add them.
                    base.SqlCondition += " AND";

                    this.txtKeyWords.Text = keywords;

                    //最终的sql语句
                    string searchFieldSql = "";

                    #region 检查searchFieldSql

                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Search field codes map to columns: 1 is CardNo, 2 is MobileNo and 3 is
                        // Member_Name. Any other non-empty code throws.
                        if (searchField == "1")
                        {
                            searchFieldSql = "CardNo";
                        }
                        else if (searchField == "2")
                        {
                            searchFieldSql = "MobileNo";
                        }
                        else if (searchField == "3")
                        {
                            searchFieldSql = "Member_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchFieldSql);
                        }
                    }

                    #endregion 检查searchFieldSql

                    // Example: keywords=138 and searchfield=2 with no searchtype give the
                    // condition "1>0 AND MobileNo LIKE '%138%'".
                    base.SqlCondition += " " + searchFieldSql;

                    #region 检查searchTypeSql

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // searchtype 1 matches the keyword anywhere with LIKE '%...%', and 2 requires
                    // exact equality. A missing searchtype falls back to the LIKE match.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            base.SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            base.SqlCondition += " ='" + keywords + "'";
                        }
                    }
                    else
                    {
                        base.SqlCondition += " LIKE '%" + keywords + "%'";
                    }

                    #endregion 检查searchTypeSql

                    // FindByValue returns null for a value that is not in the list. The empty
                    // catch absorbs the resulting exception and leaves the drop-down with nothing
                    // selected.
                    try
                    {
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }

                    base.IfSearch = true;
                }

                #endregion 处理关键字

                #region 处理会员状态

                // The code treats -1 from GetIntFromQueryString as no status filter. Any other
                // number is appended unquoted, so status=2 adds " AND Status=2".
                int ms = context.GetIntFromQueryString("status");
                if (ms != -1)
                {
                    base.SqlCondition += " AND Status=" + ms.ToString();
                    base.IfSearch = true;

                    try
                    {
                        ddlMemberStatus.ClearSelection();
                        ddlMemberStatus.Items.FindByValue(ms.ToString()).Selected = true;
                    }
                    catch
                    {

                    }
                }

                #endregion 处理会员状态

                #endregion 以上全部是取查询条件

                // The row count for the finished condition is fetched once here, not on every page
                // request.
                base.RdCnt = memberObj.GetMemberDataListCnt(base.SqlCondition);
            }
        }

        #region 数据绑定相关

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // Fetches page currPage of PageSize rows under SqlCondition, highest MemberID first,
            // and binds it with BindDataAndPager. On any exception it stores the message in result
            // and returns false, so Act sends that message back instead of rendered rows.
            try
            {
                string orderBy = "MemberID DESC";

                DataTable dt = memberObj.GetMemberDataList(currPage, this.PageSize, base.SqlCondition, orderBy);

                base.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override int PageSize
        {
            get
            {
                // Fixed at 10 rows per page. LoadMainData passes this value to GetMemberDataList.
                return 10;
            }
        }

        /// <summary>
        /// 一定要覆盖Repeater，以便在业务层基页面可以找到控件
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
        #endregion

        /// <summary>
        /// 处理自定义行为
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //处理翻页
            if (actName == "PageTo")
            {
                // pageIndex is parsed with int.Parse, which throws on a non-numeric value. On
                // success the rendered repeater markup becomes the reply in result.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }

            // customArg has the form "ids$extra". For example, "12,15$note" gives ids "12,15" and
            // extraArg "note". Without a '$', the index 1 lookup throws.
            string extraArg = customArg.Split('$')[1];//对应该行的备注

            string ids = customArg.Split('$')[0]; //获取所有选中行的billCode.用逗号分隔

            // An empty id list writes an ERROR-prefixed reply and ends the response, so none of
            // the actions below run.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idsArray = ids.Split(',');

            if (actName == "Del")
            {
                return;
            }

            if (actName == "SetStatus")
            {
                // Sets result to the action, extra argument and ids joined by colons. For example,
                // "Server:SetStatus:note:12,15".
                result = "Server:" + actName + ":" + extraArg + ":" + ids;
            }
        }

        #region 事件处理

        /// <summary>
        /// 按关键字检索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the watermark keywords_ToolTip counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim(); //判断输入框中是否包含水印
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";//固定为相似搜索

            string ms = this.ddlMemberStatus.SelectedValue;

            string callback = Request.QueryString["callback"];

            // Only the keyword is URL-encoded; the other values come from drop-down values.
            // callback is copied from the current query string so it survives the redirect.
            string src = "keywords=" + Server.UrlEncode(keywords) +
                        "&searchfield=" + searchField +
                        "&seachtype=" + searchType +
                        "&status=" + ms +
                        "&callback=" + callback;

            // Passing true ends this request. The filter takes effect when Page_Load handles the
            // new GET.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + src, true);
        }

        protected void ddlMemberStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reuses the search handler, so changing the status also carries the current keywords
            // and search field into the redirect.
            btnSearch_Click(sender, e);
        }

        #endregion 事件处理

        /// <summary>
        /// 加载会员状态下拉列表项目
        /// </summary>
        public void LoadMemberStatusItems()
        {
            // The leading item has an empty value, so choosing it sends an empty status in the
            // redirect.
            this.ddlMemberStatus.Items.Add(new ListItem("会员状态", ""));
            Array arr = Enum.GetValues(typeof(MemberStatus));
            ListItem li;
            // Each MemberStatus value is unboxed to its number. That number is the item value and,
            // through the converter, supplies the item text.
            foreach (int i in arr)
            {
                li = new ListItem(MemberStatusConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlMemberStatus.Items.Add(li);
            }
        }

        /// <summary>
        /// 会员账户是否被禁用
        /// </summary>
        /// <param name="accountState"></param>
        /// <returns></returns>
        public string GetDisablePropertyValue(byte accountState)
        {
            return "";
        }
    }
}
