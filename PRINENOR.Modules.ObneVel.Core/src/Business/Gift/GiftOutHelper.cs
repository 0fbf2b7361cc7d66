/*
 * Business-layer wrapper that records and reads the outbound bill numbers tied to a business
 * document, named by a type and a number. Each call goes to the data-access GiftOutHelper inside
 * the caller's SqlTransaction. Any exception is rethrown as a plain Exception whose message is
 * CODE_PATH, the method name and the inner message; the inner exception object itself is not
 * attached.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Gift;

namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    public class GiftOutHelper
    {
        private const string CODE_PATH = "Core.GiftOutHelper.";
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Gift.GiftOutHelper outHelper;

        public GiftOutHelper()
        {
            outHelper = new PRINENOR.Modules.ObneVel.Core.DataAccess.Gift.GiftOutHelper();
        }

        public bool InsertGiftOutBill(string bizType, string bizNo, string outBillNo, SqlTransaction trans)
        {
            try
            {
                return outHelper.InsertGiftOutBill(bizType, bizNo, outBillNo, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftOutHelper.InsertGiftOutBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// The out list comes straight from the data-access call, and the returned flag is that
        /// call's result.
        /// </summary>
        public bool TryGetOutBillNos(string bizType, string bizNo, out List<string> outBillNoList, SqlTransaction trans)
        {
            try
            {
                return outHelper.TryGetOutBillNos(bizType, bizNo, out outBillNoList, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftOutHelper.TryGetOutBillNos(...):" + ex.Message);
            }
        }
    }
}
