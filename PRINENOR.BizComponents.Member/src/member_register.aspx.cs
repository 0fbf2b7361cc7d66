/*
 * Registers a new shop member and answers two AJAX requests: a mobile-number existence check and
 * the add itself. Page_Load switches on the act query value, and Add reads the posted form into
 * memberInfo. Add then checks the extension columns and required fields and fills in shop,
 * operator and card defaults before passing everything to member.Add. Without act, the first GET
 * preloads the shop, the extension columns, the default member level and the password-required
 * flag for the page to render.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member
{
    public partial class member_register : BasePage_Edit
    {
        /// <summary>
        /// Rebuilt from scratch at the start of every Add, so values never carry over between
        /// requests.
        /// </summary>
        public MemberBasicInfo memberInfo = new MemberBasicInfo();
        public Core.Business.Member member = new Core.Business.Member();
        /// <summary>
        /// Set on the first GET only; Add fetches its own local copy instead of relying on this
        /// field.
        /// </summary>
        public List<BizEntityExtendColumnInfo> extendColumns;
        public ShopInfo shopInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act turns the request into a data call that writes a short result and
            // returns before the normal page rendering runs.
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
                        // Reply protocol: 9 means no number was given, 0 means the number is free
                        // and 1 means a member already uses it. Response.End stops the request
                        // after each reply, so only one code is written.
                        string mobileNo = Request["mobileNo"];
                        if (string.IsNullOrEmpty(mobileNo))
                        {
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

                // Only the add action can reach here with isSucceed true; returnInfo carries the
                // error text that Add produced.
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

                shopInfo = Shop.GetEntity(ShopCode);
                extendColumns = member.GetExtendColumns();

                //获取默认会员级别
                DataTable dtMemberLevel = MemberLevelDict.GetDataList("Is_Default='" + ((int)MemberLevel.IsDefault.Yes).ToString("d") + "'", "Level_Code ASC");
                if (dtMemberLevel != null && dtMemberLevel.Rows.Count > 0)
                {
                    txtLevel.Text = dtMemberLevel.Rows[0]["Level_Name"].ToString();
                    txtLevel_hiddenValue.Value = dtMemberLevel.Rows[0]["Level_Code"].ToString();
                }

                // Written as 1 or 0 so that client script can know whether a password must be
                // entered before posting.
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

            Dictionary<string, string> dictExtendDatas = null;
            List<BizEntityExtendColumnInfo> extendColumns = member.GetExtendColumns();
            try
            {
                this.memberInfo.MemberName = StringHelper.HtmlEncode(Request.Form["txtName"]);
                this.memberInfo.Sex = Request.Form["ddlSex"];
                // A blank birth date is stored as DateHelper.NULL_DATE. Text that DateTime.Parse
                // rejects throws into the catch below and ends the add.
                this.memberInfo.BirthDate = Request.Form["txtBirthDate"].Trim() == "" ? DateHelper.NULL_DATE : DateTime.Parse(Request.Form["txtBirthDate"].Trim());
                this.memberInfo.Contact_Address = StringHelper.HtmlEncode(Request.Form["txtAddress"].Trim());
                this.memberInfo.MobileNo = Request.Form["txtMobileNo"].Trim();
                this.memberInfo.WeixinNo = Request.Form["txtWeixinNo"].Trim();
                this.memberInfo.Email = Request.Form["txtEmail"].Trim();
                memberInfo.Level_Code = Request.Form["txtLevel_hiddenValue"].Trim();
                // -9999 is turned into an empty code, which the required-level check further down
                // then rejects.
                if (memberInfo.Level_Code == "-9999")
                {
                    memberInfo.Level_Code = "";
                }
                // The card number is read only when member cards are enabled, and the
                // required-card check below applies only in that case too.
                if (this.SystemConfig.BizConfigInfo.MemberCard_Enabled)
                {
                    this.memberInfo.CardNo = Request.Form["txtCardNo"].Trim();
                }
                this.memberInfo.Introducer_Name = Request.Form["txtIntroducerName"].Trim();
                this.memberInfo.Introducer_ID = Request.Form["hfIntroducerID"].Trim();
                this.memberInfo.Salesman_Name = Request.Form["txtSalesmanName"].Trim();
                this.memberInfo.Salesman_Code = Request.Form["hfSalesmanCode"].Trim();
                this.memberInfo.IDCardNo = Request.Form["txtIDCardNo"];
                this.memberInfo.Photo = Request.Form["txtPhoto"];

                var province = Request.Form["province1"];
                var city = Request.Form["city1"];
                var zone = Request.Form["zone1"];
                // Each region value is posted as "code|name", for example "P01|North" gives code
                // P01 and name North. A value without a '|' throws at index 1 and is reported
                // through the outer catch.
                if (!string.IsNullOrEmpty(province))
                {
                    memberInfo.Province_Code = province.Split('|')[0];
                    memberInfo.Province_Name = province.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(city))
                {
                    memberInfo.City_Code = city.Split('|')[0];
                    memberInfo.City_Name = city.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(zone))
                {
                    memberInfo.District_Code = zone.Split('|')[0];
                    memberInfo.District_Name = zone.Split('|')[1];
                }
                this.memberInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"].Trim());

                pwd = Request.Form["pwd"] ?? Request.QueryString["pwd"]; //未使用密码框
                this.memberInfo.Password = pwd;

                //扩展数据
                dictExtendDatas = new Dictionary<string, string>();
                // Every posted field whose name starts with ex_ (in any letter case) is an
                // extension column value. Its display title comes from the companion field
                // hf_Title_ plus the same key.
                string[] keys = Request.Form.AllKeys;
                foreach (var key in keys)
                {
                    if (key.ToLower().StartsWith("ex_"))
                    {
                        string columnName = key;
                        string columnValue = Request.Form[key];
                        string columnTitle = Request.Form["hf_Title_" + key];

                        // These four characters are removed before validation, so "12,5" becomes
                        // "125" and then passes the integer check.
                        columnValue = columnValue.Replace("'", ""); //过滤
                        columnValue = columnValue.Replace(",", "");  //过滤
                        columnValue = columnValue.Replace("=", "");  //过滤
                        columnValue = columnValue.Replace("|", "");  //过滤

                        //校验：是否为空、是否类型匹配
                        string rule_columnDataType = "";
                        // Matching is by exact Col_Name. A field with no matching rule keeps an
                        // empty data type, skips all checks, and is still stored.
                        BizEntityExtendColumnInfo ruleInfo = extendColumns.Find(p => p.Col_Name == key);
                        if (ruleInfo != null)
                        {
                            rule_columnDataType = ruleInfo.Col_DataType;
                            if (ruleInfo.Col_CanBeNull != "1" && string.IsNullOrEmpty(columnValue))
                            {
                                errorInfo = "01|[" + columnTitle + "]不能为空!";
                                return false;
                            }
                        }
                        // Type codes: 4 date, 2 integer, 3 decimal. Empty values pass the format
                        // checks; only the null rule above rejects them.
                        if (rule_columnDataType == "4") //日期型
                        {
                            if (!string.IsNullOrEmpty(columnValue) && !DataValidator.IsDateTime(columnValue))
                            {
                                errorInfo = "01|[" + columnTitle + "]格式不正确!";
                                return false;
                            }
                        }
                        else if (rule_columnDataType == "2") //整数
                        {
                            if (!string.IsNullOrEmpty(columnValue))
                            {
                                try
                                {
                                    int.Parse(columnValue);
                                }
                                catch
                                {
                                    errorInfo = "01|[" + columnTitle + "]格式不正确!";
                                    return false;
                                }
                            }
                        }
                        else if (rule_columnDataType == "3") //小数
                        {
                            if (!string.IsNullOrEmpty(columnValue))
                            {
                                try
                                {
                                    decimal.Parse(columnValue);
                                }
                                catch
                                {
                                    errorInfo = "01|[" + columnTitle + "]格式不正确!";
                                    return false;
                                }
                            }
                        }

                        dictExtendDatas.Add(columnName, columnValue);
                    }
                }

                //校验
                if (string.IsNullOrEmpty(memberInfo.MemberName))
                {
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

                // The password rules apply only when the configuration requires one. For example,
                // a 5-character password is rejected and a 6-character one is accepted.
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
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            try
            {
                // A new member always starts with zero balance and zero points; Create_Date and
                // Operate_Date share the same instant.
                this.memberInfo.Account_Balance = 0;
                this.memberInfo.Account_Points = 0;
                this.memberInfo.Create_Date = DateTime.Now;
                this.memberInfo.Operate_Date = this.memberInfo.Create_Date;
                this.memberInfo.Operator_Code = this.EmployeeID;
                this.memberInfo.Operator_Name = this.EmployeeName;
                this.memberInfo.Shop_Code = this.ShopCode;
                this.memberInfo.Shop_Name = this.ShopName;
                this.memberInfo.Create_Type = ((int)Entities.Enums.Member.CreateType.CreateInShop).ToString("d"); //来源-门店后台操作
                // When cards are enabled the card counts as issued now, because the card number
                // was required above. Otherwise the flag is No and the date is NULL_DATE.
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
                this.memberInfo.Last_Consume_Date = DateHelper.NULL_DATE;
                this.memberInfo.Last_Charge_Date = DateHelper.NULL_DATE;//上次充值日期
                this.memberInfo.Last_Login_Date = DateHelper.NULL_DATE;//上次登录日期
                // Membership starts with no expiry (MAX_DATE), and the last-activity dates are set
                // to NULL_DATE.
                this.memberInfo.Membership_ExpirationDate = DateHelper.MAX_DATE; //会员有效期
                this.memberInfo.Last_Cosume_ShopID = "";
                this.memberInfo.Status = ((int)MemberStatus.Normal).ToString("d"); //状态-正常

                string newID = null;
                string newCardNo = "";

                decimal addPoints = 0.0M;
                int badge = 0;

                // No opening points or badge value are granted at registration. The extension
                // values and their column rules are passed along so member.Add can store them.
                bool result = member.Add(this.memberInfo, true, addPoints, badge, this.SystemConfig, this.SystemTicket, dictExtendDatas, extendColumns, out newCardNo, out newID);

                if (result)
                {
                    return true;
                }
                else
                {
                    // On failure the newID out value carries the message from member.Add, and it
                    // is returned as errorInfo.
                    errorInfo = newID;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
