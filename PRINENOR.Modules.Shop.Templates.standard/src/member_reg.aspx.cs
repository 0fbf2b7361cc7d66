/*
 * Sends every request straight to the member-centre registration page, and holds registration
 * logic that answers an act query value. sendmobilevfycode texts a new code to a posted mobile
 * number. reg checks the form, the texted code and the image code, creates the member and returns
 * a signed token. Replies are plain text: "ok" or "ok|account|sign" on success, otherwise an error
 * message in which a "01|" prefix marks a validation failure. The sign is what member_logintrans
 * accepts, within five minutes, to log the new member in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.CommonEntities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.MobileVerify;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.Utils;


namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class member_reg : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Redirect("/mycenter/member_reg.aspx", true);

            #region 检查商城是否开启会员注册功能
            try
            {
                // If reading the switch throws, the empty catch lets the request go on as though
                // registration were open.
                if (!this.SystemConfig.BizConfigInfo.Member_Reg_Enabled)
                {
                    this.Response.Write("会员注册功能已关闭！");
                    this.Response.End();
                }
            }
            catch { }
            #endregion//End 检查商城是否开启会员注册功能

            #region 判断传入参数，响应请求
            string actType = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actType))
            {
                bool succ = false;
                string errorInfo = null;
                // act is matched case-insensitively because it is lower-cased first.
                actType = actType.ToLower();

                switch (actType)
                {
                    case "sendmobilevfycode":
                        succ = SendMobileVfyCode(out errorInfo);//发送验证码
                        break;
                    case "reg":
                        string outMemberID = null;
                        string signcode = null;
                        succ = this.Reg(out outMemberID, out signcode, out errorInfo);//开始注册
                        if (succ)
                        {
                            // On reg success the reply is "ok|account|sign", so the client can
                            // pass the account and sign on to member_logintrans; every other
                            // outcome falls through to the shared reply below.
                            Response.Write("ok|" + outMemberID + "|" + signcode);//关键字>ok|  为成功
                            Response.End();
                            return;
                        }
                        break;
                }

                if (succ)
                {
                    Response.Write("ok");
                    Response.End();
                    return;
                }
                else
                {
                    // An unknown act leaves succ false and errorInfo null, so the reply names the
                    // act that wasn't recognised.
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + actType;
                    }

                    Response.Write(errorInfo);
                    Response.End();
                    return;
                }
            }
            #endregion
        }

        #region 发送验证码
        /// <summary>
        /// Generates a new code and posts it to the SMS interface's page; the code itself is never
        /// written back to the client.
        /// </summary>
        private bool SendMobileVfyCode(out string errorInfo)
        {
            errorInfo = string.Empty;
            string mobileNO = null;

            try
            {
                // Reads the form field, not the query string, so the number must be posted.
                mobileNO = this.Request.Form["txtMobileNo"];
                if (string.IsNullOrEmpty(mobileNO))
                {
                    errorInfo = "01|请先填写手机号!";
                    return false;
                }

                if (!DataValidator.IsMobile(mobileNO))
                {
                    errorInfo = "01|手机号格式错误!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string returnMsg = null;
                string verificationCode = PRINENOR.Modules.MobileVerify.MobileVerificationCode.GetNewVerificationCode();

                string smsInterfaceID = this.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                string receivingPage =
                    SMSInterface.GetEntity(smsInterfaceID).Interface_VerificationCodeSendPage_URL;

                string rootPath = Request.Url.ToString().Replace(Request.RawUrl, "");
                receivingPage = rootPath + receivingPage;

                var postParams = new Dictionary<string, string>();
                // biztype "1" is the same type Reg checks codes against.
                postParams.Add("biztype", "1");//验证码发送
                postParams.Add("mobileno", mobileNO);
                postParams.Add("vfycode", verificationCode);

                bool succ = true;

                // On failure, the interface's own message becomes errorInfo and is shown as it is.
                succ = SMS.PostToSMSInterface(receivingPage, postParams, out returnMsg);
                if (!succ)
                {
                    errorInfo = returnMsg;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion//End 发送验证码

        #region 会员注册

        /// <summary>
        /// Validates the posted form, checks both verification codes, creates the member with the
        /// lowest-valued default level and no reward, and builds the sign for member_logintrans.
        /// Any failure returns false with errorInfo set and the out values left empty.
        /// </summary>
        private bool Reg(out string outMemberID, out string sign, out string errorInfo)
        {
            outMemberID = string.Empty;
            sign = string.Empty;
            errorInfo = string.Empty;

            string userID = null;
            string password = null;
            string passwordConfirm = null;
            string mobileNO = null;
            string mobileVerificationCode = null;

            string imageVerificationCode = null;

            // Reading and format checks share one try, so an unexpected exception comes back as
            // error text carrying its message instead of escaping the method.
            try
            {
                userID = this.Request.Form["txtUserID"];
                password = this.Request.Form["txtPassword"];
                passwordConfirm = this.Request.Form["txtPasswordConfirm"];
                mobileNO = this.Request.Form["txtMobileNo"];
                mobileVerificationCode = this.Request.Form["txtMobileVerificationCode"];
                imageVerificationCode = this.Request.Form["txtImageVerificationCode"];

                // Checks run in a fixed order and stop at the first failure, so the client sees
                // one message at a time.
                if (string.IsNullOrEmpty(userID))
                {
                    errorInfo = "01|登录账号不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(password))
                {
                    errorInfo = "01|登录密码不能为空!";
                    return false;
                }

                // This runs before the mobile number check, so a mismatch is reported even when
                // the number is also missing.
                if (passwordConfirm != password)
                {
                    errorInfo = "01|两次输入的密码不一致!";
                    return false;
                }

                if (string.IsNullOrEmpty(mobileNO))
                {
                    errorInfo = "01|手机号不能为空!";
                    return false;
                }

                if (!DataValidator.IsMobile(mobileNO))
                {
                    errorInfo = "01|手机号格式错误!";
                    return false;
                }

                if (string.IsNullOrEmpty(mobileVerificationCode))
                {
                    errorInfo = "01|手机验证码不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(imageVerificationCode))
                {
                    errorInfo = "01|图片验证码不能为空!";
                    return false;
                }

                Regex rex = null;

                // "abc12" passes; "12345" fails because the lookahead needs a letter; "ab1" fails
                // as too short.
                rex = new Regex(@"(?=.*[a-zA-Z])[a-zA-Z0-9_]{5,19}");
                if (!rex.IsMatch(userID))
                {
                    errorInfo = "01|登录账号不符合要求!";
                    return false;
                }

                // Needs six non-whitespace characters in a row: "abc12" fails and "abc123" passes.
                rex = new Regex(@"\S{6,20}");
                if (!rex.IsMatch(password))
                {
                    errorInfo = "01|登录密码不符合要求!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                //验证手机验证码
                string returnMsg = null;

                // The texted code is checked first, so a wrong image code is reported only once
                // the mobile code has passed.
                if (!PRINENOR.Modules.MobileVerify.MobileVerificationCode.CheckVerificationCode("1", mobileNO, mobileVerificationCode, out returnMsg))
                {
                    errorInfo = "01|手机验证码无效！";
                    return false;
                }

                string vfycodeSessionName = "dalrora_memberreg_vfycode";

                //验证图片验证码
                if (Session[vfycodeSessionName] == null)
                {
                    // A missing session value is reported separately from a wrong one, prompting a
                    // refresh of the image.
                    errorInfo = "01|图片验证码失效，请尝试刷新验证码后重试！";
                    return false;
                }

                // This is an exact, case-sensitive string comparison with the stored image code.
                if (Session[vfycodeSessionName].ToString() != imageVerificationCode)
                {
                    errorInfo = "01|图片验证码填写错误！";
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }

            //默认的会员级别
            string levelCode = null;
            string encryptPassword = null;

            // Of the levels flagged as default, the one with the lowest Level_Value comes first
            // and is used; if there are none, registration stops.
            DataTable dtb = MemberLevelDict.GetDataList("Is_Default='" + YesNo.Yes.ToString("d") + "'", "Level_Value ASC");
            if (dtb == null || dtb.Rows.Count == 0)
            {
                errorInfo = "01|系统未设置默认会员级别，请设置后再进行登记!";
                return false;
            }

            levelCode = dtb.Rows[0]["Level_Code"].ToString();
            // Stored as SecurityHelper's MD5, the same form that member_login and
            // member_logintrans compare against.
            encryptPassword = SecurityHelper.Encrypt(password, CryptProvider.MD5);

            MemberBasicInfo record = new MemberBasicInfo();
            // The typed account becomes MemberID, and the mobile number doubles as CardNo.
            record.MemberID = userID;
            record.MemberName = string.Empty;
            record.Sex = string.Empty;
            // Unset dates get DateHelper.NULL_DATE, and every balance, point count and total
            // starts at zero.
            record.BirthDate = DateHelper.NULL_DATE;
            record.IDCardNo = string.Empty;
            record.Photo = string.Empty;
            record.MobileNo = mobileNO;
            record.WeixinNo = string.Empty;
            record.Email = string.Empty;
            record.Province_Code = string.Empty;
            record.Province_Name = string.Empty;
            record.City_Code = string.Empty;
            record.City_Name = string.Empty;
            record.District_Code = string.Empty;
            record.District_Name = string.Empty;
            record.Contact_Address = string.Empty;
            record.Postal_Code = string.Empty;
            record.Level_Code = levelCode;
            record.CardNo = mobileNO;
            record.Password = encryptPassword;
            record.Account_Balance = 0.0m;
            record.Account_Points = 0;
            record.Introducer_ID = string.Empty;
            record.Introducer_Name = string.Empty;
            record.Create_Date = DateTime.Now;
            record.Operate_Date = record.Create_Date;
            record.Operator_Code = string.Empty;
            record.Operator_Name = string.Empty;
            record.Salesman_Code = string.Empty;
            record.Salesman_Name = string.Empty;
            record.Shop_Code = string.Empty;
            record.Shop_Name = string.Empty;
            record.Create_Type = PRINENOR.BizComponents.Member.Entities.Enums.Member.CreateType.CreateOnPortal.ToString("d");
            record.Got_MemberCard_Flag = PRINENOR.BizComponents.Member.Entities.Enums.Member.GotCardFlag.No.ToString("d");
            record.Got_MemberCard_Date = DateHelper.NULL_DATE;
            record.ReleaseCard_Operator_Code = string.Empty;
            record.ReleaseCard_Operator_Name = string.Empty;
            record.Last_Charge_Date = DateHelper.NULL_DATE;
            record.Last_Consume_Date = DateHelper.NULL_DATE;
            record.Last_Login_Date = DateHelper.NULL_DATE;
            // Set to a far-future expiry, so the membership does not lapse in practice.
            record.Membership_ExpirationDate = new DateTime(9999, 12, 31);
            record.Last_Cosume_ShopID = string.Empty;
            record.Remark = string.Empty;
            record.AccountBalance_Verification_Code = string.Empty;
            record.AccountPoints_Verification_Code = string.Empty;
            record.Status = MemberStatus.Normal.ToString("d");
            record.Total_Charge_Amount = 0.0m;
            record.Total_Withdraw_Amount = 0.0m;
            record.Total_Consume_Amount = 0.0m;
            record.Total_PointCardCharge_Amount = 0.0m;
            record.Total_PointCardConsume_Amount = 0.0m;
            record.Total_BeDonated_Amount = 0.0m;
            record.Total_DonatedConsume_Amount = 0.0m;

            try
            {
                // All three reward values are off or zero, so a member created here starts with no
                // balance or points.
                bool isRewardForNewMember = false;//是否需要赠送金额
                decimal rewardAmountForNewMember = 0.0m;//赠送的金额
                int rewardPointsForNewMember = 0;//赠送的积分
                Dictionary<string, string> attrs = null;
                List<BizEntityExtendColumnInfo> extendColumns = null;
                string errorMsg = null;
                string memberCreatedID = null;

                // Create receives SystemConfig and reports its own error text through errorMsg,
                // which is passed back unchanged.
                if (!PRINENOR.BizComponents.Member.API.Member.Create(record, isRewardForNewMember, rewardAmountForNewMember, rewardPointsForNewMember, SystemConfig, null, attrs, extendColumns, out memberCreatedID, out errorMsg))
                {
                    errorInfo = errorMsg;
                    return false;
                }

                // The account the user typed is what goes back to the client as the member ID.
                outMemberID = userID;

                // The password is DES-encrypted on its own, then the whole text is DES-encrypted
                // again; member_logintrans undoes both layers in reverse order.
                string encryptedPassword = SecurityHelper.Encrypt(password, CryptProvider.DES);//先DES加密密码原文，用于传递
                // The time is written with InvariantCulture as yyyy-MM-dd_HH:mm, to the minute
                // only; member_logintrans turns it back into a date and accepts it for five
                // minutes.
                string txt = userID + "|" + encryptedPassword + "|" + DateTime.Now.ToString("yyyy-MM-dd_HH:mm", CultureInfo.InvariantCulture); //txt为待签名字符串  先后顺序为： 登录账号 + 密码(DES加密) + 加密时间

                sign = SecurityHelper.Encrypt(txt, CryptProvider.DES); //用DES加密待签名字符串
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion//会员注册 End       
    }
}
