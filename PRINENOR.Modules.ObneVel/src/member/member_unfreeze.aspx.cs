/*
 * Lifts a member's loss report by setting the status to NORMAL through an Ajax act=save request.
 * Save reads the member ID from the posted hfMemberID and loads the member to get the current
 * status. It refuses when the status is already NORMAL. Otherwise it calls Member.UpdateStatus
 * with the old and new status, the operator, the current time and the shop, and gets back a log
 * ID. On success the response is "ok|" followed by that log ID; any failure goes through
 * ResponseError.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core;

namespace PRINENOR.Modules.ObneVel.member
{
    /// <summary>
    /// Undoes a loss report by setting the status back to NORMAL.
    /// </summary>
    public class member_unfreeze : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;

        /// <summary>
        /// 页面装载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //参数
            string paramAct = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(paramAct))
            {
                //Ajax的Action值
                paramAct = paramAct.ToLower();

                //执行操作
                bool saved = false;
                // Filled by Save with the status change log ID; it stays 0 when Save fails.
                int logID = 0;//记录日志ID
                string errorInfo = null;
                // Only "save" is handled. Other acts reach ResponseError with a null errorInfo.
                switch (paramAct)
                {
                    case "save":
                        saved = Save(out logID,out errorInfo);                        
                        break;
                }

                if (saved)
                {
                    // Written directly instead of through ResponseOk so the client gets the log ID
                    // after the prefix. A log ID of 57 gives "ok|57".
                    Response.Write("ok|" + logID.ToString());                    
                    Response.End();                    
                }
                else
                {
                    //值无效
                    if (string.IsNullOrEmpty(paramAct))
                    {
                        errorInfo = ("未知的参数值：act=" + paramAct);
                    }
                    this.ResponseError(errorInfo);
                }
            }
        }

        /// <summary>
        /// 取消挂失
        /// </summary>
        /// <param name="errorInfo">错误信息(out)</param>
        private bool Save(out int logID, out string errorInfo)
        {
            logID = 0;
            errorInfo = string.Empty;
            Member memberObj = new Member();
            string memberID = "";
            string oldStatus = "";
            MemberBasicInfo memberObj2;
            try
            {         
                // The member ID comes from a posted hidden field, not from the query string.
                memberID = Request.Form["hfMemberID"];
                if (string.IsNullOrEmpty(memberID))
                {
                    errorInfo="01|[会员ID]该项不能为空!";
                    return false;
                }
                memberObj2= memberObj.GetEntity(memberID);
                if (memberObj2 == null || string.IsNullOrEmpty(memberObj2.MemberID))
                {
                    errorInfo = "01|该会员不存在或已经删除!";
                    return false;
                }
                // The status read here is passed to UpdateStatus as the old value, beside the new
                // one.
                oldStatus = memberObj2.Status;
                
            }
            catch (System.Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            // Only NORMAL is refused here. Any other status, not just FROZEN, is set back to
            // NORMAL.
            if (oldStatus == ((int)MemberStatus.Normal).ToString("d"))
            {
                errorInfo = "该会员没有挂失，不需要取消挂失！";
                return false;
            }
		    try
		    {
                string tmpErrorInfo = null;
                // Statuses are compared and stored as the decimal text of the MemberStatus
                // integer, produced by ToString("d").
                bool ret = memberObj.UpdateStatus(memberID, oldStatus, ((int)MemberStatus.Normal).ToString("d"),
                    this.EmployeeID, this.EmployeeName, DateTime.Now, this.ShopCode, this.ShopName,
                    out logID, out tmpErrorInfo);
                if (ret)
                {
                    return true;
                }
                else
                {
                    errorInfo = tmpErrorInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更改时发生异常：" + ex.Message;
                return false;
            }
        }


    }
}
