/*
 * Shows, read-only, which configuration options one sale activity has switched on. Page_Load looks
 * the activity up by the activitycode query value and stops with a message if it isn't found. It
 * then fills the type and name labels and shows only the option row that matches the business
 * type: donate amount for charge activities, discount amount for consume activities. Each checkbox
 * is ticked from its stored "1" flag and then disabled.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

using static PRINENOR.Modules.Membershop.Core.Enums.SaleActivity;
namespace PRINENOR.Modules.Membershop.sale
{
    public class saleactivity_config_nav : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        SaleActivityInfo activityInfo = new SaleActivityInfo();
        SaleActivity activity = new SaleActivity();
        private string activityCode;

        protected HtmlForm Form1;
        protected Label lblFormTitle;
        protected HtmlTableRow trEditResult;
        protected Literal litEditResult;
        protected Label lblBizType;
        protected Label lblStrategyName;
        protected HtmlTableRow tr_DonateAmount;
        protected CheckBox ckbDonateAmount;
        protected HtmlTableRow tr_DiscountAmount;
        protected CheckBox ckbDiscountAmount;
        protected HtmlTableRow tr_DonateVoucher;
        protected CheckBox ckbDonateVoucher;

        protected void Page_Load(object sender, EventArgs e)
        {            
            activityCode = context.GetStringFromQueryString("activitycode");
            if (!string.IsNullOrEmpty(activityCode))
            {
                activityInfo = activity.GetEntity(activityCode);
                // A missing activity shows up as an empty Activity_Code. Response.End ends the
                // request at this point, so the labels below are never filled for it.
                if (string.IsNullOrEmpty(activityInfo.Activity_Code))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                //基础数据
                lblBizType.Text = PRINENOR.Modules.Membershop.Core.Enums.SaleActivityConverter.BizTypeConverter.Convert_Value_ToText(activityInfo.Biz_Type);
                lblStrategyName.Text = activityInfo.Activity_Name;

                //根据活动类型判断哪些配置菜单显示
                tr_DonateAmount.Visible = false;
                tr_DonateVoucher.Visible = false;
                tr_DiscountAmount.Visible = false;
                if (activityInfo.Biz_Type == ((int)BizType.Charge).ToString("d"))//充值活动
                {
                    tr_DonateAmount.Visible = true;
                }
                else if (activityInfo.Biz_Type == ((int)BizType.Consume).ToString("d"))//折扣活动
                {
                    tr_DiscountAmount.Visible = true;
                }               

                ckbDonateAmount.Checked = false;
                ckbDonateVoucher.Checked = false;
                ckbDiscountAmount.Checked = false;

                ckbDonateAmount.Enabled = false;
                ckbDonateVoucher.Enabled = false;
                ckbDiscountAmount.Enabled = false;

                // A flag counts as on only when it is exactly "1". Any other value, including null
                // or "0", leaves the box unchecked.
                if (activityInfo.Is_Donate_Amount == "1")
                {
                    ckbDonateAmount.Checked = true;
                }

                if (activityInfo.Is_Donate_Voucher == "1")
                {
                    ckbDonateVoucher.Checked = true;
                }

                if (activityInfo.Is_Discount_Amount == "1")
                {
                    ckbDiscountAmount.Checked = true;
                }
            }
        }
    }
}
