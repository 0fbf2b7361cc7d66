/*
 * Handles the request that corrects a member's balance and points account. With act=save in the
 * query string, Page_Load runs Save and answers through ResponseOk or ResponseError; without act,
 * the page renders normally. Save reads the member ID from the posted form, loads the member, and
 * refuses frozen members. It also refuses members whose balance and points both pass their
 * verification checks. Only then does it ask MemberAccountGuard to correct the account, passing
 * the employee, shop and current time.
 */
using System;
using System.Web.UI.HtmlControls;

namespace PRINENOR.BizComponents.Member
{
    public class member_account_correct : ClassLibrary.BasePage_Edit
    {
        #region 控件 --------------

        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        #endregion

        #region 优先加载 --------------

        protected void Page_Load(object sender, EventArgs e)
        {
            // act is compared after lowercasing, so Save, SAVE and save all run Save.
            string actName = Request.QueryString["act"]; //操作名称            

            if (!string.IsNullOrEmpty(actName))
            {
                actName = actName.ToLower();
                bool retValue = false;
                string errorInfo = null;

                // Any act other than save leaves retValue false and errorInfo null, so the reply
                // becomes the unknown-parameter message.
                switch (actName)
                {
                    case "save": //添加和保存数据
                        {
                            retValue = Save(out errorInfo);
                        }
                        break;
                }

                if (retValue)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + actName;
                    this.ResponseError(errorInfo);
                    return;
                }
            }
            else
            {
                if (!Page.IsPostBack)
                {
                }
            }
        }

        private bool Save(out string errorInfo)
        {
            errorInfo = string.Empty;

            PRINENOR.BizComponents.Member.Core.Business.Member member = new Core.Business.Member();
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = null;
            string memberID = "";
            string memberStatus = "";

            try
            {
                memberID = Request.Form["hfMemberID"];
                // Failures in this validation block carry an 01| prefix; the later ones do not.
                if (string.IsNullOrEmpty(memberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }

                //校验会员账户
                memberInfo = member.GetEntity(memberID);
                // Both a null entity and one with an empty MemberID count as a missing member.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorInfo = "01|该会员不存在或已经删除!";
                    return false;
                }

                memberStatus = memberInfo.Status;
            }
            catch(Exception exp)
            {
                // Any exception while reading the form or loading the member becomes a failure
                // message instead of propagating.
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            // ToString("d") gives the enum's numeric value as text, so Status is compared as that
            // number string.
            if (memberStatus == PRINENOR.BizComponents.Member.Entities.Enums.MemberStatus.Freezed.ToString("d"))
            {
                errorInfo = "该会员已经挂失，不能对其账户进行修正！";
                return false;
            }

            #region 校验会员账户是否需要修正
            //1、校验会员账户
            PRINENOR.BizComponents.Member.Core.Business.MemberAccountGuard accGuard = new Core.Business.MemberAccountGuard();
            // Each check gets the stored amount and its verification code. Correction goes ahead
            // only when at least one check returns false.
            bool checkAccountBalanceRet = accGuard.CheckAccountBalance(memberID, memberInfo.Account_Balance, memberInfo.AccountBalance_Verification_Code, this.SystemConfig);
            bool checkAccountPointRet = accGuard.CheckAccountPoints(memberID, memberInfo.Account_Points, memberInfo.AccountPoints_Verification_Code, this.SystemConfig);
            if (checkAccountBalanceRet && checkAccountPointRet)
            {
                errorInfo = "该会员账户无异常，无须修正！";
                return false;
            }
            #endregion

            //不能手动修改会员账户(会员余额和积分)

            //----------------------------------------------            
            string errMsg;//错误原因
            try
            {
                errMsg = null;                
                // The correction runs in its own try, so its exceptions are reported with a
                // different prefix from the validation stage.
                bool isCorrected = accGuard.MemberAccountCorrect(memberID, this.EmployeeID, this.EmployeeName, DateTime.Now, this.ShopCode, this.ShopName, this.SystemConfig, out errMsg);
                if (isCorrected)
                {
                    return true;
                }
                else
                {
                    // The guard's message becomes the reply text. If it is empty, Page_Load
                    // substitutes the unknown-parameter message.
                    errorInfo = errMsg;
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "执行处理时发生异常：" + exp.Message;
                return false;
            }
        }

        #endregion
    }
}
