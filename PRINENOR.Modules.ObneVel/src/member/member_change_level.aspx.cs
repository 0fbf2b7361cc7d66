/*
 * Serves two paths from one Page_Load: an Ajax request carrying an act query value, and a normal
 * load without one. For act=save, Save reads the posted new level, member ID and old level and
 * checks them. It then calls Member.UpdateMemberLevel with the current employee, shop and time. On
 * success the page writes "ok|" and the log ID; otherwise the error text goes to ResponseError.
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
using PRINENOR.Modules.ObneVel.Core.Business.Basic;

namespace PRINENOR.Modules.ObneVel.member
{
    /// <summary>
    /// Changes a member's level through Ajax act=save. On a normal load it fills the level list
    /// instead.
    /// </summary>
    public class member_change_level : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DropDownList ddlMemberLevel;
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
            // The presence of act decides the Ajax path, whatever the postback state; it is
            // lowercased, so "Save" or "SAVE" also match the case below.
            if (!string.IsNullOrEmpty(paramAct))
            {
                //Ajax的Action值
                paramAct = paramAct.ToLower();

                //执行操作
                bool saved = false;
                // Stays 0 unless UpdateMemberLevel sets it through its out parameter.
                int logID = 0;//记录日志ID
                string errorInfo = null;
                switch (paramAct)
                {
                    case "save":
                        saved = Save(out logID,out errorInfo);                        
                        break;
                }

                if (saved)
                {
                    // A success reply reads like "ok|57" when the update returns log ID 57.
                    // Response.End stops the page here, so no page markup follows the reply.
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
            else
            {
                // Binding only on the first load keeps the user's chosen level across later
                // postbacks.
                if (!Page.IsPostBack)
                {
                    MemberLevelDict memberLevelDict=new MemberLevelDict();
                    // Levels are listed in ascending Level_Value order. The posted value is
                    // Level_Code, and Save compares it with hfLevelCode.
                    DataTable dt = memberLevelDict.GetDataList("", "Level_Value ASC");
                    ddlMemberLevel.DataSource = dt;
                    ddlMemberLevel.DataTextField = "Level_Name";
                    ddlMemberLevel.DataValueField = "Level_Code";
                    ddlMemberLevel.DataBind();
                }
            }
        }        

        /// <summary>
        /// 更改
        /// </summary>
        /// <param name="errorInfo">错误信息(out)</param>
        private bool Save(out int logID, out string errorInfo)
        {
            // Both out parameters are set first because every return path below needs them
            // assigned.
            logID = 0;
            errorInfo = string.Empty;
            Member memberObj = new Member();
            string memberLevel = "";
            string memberID = "";
            string oldLevel = "";
            try
            {
                // Values are read straight from Request.Form by field name, not from the server
                // control's state, so the posted field names must be these exact strings.
                memberLevel = Request.Form["ddlMemberLevel"];
                memberID = Request.Form["hfMemberID"];
                oldLevel = Request.Form["hfLevelCode"];
                if (string.IsNullOrEmpty(memberID))
                {
                    // The checks run in order: member ID, old level, then new level. Only the
                    // first failure is reported, each with the "01|" prefix.
                    errorInfo="01|[会员ID]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(oldLevel))
                {
                    errorInfo = "01|老会员级别不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(memberLevel))
                {
                    errorInfo = "01|新会员级别不能为空!";
                    return false;
                }
                // Picking the level the member already has is rejected before any update is tried.
                if (memberLevel.Equals(oldLevel))
                {
                    errorInfo = "01|新级别与老级别不能相同!";
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // An exception while reading or checking becomes a message and a false return; it
                // is not rethrown.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }            

		    try
		    {
                string tmpErrorInfo=null;
                // The change is attributed to the employee and shop from the base page, stamped
                // with the server's local time.
                bool ret=memberObj.UpdateMemberLevel(memberID, oldLevel, memberLevel, this.EmployeeID, this.EmployeeName, DateTime.Now, this.ShopCode, this.ShopName, out logID, out tmpErrorInfo);
                if (ret)
                {
                    return true;
                }
                else
                {
                    // When the update returns false, the business layer's own message is passed on
                    // unchanged.
                    errorInfo = tmpErrorInfo;
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Exceptions during the update get a different prefix from validation failures, so
                // the message shows which stage failed.
                errorInfo = "执行更改时发生异常：" + ex.Message;
                return false;
            }
        }


    }
}
