/*
 * Business-layer wrapper over the gift out-bill data access. It records an out-bill against a
 * business type and number, and lists the out-bill numbers already linked to one. Both calls hand
 * the caller's SqlTransaction straight through, so they run in whatever unit of work the caller
 * opened.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.DataAccess.Gift;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
    /// <summary>
    /// 礼品出库单帮助
    /// </summary>
    public class GiftOutHelper
    {
        /// <summary>
        /// Prefix put at the front of every rethrown message, so a caught message shows which layer
        /// and class it came from.
        /// </summary>
        private const string CODE_PATH = "Core.GiftOutHelper.";

        /// <summary>
        /// Created once per instance in the constructor and used by both methods.
        /// </summary>
        private DataAccess.Gift.GiftOutHelper outHelper;
        /// <summary>
        /// 构造函数
        /// </summary>
        public GiftOutHelper()
        {
            outHelper = new DataAccess.Gift.GiftOutHelper();
        }

        /// <summary>
        /// 插入礼品出库单
        /// </summary>
        /// <param name="bizType">业务类型</param>
        /// <param name="bizNo">业务单号</param>
        /// <param name="outBillNo">出库单号</param>
        /// <param name="trans">事务</param>
        /// <returns></returns>
        public bool InsertGiftOutBill(string bizType, string bizNo, string outBillNo, SqlTransaction trans)
        {
            try
            {
                // The return value is the data layer's result, passed back unchanged.
                return outHelper.InsertGiftOutBill(bizType, bizNo, outBillNo, trans);
            }
            catch (Exception exp)
            {
                // The new exception keeps only the prefixed text of the inner message, not the
                // original exception object.
                throw new Exception(string.Format("{0}GiftOutHelper.InsertGiftOutBill(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 根据业务类型、业务单号获取出库单列表
        /// </summary>
        /// <param name="bizType">业务类型</param>
        /// <param name="bizNo">业务单号</param>
        /// <param name="outBillNoList">出库单列表(输出参数)</param>
        /// <param name="trans">事务</param>
        /// <returns></returns>
        public bool TryGetOutBillNos(string bizType, string bizNo, out List<string> outBillNoList, SqlTransaction trans)
        {
            try
            {
                // The out list is filled by the data layer; this wrapper adds nothing to it.
                return outHelper.TryGetOutBillNos(bizType, bizNo, out outBillNoList, trans);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}GiftOutHelper.TryGetOutBillNos(...):{1}", CODE_PATH, exp.Message));
            }
        }
    }
}
