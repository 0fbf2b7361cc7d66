/*
 * Handles a request that issues a new membership card to an existing member. When the query string
 * carries act=save, Page_Load calls Save. Save reads the member ID and new card number from the
 * posted form and checks that both are present. It then passes them, with the current time and the
 * logged-in employee and shop values, to Member.GotMemberCard. The result is written straight to
 * the response as an ok line or through ResponseError, and processing stops there. A request with
 * no act renders the page without further work.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Enums;

namespace PRINENOR.BizComponents.Member
{
    public partial class member_getcard : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // act is lower-cased, so 'Save' and 'SAVE' also match; any other value leaves ifSave
            // false and yields an 'unknown parameter' error.
            string act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool ifSave = false; int logID = 0; string errorInfo = null;
                switch (act)
                {
                    case "save":
                        ifSave = Save(out errorInfo); break;
                }
                if (ifSave)
                {
                    // The reply is 'ok|' followed by logID, which nothing here assigns, so it
                    // reads 'ok|0'.
                    Response.Write("ok|" + logID.ToString());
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
        private bool Save(out string errorInfo)
        {
            errorInfo = string.Empty;
            PRINENOR.BizComponents.Member.Core.Business.Member bll = new PRINENOR.BizComponents.Member.Core.Business.Member();

            string newCardNo =""; string memberID = "";
            #region 取待修改的实体
            try
            {
                newCardNo = Request.Form["txtNewCardNo"];
                memberID = Request.Form["hfMemberID"];
                // Both checks return a message prefixed '01|'; the member ID is tested first, so
                // when both are blank only its message comes back.
                if (String.IsNullOrEmpty(memberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }
                if (String.IsNullOrEmpty(newCardNo))
                {
                    errorInfo = "01|会员卡号不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

        

            try
            {
                errorInfo = null;
                // GotMemberCard reports failure through its return value and its own errorInfo
                // text, which is passed back unchanged; an exception becomes a message instead of
                // reaching Page_Load.
                bool ifSuccess = bll.GotMemberCard(
                    memberID
                    , newCardNo
                    , DateTime.Now
                    , EmployeeID
                    , EmployeeName
                    , ShopCode
                    , ShopName
                    , out errorInfo);

                if (ifSuccess)
                    return true;
                else
                {
                    errorInfo = errorInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更改时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
   
    }
}
