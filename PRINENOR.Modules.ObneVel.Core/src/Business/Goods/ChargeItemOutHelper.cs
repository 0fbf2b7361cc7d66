/*
 * Business-layer wrapper that links a business document, given by type and number, to outbound
 * bill numbers for charge items. Insert and lookup are delegated to the data-access
 * ChargeItemOutHelper inside the caller's SqlTransaction, in the same shape as the gift version.
 * Any failure is rethrown as a plain Exception prefixed with CODE_PATH and the method name,
 * keeping only the inner message.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Goods;

namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
    public class ChargeItemOutHelper
    {
        private const string CODE_PATH = "Core.ChargeItemOutHelper.";
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.ChargeItemOutHelper outHelper;

        public ChargeItemOutHelper()
        {
            outHelper = new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.ChargeItemOutHelper();
        }

        /// <summary>
        /// trans is passed through untouched, so commit and rollback stay with the caller.
        /// </summary>
        public bool InsertChargeItemOutBill(string bizType, string bizNo, string outBillNo, SqlTransaction trans)
        {
            try
            {
                return outHelper.InsertChargeItemOutBill(bizType, bizNo, outBillNo, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemOutHelper.InsertChargeItemOutBill(...):" + ex.Message);
            }
        }

        public bool TryGetOutBillNos(string bizType, string bizNo, out List<string> outBillNoList, SqlTransaction trans)
        {
            try
            {
                return outHelper.TryGetOutBillNos(bizType, bizNo, out outBillNoList, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemOutHelper.TryGetOutBillNos(...):" + ex.Message);
            }
        }
    }
}
