/*
 * Handles the member registration page in two modes. A request with no act renders the form and,
 * on first load, fills the level box from the default member level. A request carrying act runs a
 * command and answers through ResponseOk or ResponseError instead of rendering. Add reads the
 * posted form fields into memberInfo, HTML-encodes the free-text ones and checks the required
 * ones. It then fills the fields the system owns (operator, shop, zero balances, timestamps,
 * status) and hands the record to Member.Add, passing any error text back through its out
 * parameter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.member
{
    public class member_register : BasePage_Edit
    {
        #region 控件引用
        //html标签与容器控件
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected global::System.Web.UI.WebControls.Literal litEditResult;
        protected global::PRINENOR.Controls.TextBox txtCardNo;
        protected global::PRINENOR.Controls.TextBox txtName;
        protected global::PRINENOR.Controls.TextBox txtBirthDate;
        protected global::PRINENOR.Controls.TextBox txtMobileNo;
        protected global::PRINENOR.Controls.TextBox txtWeixinNo;
        protected global::PRINENOR.Controls.TextBox txtEmail;
        protected global::PRINENOR.Controls.TextBox txtLevel;

        protected global::PRINENOR.Controls.TextBox txtIDCardNo;
        protected global::PRINENOR.Controls.TextBox txtPhoto;
        protected global::PRINENOR.Controls.TextBox txtAddress;
        protected global::PRINENOR.Controls.TextBox txtRemark;

        //非HTML可编辑控件初始化
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        protected HiddenField txtLevel_hiddenValue;
        protected DropDownList ddlSex;
        protected TextBox txtIntroducerName;

        protected TextBox txtSalesmanName;
        protected HiddenField hfSalesmanCode;
        protected HiddenField hfKey;
        protected HiddenField hfIntroducerID;
        #endregion
        /// <summary>
        /// Add replaces this instance on every call, so the initializer's object is only seen by
        /// code that reads the field before Add runs.
        /// </summary>
        public MemberBasicInfo memberInfo = new MemberBasicInfo();
        protected void Page_Load(object sender, EventArgs e)
        {
            // The presence of act switches the request into a command call; without it the page
            // falls through to normal form initialization.
            string act = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region 解析请求操作
                // Lowercased so that "ADD" and "Add" match the same case label.
                act = act.ToLower();
                bool isSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        isSuccess = Add(out errorInfo);
                        break;
                }

                // Only "add" can set isSuccess, so every other act value ends up in the error
                // branch.
                if (isSuccess)
                {
                    ResponseOk();
                }
                else
                {
                    // A failed add keeps the message Add produced; any other act has its message
                    // replaced by the unknown-value text.
                    if (act != "add")
                        errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
                }
                #endregion

                // Stops here so a command call never runs the form initialization below.
                return;
            }

            #region 初始化窗体值
            // Runs only on the first GET, so a level the user has picked is not overwritten on
            // postback.
            if (!this.Page.IsPostBack)
            {
                // IsDefault.Yes is formatted with "d", so the filter compares against its numeric
                // value; ordering by Level_Code makes the lowest code win when several levels are
                // marked default.
                DataTable dt = new MemberLevelDict().GetDataList("Is_Default='" +
                    MemberLevel.IsDefault.Yes.ToString("d") + "'", "Level_Code ASC");
                if (dt != null && dt.Rows.Count > 0)
                {
                    txtLevel.Text = dt.Rows[0]["Level_Name"].ToString();
                    // The code goes into the hidden field, which Add reads back as Level_Code; the
                    // visible box only shows the name.
                    txtLevel_hiddenValue.Value = dt.Rows[0]["Level_Code"].ToString();
                }
            }
            #endregion
        }
        Member member = new Member();

        /// <summary>
        /// 添加数据
        /// </summary>
        private bool Add(out string errorInfo)
        {
            #region 数据及赋值校验

            errorInfo = string.Empty;

            memberInfo = new MemberBasicInfo();

            #region 数据赋值与校验

            try
            {
                // Name, address and remark are HTML-encoded before storage; the other text fields
                // are stored trimmed but as typed.
                memberInfo.MemberName = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtName"]);
                memberInfo.Sex = Request.Form["ddlSex"];
                // An empty birth date becomes DateHelper.NULL_DATE. Unparseable text makes
                // DateTime.Parse throw, and a field absent from the post is null so Trim throws;
                // both land in the catch below as an assignment failure.
                memberInfo.BirthDate = Request.Form["txtBirthDate"].Trim() == "" ? DateHelper.NULL_DATE
                    : DateTime.Parse(Request.Form["txtBirthDate"].Trim());

                memberInfo.Contact_Address = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtAddress"].Trim());
                memberInfo.MobileNo = Request.Form["txtMobileNo"].Trim();

                memberInfo.WeixinNo = Request.Form["txtWeixinNo"].Trim();

                memberInfo.Email = Request.Form["txtEmail"].Trim();

                memberInfo.Level_Code = Request.Form["txtLevel_hiddenValue"].Trim();
                // The value -9999 is cleared to empty, so it is then refused by the required-level
                // check further down.
                if (memberInfo.Level_Code == "-9999")
                {
                    memberInfo.Level_Code = "";
                }

                memberInfo.CardNo = Request.Form["txtCardNo"].Trim();

                memberInfo.Introducer_Name = Request.Form["txtIntroducerName"].Trim();
                memberInfo.Introducer_ID = Request.Form["hfIntroducerID"].Trim();
                memberInfo.Salesman_Name = Request.Form["txtSalesmanName"].Trim();
                memberInfo.Salesman_Code = Request.Form["hfSalesmanCode"].Trim();
                memberInfo.IDCardNo = Request.Form["txtIDCardNo"];
                memberInfo.Photo = Request.Form["txtPhoto"];

                string province = Request.Form["province1"];
                string city = Request.Form["city1"];
                string zone = Request.Form["zone1"];

                #region 冗余格式化存储

                // Each region field is posted as "code|name", for example "44|Guangdong", which
                // gives the code "44" and the name "Guangdong". A value without '|' makes index 1
                // throw, which is reported through the catch below.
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
                #endregion
                memberInfo.Remark = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtRemark"].Trim());

                #region 由于界面预览需求,不能使用validator校验来指示由前台传送"abc"到后台,必须再此进行后台校验
                // The required checks run only after every field is assigned, in the order name,
                // card number, mobile number, level. Only the first empty field is reported.
                if (string.IsNullOrEmpty(memberInfo.MemberName))
                {
                    errorInfo = "01|[姓名]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(memberInfo.CardNo))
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
                #endregion

                #endregion


            }
            catch (Exception exp)
            {
                // Any exception raised while reading or parsing the form is turned into a prefixed
                // message, so the caller only ever sees false plus text.
                errorInfo = "数据赋值及校验失败：" + exp.Message;

                return false;
            }

            #endregion

            #region 执行操作

            try
            {
                // Everything from here on is set by the server, not the form: an empty password,
                // zero balance and points, and NULL_DATE for the last consume and charge dates.
                memberInfo.Password = "";
                memberInfo.Account_Balance = 0m;
                memberInfo.Account_Points = 0;
                memberInfo.Create_Date = DateTime.Now;
                // Copies the same DateTime value, so creation and operation times are exactly
                // equal for a new member.
                memberInfo.Operate_Date = memberInfo.Create_Date;
                // The operator and shop come from the logged-in context supplied by the base page.
                memberInfo.Operator_Code = this.EmployeeID;
                memberInfo.Operator_Name = this.EmployeeName;
                memberInfo.Shop_Code = base.ShopCode;
                memberInfo.Shop_Name = base.ShopName;
                memberInfo.Last_Consume_Date = DateHelper.NULL_DATE;
                memberInfo.Last_Charge_Date = DateHelper.NULL_DATE;
                memberInfo.Last_Cosume_ShopID = "";
                // Casting to int and then formatting with "d" stores the status as its decimal
                // digits.
                memberInfo.Status = ((int)MemberStatus.Normal).ToString("d");

                string newMemberUID = "";
                string errorDesc = null;

                // The outcome depends only on the returned flag; when it is false, the business
                // layer's error text is passed through unchanged.
                bool success = member.Add(memberInfo, 0.0m, 0, base.SystemConfig, out newMemberUID, out errorDesc);
                if (!success)
                {
                    errorInfo = errorDesc;
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                // Exceptions thrown inside Member.Add are reported with their own prefix, which
                // keeps them distinct from form-validation failures.
                errorInfo = "执行添加时发生异常：" + exp.Message;
                return false;
            }
            #endregion
        }
    }
}
