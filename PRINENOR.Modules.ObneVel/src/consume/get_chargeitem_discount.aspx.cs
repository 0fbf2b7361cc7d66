/*
 * Answers a query-string request with plain text "type|value", giving a charge item's member price
 * or discount for one level. LoadData tries a level-specific discount row first and falls back to
 * the item dictionary. BuildResult joins the pair, and any exception in LoadData makes the page
 * write "error" instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class get_chargeitem_discount : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string itemCode = Request.QueryString["itemcode"].Trim();
            string levelCode = Request.QueryString["levelcode"].Trim();
            string result = string.Empty;

            //防止注入
            itemCode = SecurityHelper.FiltrateSqlInjectionCharacters(itemCode);
            levelCode = SecurityHelper.FiltrateSqlInjectionCharacters(levelCode);

            try
            {
                result = LoadData(itemCode, levelCode);
            }
            catch (Exception)
            {
                Response.Write("error");
                Response.End();
            }

            Response.Write(result);
            Response.End();
        }

        private string LoadData(string itemCode, string levelCode)
        {
            //设置折扣价
            ChargeItemDiscount itemBasePreferrential = new ChargeItemDiscount();
            // Apostrophes are doubled so the codes stay inside the quoted filter literals. Only
            // the first matching row is used.
            DataTable dt = itemBasePreferrential.GetDataList(string.Format("Item_Code='{0}' AND Level_Code='{1}'", itemCode.Replace("'", "''"), levelCode.Replace("'", "''")), "cast(Level_Code as int) ASC");

            //无子项
            if (dt == null || dt.Rows.Count == 0)
            {
                ChargeItemDict chargeItemDict = new ChargeItemDict();
                var chargeItemDictInfo = chargeItemDict.GetEntityByItemCode(itemCode);
                // An unknown item (null or RID 0) yields "1|1".
                if (chargeItemDictInfo == null || chargeItemDictInfo.RID == 0)
                {
                    return BuildResult("1", "1");
                }
                else
                {
                    decimal price = chargeItemDictInfo.Member_Price;
                    decimal discount = chargeItemDictInfo.Member_Discount;
                    // A positive member price wins over the discount: price 12.5 gives "2|12.50",
                    // while price 0 with discount 0.85 gives "1|0.85".
                    if (price > 0)
                    {
                        return BuildResult("2", price.ToString("F2"));
                    }
                    else
                    {
                        return BuildResult("1", discount.ToString("F2"));
                    }
                }
            }
            //有子项
            else
            {
                // Same price-over-discount rule, applied to the level row. A DBNull value makes
                // Convert.ToDecimal throw, which ends in "error".
                decimal price = Convert.ToDecimal(dt.Rows[0]["Member_Price"]);
                decimal discount = Convert.ToDecimal(dt.Rows[0]["Member_Discount"]);
                if (price > 0)
                {
                    return BuildResult("2", price.ToString("F2"));
                }
                else
                {
                    return BuildResult("1", discount.ToString("F2"));
                }
            }
        }

        private string BuildResult(string type, string value)
        {
            // Type "2" marks the value as a fixed price and "1" as a discount rate.
            return type + "|" + value;
        }
    }
}
