/*
 * Marks the partial refund class as serializable and gives it a log list.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 退单(服务)申请
    /// </summary>
    [Serializable]
    public partial class OrderRefundInfo
    {
        /// <summary>
        /// OprLogs has no setter, so callers add to this one list but can't replace it.
        /// </summary>
        private List<OrderRefundOprLogInfo> _OprLogs = new List<OrderRefundOprLogInfo>();

        /// <summary>
        /// 处理操作记录
        /// </summary>
        public List<OrderRefundOprLogInfo> OprLogs
        {
            get { return _OprLogs; }
        }
    }
}
