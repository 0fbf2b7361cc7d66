/*
 * Fills the read-only labels of a member profile from one member entity loaded in Page_Load.
 * Nothing is filled when the member ID is empty or the loaded entity has no MemberID. Text fields
 * are HTML-encoded before display and money totals are shown with two decimals. The level name is
 * looked up separately, with a fallback text if that lookup throws.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;
using PRINENOR.Modules.ObneVel.Core.Model;
using System.Globalization;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_basicinfo : BasePage_Edit
    {
        /// <summary>
        /// Stays null when no member ID is supplied, since it is assigned only inside the check
        /// below.
        /// </summary>
        public MemberBasicInfo memberInfo;
        string memberID;
        protected void Page_Load(object sender, EventArgs e)
        {
            //表单的主表ID（取得会员ID）
            memberID = this.MemberID;

            if (!String.IsNullOrEmpty(memberID))
            {
                PRINENOR.Modules.ObneVel.Core.Business.Member  member = new PRINENOR.Modules.ObneVel.Core.Business.Member();

                //取得会员信息
                memberInfo = member.GetEntity(memberID);

                // An empty MemberID on the returned entity is taken as no such member, and every
                // label is left untouched.
                if (!String.IsNullOrEmpty(memberInfo.MemberID))
                {
                    // Decoding before encoding means a value stored already encoded is encoded
                    // once, not twice: A&amp;B decodes to A&B and encodes back to A&amp;B, which
                    // displays as A&B. Address and remark are handled the same way.
                    lblName.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.MemberName));
                    lblSex.Text = HttpUtility.HtmlEncode(memberInfo.Sex);
                    // The birth date is formatted as yyyy-MM-dd first, and that string is passed
                    // to DateHelper for display.
                    lblBirthDate.Text = DateHelper.GetDateStringFormatNullDate(memberInfo.BirthDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    lblIDCardNo.Text = HttpUtility.HtmlEncode(memberInfo.IDCardNo);
                    lblMobileNo.Text = HttpUtility.HtmlEncode(memberInfo.MobileNo);
                    lblWeixinNo.Text = HttpUtility.HtmlEncode(memberInfo.WeixinNo);
                    lblEmail.Text = HttpUtility.HtmlEncode(memberInfo.Email);
                    lblCardNo.Text = HttpUtility.HtmlEncode(memberInfo.CardNo);

                    //读取等级名称时可能会有异常
                    try
                    {
                        // The lookup has its own try block, so a failed level lookup changes only
                        // this label and the rest of the page still fills.
                        lblLevelName.Text = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;
                    }
                    catch
                    {
                        lblLevelName.Text = "读取失败……";
                    }
                    
                    // F2 always gives two decimals, e.g. 12.5 becomes 12.50; points are shown
                    // without a format.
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
                    // Name and ID are joined before encoding, so a name with ID 7 shows as
                    // name(ID：7).
                    lblIntroducerName.Text = HttpUtility.HtmlEncode(memberInfo.Introducer_Name + "(ID：" + memberInfo.Introducer_ID + ")");
                    lblSalesmanName.Text = HttpUtility.HtmlEncode(memberInfo.Salesman_Name+ "(编号：" + memberInfo.Salesman_Code+ ")");
                    lblShopName.Text = HttpUtility.HtmlEncode(memberInfo.Shop_Name);
                    lblContactAddress.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Contact_Address));
                    lblRemark.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Remark));

                    // The invariant culture keeps the date and time pattern fixed whatever the
                    // server culture.
                    lblCreateDate.Text = memberInfo.Create_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);

                    // The stored status code is turned into text by the status converter rather
                    // than shown raw.
                    lblStatus.Text = MemberStatusConverter.Convert_Value_ToText(memberInfo.Status, true);
                }
            }
        }
    }
}
