/*
 * Keeps flash sale activities, each tied to one product. Add and Update both go through Check,
 * which requires the product to exist and rejects any other activity for the same product whose
 * time span overlaps. Delete refuses activities that already have orders. AddOrderedQuantity is
 * the call an order transaction makes to record a purchase. The gateway is static and shared with
 * the front-end part.
 */
using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Operation.Flashsale;

namespace PRINENOR.Modules.Shop.Core.Business.Operation.Flashsale
{
    /// <summary>
    /// 限时抢购活动
    /// </summary>
    public partial class Activity
    {
        private static readonly TableGateway<ActivityInfo> activities = new TableGateway<ActivityInfo>("Shop_Flashsale_Activities", "Activity_ID");

        /// <summary>
        /// 添加活动：商品须存在；同一商品在重叠的时间内只能有一个抢购活动
        /// </summary>
        public bool Add(ActivityInfo info, ref string errorInfo)
        {
            if (!Check(info, ref errorInfo)) return false;
            info.Activity_ID = activities.Insert(info);
            return info.Activity_ID > 0;
        }

        public bool Update(ActivityInfo info, ref string errorInfo)
        {
            if (!Check(info, ref errorInfo)) return false;
            if (!activities.Update(info))
            {
                errorInfo = "活动不存在或已经删除！";
                return false;
            }
            return true;
        }

        private static bool Check(ActivityInfo info, ref string errorInfo)
        {
            // The product is looked up through Product, whose GetEntity returns Product_ID 0 for a
            // missing row.
            if (new Commodity.Product().GetEntity(info.Product_ID).Product_ID == 0)
            {
                errorInfo = "抢购的商品不存在或已经删除！";
                return false;
            }
            if (activities.Exists("Product_ID=@PID AND Activity_ID<>@ID AND Activity_Begin_Date<@End AND Activity_End_Date>@Begin",
                TableGateway<ActivityInfo>.MakeParam("@PID", info.Product_ID), TableGateway<ActivityInfo>.MakeParam("@ID", info.Activity_ID),
                TableGateway<ActivityInfo>.MakeParam("@Begin", info.Activity_Begin_Date), TableGateway<ActivityInfo>.MakeParam("@End", info.Activity_End_Date)))
            {
                errorInfo = "该商品在这段时间内已有抢购活动！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除活动；已有人抢购的不能删除
        /// </summary>
        public bool Delete(int activityID, ref string errorInfo)
        {
            ActivityInfo info = activities.GetEntity(activityID);
            if (info.Activity_ID == 0)
            {
                errorInfo = "活动不存在或已经删除！";
                return false;
            }
            // Ordered_Quantity is the total that AddOrderedQuantity builds up, so any recorded
            // purchase blocks deletion.
            if (info.Ordered_Quantity > 0)
            {
                errorInfo = "该活动已有人抢购，不能删除！";
                return false;
            }
            return activities.Delete(activityID);
        }

        /// <summary>
        /// 抢购下单：已抢购量加上下单数量，记下最后抢购时间
        /// </summary>
        public static void AddOrderedQuantity(int activityID, int quantity, System.Data.SqlClient.SqlTransaction trans)
        {
            // The addition is done in SQL, inside the caller's transaction, so separate orders add
            // up. The time stamp comes from the application server's clock, and the affected-row
            // count is not returned.
            activities.UpdateFields("Ordered_Quantity=Ordered_Quantity+@Quantity,Last_Ordered_Date=@Date", "Activity_ID=@ID", trans,
                TableGateway<ActivityInfo>.MakeParam("@Quantity", quantity), TableGateway<ActivityInfo>.MakeParam("@Date", DateTime.Now),
                TableGateway<ActivityInfo>.MakeParam("@ID", activityID));
        }

        public bool UpdateStatus(string activityID, string status)
        {
            // activityID arrives as text and is parsed with int.Parse, which throws on non-numeric
            // input. The method returns true when a row was updated.
            return activities.UpdateFields("Activity_Status=@Status", "Activity_ID=@ID", null,
                TableGateway<ActivityInfo>.MakeParam("@Status", status), TableGateway<ActivityInfo>.MakeParam("@ID", int.Parse(activityID))) > 0;
        }

        /// <summary>
        /// 取活动；没有时返回空活动（Activity_ID为0）
        /// </summary>
        public ActivityInfo GetEntity(int activityID)
        {
            return activities.GetEntity(activityID);
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return activities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return activities.GetDataListCnt(sqlFilter);
        }
    }
}
