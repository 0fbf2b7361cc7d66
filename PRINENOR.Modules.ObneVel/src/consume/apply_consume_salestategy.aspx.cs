/*
 * Answers a query-string request with the sale strategy, if any, that applies to a consumption
 * amount for a walk-in customer or a member. Page_Load reads customerType, memberID and
 * consumeAmount, hands them to LoadData, and writes LoadData's text as the whole response.
 * LoadData fills a CustomerVisitInfo and asks ConsumeSaleStrategyAPI for a match in the current
 * shop. The reply is a small JSON object, an empty body when nothing applies, or "error" when any
 * step throws.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Modules.ObneVel.Core;

using PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business;


namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class apply_consume_salestategy : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // All three parameters must be present, because these reads sit outside the try block
            // below.
            string customerType = Request.QueryString["customerType"].Trim();
            string memberID = Request.QueryString["memberID"].Trim();
            string consumeAmount = Request.QueryString["consumeAmount"].Trim();

            string result = string.Empty;

            try
            {
                // decimal.Parse uses the server's current culture. A parse failure, an unknown
                // customerType or any exception from LoadData lands in the catch.
                result = LoadData(customerType, memberID, decimal.Parse(consumeAmount));

            }
            catch (Exception ex)
            {
                Response.Write("error");
                // Response.End stops the request here, so the Write of result below runs only when
                // LoadData returned.
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }


        /// <summary>
        /// Returns the strategy as JSON when the API reports a match, and an empty string
        /// otherwise.
        /// </summary>
        private string LoadData(string customerType, string memberID, decimal consumeAmount)
        {
            
            ConsumeSaleStrategyAPI api = new ConsumeSaleStrategyAPI();

            CustomerVisitInfo customerVisitInfo = new CustomerVisitInfo();

            if (customerType == "1")//散客
            {
                customerVisitInfo.CustomerName = string.Empty;
                customerVisitInfo.CustomerSex = string.Empty;
                customerVisitInfo.CustomerType = ((int)ConsumeCharge.CustomerType.FreeCustomer).ToString("d");
                customerVisitInfo.MemberLevelCode = string.Empty;
                customerVisitInfo.CustomerAge = string.Empty;
                customerVisitInfo.ChargeAmount = consumeAmount;
                customerVisitInfo.BizType = ((int)Core.Enums.SaleStrategy.BizType.Consume).ToString("d");                
            }
            else if (customerType == "2")//会员
            {
                Member member = new Member();
                // Only the member's name, sex and level code are copied. CustomerAge stays empty
                // for both customer kinds.
                MemberBasicInfo memberInfo = member.GetEntity(memberID);

                customerVisitInfo.CustomerName = memberInfo.MemberName;
                customerVisitInfo.CustomerSex = memberInfo.Sex;
                customerVisitInfo.CustomerType = ((int)ConsumeCharge.CustomerType.Member).ToString("d");
                customerVisitInfo.MemberLevelCode = memberInfo.Level_Code;
                customerVisitInfo.CustomerAge = string.Empty;
                customerVisitInfo.ChargeAmount = consumeAmount;
                customerVisitInfo.BizType = ((int)Core.Enums.SaleStrategy.BizType.Consume).ToString("d"); 
            }
            else 
            {
                throw new Exception("未知的customerType：" + customerType);
            }

            

            ConsumeSaleStreategyResult result = null;

            // The strategy is looked up for the current shop; base.ShopCode comes from BasePage.
            if (api.ApplyConsumeSaleStrategy(Context, base.ShopCode, customerVisitInfo, out result))
            {
                string strategyCode = result.StrategyCode;
                string strategyName = result.StrategyName;
                // "F2" gives exactly two decimals, so 12.5 becomes "12.50".
                string discountAmount = result.DiscountAmount.ToString("F2");

                // All three values go out as JSON strings, e.g.
                // {"strategyCode":"S1","strategyName":"N","discountAmount":"12.50"}.
                string json = "{\"strategyCode\":\"" + strategyCode + "\",\"strategyName\":\"" + strategyName + "\",\"discountAmount\":\"" + discountAmount + "\"}";
                
                return json;
            }

            // An empty body means no strategy applied, which the caller can tell apart from the
            // "error" reply.
            return "";
        }
    }
}
