/*
 * Lists the signed-in member's service appointments a page at a time and lets the member cancel a
 * new one. The first load fixes the SQL filter to the member's ID and counts the matching rows.
 * Later paging and cancel requests arrive through the Act override, which puts its reply in
 * result: rendered repeater HTML for paging, or a CreateServerActResult message for cancelling.
 * The markup calls ShowCXIcon to decide which rows get a cancel link.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Appointment;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.MyCenter.WebBase;

namespace PRINENOR.Modules.MyCenter.mycenter.biz
{
    public class service_appointment_editlist : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        private ServiceAppointment appointment = new ServiceAppointment();

        protected System.Web.UI.ScriptManager ScriptManager1;

        protected Repeater rpMain;

        protected HiddenField hfCurrPage;

        /// <summary>
        /// Hands rpMain to the base page so its paging and binding code works on this page's
        /// repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // The filter uses the session member's ID, not any request value, so every count
                // and page fetch is limited to this member's appointments.
                this.SqlCondition = "MemberID='" + this.MemberID+"'";
                this.RdCnt = appointment.GetDataListCnt(this.SqlCondition);               
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // On a SQL2000 configuration, RID is cast to int before the descending sort.
                // Otherwise RID is sorted as stored.
                string orderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = this.appointment.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The failure text goes into result. Act returns as soon as this method reports
                // false, so that text becomes the reply.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // CompletePageTo recounts the rows first, so the pager reflects rows added or
                    // removed since the first load. PageTo reuses the stored count.
                    this.RdCnt = appointment.GetDataListCnt(this.SqlCondition);
                }
                if (!this.LoadMainData(Int32.Parse(pageIndex)))
                {                    
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
           

            // customArg has the form ids$operationArg, where ids is comma-separated, and a value
            // with no $ makes the [1] index throw. For example, 42$x gives ids 42 and a
            // one-element arrIds.
            string ids = customArg.Split('$')[0];
            string operationArg = customArg.Split('$')[1];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIds = ids.Split(',');
          
            //撤销预约
            if (actName == "CX")
            {
                // Cancelling accepts exactly one ID. When several rows are selected, the request
                // is refused with a message before anything is parsed.
                if (arrIds.Length > 1)
                {
                    result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }
                try
                {
                    var opIP = "";
                    string forwardJsCode = null;
                    string errorInfo = null;
                    // Cancels as operator type Member, passing the member's ID and name, an empty
                    // IP and the current time. Int32.Parse throws on a non-numeric ID, and the
                    // catch turns that into a failure message.
                    if (!this.appointment.Cancel(Int32.Parse(ids), MemberID, MemberName, PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member.ToString("d"), opIP, DateTime.Now, out errorInfo))
                    {
                        this.result = CreateServerActResult("取消失败："+errorInfo, false);                        
                    }
                    else
                        this.result = CreateServerActResult("取消成功！", true, forwardJsCode);
                }
                catch (Exception ex)
                {
                    this.result = CreateServerActResult("取消失败：" + ex.Message, false);                    
                }
            }          

        }

        protected string ShowCXIcon(string key,string status)
        {
            // The status is compared with NewAppointment's numeric string, so only appointments
            // still in that state get the undo link that calls scx with the row key. Every other
            // status renders nothing.
            if (status == PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.NewAppointment.ToString("d"))
                return string.Format("<a href=\"#\" onclick=\"javascript:scx('{0}');\"><img src=\"../icons/undo.png\" alt=\"撤销\"/></a>",key);
            else
                return "";
        }
    }
}
