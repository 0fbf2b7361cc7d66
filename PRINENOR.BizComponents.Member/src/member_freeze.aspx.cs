/*
 * Marks one member as frozen (reported lost). Page_Load reads the act query value and, for "save",
 * calls Save, which loads the member named by the posted hfMemberID, refuses one already frozen
 * and asks the business layer to change the status. Success writes "ok|" plus the log ID and ends
 * the response. Every failure goes to ResponseError with a message.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Enums;

namespace PRINENOR.BizComponents.Member
{
    public partial class member_freeze : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                // Lowercasing makes the match case-insensitive, so "SAVE" also reaches Save.
                act = act.ToLower();
                bool ifSave = false; int logID = 0; string errorInfo = null;
                switch (act)
                {
                    case "save":
                        ifSave = Save(out logID, out errorInfo); break;
                }
                // An act other than "save" leaves ifSave false and errorInfo null, so the fallback
                // message below names the unrecognised act.
                if (ifSave)
                {
                    Response.Write("ok|" + logID.ToString());
                    // Response.End stops the page here, so the client receives only "ok|<logID>".
                    Response.End();
                    return;
                }

                //出现错误
                if (String.IsNullOrEmpty(errorInfo))
                    errorInfo = "未知的参数值：act=" + act;

                ResponseError(errorInfo);
                return;
            }

            if (!Page.IsPostBack)
            {
            }
        }

      

        #region 保存添加/修改操作
        private bool Save(out int logID, out string errorInfo)
        {
            logID = 0;
            errorInfo = string.Empty;
            PRINENOR.BizComponents.Member.Core.Business.Member bll = new PRINENOR.BizComponents.Member.Core.Business.Member();

            string memberID = ""; string currMemberStatus = "";//数据库中的水平
            MemberBasicInfo currObj = null;
            #region 取待修改的实体
            try
            {
                memberID = Request.Form["hfMemberID"];
                if (String.IsNullOrEmpty(memberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }
                currObj = bll.GetEntity(memberID);
                // An entity with an empty MemberID is treated the same as a null result.
                if (currObj == null || String.IsNullOrEmpty(currObj.MemberID) )
                {
                    errorInfo = "01|该会员不存在或已经删除!";
                    return false;
                }
                currMemberStatus = currObj.Status;

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

      

            // Status is held as the enum's integer text, so the comparison uses that text rather
            // than the enum name.
            if (currMemberStatus == Convert.ToInt32(MemberStatus.Freezed).ToString("d"))
            {
                errorInfo = "该会员已经挂失，不能重复挂失！";
                return false;
            }

            try
            {
                errorInfo = null;
                // The status read above is passed along with the new status, operator, time and
                // shop, and logID is filled for the success reply.
                bool ifSuccess = bll.UpdateStatus(
                    memberID
                    , currMemberStatus
                    , Convert.ToInt32(MemberStatus.Freezed).ToString("d")
                    , EmployeeID
                    , EmployeeName
                    , DateTime.Now
                    , ShopCode
                    , ShopName
                    , out logID
                    , out errorInfo);

                if (ifSuccess)
                {

                    return true;
                }
                else
                {
                    errorInfo = errorInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are turned into a false result with a message, so Page_Load still
                // answers through ResponseError.
                errorInfo = "执行更改时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
   
    }
}
