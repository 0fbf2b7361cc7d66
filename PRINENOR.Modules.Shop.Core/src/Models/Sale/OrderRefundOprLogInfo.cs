/*
 * Records one action taken on a refund request: who did it, what kind of operator they are, when,
 * a description and the client IP, keyed by Refund_ID.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 退单(服务)申请处理操作记录
    /// </summary>
    [Serializable]
    public class OrderRefundOprLogInfo
    {
        public int Refund_ID { get; set; }
        public string Operator_Type { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public DateTime Opr_Date { get; set; }
        public string Opr_Desc { get; set; }
        public string Opr_IP { get; set; }
    }
}
