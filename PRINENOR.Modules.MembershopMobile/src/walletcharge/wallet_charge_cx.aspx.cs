/*
 * Reverses a wallet charge bill from the mobile page. A GET with bizNo loads the charge and puts
 * its RID, member ID, the current operator and the password-verification setting into hidden
 * fields. The Ajax action "verifyPassword" checks the member's password and records that member ID
 * in session. The action "transCX" then validates the reversal request and, when the config
 * requires it, demands the session mark for the charge's own member. It refuses charges paid
 * through an online payment interface, calls CXBill, and clears the mark on success. So when
 * VerifyPassword_When_WalletCharge is on, verifyPassword must succeed for that member before
 * transCX.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Modules.MembershopMobile.WebBase;

using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;


using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Models.Charge;


using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;

namespace PRINENOR.Modules.MembershopMobile.walletcharge
{
    /// <summary>
    /// 储值充值业务单的撤销
    /// </summary>
    public partial class wallet_charge_cx : BasePage_Admin
    {
        #region 页面属性及变量
        /// <summary>
        /// 被撤销的业务单
        /// </summary>
        protected WalletChargeInfo chargeInfo = null;

        /// <summary>
        /// The business number of the charge, taken from the query string.
        /// </summary>
        private string bizNo;

        /// <summary>
        /// 交易操作者
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge charge = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge();


        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {//动作相关
                bool isSuccess = false;
                string errorInfo = null;

                switch (act)
                { 
                    // On success the reply is "ok|" followed by the new reversal bill number; on
                    // failure it is the error from ResponseError.
                    case "transCX"://充值撤销
                        { string cxBizNo = null;
                          isSuccess = TransCX(out cxBizNo, out errorInfo);
                          if (isSuccess)
                          { 
                              Response.Write("ok|" + cxBizNo);
                              Response.End();
                              return;
                          }
                          else
                          {
                              this.ResponseError(errorInfo);
                              Response.End();
                          }
                        }
                        break;
                    case "verifyPassword":
                        {
                            // This action replies with plain "ok" or the bare error text, not
                            // through ResponseError.
                            isSuccess = VerifyPassword(out errorInfo);
                            if (isSuccess)
                            { 
                                Response.Write("ok" );
                                Response.End();
                            }
                            else
                            {
                                Response.Write(errorInfo);
                                Response.End();
                            }
                        }
                        break;
                    default:
                        break;
                }

                // Ends every action request, including an unrecognised act, which gets an empty
                // reply.
                Response.End();
            }
            else
            {
                //二级界面
                bizNo = Request.QueryString["bizNo"];
                if (string.IsNullOrEmpty(bizNo))
                {
                    Response.Write("参数[bizNo]的值无效!");
                    Response.End();
                }
                if (!this.IsPostBack)
                {//非回送
                    chargeInfo = charge.GetEntityByBizNo(bizNo);
                    if (chargeInfo == null || chargeInfo.RID == 0)
                    {
                        Response.Write("交易不存在!");
                        Response.End();
                    }

                    hfKey.Value = chargeInfo.RID.ToString();
                    hfMemberID.Value = chargeInfo.MemberID;


                    hfOperatorCode.Value = this.EmployeeID;
                    hfOperatorName.Value = this.EmployeeName;
                    // The action type starts as "1"; TransCX accepts only "1" or "2".
                    hfActType.Value = "1";

                    try
                    {
                        // If reading this setting throws, the message is written into the page and
                        // loading continues.
                        if (SystemConfig.BizConfigInfo.VerifyPassword_When_WalletCharge)
                        {
                            hfVerifyPassword.Value = "1";
                        }
                        else
                        {
                            hfVerifyPassword.Value = "0";
                        }

                    }
                    catch (Exception ex)
                    {
                        Response.Write(ex.Message);
                    }
                }
            }
        }



        #region 业务单撤销 - bool TransCX(out string cxBizNo, out string errorInfo)
        /// <summary>
        /// 充值撤销
        /// </summary>
        /// <param name="cxBizNo">撤销冲正业务单号</param>
        /// <param name="errorInfo">错误信息(出口参数)</param>
        /// <returns>改善是否成功</returns>
        private bool TransCX(out string cxBizNo, out string errorInfo)
        {
            
            cxBizNo = string.Empty;
            errorInfo = string.Empty;

            int transID = int.Parse(Request.Form["transID"]);
            string cxReason = Request.Form["cxReason"];
            string operatorCode = Request.Form["operatorCode"];
            string operatorName = Request.Form["operatorName"];
            string actType = Request.Form["actType"];

            
            //当前操作员
            string verifier_OperatorCode = this.EmployeeID;
            string verifier_OperatorName = this.EmployeeName;
            try
            {
                // The charge is reloaded by its posted RID. A missing entity, or one with RID 0,
                // stops the reversal.
                chargeInfo = charge.GetEntity(transID);
                if (chargeInfo == null || chargeInfo.RID == 0)
                {
                    throw new Exception("交易不存在！");
                }
            }
            catch (Exception ex)
            {
                errorInfo = "获取充值交易信息失败：" + ex.Message;
                return false;
            }


            try
            {
                if (string.IsNullOrEmpty(cxReason))
                {
                    // Validation failures carry an "01|" prefix ahead of the message.
                    errorInfo = "01|未说明撤销原因！";
                    return false;
                }
                if (string.IsNullOrEmpty(operatorCode))
                {
                    errorInfo = "01|操作员代码为空！";
                    return false;
                }
                if (actType != "1" && actType != "2")
                {
                    errorInfo = "01|未知的actType值：" + actType;
                    return false;
                }
                if (SystemConfig.BizConfigInfo.VerifyPassword_When_WalletCharge)
                {
                    // The session mark must equal this charge's MemberID, so verifying a different
                    // member's password does not allow the reversal.
                    string verifiedMemberID = Session["WalletChargeCX_VerifiedMemberID"] as string;
                    if (string.IsNullOrEmpty(verifiedMemberID) || verifiedMemberID != chargeInfo.MemberID)
                    {
                        errorInfo = "01|会员密码未验证！";
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //验证支付方式是否支付在线
            string payType_Code = chargeInfo.PayType_Code;

            PaymentInfo payInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.Payment.GetEntity(payType_Code);
            if (payInfo != null)
            {
                // A pay type that has both a code and a Payment_Interface_ID is refused here. An
                // unknown pay type (null payInfo) is allowed through.
                if (!string.IsNullOrEmpty(payInfo.PayType_Code) && !string.IsNullOrEmpty(payInfo.Payment_Interface_ID))
                {//该支付方式存在对应的在线支付接口
                    errorInfo = "01|本笔充值交易的支付方式（" + chargeInfo.PayType_Name + "）不支持在手机端进行撤销！";
                    return false;
                }
            }
            


            try
            {
                errorInfo = null;
                // errorInfo is cleared first; CXBill fills it together with cxBizNo, and on
                // failure it is returned unchanged.
                bool result = charge.CXBill(transID, operatorCode, operatorName, verifier_OperatorCode, verifier_OperatorName,ShopCode, cxReason, actType, SystemConfig, out cxBizNo, out errorInfo);
                if (result)
                {
                    // The mark is removed so that each reversal needs a fresh password check.
                    Session.Remove("WalletChargeCX_VerifiedMemberID");
                    return true;
                }
                else
                {
                   
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 验证密码 - VerifyPassword(out string errorInfo)
        /// <summary>
        /// 验证密码
        /// </summary>
        /// <param name="errorInfo">错误信息(出口参数)</param>
        /// <returns>True:成功 False:失败</returns>
        private bool VerifyPassword(out string errorInfo)
        {

            errorInfo = string.Empty;

            string memberId=string.Empty;
            string password=string.Empty;
            try
            {
                // Request[] looks in the query string, the form and cookies for these values.
                memberId = Request["memberID"];
                password = Request["password"];

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                
                var result = PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberId,password);
                if (result)
                {
                    // The verified member ID is kept in session; TransCX compares it with the
                    // charge's MemberID.
                    Session["WalletChargeCX_VerifiedMemberID"] = memberId;
                    return true;
                }
                else
                {
                    errorInfo = "密码错误！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "验证密码时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

    }
}
