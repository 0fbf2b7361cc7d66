/*
 * Passes calls that insert and look up the out-bill numbers for a business type and number to the
 * data-access class of the same name, inside the caller's SqlTransaction, and rewraps any failure
 * with a path prefix.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.DataAccess.Goods;
using System.Data.SqlClient;


namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    public class ChargeItemOutHelper
    {
        private const string CODE_PATH = "Core.ChargeItemOutHelper.";
        /// <summary>
        /// Created once in the constructor and shared by both methods, so each instance always
        /// talks to a single data-access object.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Goods.ChargeItemOutHelper outHelper;

        /// <summary>
        /// 构造方法
        /// </summary>
        public ChargeItemOutHelper()
        {
            this.outHelper = new DataAccess.Goods.ChargeItemOutHelper();
        }

        public bool InsertChargeItemOutBill(string bizType, string bizNo, string outBillNo, SqlTransaction trans)
        {
            try
            {
                return outHelper.InsertChargeItemOutBill(bizType, bizNo, outBillNo, trans);
            }
            catch (Exception exc)
            {
                // The new message reads
                // "Core.ChargeItemOutHelper.ChargeItemOutHelper.InsertChargeItemOutBill(...):"
                // followed by the caught message.
                throw new Exception(CODE_PATH + "ChargeItemOutHelper.InsertChargeItemOutBill(...):" + exc.Message);
            }
        }

        public bool TryGetOutBillNos(string bizType, string bizNo, out List<string> outBillNoList, SqlTransaction trans)
        {
            try
            {
                // The out list is filled by the data-access call; if that call throws, the caller
                // gets the wrapped exception instead of a result.
                return outHelper.TryGetOutBillNos(bizType, bizNo, out outBillNoList, trans);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "ChargeItemOutHelper.TryGetOutBillNos(...):" + exc.Message);
            }
        }
    }
}
