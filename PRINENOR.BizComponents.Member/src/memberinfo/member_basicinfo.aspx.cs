/*
 * Shows one member's stored details read-only. Page_Load takes MemberID from the query string,
 * loads the entity through Member.GetEntity and copies each field into a label. Text is
 * HTML-encoded, money is shown with two decimals and dates with fixed invariant patterns. Without
 * MemberID it writes an error text and ends the response.
 */
using System;
using System.Web;
using System.Web.Caching;

using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.Core.Config;

using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

using PRINENOR.Utils;
using PRINENOR.Controls;

namespace PRINENOR.BizComponents.Member.memberinfo
{
    /// <summary>
    /// 会员基本资料-查看
    /// </summary>
    public partial class member_basicinfo : BasePage_Edit
    {
        /// <summary>
        /// Business object used once per request to load the member.
        /// </summary>
        public PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
        public MemberBasicInfo memberInfo;
        private string memberID;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.memberID = this.Request.QueryString["MemberID"];

            if (!string.IsNullOrEmpty(this.memberID))
            {
                //读取会员对象
                this.memberInfo = this.member.GetEntity(this.memberID);
                // An entity whose MemberID is empty is treated as not found, and every label is
                // left unset.
                if (!string.IsNullOrEmpty(this.memberInfo.MemberID))
                {
                    // Decoding before encoding makes a value stored in encoded form display as
                    // plain text instead of showing entity codes, e.g. stored A&amp;B appears as
                    // A&B.
                    lblName.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(this.memberInfo.MemberName));
                    lblSex.Text = HttpUtility.HtmlEncode(this.memberInfo.Sex);
                    // The date is first formatted as yyyy-MM-dd with the invariant culture so the
                    // text does not depend on the server culture, then handed to DateHelper.
                    lblBirthDate.Text = DateHelper.GetDateStringFormatNullDate(this.memberInfo.BirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
                    lblIDCardNo.Text = HttpUtility.HtmlEncode(this.memberInfo.IDCardNo);
                    lblMobileNo.Text = HttpUtility.HtmlEncode(this.memberInfo.MobileNo);
                    lblWeixinNo.Text = HttpUtility.HtmlEncode(this.memberInfo.WeixinNo);
                    lblEmail.Text = HttpUtility.HtmlEncode(this.memberInfo.Email);
                    
                    lblCardNo.Text = HttpUtility.HtmlEncode(this.memberInfo.CardNo);

                    //会员等级
                    try
                    {
                        // Any exception from the level lookup or from reading Level_Name shows a
                        // placeholder instead of failing the page.
                        lblLevelName.Text = MemberLevelDict.GetEntity(this.memberInfo.Level_Code).Level_Name;
                    }
                    catch
                    {
                        lblLevelName.Text = "读取失败……";
                    }

                    //账户
                    lblAccountBalance.Text = this.memberInfo.Account_Balance.ToString("F2");
                    // Points are printed as a plain number; the money fields below use F2, e.g.
                    // 12.5 becomes 12.50.
                    lblPoints.Text = this.memberInfo.Account_Points.ToString();
                    lblTotalChargeAmount.Text = this.memberInfo.Total_Charge_Amount.ToString("F2");
                    lblTotalWithdrawAmount.Text = this.memberInfo.Total_Withdraw_Amount.ToString("F2");
                    lblTotalConsumeAmount.Text = this.memberInfo.Total_Consume_Amount.ToString("F2");
                    //新增赠送账户的消费统计
                    lblTotalPointCardChargeAmount.Text = this.memberInfo.Total_PointCardCharge_Amount.ToString("F2");
                    lblTotalPointCardConsumeAmount.Text = this.memberInfo.Total_PointCardConsume_Amount.ToString("F2");
                    
                    lblTotalBeDonatedAmount.Text = this.memberInfo.Total_BeDonated_Amount.ToString("F2");
                    lblTotalDonatedConsumeAmount.Text = this.memberInfo.Total_DonatedConsume_Amount.ToString("F2");

                    //备注信息
                    lblOperatorName.Text = HttpUtility.HtmlEncode(this.memberInfo.Operator_Name);
                    // The whole composed text is encoded, e.g. name Li with ID 7 shows Li(ID：7);
                    // empty values still show the bracket, as (ID：).
                    lblIntroducerName.Text = HttpUtility.HtmlEncode(this.memberInfo.Introducer_Name + "(ID：" + this.memberInfo.Introducer_ID + ")");
                    lblSalesmanName.Text = HttpUtility.HtmlEncode(this.memberInfo.Salesman_Name + "(编号：" + this.memberInfo.Salesman_Code + ")");
                    lblShopName.Text = HttpUtility.HtmlEncode(this.memberInfo.Shop_Name);

                    //其他资料
                    lblContactAddress.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(this.memberInfo.Contact_Address));
                    lblRemark.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(this.memberInfo.Remark));

                    // The time uses 24-hour HH so afternoon entries read as 14:30 rather than
                    // 2:30.
                    lblCreateDate.Text = this.memberInfo.Create_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                    // Status is stored as a code and turned into display text by
                    // MemberStatusConverter.
                    lblStatus.Text = MemberStatusConverter.Convert_Value_ToText(this.memberInfo.Status, true);
                }
            }
            else
            {
                // Reached only when MemberID is missing or empty; Response.End stops the request
                // so no form is rendered.
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
        }
    }
}
