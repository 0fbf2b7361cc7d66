/*
 * Lists normal point consumption charge bills for the current shop, with search, paging, totals
 * and bill cancellation. The first GET turns query-string parameters into SqlCondition, then uses
 * it to fetch the record count and the four totals, which are kept in ViewState. btnSearch_Click
 * never filters directly: it packs the form values into a query string and redirects, so Page_Load
 * rebuilds the condition from them. Act serves asynchronous calls. "PageTo" loads one page through
 * LoadMainData and renders the repeater into result, and "CX" cancels exactly one bill through
 * ConsumeCharge.CXBill.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.Web.SessionState;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;

using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class normalpoint_chargebook_editlist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
    {
        #region 额外的属性区

        //账单总计信息
        protected Decimal TotalCosts
        {
            // Values live in ViewState so the totals computed on the first load are still there on
            // postbacks. Before they are set, Convert.ToDecimal turns the missing (null) entry
            // into 0.
            get { return Convert.ToDecimal(ViewState["TotalCosts"]); }
            set { ViewState["TotalCosts"] = value; }
        }

        protected Decimal TotalDiscounts
        {
            get { return Convert.ToDecimal(ViewState["TotalDiscounts"]); }
            set { ViewState["TotalDiscounts"] = value; }
        }


        protected Decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        protected Decimal TotalPayAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalPayAmount"]); }
            set { ViewState["TotalPayAmount"] = value; }
        }
        #endregion

        #region 页面绑定事件
        /// <summary>
        /// 页面装载过程
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (Page.IsPostBack == false)
            {
                // Everything below runs only on the first GET. Postbacks and asynchronous Act
                // calls rely on the SqlCondition and totals set here.
                base.SaveCurrentPageIndex(this.hfCurrPage);

                #region 获取传递过来的查询参数
                //构造查询条件及查询默认值
                base.IfSearch = false;
                // Every search starts from the current shop and the normal point consume charge
                // business type, compared as the enum's decimal text. All later clauses are
                // appended with AND.
                base.SqlCondition = "Shop_Code='" + base.ShopCode + "' AND Charge_Biz_Type='" + ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType.NormalPointConsumeCharge).ToString("d") + "'";

                //判断是否搜索
                if (Request.QueryString["issearch"] == null)  //默认情况
                {
                    // With no issearch parameter, the list defaults to bills operated from today
                    // on, using an invariant yyyy-MM-dd date.
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    base.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";

                    base.IfSearch = true;
                }
                else   //非默认情况
                {
                    string keyWords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                    // The keyword clause is added only when both keyword and field are present.
                    // Otherwise only the date and settle-account checks below can narrow the list.
                    if (string.IsNullOrEmpty(keyWords) == false && string.IsNullOrEmpty(searchField) == false)
                    {
                        base.SqlCondition += " AND";

                        txtKeyWords.Text = keyWords;

                        string searchColumn = "";
                        if (string.IsNullOrEmpty(searchField) == false)
                        {
                            // searchField maps to a fixed column name. Any other value throws, and
                            // Page_Load does not catch that exception.
                            if (searchField == "1")  //按[名称]搜索
                            {
                                searchColumn = "[Name]";
                            }
                            else if (searchField == "2")  //按[卡号]搜索
                            {
                                searchColumn = "CardNo";
                            }
                            else if (searchField == "3")  //按[操作员]搜索
                            {
                                searchColumn = "Operator_Name";
                            }
                            else if (searchField == "4")  //按[业务单号]搜索
                            {
                                searchColumn = "BizNo";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }

                        // The column goes right after the AND and the comparison follows, giving
                        // for example " AND CardNo LIKE '%123%'".
                        base.SqlCondition += " " + searchColumn;

                        string searchType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);

                        //判断是[精确搜索]还是[模糊搜索]方式
                        if (string.IsNullOrEmpty(searchType) == false)
                        {
                            // Search type 1, or a missing type, gives a LIKE '%word%' match, and
                            // type 2 gives an exact match. Single quotes are doubled, so a keyword
                            // such as ab'c stays one string literal.
                            if (searchType == "1")  //模糊搜索
                            {
                                base.SqlCondition += " LIKE '%" + keyWords.Replace("'", "''") + "%'";
                            }
                            else if (searchType == "2")  //精确搜索
                            {
                                base.SqlCondition += " ='" + keyWords.Replace("'", "''") + "'";
                            }
                        }
                        else  //默认情况
                        {
                            base.SqlCondition += " LIKE '%" + keyWords.Replace("'", "''") + "%'";
                        }

                        //绑定搜索关键字下拉列表
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            // FindByValue returns null for an unknown value, so the assignment
                            // throws and the empty catch leaves the list with no selection.
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {
                        }

                        // Any applied filter sets IfSearch, whether it came from the keyword, a
                        // date or the settle-account flag.
                        base.IfSearch = true;
                    }

                    string beginDate = Request.QueryString["beginDate"];
                    // A date is appended only after DataValidator.IsDateTime accepts it. The text
                    // box is refilled so the form shows the active filter.
                    if (string.IsNullOrEmpty(beginDate) == false && PRINENOR.Utils.DataValidator.IsDateTime(beginDate))
                    {
                        base.SqlCondition += " AND Operate_Date>='" + beginDate + "'";

                        txtBeginDate.Text = beginDate;

                        base.IfSearch = true;
                    }

                    string endDate = Request.QueryString["endDate"];
                    if (string.IsNullOrEmpty(endDate) == false && PRINENOR.Utils.DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtEnd = DateTime.Parse(endDate);
                        // The end date is inclusive: it becomes a strict less-than on the
                        // following day. So for an end date D, a bill operated at 23:59 on D still
                        // matches because it is below D+1 at 00:00.
                        string nextDay = dtEnd.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        base.SqlCondition += " AND Operate_Date<'" + nextDay + "'";

                        txtEndDate.Text = endDate;

                        base.IfSearch = true;
                    }

                    //绑定日期规则下拉列表
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule is only restored to its drop-down and adds nothing to
                    // SqlCondition.
                    if (string.IsNullOrEmpty(dateRule) == false)
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    //日结标识，及营业员ID
                    string dayAccountFlag = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    //判断是否为空
                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {

                        base.SqlCondition += " AND Settle_Account_Flag='" + dayAccountFlag.Replace("'", "''") + "'";

                        base.IfSearch = true;

                        // The settle-account ID is added only for already-settled bills and only
                        // when it is all digits, which is why it can be appended without quotes.
                        if (!string.IsNullOrEmpty(dayAccountID) && Regex.IsMatch(dayAccountID, @"^\d+$") && dayAccountFlag == ((int)OperatorSettleAccountFlag.SettleAccounted).ToString("d")) //已日结情况下查询营业员
                        {
                            base.SqlCondition += " AND Settle_Account_ID=" + dayAccountID;
                            this.txtDayAccountID.Text = dayAccountID;
                        }

                        //绑定日结标识
                        try
                        {
                            this.ddlDayAccountFlag.ClearSelection();
                            this.ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }
                #endregion

                #region 获取总记录数
                //获取总记录数
                base.RdCnt = this.chargeBook.GetDataListCnt(base.SqlCondition);
                #endregion

                #region 获取费用统计信息
                // The 0.1 starting values never reach the properties, because GetTotalCharges must
                // assign every out argument before it returns. The totals use the full filtered
                // condition, not one page.
                Decimal costs_Total = 0.1M;
                Decimal discounts_Total = 0.1M;
                Decimal charges_Total = 0.1M;
                Decimal payAmount_Total = 0.1M;
                this.chargeBook.GetTotalCharges(base.SqlCondition, out costs_Total, out discounts_Total, out charges_Total, out payAmount_Total);
                TotalCosts = costs_Total;
                TotalDiscounts = discounts_Total;
                TotalCharges = charges_Total;
                TotalPayAmount = payAmount_Total;
                #endregion
            }
        }

        /// <summary>
        /// 加载分页列表信息
        /// </summary>
        /// <param name="currPage">当前页码</param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the ordering casts Charge_ID to int so the IDs sort as numbers. Other
                // versions order on the column as stored.
                string orderField = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Charge_ID as int) ASC" : "Charge_ID ASC";
                DataTable mainData = this.chargeBook.GetDataList(currPage, this.PageSize, base.SqlCondition, orderField);

                //绑定数据至列表及分页控件
                base.BindDataAndPager(currPage, mainData);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the message is put in result, and false makes Act return before
                // rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;

                return false;
            }
        }

        /// <summary>
        /// 通用的修改状态,将[操作命令名]和[对哪些记录操作记录的主键值]提交至该方法统一进行业务逻辑处理，【必须重写】
        /// </summary>
        /// <param name="actName">操作命令名</param>
        /// <param name="customArg">为某些特殊功能预留的参数,几乎没用到</param>
        /// <param name="pageIndex">当前页码,能为“跳转到指定页码”的方法直接提供当前页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")  //分页处理
            {
                if (LoadMainData(int.Parse(pageIndex)) == false)
                {
                    return;
                }

                result = new PRINENOR.Utils.Control().RenderControl((Control)myRepeater);
                return;
            }

            // customArg is split on '$' into the selected ids (first part) and the text used as
            // the cancellation reason (second part). A customArg without '$' makes index 1 throw.
            string memberId = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            // An empty selection writes an ERROR|-prefixed message, and Response.End stops the
            // request.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arr = ids.Split(',');

            // CX cancels a bill. Only one selected ID is accepted, and ids must then parse as an
            // int.
            if (actName == "CX")
            {
                if (arr.Length > 1)
                {
                    result = base.CreateServerActResult("每次只能选中一项进行处理！", false);

                    return;
                }

                try
                {
                    string remark = "撤单原因：" + memberId;

                    string bizNo = null;
                    string errInfo = null;

                    // CXBill reports success through its return value. On success the business
                    // number from bizNo goes into the result, and on failure the errInfo text
                    // does. Any exception is also turned into a failure result.
                    if (new PRINENOR.Modules.ObneVel.Core.Business.Consume.ConsumeCharge().CXBill(int.Parse(ids), this.EmployeeID, this.EmployeeName, this.ShopCode, remark,this.SystemConfig, out bizNo, out errInfo))
                    {
                        result = base.CreateServerActResult("撤单成功！", true, bizNo);
                    }
                    else
                    {
                        result = base.CreateServerActResult("撤单失败：" + errInfo, false);
                    }
                }
                catch (Exception ex)
                {
                    result = base.CreateServerActResult("撤单失败：" + ex.Message, false);
                }
            }
        }

        /// <summary>
        /// 自定义:普通搜索关联函数
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //设置搜索值
            //搜索内容
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            //搜索字段
            string searchField = ddlSearchField.SelectedValue;
            //搜索类型
            string searchType = "1";
            //日期规则
            string dateRule = ddlDateRule.SelectedValue;
            //开始日期
            string beginDate = txtBeginDate.Text.Trim();
            //截止日期
            string endDate = txtEndDate.Text.Trim();
            //日结标识
            string dayAccountFlag = ddlDayAccountFlag.SelectedValue;
            //日结序号
            string dayAccountID = txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : txtDayAccountID.Text.Trim();

            //分页索引的传递
            string qs = "keywords=" + this.Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&dayaccountflag=" + dayAccountFlag + "&dayaccountid=" + dayAccountID + "&issearch=1";
            // The page size in the current URL is carried over so the redirected list keeps it.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]) && Request.QueryString["pagesize"] != null)
            {
                qs += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting with endResponse true stops this request. The new GET carries
            // issearch=1, so Page_Load takes the search branch and rebuilds SqlCondition, the
            // count and the totals from these parameters.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }

        #endregion

        #region 重写属性
        /// <summary>
        /// 列表数据控件
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
        #endregion

        //收费账单业务对象
        private ChargeMaster chargeBook = new ChargeMaster();

    }
}
