/*
 * Gift bill numbers: reuses the goods bill-number logic, pointed at the Gift_BillSequenceNo table.
 */
namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
    /// <summary>
    /// 礼品单据号辅助 数据访问层（流水号表 Gift_BillSequenceNo）
    /// </summary>
    public class BillNoHelper : Goods.BillNoHelper
    {
        public BillNoHelper() : base("Gift_BillSequenceNo")
        {
        }
    }
}
