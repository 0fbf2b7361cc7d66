/*
 * Handles an act=save request that repairs one member's account. It loads the member named by the
 * posted hfMemberID field and refuses members whose status is the frozen code. It then asks
 * MemberAccountGuard whether the stored balance and points still match their verification codes,
 * and only when at least one fails does it call MemberAccountCorrect with the current employee,
 * shop and time. Page_Load turns Save's true/false result and message into ResponseOk or
 * ResponseError, and a request without act gets no response from this code.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.member
{
    /// <summary>
	/// 会员账户修正 功能
	/// </summary>
    public partial class member_account_correct : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // A request with no act value skips all handling. Because the value is lowercased
            // first, act=SAVE also runs Save. Any other act leaves bResult false and sErrorInfo
            // null, so the unknown-parameter message is sent; for example, act=Delete reports
            // act=delete.
            string sAct = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(sAct))
            {
                sAct = sAct.ToLower();

                bool bResult = false;
                string sErrorInfo = null;

                switch (sAct)
                {
                    case "save":
                        bResult = Save(out sErrorInfo);

                        break;
                }

                if (bResult)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(sErrorInfo))
                    {
                        sErrorInfo = "未知的参数值：act=" + sAct;
                    }

                    ResponseError(sErrorInfo);
                }
            }
        }

        /// <summary>
        /// 执行操作（保存、更新）
        /// </summary>
        /// <returns></returns>
        private bool Save(out string errorInfo)
        {
            // Returns true only after MemberAccountCorrect succeeds. Every other outcome returns
            // false with a message for ResponseError, including an account that needs no repair.
            errorInfo = string.Empty;

            Member biz = new Member();
            Core.Model.MemberBasicInfo entity = null;

            string sMemberID = "";//会员ID 
            string sMemberStatus = "";//会员状态

            // The form read, the lookup and the status read share this try, so any exception
            // thrown there becomes a data assignment and check failure message instead of escaping
            // the page.
            try
            {
                sMemberID = Request.Form["hfMemberID"];

                //验证会员ID
                if (string.IsNullOrEmpty(sMemberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }

                entity = biz.GetEntity(sMemberID);

                // A null entity and an entity with an empty MemberID are both treated as a missing
                // or deleted member.
                if (entity == null || string.IsNullOrEmpty(entity.MemberID))
                {
                    errorInfo = "01|该会员不存在或已经删除!";
                    return false;
                }

                // Status is held as the enum's numeric text, which is why the frozen check
                // compares against MemberStatus.Freezed.ToString("d") rather than the enum name.
                sMemberStatus = entity.Status;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //检测会员状态：已挂失的会员不能修正
            if (sMemberStatus == MemberStatus.Freezed.ToString("d"))
            {
                errorInfo = "该会员已经挂失，不能对其账户进行修正！";
                return false;
            }

            //---------------------------------【1】判定是否需要修正------------------------------------------

            //验证余额：如是否非法(通过验证码实现)、当前余额值是否不等于消费记录中的最后一条记录的消费后余额
            MemberAccountGuard accountGuardBiz = new MemberAccountGuard();

            // Balance and points are checked independently against their own verification codes
            // using SystemConfig. The correction runs if either check fails, for example when the
            // balance passes but the points do not.
            bool isBalanceOk = accountGuardBiz.CheckAccountBalance(sMemberID,
                entity.Account_Balance,
                entity.AccountBalance_Verification_Code,
                base.SystemConfig
                );

            //验证积分：如是否非法(通过验证码实现)
            bool isPointsOk = accountGuardBiz.CheckAccountPoints(sMemberID,
                entity.Account_Points,
                entity.AccountPoints_Verification_Code,
                base.SystemConfig
                );

            // Both checks passing counts as a refusal, so the client receives an error response
            // rather than success.
            if (isBalanceOk && isPointsOk)
            {
                errorInfo = "该会员账户无异常，无须修正！";
                return false;
            }


            //---------------------------------【2】执行修正：重新生成账户数据，并通过校验码实现修正------------------------------------------

            try
            {
                string sError = null;

                // The correction is stamped with the logged-in employee, the shop and
                // DateTime.Now. A false result passes the guard's own error text through
                // unchanged, while an exception is wrapped with a processing-exception prefix.
                bool blnResult = accountGuardBiz.MemberAccountCorrect(
                                                    sMemberID,
                                                    base.EmployeeID,
                                                    base.EmployeeName,
                                                    DateTime.Now,
                                                    base.ShopCode,
                                                    base.ShopName,
                                                    SystemConfig,
                                                    out sError
                                                    );
                if (blnResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = sError;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
