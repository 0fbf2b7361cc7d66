/*
 * Changes a member's point card balance in Member_PointCards, inside the caller's transaction, by
 * subtracting a used count from PointCard_RemainingCount.
 */
using System.Data.SqlClient;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// [DAL] 消费收银
    /// </summary>
    public class ConsumeCharge : TableDAO<object>
    {
        public ConsumeCharge() : base("Member_PointCards", "RID", "PointCard_Name") { }

        /// <summary>计次卡划次：剩余次数减去本次消费次数（撤单时传负数）</summary>
        public bool PointCardConsume(int memberPointCardID, int consumeQuantity, SqlTransaction trans)
        {
            // Example: with 10 remaining, quantity 3 leaves 7 and quantity -3 gives back 10. The
            // method returns true only when Execute reports a positive count.
            return Execute("UPDATE " + TableName + " SET PointCard_RemainingCount=PointCard_RemainingCount-@ConsumeQuantity WHERE RID=@MemberPointCardID", trans,
                Param("ConsumeQuantity", consumeQuantity), Param("MemberPointCardID", memberPointCardID)) > 0;
        }
    }
}
