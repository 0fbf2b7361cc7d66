/*
 * Fills the read-only personal-information page for the signed-in member from a single
 * MemberBasicInfo lookup. Text fields are HTML-encoded, money totals are shown to two decimals,
 * and the level code is resolved to a name through MemberLevelDict. When MemberID is empty or the
 * loaded record has no MemberID, every label is left unset.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.API;
using Member = PRINENOR.BizComponents.Member.API.Member;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Consume;

namespace PRINENOR.Modules.MyCenter.personal
{
    public partial class personalinfo : BasePage_Edit
    {
        public MemberBasicInfo memberInfo;
        private string memberID;
        protected void Page_Load(object sender, EventArgs e)
        {
            memberID = MemberID;
            if (!string.IsNullOrEmpty(memberID))
            {
                memberInfo = Member.GetEntity(memberID);
                // An entity whose MemberID is empty is treated as not found; unlike the edit page,
                // no message is written.
                if(!string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    // Name, address and remark are decoded before encoding because the edit page
                    // stores them HTML-encoded. For example, a stored A&amp;B decodes to A&B and
                    // encodes back to A&amp;B, so it displays as A&B instead of the double-encoded
                    // A&amp;amp;B.
                    lblName.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.MemberName));
                    lblSex.Text = HttpUtility.HtmlEncode(memberInfo.Sex);
                    // The edit page stores an empty birth date as DateHelper.NULL_DATE, and the
                    // invariant yyyy-MM-dd text is passed through the DateHelper call instead of
                    // going straight to the label.
                    lblBirthDate.Text = PRINENOR.Utils.DateHelper.GetDateStringFormatNullDate(memberInfo.BirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
                    lblIDCardNo.Text = HttpUtility.HtmlEncode(memberInfo.IDCardNo);
                    lblMobileNo.Text = HttpUtility.HtmlEncode(memberInfo.MobileNo);
                    lblWeixinNo.Text = HttpUtility.HtmlEncode(memberInfo.WeixinNo);
                    lblEmail.Text = HttpUtility.HtmlEncode(memberInfo.Email);
                    lblCardNo.Text = HttpUtility.HtmlEncode(memberInfo.CardNo);
                    try
                    {
                        MemberLevelDict mld = new MemberLevelDict();
                        // A failed level lookup only replaces this label with a placeholder; the
                        // rest of the page still fills.
                        lblLevelName.Text = mld.GetEntity(memberInfo.Level_Code).Level_Name;
                    }
                    catch
                    {
                        lblLevelName.Text = "读取失败……";
                    }
                    // F2 always shows two decimal places, so 12.5 displays as 12.50; points use
                    // the default number format.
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
                    // The combined text is encoded as a whole, so the name and the ID in
                    // parentheses are escaped together.
                    lblIntroducerName.Text = HttpUtility.HtmlEncode(memberInfo.Introducer_Name + "(ID：" + memberInfo.Introducer_ID + ")");
                    lblSalesmanName.Text = HttpUtility.HtmlEncode(memberInfo.Salesman_Name + "(编号：" + memberInfo.Salesman_Code + ")");
                    lblContactAddress.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Contact_Address));
                    lblRemark.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Remark));
                    lblCreateDate.Text = memberInfo.Create_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                    lblStatus.Text = MemberStatusConverter.Convert_Value_ToText(memberInfo.Status, true);
                }
            }
        }
    }
}
