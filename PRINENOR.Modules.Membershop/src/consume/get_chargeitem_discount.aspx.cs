/*
 * Answers a request with a plain-text pair "type|value" giving the member price or discount of a
 * charge item for one card level. Page_Load reads and filters the two query values and passes them
 * to LoadData, which prefers a per-level discount row and otherwise falls back to the item's own
 * member price and discount; BuildResult joins the pair. Type 2 always carries a price and type 1
 * a discount, and any exception in LoadData answers "error" instead.
 */
using System;

using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;


namespace PRINENOR.Modules.Membershop.consume
{
    public partial class get_chargeitem_discount : System.Web.UI.Page
    {
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string attr_itemCode = Request.QueryString["itemcode"].Trim();//收费项目Code
            string attr_levelCode = Request.QueryString["levelcode"].Trim();//会员卡等级编码

            string result = string.Empty;

            attr_itemCode = SecurityHelper.FiltrateSqlInjectionCharacters(attr_itemCode);
            attr_levelCode = SecurityHelper.FiltrateSqlInjectionCharacters(attr_levelCode);

            try
            {
                result = LoadData(attr_itemCode, attr_levelCode);
            }
            catch(Exception)
            {
                Response.Write("error");
                // Response.End stops the response here, so the empty result below is not written
                // after "error".
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="itemCode">销售收费项目Code</param>
        /// <param name="levelCode">会员卡等级编码</param>
        /// <returns></returns>
        private string LoadData(string itemCode,string levelCode)
        {
            ChargeItem ActObj = new ChargeItem();
            ChargeItemInfo cItemInfo = ActObj.GetEntityByItemCode(itemCode);

            // A missing item, or one with RID 0, answers "1|1".
            if (cItemInfo == null || cItemInfo.RID == 0)//可能被删除了
            {
                return this.BuildResult("1", "1");
            }
            // Items with specifications enabled also answer "1|1" and never read per-level rows.
            if(cItemInfo.Is_Spec_Enabled == Convert.ToInt32(YesNo.Yes).ToString("d"))//开启规格，不按等级取会员价/折扣信息
            {
                return this.BuildResult("1", "1");
            }

            ChargeItemDiscount ciDiscount = new ChargeItemDiscount();

            // Only the first row is used below; rows are ordered by the level code cast to an
            // integer.
            var dt_Data = ciDiscount.GetDataList("Item_Code='" + itemCode + "' AND Level_Code='" + levelCode + "'", "cast(Level_Code as int) ASC");

            if (dt_Data == null || dt_Data.Rows.Count == 0)
            {
                decimal Member_Price = cItemInfo.Member_Price;
                decimal Member_Discount = cItemInfo.Member_Discount;

                // A positive price wins over the discount: price 88 gives "2|88.00", while price 0
                // with discount 0.85 gives "1|0.85".
                if (Member_Price > 0)
                {
                    return this.BuildResult("2", Member_Price.ToString("F2"));
                }
                else
                {
                    return this.BuildResult("1", Member_Discount.ToString("F2"));
                }
            }

            // The per-level row follows the same rule as the item-level fallback above.
            decimal Member_Price_Temp = Convert.ToDecimal(dt_Data.Rows[0]["Member_Price"]);
            decimal Member_Discount_Temp = Convert.ToDecimal(dt_Data.Rows[0]["Member_Discount"]);

            if (Member_Price_Temp > 0)
            {
                return this.BuildResult("2", Member_Price_Temp.ToString("F2"));
            }
            else
            {
                return this.BuildResult("1", Member_Discount_Temp.ToString("F2"));
            }
        }

        private string BuildResult(string type, string value)
        {
            return type + "|" + value;
        }
    }
}
