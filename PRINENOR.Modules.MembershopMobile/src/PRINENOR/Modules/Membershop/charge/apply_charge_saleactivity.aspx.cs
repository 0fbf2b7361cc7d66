/*
 * Returns, as a small JSON string, the charge promotion a member qualifies for when topping up a
 * given amount. Page_Load reads the member ID and amount from the query string and passes them to
 * LoadData. LoadData looks up the member, fills a visit record describing the customer and the
 * charge, and asks the sale-activity API for a matching activity. The page writes that JSON, an
 * empty body when no activity applies, or the word error when anything inside the try throws, and
 * then ends the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.Membershop.charge
{
    public partial class apply_charge_saleactivity : BasePage
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Both values are read before the try, so an exception thrown while reading them is
            // not turned into the error reply below.
            string memberID = Request.QueryString["memberID"].Trim();
            string chargeAmount = Request.QueryString["chargeAmount"].Trim();

            string result = string.Empty;

            try
            {
                // decimal.Parse runs inside the try, so an amount such as 12a becomes the error
                // reply.
                result = LoadData(memberID, decimal.Parse(chargeAmount));
            }
            catch (Exception)
            {
                Response.Write("error");
                // Response.End stops the request here, so the Write below never follows the error
                // reply.
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        private string LoadData(string memberID,decimal chargeAmount)
        {
            ChargeSaleActivityAPI api = new ChargeSaleActivityAPI();
            CustomerVisitInfo cvInfo = new CustomerVisitInfo();
            ChargeSaleActivityResult saResult = null;

            MemberBasicInfo memberInfo = Member.GetEntity(memberID);

            cvInfo.CustomerName = memberInfo.MemberName;
            cvInfo.CustomerSex = memberInfo.Sex;
            // ToString("d") writes the enum's numeric value rather than its name; BizType below is
            // written the same way.
            cvInfo.CustomerType = ConsumeCharge.CustomerType.Member.ToString("d");
            cvInfo.MemberLevelCode = memberInfo.Level_Code;
            cvInfo.CustomerAge = "";
            cvInfo.ChargeAmount = chargeAmount;
            cvInfo.BizType = PRINENOR.Modules.Membershop.Core.Enums.SaleActivity.BizType.Charge.ToString("d");

            if (api.ApplyChargeSaleActivity(Context, ShopCode, cvInfo, out saResult))
            {
                string strategyCode = saResult.StrategyCode;
                string strategyName = saResult.StrategyName;
                // F2 fixes two decimals, so a donation of 5 is sent as 5.00.
                string donateAmount=saResult.DonateAmount.ToString("F2");
                string str="{\"activityCode\":\""+strategyCode+"\",\"activityName\":\""+strategyName+"\",\"donateAmount\":\""+donateAmount+"\"}";
                return str;
            }
            
            // An empty body means the API reported no matching activity.
            return "";
        }
    }
}
