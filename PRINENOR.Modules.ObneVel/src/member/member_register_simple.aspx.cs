/*
 * Registers a new member from only card number, name and mobile, posted by Ajax with act=add. Add
 * builds a fresh MemberBasicInfo, fills the three posted fields, looks up the default member level
 * and validates. It then sets account defaults and operator and shop details from the base page.
 * Last it calls Member.Add with a zero card cost, zero valid days and the system config. Failures
 * come back as errorInfo and go out through ResponseError; success answers with ResponseOk. A
 * request without act does nothing in Page_Load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;

namespace PRINENOR.Modules.ObneVel.member
{
    /// <summary>
    /// Quick registration needs only card number, name and mobile. Every other field is filled with
    /// an empty or default value.
    /// </summary>
    public class member_register_simple : BasePage_Edit
    {
        /// <summary>
        /// 会员基本信息实体定义
        /// </summary>
        public MemberBasicInfo memberInfo = new MemberBasicInfo();

        /// <summary>
        /// Business object that performs the insert.
        /// </summary>
        private Member member = new Member();        

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected System.Web.UI.WebControls.Literal litEditResult;
        protected PRINENOR.Controls.TextBox txtCardNo;
        protected PRINENOR.Controls.TextBox txtName;
        protected PRINENOR.Controls.TextBox txtMobileNo;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        /// <summary>
        /// 页面装载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //参数
            string paramAct = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(paramAct))
            {
                //Ajax的Action值
                paramAct = paramAct.ToLower();

                //执行操作
                bool added = false;
                string errorInfo = null;
                switch (paramAct)
                {
                    // Only "add" is handled. Another act ends in ResponseError with a null
                    // errorInfo.
                    case "add":
                        added = Add(out errorInfo);                        
                        break;
                }

                if (added)
                {
                    this.ResponseOk();
                }
                else
                {
                    //值无效
                    if (string.IsNullOrEmpty(paramAct))
                    {
                        errorInfo = "未知的参数值：act=" + paramAct;
                    }
                    this.ResponseError(errorInfo);
                }
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo">错误信息(out)</param>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // Starts from a fresh entity, so any field not set below keeps the MemberBasicInfo
            // default.
            memberInfo = new MemberBasicInfo();

            //赋值
            try
            {
                // The name is stored HTML-encoded, the same form the edit page decodes before
                // showing it.
                memberInfo.MemberName = StringHelper.HtmlEncode(Request.Form["txtName"]);
                memberInfo.Sex = ""; 
                memberInfo.BirthDate = DateHelper.NULL_DATE;
                memberInfo.Contact_Address = "";        
                // Trim throws if the field is not posted, and the catch reports that as a
                // validation failure.
                memberInfo.MobileNo = Request.Form["txtMobileNo"].Trim();                
                memberInfo.Email = "";

                MemberLevelDict levelDict=new MemberLevelDict();
                // "d" formats the enum's integer value as plain decimal text for the Is_Default
                // filter. Sorting by Level_Code ascending decides which matching row comes first.
                DataTable dt =
                    levelDict.GetDataList("Is_Default='" + ((int)MemberLevel.IsDefault.Yes).ToString("d") + "'", "Level_Code ASC");
                // Registration cannot go ahead without a default level, so the missing setting is
                // reported.
                if (dt == null || dt.Rows.Count == 0)
                {
                    errorInfo="01|系统未设置默认会员级别，请设置后再进行登记!";
                    return false;
                }
                // With several default levels the first row wins: default codes "05" and "02" give
                // Level_Code "02".
                memberInfo.Level_Code = dt.Rows[0]["Level_Code"].ToString();

                memberInfo.CardNo = Request.Form["txtCardNo"].Trim();
                memberInfo.Introducer_Name = "";
                memberInfo.Introducer_ID = "";
                memberInfo.Salesman_Name = "";
                memberInfo.Salesman_Code = "";
                memberInfo.IDCardNo = "";
               
                //备注
                memberInfo.Remark = "";

                // The level lookup runs before these checks, so a missing default level is
                // reported even when name, card or mobile is also empty. Checks run in the order
                // name, card number, mobile, level, and only the first failure is returned.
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

                // Catches a default level row whose Level_Code is empty.
                if (string.IsNullOrEmpty(memberInfo.Level_Code))
                {
                    errorInfo = "01|[会员级别]该项不能为空!";
                    return false;
                }
                
            }
            catch (System.Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }


            // A second try keeps exceptions from Member.Add reported as add failures, apart from
            // assignment and validation errors.
            try
            {
                //photo
                memberInfo.Photo = "";               
                memberInfo.WeixinNo = "";
                memberInfo.Password = "";
                // A new account starts with zero balance, zero points and NORMAL status, and has
                // no consumption or charge dates yet.
                memberInfo.Account_Balance = 0.0M;
                memberInfo.Account_Points = 0;
                memberInfo.Create_Date = DateTime.Now;
                // The create and operate dates are the same moment.
                memberInfo.Operate_Date = memberInfo.Create_Date;
                // Operator and shop details come from the BasePage_Edit base properties.
                memberInfo.Operator_Code = base.EmployeeID;
                memberInfo.Operator_Name = base.EmployeeName;
                memberInfo.Shop_Code = base.ShopCode;
                memberInfo.Shop_Name = base.ShopName;
                memberInfo.Last_Consume_Date = DateHelper.NULL_DATE;
                memberInfo.Last_Charge_Date = DateHelper.NULL_DATE;
                memberInfo.Last_Cosume_ShopID = "";
                memberInfo.Status = ((int)MemberStatus.Normal).ToString("d");                

                string tmpErrorInfo = null;
                string newMemberID = "";

                // Quick registration charges no card fee and passes zero valid days.
                decimal cardCost = 0.0M;//工本费用默认设置为0
                int invalidDays = 0;//默认有效天数为0

                //业务层检查执行
                bool ret = this.member.Add(memberInfo,
                                            cardCost,
                                            invalidDays,
                                            base.SystemConfig,
                                            out newMemberID,
                                            out tmpErrorInfo
                                            );
                if (ret)
                {
                    return true;
                }
                else
                {
                    // The business layer's error text is returned unchanged.
                    errorInfo = tmpErrorInfo;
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
