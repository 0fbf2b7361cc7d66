/*
 * Answers an AJAX query for the charge promotion a member would receive. Page_Load reads memberID
 * and chargeAmount from the query string. LoadData fills a CustomerVisitInfo from the member's
 * record and asks ChargeSaleStrategyAPI for a matching strategy. The response body is a small JSON
 * object when a strategy applies, empty when none does, and the text "error" when amount parsing
 * or LoadData throws.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.charge
{
    public partial class apply_charge_salestategy : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string memberID = Request.QueryString["memberID"].Trim();
            string chargeAmountStr = Request.QueryString["chargeAmount"].Trim();
            string result = string.Empty;
            try
            {
                // decimal.Parse throws on a non-numeric amount such as "abc", which sends "error".
                // Response.End in the catch ends the request, so the Write below is not reached
                // after it.
                result = LoadData(memberID, decimal.Parse(chargeAmountStr));
            }
            catch (Exception)
            {
                Response.Write("error");
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        private string LoadData(string memberID, decimal chargeAmount)
        {
            PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy.ChargeSaleStrategyAPI salestrategyAPI
                = new PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy.ChargeSaleStrategyAPI();
            PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy.CustomerVisitInfo customerInfo
                = new PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy.CustomerVisitInfo();
            PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy.ChargeSaleStreategyResult strategyResult
                = null;

            PRINENOR.Modules.ObneVel.Core.Business.Member memberBLL = new PRINENOR.Modules.ObneVel.Core.Business.Member();
            PRINENOR.Modules.ObneVel.Core.Model.MemberBasicInfo model = memberBLL.GetEntity(memberID);
            customerInfo.CustomerName = model.MemberName;
            customerInfo.CustomerSex = model.Sex;
            // ToString("d") gives the enum's numeric value as a string, so CustomerType and
            // BizType carry numbers, not names.
            customerInfo.CustomerType = PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.CustomerType.Member.ToString("d");
            customerInfo.MemberLevelCode = model.Level_Code;
            // Age is sent empty, so only name, sex, level, amount and type are available to the
            // strategy matching.
            customerInfo.CustomerAge = "";
            customerInfo.ChargeAmount = chargeAmount;
            customerInfo.BizType = PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategy.BizType.Charge.ToString("d");

            if (salestrategyAPI.ApplyChargeSaleStrategy(this.Context, this.ShopCode, customerInfo, out strategyResult))
            {
                string strategyCode = strategyResult.StrategyCode;
                string strategyName = strategyResult.StrategyName;
                // "F2" always gives two decimals: a donation of 20 becomes "20.00".
                string donateAmount = strategyResult.DonateAmount.ToString("F2");

                return "{\"strategyCode\":\"" + strategyCode + "\",\"strategyName\":\"" + strategyName + "\",\"donateAmount\":\"" + donateAmount + "\"}";
            }
            else
            {
                return "";
            }
        }
    }
}
