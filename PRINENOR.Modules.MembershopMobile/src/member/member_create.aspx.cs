/*
 * Quickly registers a new shop member and answers two Ajax-style requests on the same page.
 * Page_Load branches on the "act" query value: "add" runs Add, which reads the posted form, checks
 * it, fills the remaining member fields with defaults and calls Member.Create, while
 * "checkMobileNo" reports whether a mobile number is already registered. Without "act", the first
 * load fills the level dropdown, the password-required flag and an optional card number. The
 * memberInfo field is rebuilt by each add request.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using MemberEnums = PRINENOR.BizComponents.Member.Entities.Enums.Member;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.member
{
    /// <summary>
    /// 会员中台会员快速登记
    /// </summary>
    public class member_create : BasePage_Admin
    {
        #region 页面参数

        /// <summary>
        /// 会员信息
        /// </summary>
        public MemberBasicInfo memberInfo;

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            // Any non-empty act makes this an Ajax request, which returns before the page setup
            // below runs.
            if (!string.IsNullOrEmpty(act))
            {
                #region Ajax处理

                bool ifOpSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        string memberID = null;
                        // Response.End stops the request after "ok|" and the new ID are written,
                        // so only a failed add reaches the shared reply below, carrying errorInfo.
                        ifOpSuccess = Add(out memberID, out errorInfo);
                        if (ifOpSuccess)
                        {
                            Response.Write("ok|" + memberID);
                            Response.End();
                        }
                        break;
                    case "checkMobileNo":
                        {
                            // Replies with one digit: "9" when no number is given, "0" when it is
                            // free and "1" when a member already has it.
                            string mobileNo = Request["mobileNo"];
                            if (string.IsNullOrEmpty(mobileNo))
                            {
                                Response.Write("9");
                            }
                            else
                            {
                                bool isExisted = Member.ExistsByMobileNo(mobileNo);
                                if (!isExisted)
                                {
                                    Response.Write("0");
                                }
                                else
                                {
                                    Response.Write("1");
                                }
                            }
                            // Ending here keeps the shared ResponseOk/ResponseError reply below
                            // from being appended to the digit.
                            Response.End();
                        }
                        break;
                    default:
                        // ifOpSuccess stays false, so this message goes out through ResponseError.
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (ifOpSuccess)
                {
                    this.ResponseOk();
                }
                else
                {
                    this.ResponseError(errorInfo);
                }
                return;
                #endregion
            }

            // Setup runs only on the first request; on postback the controls keep their posted
            // state.
            if (!Page.IsPostBack)
            {
                this.LoadMemberLevels();
                // Exposes the password setting to the page as "1" or "0".
                this.hfMustCreatePassword.Value = SystemConfig.BizConfigInfo.Must_Create_Password ? "1" : "0";
                string cardNo = Request.QueryString["cardNo"];
                if (!string.IsNullOrEmpty(cardNo))
                {
                    this.txtCardNo.Text = cardNo;
                }
            }
        }

        private void LoadMemberLevels()
        {
            // ToString("d") writes the enum's numeric value, which is what the Status column is
            // compared against.
            string strCondition = "Status='" + DictDataStatus.Enabled.ToString("d") + "'";
            DataTable dt = MemberLevelDict.GetDataList(strCondition, "Level_Code ASC");
            ddlMemberLevels.DataSource = dt;
            ddlMemberLevels.DataTextField = "Level_Name";
            // The bound value is the level code, and Add reads it back from the posted
            // "ddlMemberLevels" field.
            ddlMemberLevels.DataValueField = "Level_Code";
            ddlMemberLevels.DataBind();
        }

        /// <summary>
        /// 执行添加操作
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string memberID, out string errorInfo)
        {
            // Returns true with memberID set, or false with errorInfo. Input errors start with
            // "01|", while exception text and Create's status code are returned as they are.
            memberID = string.Empty;
            errorInfo = string.Empty;

            memberInfo = new MemberBasicInfo();

            #region 数据赋值及校验

            string inputPassword = string.Empty;

            // A missing form field makes Trim throw on null, and the catch below reports that as a
            // check failure instead of a page error.
            try
            {
                // The name is HTML-encoded before it is stored, so the empty check further down
                // runs on the encoded text.
                memberInfo.MemberName = StringHelper.HtmlEncode(Request.Form["txtName"]);
                memberInfo.Sex = Request.Form["rblSex"];
                memberInfo.BirthDate = DateHelper.NULL_DATE;
                memberInfo.Contact_Address = "";
                memberInfo.MobileNo = Request.Form["txtMobileNo"].Trim();
                memberInfo.Email = "";
                memberInfo.Level_Code = Request.Form["ddlMemberLevels"].Trim();
                if (SystemConfig.BizConfigInfo.MemberCard_Enabled)
                {
                    // The card number is read only when cards are enabled, and only then is it
                    // required below.
                    memberInfo.CardNo = Request.Form["txtCardNo"].Trim();
                }
                memberInfo.Introducer_Name = "";
                memberInfo.Introducer_ID = "";
                memberInfo.Salesman_Name = "";
                memberInfo.Salesman_Code = "";
                memberInfo.IDCardNo = "";
                memberInfo.Remark = Request.Form["txtRemark"].Trim();

                // The password comes from the form, or from the query string when the form has
                // none.
                inputPassword = Request.Form["pwd"] ?? Request.QueryString["pwd"];
                memberInfo.Password = inputPassword;

                // Checks run in order and stop at the first failure. With both name and mobile
                // empty, only the name message is returned.
                if (string.IsNullOrEmpty(memberInfo.MemberName))
                {
                    errorInfo = "01|[姓名] 不能为空!";
                    return false;
                }
                if (SystemConfig.BizConfigInfo.MemberCard_Enabled && string.IsNullOrEmpty(memberInfo.CardNo))
                {
                    errorInfo = "01|[会员卡号] 不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(memberInfo.MobileNo))
                {
                    errorInfo = "01|[手机号] 不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(memberInfo.Level_Code))
                {
                    errorInfo = "01|[会员级别] 不能为空!";
                    return false;
                }
                // Password rules apply only when configured: "12345" is rejected and "123456"
                // passes. Otherwise an empty or missing password is accepted.
                if (SystemConfig.BizConfigInfo.Must_Create_Password)
                {
                    if (string.IsNullOrEmpty(inputPassword))
                    {
                        errorInfo = "01|[密码] 不能为空!";
                        return false;
                    }
                    if (inputPassword.Length < 6)
                    {
                        errorInfo = "01|[密码长度] 不能少于6位！";
                        return false;
                    }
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
                memberInfo.Photo = "";//会员头像照片
                memberInfo.WeixinNo = "";

                memberInfo.Account_Balance = 0;
                memberInfo.Account_Points = 0;

                // Both dates share one timestamp, so a new member's creation and operation dates
                // match.
                memberInfo.Create_Date = DateTime.Now;
                memberInfo.Operate_Date = memberInfo.Create_Date;
                // Operator and shop come from the current page's employee and shop properties.
                memberInfo.Operator_Code = this.EmployeeID;
                memberInfo.Operator_Name = this.EmployeeName;
                memberInfo.Shop_Code = this.ShopCode;
                memberInfo.Shop_Name = this.ShopName;
                memberInfo.Create_Type = MemberEnums.CreateType.CreateInShop.ToString("d");

                // Whether a card was issued follows the card setting. NULL_DATE stands for "no
                // date", as it does for the consume, charge and login dates below.
                if (SystemConfig.BizConfigInfo.MemberCard_Enabled)
                {
                    memberInfo.Got_MemberCard_Flag = MemberEnums.GotCardFlag.Yes.ToString("d");
                    memberInfo.Got_MemberCard_Date = DateTime.Now;
                }
                else
                {
                    memberInfo.Got_MemberCard_Flag = MemberEnums.GotCardFlag.No.ToString("d");
                    memberInfo.Got_MemberCard_Date = DateHelper.NULL_DATE;
                }

                memberInfo.ReleaseCard_Operator_Code = this.EmployeeID;
                memberInfo.ReleaseCard_Operator_Name = this.EmployeeName;

                memberInfo.Last_Consume_Date = DateHelper.NULL_DATE;
                memberInfo.Last_Charge_Date = DateHelper.NULL_DATE;

                memberInfo.Last_Login_Date = DateHelper.NULL_DATE;

                // MAX_DATE is used as the expiry date.
                memberInfo.Membership_ExpirationDate = DateHelper.MAX_DATE;

                memberInfo.Last_Cosume_ShopID = "";
                memberInfo.Status = "1";


                string statusCode = null;

                decimal deposit = 0.0M;
                int cycle = 0;
                // A new member starts with zero deposit and cycle, and activation is turned on for
                // Create.
                bool enableActivation = true;

                bool opResult = Member.Create(memberInfo, enableActivation,
                    deposit, cycle, this.SystemConfig, this.SystemTicket,
                    null, null, out memberID, out statusCode);

                // On failure Create's status code becomes errorInfo, which Page_Load sends through
                // ResponseError.
                if (opResult) return true;

                errorInfo = statusCode;
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions from building or creating the member become a message and are not
                // rethrown.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }

        }

        #region 页面控件声明

        /// <summary>
        /// Control fields bound to the page markup. Add reads the submitted values by the same
        /// names from Request.Form rather than through these fields.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtCardNo;
        protected PRINENOR.Controls.TextBox txtMobileNo;
        protected PRINENOR.Controls.TextBox txtName;
        protected System.Web.UI.WebControls.RadioButtonList rblSex;
        protected System.Web.UI.WebControls.DropDownList ddlMemberLevels;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected System.Web.UI.WebControls.HiddenField hfMustCreatePassword;
        protected PRINENOR.Controls.TextBox txtPassword;
        protected PRINENOR.Controls.TextBox txtPasswordConfirm;
        #endregion
    }
}
