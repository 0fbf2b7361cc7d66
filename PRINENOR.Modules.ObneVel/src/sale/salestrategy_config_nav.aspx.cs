/*
 * Shows a read-only summary of one sale strategy, chosen by the "strategycode" query value and
 * loaded through SaleStrategy.GetEntity. The page prints the strategy's business-type text and
 * name. It shows only the benefit row that fits the business type: donated amount for Charge and
 * discount amount for Consume, while the voucher row always stays hidden. The three checkboxes
 * mirror the stored flags and are always disabled, so nothing is posted back or saved here.
 * Without a strategy code, none of the controls are set.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.FX.Log;
using Dalrora.UPMS.API;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Model;
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategyConverter;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class salestrategy_config_nav : BasePage_Edit
    {
        private SaleStrategyInfo strategyInfo = new SaleStrategyInfo();
        SaleStrategy strategy = new SaleStrategy();

        private string strategyCode;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            strategyCode = context.GetStringFromQueryString("strategycode");
            if (!string.IsNullOrEmpty(strategyCode))
            {
                strategyInfo = strategy.GetEntity(strategyCode);

                // A missing record is recognised by an empty Strategy_Code, and Response.End stops
                // the request so no label below is filled from an empty entity.
                if (string.IsNullOrEmpty(strategyInfo.Strategy_Code))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                lblBizType.Text = Core.Enums.SaleStrategyConverter.BizTypeConverter.Convert_Value_ToText(strategyInfo.Biz_Type);
                lblStrategyName.Text = strategyInfo.Strategy_Name;

                // All three rows are hidden first and then at most one is shown again, so a
                // business type other than Charge or Consume shows no benefit row.
                tr_DonateAmount.Visible = false;
                tr_DonateVoucher.Visible = false;
                tr_DiscountAmount.Visible = false;
                if (strategyInfo.Biz_Type == Core.Enums.SaleStrategy.BizType.Charge.ToString("d"))
                {
                    tr_DonateAmount.Visible = true;
                }
                else if (strategyInfo.Biz_Type == Core.Enums.SaleStrategy.BizType.Consume.ToString("d"))
                {
                    tr_DiscountAmount.Visible = true;
                }

                ckbDonateAmount.Checked = false;
                ckbDonateVoucher.Checked = false;
                ckbDiscountAmount.Checked = false;

                ckbDonateAmount.Enabled = false;
                ckbDonateVoucher.Enabled = false;
                ckbDiscountAmount.Enabled = false;

                // Only the exact string "1" ticks a box; "0", an empty value or null all leave it
                // unticked.
                if (strategyInfo.Is_Donate_Amount == "1")
                {
                    ckbDonateAmount.Checked = true;
                }
                if (strategyInfo.Is_Donate_Voucher == "1")
                {
                    ckbDonateVoucher.Checked = true;
                }
                if (strategyInfo.Is_Discount_Amount == "1")
                {
                    ckbDiscountAmount.Checked = true;
                }
            }
        }
    }
}
