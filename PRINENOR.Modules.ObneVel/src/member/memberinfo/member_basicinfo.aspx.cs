/*
 * Fills a read-only member profile. Page_Load takes MemberID from the query string, loads the
 * member through Member.GetEntity and copies each field into its label. Text fields are
 * HTML-encoded before display, money amounts get two decimals, and the level name comes from a
 * separate lookup whose failure only affects that one label. If MemberID is absent, or the loaded
 * entity has an empty MemberID, no label is set and each keeps its markup value.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Globalization;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Enums;


namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    public class member_basicinfo : BasePage_Edit
    {
        /// <summary>
        /// Holds the loaded member; it stays null when the query string has no MemberID.
        /// </summary>
        public MemberBasicInfo memberInfo;
        private string memberID;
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
            memberID = this.Request.QueryString["MemberID"];
            if (!string.IsNullOrEmpty(memberID))
            {
                Member mgr = new Member();
                memberInfo = mgr.GetEntity(memberID); 

                // Binding happens only when the entity carries a non-empty MemberID.
                if (!string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    #region 绑定数据
                    // Decoding before encoding stops double encoding of text that is already
                    // stored as entities: "&amp;" decodes to "&" and is encoded back to "&amp;",
                    // not "&amp;amp;".
                    this.lblName.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.MemberName));
                    this.lblSex.Text = HttpUtility.HtmlEncode(memberInfo.Sex);
                    // The birth date is first turned into yyyy-MM-dd text with the invariant
                    // culture, and that text is what DateHelper receives.
                    this.lblBirthDate.Text = DateHelper.GetDateStringFormatNullDate(memberInfo.BirthDate.ToString("yyyy-MM-dd",CultureInfo.InvariantCulture));
                    this.lblIDCardNo.Text = HttpUtility.HtmlEncode(memberInfo.IDCardNo);
                    this.lblMobileNo.Text = HttpUtility.HtmlEncode(memberInfo.MobileNo);
                    this.lblWeixinNo.Text = HttpUtility.HtmlEncode(memberInfo.WeixinNo);
                    this.lblEmail.Text = HttpUtility.HtmlEncode(memberInfo.Email);
                    this.lblCardNo.Text = HttpUtility.HtmlEncode(memberInfo.CardNo);
                    // Any exception from the level lookup, including a null entity, shows the
                    // placeholder text while the rest of the page still binds.
                    try
                    {
                        this.lblLevelName.Text = HttpUtility.HtmlEncode(new Core.Business.Basic.MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name);
                    }
                    catch
                    {
                        this.lblLevelName.Text = "读取失败……";
                    }
                    // F2 always shows two decimals, so 12.5 becomes "12.50"; with no culture
                    // given, the separator follows the current culture.
                    this.lblAccountBalance.Text = memberInfo.Account_Balance.ToString("F2");
                    // Points are shown as plain numbers, with no fixed decimals.
                    this.lblPoints.Text = memberInfo.Account_Points.ToString();
                    this.lblTotalChargeAmount.Text = memberInfo.Total_Charge_Amount.ToString("F2");
                    this.lblTotalWithdrawAmount.Text = memberInfo.Total_Withdraw_Amount.ToString("F2");
                    this.lblTotalConsumeAmount.Text = memberInfo.Total_Consume_Amount.ToString("F2");
                    this.lblTotalPointCardChargeAmount.Text = memberInfo.Total_PointCardCharge_Amount.ToString("F2");
                    this.lblTotalPointCardConsumeAmount.Text = memberInfo.Total_PointCardConsume_Amount.ToString("F2");
                    this.lblTotalBeDonatedAmount.Text = memberInfo.Total_BeDonated_Amount.ToString("F2");
                    this.lblTotalDonatedConsumeAmount.Text = memberInfo.Total_DonatedConsume_Amount.ToString("F2");
                    this.lblOperatorName.Text = HttpUtility.HtmlEncode(memberInfo.Operator_Name);
                    // Name and ID are joined before encoding, so name A with ID 7 shows "A(ID：7)",
                    // and an empty name still shows "(ID：)".
                    this.lblIntroducerName.Text = HttpUtility.HtmlEncode(memberInfo.Introducer_Name + "(ID：" + memberInfo.Introducer_ID + ")");
                    this.lblSalesmanName.Text = HttpUtility.HtmlEncode(memberInfo.Salesman_Name+"(编号："+memberInfo.Salesman_Code+")");
                    this.lblShopName.Text = HttpUtility.HtmlEncode(memberInfo.Shop_Name);

                    this.lblContactAddress.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Contact_Address));
                    this.lblRemark.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Remark));

                    // The creation time keeps hours and minutes, formatted with the invariant
                    // culture.
                    this.lblCreateDate.Text = memberInfo.Create_Date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    // The status label takes the converter's text as it is returned, with no
                    // encoding applied here.
                    this.lblStatus.Text = MemberStatusConverter.Convert_Value_ToText(memberInfo.Status, true);
                    #endregion
                }
            }
        }
    }
}
