/*
 * Lists one member's point-card consumption charges with date filtering, paging, running totals
 * and a single-bill cancel action. On the first GET, Page_Load builds SqlCondition from memberid,
 * the point-card charge business type and any begin or end dates in the query string, then stores
 * the row count and four totals. Searching does not filter during the postback itself; it
 * redirects with the filters in the query string, so Page_Load rebuilds the condition. Paging and
 * cancelling arrive through Act, which either calls LoadMainData with the stored condition or
 * cancels one bill through ConsumeCharge.CXBill.
 */
namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    #region 引用命名空间


    using System;




    using System.Data;


    using System.Globalization;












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
    /// 计次卡计次消费记录查看
    /// </summary>
    public class member_point_consume_list : BasePage_EditList_Pager_NoFresh
    {
        #region 私有字段



        /// <summary>
        /// Read from the memberid query value on every request, including postbacks, so
        /// btnSearch_Click can put it back into the redirect URL.
        /// </summary>
        string memberID;

        /// <summary>
        /// Used by Page_Load for the count and totals, and by LoadMainData for each page of rows.
        /// </summary>
        PRINENOR.Modules.ObneVel.Core.Business.Consume.ChargeMaster chargeBook = new PRINENOR.Modules.ObneVel.Core.Business.Consume.ChargeMaster();


        #endregion 私有字段

        #region 自动生成的代码

        /// <summary>
        /// The totals are kept in ViewState so they survive postbacks; before Page_Load sets them,
        /// the getter reads null, which Convert.ToDecimal turns into 0.
        /// </summary>
        protected decimal TotalCosts
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalCosts"]);
            }
            set
            {
                ViewState["TotalCosts"] = value;
            }
        }

        protected decimal TotalDiscounts
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalDiscounts"]);
            }
            set
            {
                ViewState["TotalDiscounts"] = value;
            }
        }

        protected decimal TotalCharges
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
            set
            {
                ViewState["TotalCharges"] = value;
            }
        }

        protected decimal TotalPayAmount
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalPayAmount"]);
            }
            set
            {
                ViewState["TotalPayAmount"] = value;
            }
        }


        protected System.Web.UI.HtmlControls.HtmlHead Head1;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.ScriptManager ScriptManager1;

        protected System.Web.UI.UpdatePanel UpdatePanel1;

        protected System.Web.UI.WebControls.DropDownList ddlDateRule;

        protected PRINENOR.Controls.TextBox txtBeginDate;

        protected PRINENOR.Controls.TextBox txtEndDate;

        protected System.Web.UI.WebControls.Button btnSearch;

        protected System.Web.UI.WebControls.Repeater myRepeater;

        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        #endregion 自动生成的代码

        /// <summary>
        /// Gives the repeater to the base class as the list it binds and pages.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData { get { return myRepeater; } }

        #region 自定义方法

        private void Page_Load(object sender, EventArgs e)
        {
            memberID = context.GetStringFromQueryString("memberid");
            // An empty or missing memberid writes an error text and ends the response, so nothing
            // below runs without a member.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;

                // The base filter always holds the member and the point-card charge type, with the
                // type written as its number through format "d"; quotes in memberID are doubled so
                // the value stays one SQL string literal.
                SqlCondition = "MemberID='" + (memberID ?? string.Empty).Replace("'", "''") + "' AND  Charge_Biz_Type='" + PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType.PointCardConsumeCharge.ToString("d") + "'";

                // Without issearch the page was opened directly, so it defaults to records from
                // the last month; a redirect from btnSearch_Click always carries issearch=1.
                if (Request.QueryString["issearch"] == null)//首次加载
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string beginDate = Request.QueryString["begindate"];
                    // A date is added to the SQL text only after DataValidator.IsDateTime accepts
                    // it; an invalid date is dropped without a message and its box stays empty.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime time = DateTime.Parse(endDate);
                        // The end bound is exclusive on the following day so that the whole end
                        // day is included: an end date of the 15th gives Operate_Date < the 16th,
                        // which still matches a record at 23:59 on the 15th.
                        string dayAfterEndText = time.AddDays(1.0).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + dayAfterEndText + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            // An unknown daterule makes FindByValue return null; the exception
                            // from setting Selected is swallowed, which leaves the list with
                            // nothing selected.
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }
                // The count and totals are computed once, on the first GET, from the finished
                // condition, and are not recomputed on postbacks.
                RdCnt = chargeBook.GetDataListCnt(SqlCondition);

                decimal totalCosts = 0.0M;
                decimal totalDiscounts = 0.0M;
                decimal totalCharges = 0.0M;
                decimal totalPayAmount = 0.0M;
                chargeBook.GetTotalCharges(SqlCondition, out totalCosts, out totalDiscounts, out totalCharges, out totalPayAmount);
                TotalCosts = totalCosts;
                TotalDiscounts = totalDiscounts;
                TotalCharges = totalCharges;
                TotalPayAmount = totalPayAmount;
            }
        }

        /// <summary>
        /// 加载主要数据信息列表
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the key is cast to int before sorting; if Charge_ID holds text, the
                // cast puts 9 before 10 instead of after it.
                string orderbyStr = (DBConfig.DBVersion == DBVersion.SQL2000
                    ? "cast(Charge_ID as int)" : "Charge_ID") + " ASC";
                DataTable dt = chargeBook.GetDataList(currPage, PageSize, SqlCondition, orderbyStr);

                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                // A failure is reported through result instead of being thrown, and the false
                // return tells Act not to render anything.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion 自定义方法

        #region 控件事件

        /// <summary>
        /// PageTo sends one page of the repeater back as HTML. Every other action reads customArg
        /// as the ids before the first '$' and a reason after it.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                PRINENOR.Utils.Control ctrl = new PRINENOR.Utils.Control();

                result = ctrl.RenderControl(myRepeater);
            }
            else
            {
                // For the input "12$wrong item", ids is "12" and description is "wrong item".
                string description = customArg.Split(new char[] { '$' })[1];
                string ids = customArg.Split(new char[] { '$' })[0];

                if (ids.Length == 0)
                {
                    // An empty id list writes a text starting with ERROR and ends the response.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] id = ids.Split(',');
                if (actName == "CX")
                {
                    // A cancel works on exactly one bill, so "12,15" is rejected and
                    // Convert.ToInt32 below only ever sees a single id.
                    if (id.Length > 1)
                    {
                        result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }

                    try
                    {
                        string memo = "撤单原因：" + description;
                        string printXmlStr = null;
                        string webUrl = null;
                        // CXBill returns failure text through its webUrl out value and print data
                        // through printXmlStr, which is sent back with the success result.
                        if (!new PRINENOR.Modules.ObneVel.Core.Business.Consume.ConsumeCharge().CXBill(Convert.ToInt32(ids), EmployeeID, EmployeeName, ShopCode, memo,
                            SystemConfig, out printXmlStr, out webUrl))
                        {
                            result = CreateServerActResult("撤单失败：" + webUrl, false);
                            return;
                        }

                        result = CreateServerActResult("撤单成功！", true, printXmlStr);
                    }
                    catch (Exception ex)
                    {
                        result = CreateServerActResult("撤单失败：" + ex.Message, false);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the form values into query values and redirects to the same page, so the filtering
        /// happens in Page_Load on a fresh GET and not in this postback.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            string parms = "memberid=" + memberID + "&seachtype=" + searchType + "&begindate=" + beginDate
                + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";

            // A pagesize value already on the URL is carried into the redirect so the page size
            // stays the same.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                parms += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response once the redirect is issued.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);
        }

        #endregion 控件事件
    }
}
