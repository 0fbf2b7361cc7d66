/*
 * Serves the registration page and also answers its own AJAX calls. With no act value it only
 * emits a pageName script variable. act=sendMobileVfyCode texts a new code to the posted mobile
 * number, and act=reg validates the form, checks that code and creates the member. Replies are
 * plain text: ok, or ok|memberid|sign|timestamp for reg, or an error, where a leading 01| marks a
 * form-input error. The reg sign and timestamp use the layout that member_logintrans checks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using VAGMemberInfo = PRINENOR.BizComponents.Member.API;
using VAGMemberInfoEntity = PRINENOR.BizComponents.Member.Entities.Models;
using VAGMemberInfoEnum = PRINENOR.BizComponents.Member.Entities.Enums;
using VAGCommonCoreEnums = PRINENOR.BizComponents.CommonEntities.Enums;
using VBasicSystemBasicEntities = PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.MyCenter
{
    public class member_reg : PRINENOR.FX.WebBase.BasePage
    {
        /// <summary>
        /// These are the page's server controls. The AJAX handlers below read raw Request.Form
        /// values by control name instead of using these fields.
        /// </summary>
        protected HtmlForm Form1;
        protected TextBox txtMemberName;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected TextBox txtPassword;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected RegularExpressionValidator RegularExpressionValidator4;
        protected TextBox txtPasswordConfirm;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected CompareValidator CompareValidator1;
        protected TextBox txtMobileNo;
        protected RequiredFieldValidator RequiredFieldValidator4;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected TextBox txtMobileVerificationCode;
        protected ValidationSummary ValidationSummary1;
        protected CheckBox ckbAgreement;

        #region 页面初始化事件
        protected void Page_Load(object sender, EventArgs e)
        {
            //检查系统设置是否允许注册
            try
            {
                // A closed registration writes a notice and ends the response. The runtime
                // rethrows the ThreadAbortException from Response.End at the end of the catch, so
                // the closed case still stops. Any other exception while reading the setting is
                // swallowed, and the page then goes on as if registration were open.
                if (!this.SystemConfig.BizConfigInfo.Member_Reg_Enabled)
                {
                    Response.Write("会员注册功能已关闭！");
                    Response.End();
                }
            }
            catch
            { }
            //请求控制
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isReady = false;
                string errorInfo = null;
                switch (act)
                {
                    case "sendMobileVfyCode":
                        {
                            isReady = SendMobileVfyCode(out errorInfo);
                        }
                        break;
                    case "reg":
                        {
                            string memberid = null, sign = null, timestamp = null;
                            isReady = this.Reg(out memberid, out sign, out timestamp, out errorInfo);
                            if (isReady)
                            {
                                // A successful reg writes its own ok line carrying the member ID,
                                // sign and timestamp, then ends the response. The plain ok below
                                // is therefore only reached by sendMobileVfyCode.
                                Response.Write("ok|" + memberid + "|" + sign + "|" + timestamp);
                                Response.End();
                            }
                        }
                        break;
                }
                if (isReady)
                {
                    Response.Write("ok");
                    Response.End();
                }
                else
                {
                    // An act value that matches no case leaves isReady false and errorInfo null,
                    // which produces the unknown-parameter message. A handler that fails with an
                    // empty message gets the same text.
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    Response.Write(errorInfo);
                    Response.End();
                }

                return;
            }

            //脚本
            string scriptText = "var pageName='" + Request.CurrentExecutionFilePath + "';";
            // A fresh GUID as the key means this script is never skipped as a duplicate
            // registration under the same type and key.
            Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), scriptText, true);
        }
        #endregion

        #region 事件处理函数
        /// <summary>
        /// 发送手机验证码
        /// </summary>
        /// <param name="errorInfo">回发：  发送失败时的错误提示信息</param>
        private bool SendMobileVfyCode(out string errorInfo)
        {
            errorInfo = string.Empty;

            //数据赋值及校验
            string mobileNo = null;
            try
            {
                // Only presence and mobile format are checked before a code is sent. No check
                // against existing members happens here.
                mobileNo = Request.Form["txtMobileNo"];
                //判断手机号是否存在
                if (string.IsNullOrEmpty(mobileNo))
                {
                    errorInfo = "01|请先填写手机号!";
                    return false;
                }
                else
                {
                    if (!Utils.DataValidator.IsMobile(mobileNo))
                    {
                        errorInfo = "01|手机号格式错误!";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //添加
            try
            {
                //发送手机验证码
                string outErrorInfo = null;

                //生成验证码
                string vfyCode = PRINENOR.Modules.MobileVerify.MobileVerificationCode.GetNewVerificationCode();
                //发送验证码
                string smsInterfaceID = this.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                string interfaceUrl = new Membershop.Core.Business.SMS.SMSInterface().GetEntity(smsInterfaceID).Interface_VerificationCodeSendPage_URL;
                string _url = Request.Url.ToString().Replace(Request.RawUrl, "");
                interfaceUrl = _url + interfaceUrl;
                Dictionary<string, string> postParams = new Dictionary<string, string>();
                postParams.Add("biztype", "1");
                postParams.Add("mobileno", mobileNo);
                postParams.Add("vfycode", vfyCode);
                // The new code is handed to the SMS interface page in the post, and this method
                // keeps no copy of it. Reg later checks the submitted code through
                // MobileVerificationCode.CheckVerificationCode.
                if (!PRINENOR.Modules.MobileVerify.SMS.PostToSMSInterface(interfaceUrl, postParams, out outErrorInfo))
                {
                    errorInfo = outErrorInfo;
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

        /// <summary>
        /// 注册会员
        /// </summary>
        /// <param name="outMemberID">回发：会员ID</param>
        /// <param name="sign">回发：签名</param>
        /// <param name="timestamp">回发：时间戳</param>
        /// <param name="errorInfo">回发：  注册失败时的错误提示信息</param>
        private bool Reg(out string outMemberID, out string sign, out string timestamp, out string errorInfo)
        {
            outMemberID = string.Empty;
            sign = string.Empty;
            timestamp = string.Empty;
            errorInfo = string.Empty;

            //数据赋值及校验
            string memberName = null;
            string memberID = null;
            string password = null;
            string passwordConfirm = null;
            string mobileNo = null;
            string mobileVfyCode = null;
            string imgvfycode = null;
            try
            {
                // The name is HTML-encoded before its emptiness check and before it is stored. The
                // password and mobile number are used exactly as posted.
                memberName = Utils.StringHelper.HtmlEncode(Request.Form["txtMemberName"]);
                password = Request.Form["txtPassword"];
                passwordConfirm = Request.Form["txtPasswordConfirm"];
                mobileNo = Request.Form["txtMobileNo"];
                mobileVfyCode = Request.Form["txtMobileVerificationCode"];
                imgvfycode = Request.Form["txtImageVerificationCode"];

                //判断姓名是否为空
                if (string.IsNullOrEmpty(memberName))
                {
                    errorInfo = "01|姓名不能为空!";
                    return false;
                }
                //判断登录密码是否为空
                if (string.IsNullOrEmpty(password))
                {
                    // The checks run in a fixed order and return on the first failure, so a
                    // mismatch between the two passwords is reported before the length rule below.
                    errorInfo = "01|登录密码不能为空!";
                    return false;
                }
                else if (passwordConfirm != password)
                {
                    errorInfo = "01|两次输入的密码不一致!";
                    return false;
                }
                //判断手机号是否存在
                if (string.IsNullOrEmpty(mobileNo))
                {
                    errorInfo = "01|手机号不能为空!";
                    return false;
                }
                else
                {
                    if (!Utils.DataValidator.IsMobile(mobileNo))
                    {
                        errorInfo = "01|手机号格式错误!";
                        return false;
                    }
                }
                //短信验证码
                if (string.IsNullOrEmpty(mobileVfyCode))
                {
                    errorInfo = "01|短信验证码不能为空!";
                    return false;
                }

                //判断登录密码是否符合配置要求
                System.Text.RegularExpressions.Regex rg = null;
                // The password must be 6 to 20 non-whitespace characters. For example, abc12 fails
                // on length and abc 1234 fails on the space.
                rg = new System.Text.RegularExpressions.Regex(@"^\S{6,20}$");
                if (!rg.IsMatch(password))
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

            //逻辑校验
            try
            {
                //验证手机验证码
                string outError = null;
                // The code must match one issued under MEMBER_REG for this same mobile number. The
                // detailed reason in outError is not passed back, only a generic invalid-code
                // message.
                if (!PRINENOR.Modules.MobileVerify.MobileVerificationCode.CheckVerificationCode(PRINENOR.Modules.MobileVerify.MobileVerificationCode.BizType.MEMBER_REG, mobileNo, mobileVfyCode, out outError))
                {
                    errorInfo = "01|短信验证码无效！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }

            //获取登记会员默认等级
            string levelCode = null;
            // Picks the default member level from rows whose Is_Default equals the numeric Yes
            // value, sorted by Level_Value ascending. When several levels are marked default, the
            // one with the lowest Level_Value wins.
            System.Data.DataTable levelTable = new Membershop.Core.Business.Basic.MemberLevelDict().GetDataList("Is_Default='" + ((int)VAGCommonCoreEnums.YesNo.Yes).ToString("d") + "'", "Level_Value ASC");
            if (levelTable == null || levelTable.Rows.Count == 0)
            {
                errorInfo = "01|系统未设置默认会员级别，请设置后再进行登记!";
                return false;
            }
            levelCode = levelTable.Rows[0]["Level_Code"].ToString();

            //构造会员信息
            VAGMemberInfoEntity.MemberBasicInfo member = new VAGMemberInfoEntity.MemberBasicInfo();

            // memberID is never filled from the form and stays null on the entity. The actual ID
            // comes back from Member.Create through outMemberID.
            member.MemberID = memberID;
            member.MemberName = memberName;
            // Every field not taken from the form starts blank: empty strings,
            // Utils.DateHelper.NULL_DATE for dates, and zero for balances, points and totals.
            member.Sex = string.Empty;
            member.BirthDate = Utils.DateHelper.NULL_DATE;
            member.IDCardNo = string.Empty;
            member.Photo = string.Empty;
            member.MobileNo = mobileNo;
            member.WeixinNo = string.Empty;
            member.Email = string.Empty;

            member.Province_Code = string.Empty;
            member.Province_Name = string.Empty;
            member.City_Code = string.Empty;
            member.City_Name = string.Empty;
            member.District_Code = string.Empty;
            member.District_Name = string.Empty;
            member.Contact_Address = string.Empty;
            member.Postal_Code = string.Empty;
            member.Level_Code = levelCode;

            member.CardNo = string.Empty;
            // The password goes to Member.Create as entered. The sign below is built from its MD5
            // digest instead.
            member.Password = password;
            member.Account_Balance = 0.0m;
            member.Account_Points = 0;
            member.Introducer_ID = string.Empty;
            member.Introducer_Name = string.Empty;

            member.Create_Date = DateTime.Now;
            member.Operate_Date = member.Create_Date;
            member.Operator_Code = string.Empty;
            member.Operator_Name = string.Empty;
            member.Salesman_Code = string.Empty;
            member.Salesman_Name = string.Empty;
            member.Shop_Code = string.Empty;
            member.Shop_Name = string.Empty;

            //创建方式
            string createType = Request["hfMemberCreateType"];
            // Only an exact match between the hidden field and the CreateBySelf value records a
            // self-created member. A missing or different value falls back to CreateOnPortal.
            if (createType == ((int)VAGMemberInfoEnum.Member.CreateType.CreateBySelf).ToString("d"))
            {
                member.Create_Type = ((int)VAGMemberInfoEnum.Member.CreateType.CreateBySelf).ToString("d");
            }
            else
            {
                member.Create_Type = ((int)VAGMemberInfoEnum.Member.CreateType.CreateOnPortal).ToString("d");
            }
            member.Got_MemberCard_Flag = ((int)VAGMemberInfoEnum.Member.GotCardFlag.No).ToString("d");
            member.Got_MemberCard_Date = Utils.DateHelper.NULL_DATE;
            member.ReleaseCard_Operator_Code = string.Empty;
            member.ReleaseCard_Operator_Name = string.Empty;
            member.Last_Charge_Date = Utils.DateHelper.NULL_DATE;
            member.Last_Consume_Date = Utils.DateHelper.NULL_DATE;
            member.Last_Login_Date = Utils.DateHelper.NULL_DATE;
            member.Membership_ExpirationDate = new DateTime(9999, 12, 31);//会员使用期限(默认永久，暂时忽略)
            member.Last_Cosume_ShopID = string.Empty;
            member.Remark = string.Empty;
            member.AccountBalance_Verification_Code = string.Empty;
            member.AccountPoints_Verification_Code = string.Empty;
            member.Status = ((int)VAGMemberInfoEnum.MemberStatus.Normal).ToString("d");
            member.Total_Charge_Amount = 0.0m;
            member.Total_Withdraw_Amount = 0.0m;
            member.Total_Consume_Amount = 0.0m;
            member.Total_PointCardCharge_Amount = 0.0m;
            member.Total_PointCardConsume_Amount = 0.0m;
            member.Total_BeDonated_Amount = 0.0m;
            member.Total_DonatedConsume_Amount = 0.0m;

            //添加
            try
            {
                //保存会员信息
                bool isSyscEnablePoint = true;
                // Create receives point sync switched on, a zero opening charge and zero points,
                // with no header parameters or extend columns.
                decimal total_Charge_Amount = 0.0m;
                int account_Points = 0;
                Dictionary<string, string> headerParams = null;
                List<VBasicSystemBasicEntities.BizEntityExtendColumnInfo> extendColumns = null;
                string errorInfo_CreateMember = null;
                if (!VAGMemberInfo.Member.Create(
                    member
                    , isSyscEnablePoint
                    , total_Charge_Amount
                    , account_Points
                    , this.SystemConfig
                    , null
                    , headerParams
                    , extendColumns
                    , out outMemberID
                    , out errorInfo_CreateMember
                    ))
                {
                    // When Create fails, its error text is returned unchanged, without the 01|
                    // prefix.
                    errorInfo = errorInfo_CreateMember;
                    return false;
                }

                //生成安全验证码
                string securitypassword = Utils.SecurityHelper.Encrypt(password, Utils.CryptProvider.MD5);
                // The sign is DESPlus over outMemberID|MD5(password)|timestamp. member_logintrans
                // recomputes it from the stored Password, so the pair matches when that stored
                // value equals this MD5 digest.
                DateTime timestampDateTime = DateTime.Now;
                // Invariant culture keeps the 12-digit yyyyMMddHHmm layout whatever the server
                // culture is, because member_logintrans reads it back by fixed positions. For
                // example, a stamp made at 10:07 local time ends in 1007.
                timestamp = timestampDateTime.ToString("yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture);
                string signContent = outMemberID + "|" + securitypassword + "|" + timestamp;
                sign = Utils.SecurityHelper.Encrypt(signContent, Utils.CryptProvider.DESPlus);

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
