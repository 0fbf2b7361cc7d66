/*
 * Fills a read-only member profile page. Page_Load takes memberID from the query string, loads the
 * member through the Member API and copies its personal, card, balance and total fields into
 * labels; the level name is looked up separately. When the ID is missing or the loaded entity has
 * an empty MemberID, every label keeps its markup default.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Web.Configuration;
using System.Security.Cryptography;

using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;

using PRINENOR.FX.Log;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Business.Basic;

using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.templates
{
    /// <summary>
    /// 会员基本信息
    /// 
    /// </summary>
    public partial class memberinfo : BasePage_Admin
    {
        public MemberBasicInfo memberInfo;

        private string memberID;

        protected void Page_Load(object sender, EventArgs e)
        {
            //basic

            memberID = Request.QueryString["memberID"];
            // Without a memberID the page shows only its defaults.
            if (!string.IsNullOrEmpty(memberID))
            {
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);

                // An entity with an empty MemberID is treated as no such member.
                if (!string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    // Decoding before encoding stops already-encoded stored text from being
                    // encoded twice: "&amp;" becomes "&" and then "&amp;" again, not "&amp;amp;".
                    this.lblName.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.MemberName));
                    this.lblSex.Text = HttpUtility.HtmlEncode(memberInfo.Sex);
                    this.lblBirthDate.Text = DateHelper.GetDateStringFormatNullDate(memberInfo.BirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
                    this.lblIDCardNo.Text = HttpUtility.HtmlEncode(memberInfo.IDCardNo);

                    this.lblMobileNo.Text = HttpUtility.HtmlEncode(memberInfo.MobileNo);
                    this.lblWeixinNo.Text = HttpUtility.HtmlEncode(memberInfo.WeixinNo);
                    this.lblEmail.Text = HttpUtility.HtmlEncode(memberInfo.Email);

                    this.lblCardNo.Text = HttpUtility.HtmlEncode(memberInfo.CardNo);

                    try
                    {
                        // Any exception from the lookup or from reading Level_Name shows the
                        // fallback text instead of failing the page.
                        this.lblLevelName.Text = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;
                    }
                    catch { this.lblLevelName.Text = "读取失败……"; }

                    // F2 always gives two decimals, so 12.5 shows as 12.50; points print as a
                    // plain number.
                    this.lblAccountBalance.Text = memberInfo.Account_Balance.ToString("F2");
                    this.lblPoints.Text = memberInfo.Account_Points.ToString();

                    this.lblTotalChargeAmount.Text = memberInfo.Total_Charge_Amount.ToString("F2");
                    this.lblTotalWithdrawAmount.Text = memberInfo.Total_Withdraw_Amount.ToString("F2");
                    this.lblTotalConsumeAmount.Text = memberInfo.Total_Consume_Amount.ToString("F2");

                    this.lblTotalPointCardChargeAmount.Text = memberInfo.Total_PointCardCharge_Amount.ToString("F2");
                    this.lblTotalPointCardConsumeAmount.Text = memberInfo.Total_PointCardConsume_Amount.ToString("F2");

                    this.lblTotalBeDonatedAmount.Text = memberInfo.Total_BeDonated_Amount.ToString("F2");
                    this.lblTotalDonatedConsumeAmount.Text = memberInfo.Total_DonatedConsume_Amount.ToString("F2");

                    this.lblOperatorName.Text = memberInfo.Operator_Name;
                    // Name and ID are joined before encoding, so the label reads as the name
                    // followed by (ID：…), even when the ID is empty.
                    this.lblIntroducerName.Text = HttpUtility.HtmlEncode(memberInfo.Introducer_Name + "(ID：" + memberInfo.Introducer_ID + ")");
                    this.lblSalesmanName.Text = memberInfo.Salesman_Name + "(编号：" + memberInfo.Salesman_Code + ")";
                    this.lblShopName.Text = memberInfo.Shop_Name;
                    this.lblContactAddress.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Contact_Address));
                    this.lblRemark.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Remark));
                    // Invariant culture keeps the yyyy-MM-dd HH:mm layout the same under every
                    // server locale.
                    this.lblCreateDate.Text = memberInfo.Create_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                    this.lblStatus.Text = MemberStatusConverter.Convert_Value_ToText(memberInfo.Status, true);
                }
            }
        }
    }
}
