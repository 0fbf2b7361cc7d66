/*
 * Lists a member's vouchers page by page, filtered by a keyword in one of three columns, by using
 * flag and by whether the voucher has expired. Page_Load fills the using-flag list and, on first
 * load, builds SqlCondition from the query string and stores the row count in RdCnt. LoadMainData
 * pulls one page with that condition, highest voucher number first. Act serves paging requests and
 * recounts first for "CompletePageTo". btnSearch_Click and both dropdown change handlers redirect
 * here with the current choices, so filtering always works by rebuilding the condition on a fresh
 * load.
 */
namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
	#region 引用命名空间


    using System;




    using System.Data;














    using System.Web.UI.WebControls;


    using PRINENOR.FX.Core.Config;


    using PRINENOR.FX.Core.DataAccess;


    using PRINENOR.Modules.ObneVel.Core.DataAccess;


    using PRINENOR.Modules.ObneVel.Core.Model;


    using PRINENOR.Modules.ObneVel.Core.Business;



    using PRINENOR.Utils;


    using PRINENOR.FX.Core;




    using PRINENOR.Controls;





    using PRINENOR.Modules.ObneVel.WebBase;


    using static PRINENOR.FX.Core.SystemInfo;

	#endregion 引用命名空间

    /// <summary>
    /// 代金券列表
    /// </summary>
    public class member_voucher_list : BasePage_EditList_Pager_NoFresh
    {
        #region 私有字段



        /// <summary>
        /// Set at the start of each Page_Load from the query string, postbacks included.
        /// </summary>
        string memberID;

        /// <summary>
        /// 代金券操作对象
        /// </summary>
        PRINENOR.Modules.ObneVel.Core.Business.MemberVoucher voucher = new PRINENOR.Modules.ObneVel.Core.Business.MemberVoucher();

        #endregion 私有字段

        #region 自动生成的代码

        protected System.Web.UI.HtmlControls.HtmlHead Head1;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.ScriptManager ScriptManager1;

        protected System.Web.UI.UpdatePanel UpdatePanel1;

        protected System.Web.UI.WebControls.DropDownList ddlUsingFlag;

        protected System.Web.UI.WebControls.DropDownList ddlExpiredFlag;

        protected System.Web.UI.WebControls.DropDownList ddlSearchField;

        protected System.Web.UI.WebControls.TextBox txtKeyWords;

        protected System.Web.UI.WebControls.Button btnSearch;

        protected System.Web.UI.WebControls.Repeater myRepeater;

        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        #endregion 自动生成的代码

        /// <summary>
        /// The base pager binds rows into this repeater.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData { get { return myRepeater; } }

        #region 自定义方法

        /// <summary>
        /// The filter is rebuilt from the query string on each first load; later async paging
        /// reuses the stored SqlCondition.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // Without a memberid the response ends with an error text and no filter is built.
            memberID = context.GetStringFromQueryString("memberid");
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {

                // The using-flag items are added on first load before the filter is read, so the
                // requested flag can be selected in the list further down.
                LoadUsingFlagItems();

                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;

                // Doubling single quotes keeps the id inside one SQL literal; for example, a'b is
                // written as 'a''b'.
                SqlCondition = "MemberID='" + (memberID ?? string.Empty).Replace("'", "''") + "'";

                string keyWords =SecurityHelper.FiltrateSqlInjectionCharacters( Request.QueryString["keywords"]);

                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                
               

                // Keyword search needs both a keyword and a field code; either one alone adds no
                // condition.
                if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    // The box is refilled so the user sees the keyword the list is filtered by.
                    txtKeyWords.Text = keyWords;

                    string strField = "";
                    // The field code maps to a column name, so only the three listed columns can
                    // reach the SQL; any other code throws.
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        if (searchField == "1")
                        {
                            strField = "VoucherNo";
                        }
                        else if (searchField == "2")
                        {
                            strField = "Voucher_Name";
                        }
                        else if (searchField == "3")
                        {
                            strField = "Used_Shop_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + strField);
                        }
                    }

                    SqlCondition = SqlCondition + " " + strField;

                    string strSearchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);

                    // Quotes in the keyword are doubled before it goes into a literal; for
                    // example, o'k is written as o''k.
                    string keyWordsLiteral = keyWords.Replace("'", "''");

                    // Search type 1 or no type does a contains-match and type 2 an exact match;
                    // any other value leaves the column without a comparison.
                    if (!string.IsNullOrEmpty(strSearchType))
                    {
                        if (strSearchType == "1")
                        {
                            SqlCondition = SqlCondition + " LIKE '%" + keyWordsLiteral + "%'";
                        }

                        else if (strSearchType == "2")
                        {
                            SqlCondition = SqlCondition + " ='" + keyWordsLiteral + "'";
                        }
                    }
                    else
                    {
                        SqlCondition = SqlCondition + " LIKE '%" + keyWordsLiteral + "%'";
                    }
                    IfSearch = true;
                }

                // An empty usingflag, which the first list item sends, adds no filter.
                string usingFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                if (!string.IsNullOrEmpty(usingFlag))
                {
                    // A usingflag value with no matching list item still filters, and the empty
                    // catch hides the failed selection.
                    SqlCondition = SqlCondition + " AND Using_Flag='" + usingFlag.Replace("'", "''") + "'";
                    IfSearch = true;

                    try
                    {
                        ddlUsingFlag.ClearSelection();
                        ddlUsingFlag.Items.FindByValue(usingFlag.ToString()).Selected = true;
                    }
                    catch { }
                }
                string expiredFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("expiredflag"));
                if (!string.IsNullOrEmpty(expiredFlag))
                {
                    //确认标识：判断是否过期
                    if (expiredFlag == "0")
                    {
                        // Flag 0 keeps vouchers whose expiry is not before now and flag 1 those
                        // whose expiry is before it, so the two sets do not overlap.
                        SqlCondition = SqlCondition + " AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    else if (expiredFlag == "1")
                    {
                        SqlCondition = SqlCondition + " AND Voucher_Expire_Date<'" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }                    
                    
                    // Any other non-empty flag adds no condition but still marks the page as
                    // searched.
                    IfSearch = true;

                    try
                    {
                        ddlExpiredFlag.ClearSelection();
                        ddlExpiredFlag.Items.FindByValue(expiredFlag.ToString()).Selected = true;
                    }
                    catch { }
                }


                // Counted once here with the finished condition; paging reuses this count unless
                // Act receives CompletePageTo.
                RdCnt = voucher.GetDataListCnt(SqlCondition);

            }
        }

     
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Rows come with the highest VoucherNo first.
                string orderbyStr = "VoucherNo DESC";
                DataTable dt = voucher.GetDataList(currPage, PageSize, SqlCondition, orderbyStr);

                BindDataAndPager(currPage, dt);
                
                return true;
            }
            catch (Exception ex)
            {
                // The error text goes to result, and false stops Act from rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion 自定义方法

        #region 控件事件

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {

                if (actName == "CompletePageTo")
                {
                    // "CompletePageTo" recounts rows first, so the pager is right after the data
                    // has changed.
                    RdCnt = voucher.GetDataListCnt(SqlCondition);
                }

                // pageIndex is parsed with int.Parse, so a non-numeric value throws here.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                PRINENOR.Utils.Control ctrl = new PRINENOR.Utils.Control();

                result = ctrl.RenderControl(myRepeater);
            }
            else
            {
                // Other actions take customArg as ids$description; an empty ids part ends the
                // response with an ERROR| text.
                string description = customArg.Split(new char[] { '$' })[1];
                string ids = customArg.Split(new char[] { '$' })[0];

                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Both flags come straight from the dropdowns, so the empty first item sends an empty
            // flag and that filter is dropped on reload.
            string usingFlag = ddlUsingFlag.SelectedValue;
            string expiredFlag = ddlExpiredFlag.SelectedValue;
            // The tooltip text shown in an empty box is treated as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";
            // The keyword is URL-encoded because it is free text; the other values come from
            // dropdown lists.
            string parms = "memberid=" + memberID  + 
                "&usingflag=" + usingFlag + "&expiredflag=" + expiredFlag + "&searchfield=" + searchField + "&keywords="
                + Server.UrlEncode(keywords) + "&seachtype=" + searchType;

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                parms += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // With endResponse set to true this request stops here, and the reload rebuilds the
            // filter from these parameters.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);
        }

        #endregion 控件事件

        /// <summary>
        /// Changing either flag list runs the same redirect as the search button, so the new flag
        /// is applied together with the current keyword.
        /// </summary>
        protected void ddlUsingFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlExpiredFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Adds one item per VoucherUsingFlag value, using the converter's text and the enum's
        /// number as text for the value, which Page_Load compares with Using_Flag.
        /// </summary>
        public void LoadUsingFlagItems()
        {

            // The first item with an empty value means "no filter", because Page_Load skips empty
            // usingflag.
            ddlUsingFlag.Items.Add(new ListItem("使用标志", ""));
            Array arrItems = Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.Voucher.VoucherUsingFlag));
            // Each enum value is unboxed to its number, so a flag with value 1 becomes the item
            // value "1".
            foreach (int item in arrItems)
            {
                ListItem tmpItem = new ListItem(PRINENOR.Modules.ObneVel.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(item.ToString()), item.ToString());
                ddlUsingFlag.Items.Add(tmpItem);
            }
        }
        /// <summary>
        /// Returns a class attribute string for the row markup, so rows past their expiry are
        /// styled as expired.
        /// </summary>
        public string SetRowStyle(DateTime voucherExpireDate)
        {
            // Only a time strictly after the expiry counts as expired, so a voucher is not marked
            // at the exact expiry instant.
            if (DateTime.Now > voucherExpireDate)
            {
                return " class='trExpired'";
            }
            else
            {
                return "";
            }
        }
    }
}
