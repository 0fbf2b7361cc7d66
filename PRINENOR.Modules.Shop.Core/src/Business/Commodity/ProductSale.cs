/*
 * Lists the promotion activities that are running now, judged by the database clock GETDATE().
 * productID is not used in the query, so every product gets the same list.
 */
using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.Business.Operation.Promotion;

namespace PRINENOR.Modules.Shop.Core.Business.Commodity
{
    /// <summary>
    /// 商品的促销信息
    /// </summary>
    public partial class ProductSale
    {
        /// <summary>
        /// 商品可参加的促销活动：进行中的活动（全场活动，对每个商品都适用）
        /// </summary>
        public static DataTable GetProductPromotionalActivities(int productID)
        {
            return new Activity().GetDataList("Activity_Status='1' AND Activity_Begin_Date<=GETDATE() AND Activity_End_Date>=GETDATE()", "Activity_ID ASC");
        }
    }
}
