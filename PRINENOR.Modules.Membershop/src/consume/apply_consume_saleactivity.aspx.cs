/*
 * Asks the shop's sale-activity service whether a consumption qualifies for a "spend and get"
 * activity, and writes the answer straight into the response body. Page_Load reads customer type,
 * member ID and amount from the query string, and LoadData builds a visit record for either a
 * walk-in customer or a member. It then passes that record to ConsumeSaleActivityAPI and formats
 * any match as a small JSON object. Any failure inside the try block makes the body the text
 * "error".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;

using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
using static PRINENOR.Modules.Membershop.Core.Enums.SaleActivity;
namespace PRINENOR.Modules.Membershop.consume
{
    public partial class apply_consume_saleactivity : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        #region 过程
        protected void Page_Load(object sender, EventArgs e)
        {
          
            // The three query values are read and trimmed before the try block, so only the amount
            // parsing and the lookup are covered by the catch below.
            string customerType = Request.QueryString["customerType"].Trim();
            string memberID = Request.QueryString["memberID"].Trim();
            string consumeAmount = Request.QueryString["consumeAmount"].Trim();
            string jsonResult = string.Empty;
            try
            {
                // decimal.Parse throws on a non-numeric amount, which makes the page answer
                // "error".
                jsonResult = LoadData(customerType, memberID, decimal.Parse(consumeAmount));
            }
            catch (Exception)
            {
                Response.Write("error");
                Response.End();
            }

            Response.Write(jsonResult);

            Response.End();
        }
        #endregion

        #region 函数
        /// <summary>
        /// 申请消费满赠活动
        /// </summary>
        /// <param name="customerType">会员类型</param>
        /// <param name="memberID">会员ID</param>
        /// <param name="consumeAmount">消费金额</param>
        /// <returns></returns>
        private string LoadData(string customerType, string memberID, decimal consumeAmount)
        {
            ConsumeSaleActivityAPI mgr = new ConsumeSaleActivityAPI();
            CustomerVisitInfo info = new CustomerVisitInfo();
            ConsumeSaleActivityResult result = null;
            // "1" builds a walk-in visit and "2" builds a member visit; any other value throws,
            // and Page_Load turns that into "error".
            if (customerType == "1")//非会员
            {
                info.CustomerName = "";
                info.CustomerSex = "";
                // A walk-in customer has no name, sex, level or age, so only the type, amount and
                // business type carry data.
                info.CustomerType = ((int)CustomerType.FreeCustomer).ToString("d");
                info.MemberLevelCode = "";
                info.CustomerAge = "";
                info.ChargeAmount = consumeAmount;
                info.BizType = ((int)BizType.Consume).ToString("d");
            }
            else if (customerType == "2")
            {
                // The member's name, sex and level code are copied from the member record; age
                // stays empty for members too.
                PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                info.CustomerName = memberInfo.MemberName;
                info.CustomerSex = memberInfo.Sex;
                info.CustomerType = ((int)CustomerType.Member).ToString("d");
                info.MemberLevelCode = memberInfo.Level_Code;
                info.CustomerAge = "";
                info.ChargeAmount = consumeAmount;
                info.BizType = ((int)BizType.Consume).ToString("d");
            }
            else
            {
                throw new Exception("未知的customerType：" + customerType);
            }

            // result is read only when the call returns true; the shop code comes from the base
            // page.
            if (mgr.ApplyConsumeSaleActivity(Context,base.ShopCode, info,  out result))
            { 
                string strategyCode=result.StrategyCode;
                string strategyName=result.StrategyName;
               
                // Doubled braces are literal braces in string.Format, and the discount has two
                // decimals, e.g. 5 gives
                // {"activityCode":"A1","activityName":"N","discountAmount":"5.00"}.
                return string.Format(@"{{""activityCode"":""{0}"",""activityName"":""{1}"",""discountAmount"":""{2}""}}", strategyCode,strategyName,result.DiscountAmount.ToString("F2"));
            }
            // An empty body means no activity applies.
            return "";
        }
        #endregion
    }
}
