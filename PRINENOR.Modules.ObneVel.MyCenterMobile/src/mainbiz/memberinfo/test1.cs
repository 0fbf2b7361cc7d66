/*
 * Fills read-only labels with the signed-in member's profile, balances and running totals on each
 * load. It reads the record once through Member.GetEntity, then copies its fields into the labels.
 * Dates are formatted with the invariant culture and money amounts with two decimals. The labels
 * keep their markup values when MemberID is empty or the record has no MemberID.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Globalization;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.memberinfo
{
    public partial class test1 : BasePage_Admin
    {
        #region -- 私有字段 --
        private string memberID;
        #endregion

        #region -- Private Methods --
        protected void Page_Load(object sender, EventArgs e)
        {
            this.memberID = this.MemberID;
            if (!string.IsNullOrEmpty(this.memberID))
            {
                Member objBusiness = new Member();
                MemberBasicInfo memberInfo = objBusiness.GetEntity(this.memberID);
                // A record with an empty MemberID is treated as not found, and every label keeps
                // its markup value.
                if (!string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    this.lblName.Text = memberInfo.MemberName;
                    this.lblSex.Text = memberInfo.Sex;
                    // The birth date is first turned into a yyyy-MM-dd string in the invariant
                    // culture, and that string, not the DateTime, is what DateHelper receives.
                    this.lblBirthDate.Text = Utils.DateHelper.GetDateStringFormatNullDate(memberInfo.BirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
                    this.lblIDCardNo.Text = memberInfo.IDCardNo;
                    this.lblMobileNo.Text = memberInfo.MobileNo;
                    this.lblWeixinNo.Text = memberInfo.WeixinNo;
                    this.lblEmail.Text = memberInfo.Email;
                    this.lblCardNo.Text = memberInfo.CardNo;

                    try
                    {
                        // If the lookup throws, including when GetEntity returns null and
                        // Level_Name is then read, the label shows a read-failed text instead.
                        this.lblLevelName.Text = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;
                    }
                    catch
                    {
                        this.lblLevelName.Text = "读取失败……";
                    }

                    // "F2" gives exactly two decimals, so a balance of 12.5 shows as 12.50; points
                    // are printed with default formatting.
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
                    // Name and identifier are joined with a full-width colon, so an introducer
                    // name N with ID 42 gives N(ID：42); an empty name still leaves the bracketed
                    // part.
                    this.lblIntroducerName.Text = memberInfo.Introducer_Name + "(ID：" + memberInfo.Introducer_ID + ")";
                    this.lblSalesmanName.Text = memberInfo.Salesman_Name + "(编号：" + memberInfo.Salesman_Code + ")";
                    this.lblShopName.Text = memberInfo.Shop_Name;
                    this.lblContactAddress.Text = memberInfo.Contact_Address;
                    this.lblRemark.Text = memberInfo.Remark;
                    // The creation time keeps minutes on a 24-hour clock, so 2:05 pm shows as
                    // 14:05.
                    this.lblCreateDate.Text = memberInfo.Create_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                    // Status is shown as text produced by MemberStatusConverter rather than as its
                    // raw value.
                    this.lblStatus.Text = MemberStatusConverter.Convert_Value_ToText(memberInfo.Status, true);
                }
            }
        }
        #endregion
    }
}
