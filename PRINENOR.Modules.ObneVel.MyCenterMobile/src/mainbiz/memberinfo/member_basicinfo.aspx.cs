/*
 * Fills a read-only profile page with the logged-in member's details and account totals. Page_Load
 * runs on every request, loads the member entity and, when it has a MemberID, writes each field
 * into its label. Text is HTML-encoded, amounts use two decimals, dates use fixed invariant
 * formats, and the level and status codes are turned into display names. If no member ID is
 * available or the entity has none, the labels keep whatever the markup gives them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using System.Globalization;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.memberinfo
{
    public class member_basicinfo : WebBase.BasePage_Admin
    {
        public MemberBasicInfo memberInfo = null;
        private String memberID;

        protected HtmlForm Form1;
        protected Label lblName;
        protected Label lblSex;
        protected Label lblBirthDate;
        protected Label lblIDCardNo;
        protected Label lblMobileNo;
        protected Label lblWeixinNo;
        protected Label lblEmail;
        protected Label lblContactAddress;
        protected Label lblCardNo;
        protected Label lblLevelName;
        protected Label lblAccountBalance;
        protected Label lblPoints;
        protected Label lblTotalChargeAmount;
        protected Label lblTotalWithdrawAmount;
        protected Label lblTotalConsumeAmount;
        protected Label lblTotalPointCardChargeAmount;
        protected Label lblTotalPointCardConsumeAmount;
        protected Label lblTotalBeDonatedAmount;
        protected Label lblTotalDonatedConsumeAmount;
        protected Label lblCreateDate;
        protected Label lblOperatorName;
        protected Label lblIntroducerName;
        protected Label lblSalesmanName;
        protected Label lblShopName;
        protected Label lblStatus;
        protected Label lblRemark;

        protected void Page_Load(object sender, EventArgs e)
        {
            // MemberID comes from the base page; an empty value skips all loading.
            memberID = MemberID;

            if (!String.IsNullOrEmpty(memberID))
            {
                PRINENOR.Modules.ObneVel.Core.Business.Member memObj = new PRINENOR.Modules.ObneVel.Core.Business.Member();
                memberInfo = memObj.GetEntity(memberID);

                // An entity with an empty MemberID is treated as no record, and nothing is written
                // to the labels.
                if (!String.IsNullOrEmpty(memberInfo.MemberID))
                {
                    // Decoding before encoding keeps text stored already encoded from being
                    // encoded twice: a stored "A&amp;B" decodes to "A&B" and is encoded back once,
                    // so the page shows A&B.
                    lblName.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.MemberName));
                    lblSex.Text = HttpUtility.HtmlEncode(memberInfo.Sex);
                    // Invariant culture keeps the string in yyyy-MM-dd form, whatever the server
                    // culture, before DateHelper formats it.
                    string birthDate = DateHelper.GetDateStringFormatNullDate(memberInfo.BirthDate.ToString("yyyy-MM-dd",CultureInfo.InvariantCulture));
                    lblBirthDate.Text = birthDate;
                    lblIDCardNo.Text = HttpUtility.HtmlEncode(memberInfo.IDCardNo);
                    lblMobileNo.Text = HttpUtility.HtmlEncode(memberInfo.MobileNo);
                    lblWeixinNo.Text= memberInfo.WeixinNo;
                    lblEmail.Text = HttpUtility.HtmlEncode(memberInfo.Email);
                    lblCardNo.Text = HttpUtility.HtmlEncode(memberInfo.CardNo);
                    // Any failure in the level lookup, including a missing level entry, shows the
                    // fallback text instead of breaking the page.
                    try
                    {
                        MemberLevelDict levelDictObj = new MemberLevelDict();
                        String levelName = levelDictObj.GetEntity(memberInfo.Level_Code).Level_Name;
                        lblLevelName.Text = levelName;
                    }
                    catch
                    {
                        lblLevelName.Text = "读取失败……";
                    }
                    // "F2" always prints two decimals, e.g. 12.5 becomes "12.50".
                    lblAccountBalance.Text = memberInfo.Account_Balance.ToString("F2");
                    lblPoints.Text = memberInfo.Account_Points.ToString();
                    lblTotalChargeAmount.Text = memberInfo.Total_Charge_Amount.ToString("F2");
                    lblTotalWithdrawAmount.Text = memberInfo.Total_Withdraw_Amount.ToString("F2");
                    lblTotalConsumeAmount.Text = memberInfo.Total_Consume_Amount.ToString("F2");
                    lblTotalPointCardChargeAmount.Text = memberInfo.Total_PointCardCharge_Amount.ToString("F2");
                    lblTotalPointCardConsumeAmount.Text = memberInfo.Total_PointCardConsume_Amount.ToString("F2");
                    lblTotalBeDonatedAmount.Text = memberInfo.Total_BeDonated_Amount.ToString("F2");
                    lblTotalDonatedConsumeAmount.Text = memberInfo.Total_DonatedConsume_Amount.ToString("F2");
                    lblOperatorName.Text = HttpUtility.HtmlEncode(memberInfo.Operator_Name);
                    // Name and ID are joined before encoding, so the parentheses and label text
                    // are encoded with them; an empty name still shows the parentheses and ID.
                    lblIntroducerName.Text = HttpUtility.HtmlEncode(memberInfo.Introducer_Name + "(ID：" + memberInfo.Introducer_ID + ")");
                    lblSalesmanName.Text = HttpUtility.HtmlEncode(memberInfo.Salesman_Name + "(编号：" + memberInfo.Salesman_Code + ")");
                    lblShopName.Text = HttpUtility.HtmlEncode(memberInfo.Shop_Name);
                    lblContactAddress.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Contact_Address));
                    lblRemark.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Remark));
                    // The creation time is shown to the minute in a fixed invariant format.
                    lblCreateDate.Text = memberInfo.Create_Date.ToString("yyyy-MM-dd HH:mm",CultureInfo.InvariantCulture);
                    lblStatus.Text = PRINENOR.Modules.ObneVel.Core.Enums.MemberStatusConverter.Convert_Value_ToText(memberInfo.Status, true);
                }
            }
        }
    }
}
