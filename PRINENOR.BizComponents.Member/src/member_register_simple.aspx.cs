/*
 * Registers a new member from a short in-shop form and answers a mobile-number lookup, both as
 * asynchronous calls to this same page. Page_Load routes on the act query value. For add, Add
 * reads the name, mobile number, optional card number and password, and takes the member level
 * from the default-level dictionary rows. It validates these, fills every other field with fixed
 * starting values and the current employee and shop, then calls Member.Add, and the result goes
 * back through ResponseOk or ResponseError. For checkMobileNo a single digit is written; without
 * act, a first load only passes the password requirement to the page.
 */
using System;
using System.Data;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member
{
    public partial class member_register_simple : BasePage_Edit
    {
        /// <summary>
        /// Replaced with a fresh instance at the start of every Add call, so values from an earlier
        /// object never carry over into a new registration.
        /// </summary>
        public MemberBasicInfo memberInfo = new MemberBasicInfo();
        /// <summary>
        /// One business object serves both the mobile-number check in Page_Load and the insert at
        /// the end of Add.
        /// </summary>
        private Core.Business.Member member = new Core.Business.Member();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act turns the request into an asynchronous call; it is answered and
            // returned from before the postback branch below is reached.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isSucceed = false;
                string returnInfo = null;

                switch (act)
                {
                    case "add":
                        isSucceed = this.Add(out returnInfo);
                        break;
                    case "checkMobileNo":
                        // Read through Request rather than Request.Form, so the number may come
                        // from either the query string or the posted form.
                        string mobileNo = Request["mobileNo"];
                        if (string.IsNullOrEmpty(mobileNo))
                        {
                            // Replies are single digits: 9 for a missing number, 0 when no member
                            // has it, 1 when one does. Response.End stops the request after each
                            // write, so the result handling below is not reached.
                            Response.Write("9");
                            Response.End();
                        }

                        if (!member.ExistsByMobileNo(mobileNo))
                        {
                            Response.Write("0");
                        }
                        else
                        {
                            Response.Write("1");
                        }
                        Response.End();
                        break;
                }

                // Any act other than add and checkMobileNo leaves isSucceed false and returnInfo
                // null, so it reaches ResponseError with no message text.
                if (isSucceed)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        returnInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(returnInfo);
                }
                return;
            }

            if (!Page.IsPostBack)
            {
                #region 加载方法事件

                // Set only on the first load; the hidden field carries 1 or 0 so the page script
                // knows whether a password must be entered.
                hfMustCreatePassword.Value = SystemConfig.BizConfigInfo.Must_Create_Password ? "1" : "0";
                #endregion
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            this.memberInfo = new MemberBasicInfo();

            #region 获取表单提交数据并校验

            string pwd = string.Empty;
            try
            {
                // The name is HTML-encoded before validation, so the empty check below tests the
                // encoded text.
                this.memberInfo.MemberName = StringHelper.HtmlEncode(Request.Form["txtName"]);  //姓名
                this.memberInfo.Sex = "";
                this.memberInfo.BirthDate = DateHelper.NULL_DATE;
                this.memberInfo.Contact_Address = "";
                // If the txtMobileNo field is absent, Trim throws, and the catch below reports
                // that as a data assignment and validation failure.
                this.memberInfo.MobileNo = Request.Form["txtMobileNo"].Trim();
                this.memberInfo.Email = "";

                // Matches Is_Default against the numeric string of MemberLevel.IsDefault.Yes and
                // sorts by Level_Value ascending, so the row used is the default level with the
                // lowest Level_Value.
                DataTable dtMemberLevel = MemberLevelDict.GetDataList("Is_Default='" + ((int)MemberLevel.IsDefault.Yes).ToString("d") + "'", "Level_Value ASC");
                if (dtMemberLevel == null || dtMemberLevel.Rows.Count == 0)
                {
                    errorInfo = "01|系统未设置默认会员级别，请设置后再进行登记!";
                    return false;
                }
                memberInfo.Level_Code = dtMemberLevel.Rows[0]["Level_Code"].ToString();

                // The card number is read only when member cards are enabled; otherwise CardNo
                // keeps the value MemberBasicInfo starts with.
                if (this.SystemConfig.BizConfigInfo.MemberCard_Enabled)
                {
                    this.memberInfo.CardNo = Request.Form["txtCardNo"].Trim(); //会员卡号
                }
                this.memberInfo.Introducer_Name = ""; //介绍人名称
                this.memberInfo.Introducer_ID = ""; //介绍人ID
                this.memberInfo.Salesman_Name = "";
                this.memberInfo.Salesman_Code = "";
                this.memberInfo.IDCardNo = ""; //身份证号

                this.memberInfo.Remark = ""; //备注

                // The form field wins and the query string is used only when the form has no pwd
                // field; the value may stay null when no password is required.
                pwd = Request.Form["pwd"] ?? Request.QueryString["pwd"]; //未使用密码框
                this.memberInfo.Password = pwd;

                //校验
                if (string.IsNullOrEmpty(memberInfo.MemberName))
                {
                    // Checks run in a fixed order (name, card, mobile, level, password) and stop
                    // at the first failure; each validation message starts with 01| while the
                    // exception messages of this method do not.
                    errorInfo = "01|[姓名]该项不能为空!";
                    return false;
                }
                if (SystemConfig.BizConfigInfo.MemberCard_Enabled && string.IsNullOrEmpty(memberInfo.CardNo))
                {
                    errorInfo = "01|[会员卡号]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(memberInfo.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(memberInfo.Level_Code))
                {
                    errorInfo = "01|[会员级别]该项不能为空!";
                    return false;
                }
                // Password rules apply only when the configuration demands a password: it must be
                // non-empty and at least 6 characters, so 12345 is refused and 123456 passes.
                if (SystemConfig.BizConfigInfo.Must_Create_Password)
                {
                    if (string.IsNullOrEmpty(pwd))
                    {
                        errorInfo = "01|密码不能为空!";
                        return false;
                    }
                    if (pwd.Length < 6)
                    {
                        errorInfo = "01|密码长度不能少于6位！";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading the form or the level table ends registration here
                // with this prefix plus the exception message.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            try
            {
                this.memberInfo.Photo = "";
                this.memberInfo.WeixinNo = "";

                // A new member starts with zero balance and zero points.
                this.memberInfo.Account_Balance = 0;
                this.memberInfo.Account_Points = 0;
                // Operate_Date copies Create_Date so both hold the same instant rather than two
                // separate DateTime.Now readings.
                this.memberInfo.Create_Date = DateTime.Now;
                this.memberInfo.Operate_Date = this.memberInfo.Create_Date;
                this.memberInfo.Operator_Code = this.EmployeeID;
                this.memberInfo.Operator_Name = this.EmployeeName;
                this.memberInfo.Shop_Code = this.ShopCode;
                this.memberInfo.Shop_Name = this.ShopName;
                // Enum values are stored as their numeric strings through ToString("d").
                this.memberInfo.Create_Type = ((int)Entities.Enums.Member.CreateType.CreateInShop).ToString("d"); //来源-门店后台操作
                // With cards enabled the member is marked as holding a card from now; otherwise
                // the flag is No and the date is DateHelper.NULL_DATE.
                if (this.SystemConfig.BizConfigInfo.MemberCard_Enabled)
                {
                    this.memberInfo.Got_MemberCard_Flag = ((int)Entities.Enums.Member.GotCardFlag.Yes).ToString("d"); //领卡标记-已领卡
                    this.memberInfo.Got_MemberCard_Date = DateTime.Now; //领卡日期-当前时间
                }
                else
                {
                    this.memberInfo.Got_MemberCard_Flag = ((int)Entities.Enums.Member.GotCardFlag.No).ToString("d"); //会员卡功能未启用
                    this.memberInfo.Got_MemberCard_Date = DateHelper.NULL_DATE;
                }
                this.memberInfo.ReleaseCard_Operator_Code = this.EmployeeID;//领卡操作人
                this.memberInfo.ReleaseCard_Operator_Name = this.EmployeeName;
                // Activity dates start at DateHelper.NULL_DATE and membership expiry at
                // DateHelper.MAX_DATE for every new member.
                this.memberInfo.Last_Consume_Date = DateHelper.NULL_DATE;
                this.memberInfo.Last_Charge_Date = DateHelper.NULL_DATE;//上次充值日期
                this.memberInfo.Last_Login_Date = DateHelper.NULL_DATE;//上次登录日期
                this.memberInfo.Membership_ExpirationDate = DateHelper.MAX_DATE; //会员有效期
                this.memberInfo.Last_Cosume_ShopID = "";
                this.memberInfo.Status = "1"; //状态-正常

                string newID = null;
                string newCardNo = "";

                decimal addPoints = 0.0M;
                int badge = 0;

                // Zero points and a zero badge are passed along with the configuration and ticket
                // of the current session.
                bool result = member.Add(this.memberInfo, true, addPoints, badge, this.SystemConfig, this.SystemTicket, null, null, out newCardNo, out newID);

                if (result)
                {
                    return true;
                }
                else
                {
                    // On failure Member.Add's newID output carries the error text, so it is
                    // returned as the message.
                    errorInfo = newID;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Kept apart from the validation prefix so insert failures can be told from form
                // problems.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
