/*
 * Computes the shipping cost from a shipping-fee template loaded by ID, and returns false with a
 * message when that template does not exist.
 */
using System;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    public partial class SaleHelper
    {
        /// <summary>
        /// 按运费模板计算运费：首重（模板 Weight）内收首重价（Price），超出部分每续重（AddWeight）收续重价（AddPrice），不足一个续重按一个计。
        /// </summary>
        /// <param name="totalWeight">合计总重量</param>
        /// <param name="firstValue">首件数（按件计费时用；按重量计费时为0）</param>
        /// <param name="templateID">运费模板ID</param>
        public static bool CaculateShippingCosts(decimal totalWeight, int firstValue, int templateID, out decimal shippingCosts, out string errorInfo)
        {
            shippingCosts = 0.00M;
            errorInfo = null;
            ShippingFeeTemplateInfo template = PRINENOR.BizComponents.SystemBasic.DataInterface.ShippingFeeTemplate.GetEntity(templateID);
            if (template == null || template.Template_ID == 0)
            {
                errorInfo = "运费模板（ID：" + templateID + "）不存在！";
                return false;
            }
            // The first-weight price is always charged, even when the total weight is zero.
            shippingCosts = template.Price;
            if (totalWeight > template.Weight && template.AddWeight > 0)
            {
                // Extra weight is rounded up to whole steps: with template weight 1, step 0.5,
                // step price 2 and total 2.2, ceiling(1.2 / 0.5) = 3 steps, so 3 × 2 = 6 is added.
                // The AddWeight > 0 test keeps the division away from zero.
                decimal steps = Math.Ceiling((totalWeight - template.Weight) / template.AddWeight);
                shippingCosts += steps * template.AddPrice;
            }
            return true;
        }
    }
}
