/*
 * Lists one member's vouchers in pages, filtered by a keyword on a chosen field, by using flag and
 * by expiry state. On the first GET, Page_Load fills the using-flag dropdown, builds SqlCondition
 * from memberid and the query string, and stores the row count. Act serves PageTo and
 * CompletePageTo by loading a page through LoadMainData and rendering the repeater into result;
 * CompletePageTo recounts the rows first. The search button and both flag dropdowns redirect to
 * this page with query parameters, so every filter change passes through Page_Load again.
 * SetRowStyle marks rows whose expiry date has passed.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;

namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    public class member_voucher_list : BasePage_EditList_Pager_NoFresh
    {
        #region 定义参数

        /// <summary>
        /// 获取或设置当前的会员ID
        /// </summary>
        private string memberID;

        #endregion

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlUsingFlag;
        protected DropDownList ddlExpiredFlag;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        #region 构造函数

        /// <summary>
        /// Supplies both the row count and each page of voucher rows for the current SqlCondition.
        /// </summary>
        Core.Business.MemberVoucher voucher = new Core.Business.MemberVoucher();

        #endregion

        #region 重写基类BasePage的事件

        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Page_Load(object sender, EventArgs e)
        {
            // A missing or empty memberid ends the response, so SqlCondition always starts with a
            // member filter.
            memberID = context.GetStringFromQueryString("memberid");
            if(string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                #region 数据的加载

                // 加载下拉列表数据
                LoadUsingFlagItems();

                // 保存当前页索引
                this.SaveCurrentPageIndex(hfCurrPage);
                // 构造查询条件
                this.IfSearch = false;
                this.SqlCondition = "MemberID='" + (memberID ?? string.Empty).Replace("'", "''") + "'";
                this.OrderBy = "VoucherNo DESC";

                // 判断是否有关键字条件
                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]); 
                if (!string.IsNullOrEmpty(keyWords)
                    && !string.IsNullOrEmpty(searchField))
                {
                    // The condition is assembled from pieces: " AND", then the column, then the
                    // operator and literal. For example, searchfield=2 with keywords ab gives "
                    // AND Voucher_Name LIKE '%ab%'". A searchfield other than 1, 2 or 3 throws.
                    this.SqlCondition = this.SqlCondition
                        + " AND";

                    txtKeyWords.Text = keyWords;

                    string field = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        if (searchField == "1") //按优惠券号搜索
                            field = "VoucherNo";
                        else if (searchField == "2") //按优惠券名称搜索
                            field = "Voucher_Name";
                        else if (searchField == "3")  //按使用店铺搜索
                            field = "Used_Shop_Name";
                        else
                            throw new Exception("未知的searchField:" + searchField);
                    }
                    this.SqlCondition = this.SqlCondition
                        + " " + field;

                    string keyWordsLiteral = keyWords.Replace("'", "''");
                    // Requests built by btnSearch_Click carry seachtype rather than searchtype, so
                    // for them this is empty and the contains-match branch applies.
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // searchtype 1 does a contains match with LIKE, searchtype 2 an exact match,
                    // and no value at all also uses LIKE. Quotes in the keyword are doubled first.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            this.SqlCondition = this.SqlCondition
                                + " LIKE '%" + keyWordsLiteral + "%'";
                        }
                        else if (searchType == "2")
                        {
                            this.SqlCondition = this.SqlCondition
                                + " ='" + keyWordsLiteral + "'";
                        }
                    }
                    else
                    {
                        this.SqlCondition = this.SqlCondition
                            + " LIKE '%" + keyWordsLiteral + "%'";
                    }

                    this.IfSearch = true;
                }

                // 使用状态
                string searchUsingFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                // The flag must equal Using_Flag exactly. The empty first dropdown item produces
                // no filter.
                if (!string.IsNullOrEmpty(searchUsingFlag))
                {
                    this.SqlCondition = this.SqlCondition
                        + " AND Using_Flag='" + searchUsingFlag.Replace("'", "''") + "'";

                    this.IfSearch = true;

                    try
                    {
                        ddlUsingFlag.ClearSelection();
                        // An unknown value makes FindByValue return null, and the caught exception
                        // leaves the dropdown with nothing selected.
                        ddlUsingFlag.Items.FindByValue(searchUsingFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                // 过期状态
                string searchExpiredFlag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("expiredflag"));
                if (!string.IsNullOrEmpty(searchExpiredFlag))
                {
                    // Expiry is judged against the current time to the minute. 0 keeps vouchers
                    // expiring now or later, 1 keeps those already past, and any other value adds
                    // no condition.
                    if (searchExpiredFlag == "0")   // 未过期
                    {
                        this.SqlCondition = this.SqlCondition
                            + " AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    else if (searchExpiredFlag == "1") // 已经过期
                    {
                        this.SqlCondition = this.SqlCondition
                            + " AND Voucher_Expire_Date<'" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                   
                    this.IfSearch = true;

                    try
                    {
                        ddlExpiredFlag.ClearSelection();
                        ddlExpiredFlag.Items.FindByValue(searchExpiredFlag.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                // 进行总记录数统计
                this.RdCnt = voucher.GetDataListCnt(this.SqlCondition);
            }

                #endregion
        }

        /// <summary>
        /// LoadMainData
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = this.OrderBy;

                DataTable resultData = voucher.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, resultData);

                return true;
            }           
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行相关的操作
        /// </summary>
        /// <param name="actName">动作名称</param>
        /// <param name="customArg">ID列表</param>
        /// <param name="pageIndex">当前页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // Recounting before the load keeps the pager total in step with rows added or
                // removed since the first load.
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = voucher.GetDataListCnt(this.SqlCondition);
                }

                // int.Parse throws on a non-numeric pageIndex. A failed load leaves its error
                // message in result.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                this.result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            // Non-paging actions only check that the first '$'-separated segment is non-empty; if
            // it is empty, the response ends with an ERROR message.
            string[] customArgs = customArg.Split('$');

            //介质号
            string voucherNo = customArgs[0];
            if (voucherNo.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }

        #endregion

        #region 页面控件事件

        /// <summary>
        /// btnSearch_Click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string usingFlag = ddlUsingFlag.SelectedValue;
            string expiredFlag = ddlExpiredFlag.SelectedValue;
            // Text equal to keywords_ToolTip is treated as an empty search.
            string keyWords = (txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim());
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";

            // Only the keywords are URL-encoded. Any pagesize already in the URL is carried over,
            // and the redirect ends this request.
            string strParams = "memberid=" + this.memberID + "&usingflag=" + usingFlag + "&expiredflag=" + expiredFlag
               + "&searchfield=" + searchField + "&keywords=" + Server.UrlEncode(keyWords) + "&seachtype=" + searchType;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                strParams = strParams + "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + strParams, true);
        }

        /// <summary>
        /// ddlUsingFlag_SelectedIndexChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        protected void ddlUsingFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the using flag runs the same redirect as the search button, with all
            // current filter values.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// ddlExpiredFlag_SelectedIndexChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        protected void ddlExpiredFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        #endregion

        #region 加载列表数据

        /// <summary>
        /// 加载 优惠券状态 的列表项
        /// </summary>
        public void LoadUsingFlagItems()
        {
            // The first item has an empty value, which Page_Load treats as no using-flag filter.
            this.ddlUsingFlag.Items.Add(new ListItem("使用标志",""));

            Array vars = Enum.GetValues(typeof(Core.Enums.Voucher.VoucherUsingFlag));
            // Each item's value is the enum's integer as a string, which is the same text
            // Page_Load compares with Using_Flag.
            foreach (int var in vars)
            {
                ListItem item = new ListItem(
                    Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(var.ToString()), var.ToString());
                this.ddlUsingFlag.Items.Add(item);
            }
        }

        /// <summary>
        /// 设置行的样式
        /// </summary>
        /// <param name="voucherExpireDate">有效期</param>
        /// <returns></returns>
        public string SetRowStyle(DateTime voucherExpireDate)
        {
            // Returns a class attribute fragment, leading space included, for rows already past
            // their expiry date, and an empty string otherwise.
            if (System.DateTime.Now > voucherExpireDate)
            {
                return " class='trExpired'";
            }
            return "";
        }

        /// <summary>
        /// 获取真正的数据显示控件
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }

        #endregion
    }
}
