/*
 * This page lists the signed-in member's service appointments a page at a time and answers AJAX
 * actions on the same URL. A request with act in the query string is answered directly: PageTo
 * returns the rendered rows for one page, and CX cancels one appointment. Otherwise, the first
 * load builds the filter, counts matching rows and writes the count, page count, page size and
 * filter into hidden fields. Setting SqlCondition also stores the filter in session. A later
 * PageTo request reads it back before LoadMainData queries, binds and renders rpMain.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using Control = PRINENOR.Utils.Control;
using System.Globalization;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.Business.Appointment;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.MyCenterMobile.appointment
{
    public partial class service_appointment_editlist : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        //预约
        ServiceAppointment appointment = new ServiceAppointment();
        //会员卡号
        private string memberID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))     //For AJAX POST
            {
                bool ifAjaxResulted = false;
                string errorInfo = null;
                string result = string.Empty;

                // Every handled branch ends the response, so only an unknown act reaches the
                // ResponseError call below with its message.
                switch (act)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        return;
                    case "CX":
                        ifAjaxResulted = this.CXAppointment(out errorInfo);
                        // The reply is prefixed 1| on success and 0| followed by the error on
                        // failure.
                        if (ifAjaxResulted)
                        {
                            Response.Write("1|撤销成功！");
                            Response.End();
                        }
                        else
                        {
                            Response.Write("0|撤销失败：" + errorInfo);
                            Response.End();
                        }
                        break;
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }
                if (ifAjaxResulted)
                    this.ResponseOk();
                else this.ResponseError(errorInfo);
                return;
            }   
     
            memberID = MemberID;
            // An empty member ID writes a message and ends the response.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //保存当前页索引
                this.SaveCurrentPageIndex(hfCurrPage);

                //加载数据列表
                IfSearch = false;
                // The filter starts with the member clause, and later clauses are appended with
                // AND.
                this.SqlCondition = "MemberID='" + this.MemberID + "'";
                // Without issearch, the list defaults to appointments from six months before today
                // onward. IfSearch is set, so an empty list shows the search message.
                if (Request.QueryString["issearch"] == null)
                {
                    //设置统计日期范围
                    DateTime dateToday = DateTime.Today;
                    DateTime beginDate = dateToday.AddMonths(-6);
                    DateTime endDate = DateTime.Today;
                    string strBeginDate = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Appointment_Date>='" + strBeginDate + "'";
                    IfSearch = true;
                    ltStatDateRange.Text = strBeginDate + " ~ 当前";
                }
                else
                {
                    //获取比较条件
                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Appointment_Date>='" + beginDate + "'";
                        IfSearch = true;
                    }
                    //获取比较条件
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime endDateTime = DateTime.Parse(endDate);
                        // Adding one day and using < includes the whole end day: an end date D
                        // becomes Appointment_Date < D+1, which covers any time on D.
                        string queryEndDate = endDateTime.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Appointment_Date<'" + queryEndDate + "'";
                        IfSearch = true;
                    }
                    // Both dates come from the query string, so they are HTML-encoded before
                    // display, and a missing end date shows 当前.
                    ltStatDateRange.Text = HttpUtility.HtmlEncode(beginDate) + " ~ " + (string.IsNullOrEmpty(endDate) ? "当前" : HttpUtility.HtmlEncode(endDate));
                }

                //数据初始化
                RdCnt = appointment.GetDataListCnt(this.SqlCondition);
                PageCnt = this.GetPageCount(RdCnt, PageSize);
                // Hidden fields carry these values to the client. PageTo later reads rdCnt and
                // pageSize back from the request.
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }   
        }

        #region IPager 成员

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // On SQL Server 2000, RID is cast to int for sorting; other versions sort by RID
                // as stored.
                string order = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                // Uses the PageSize and SqlCondition properties. On the PageTo path these were
                // just set from the request and session, so they match the arguments.
                DataTable dt = appointment.GetDataList(currPage, PageSize, SqlCondition, order);
                this.BindDataAndPager(currPage, dt);

                // The result is the markup of rpMain after binding, and any exception message is
                // returned in its place.
                result = new Control().RenderControl(this.rpMain);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        #endregion

        private bool CXAppointment(out string errorInfo)
        {
            errorInfo = string.Empty;

            // keyValue must be a single integer id; a non-numeric value throws inside the try and
            // becomes the error message.
            string idlist = Request["keyValue"];
            //需要回退的积分
            string returnPointIDList = Request["customArg"];
            try
            {
                string cx_Reason = "";
                string cancelError = null;
                // Cancels as the member, with an empty reason and the current time, and a false
                // return passes the cancel error back.
                if (!appointment.Cancel(int.Parse(idlist), 
                    MemberID, 
                    MemberName, 
                    ((int)PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member).ToString("d"),
                    cx_Reason,
                    DateTime.Now,
                    out cancelError))
                {
                    errorInfo = cancelError;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // Supplies the repeater that the base BindData binds.
            get { return rpMain; }
        }
    }
}
