/*
 * Read-only business-layer access to member vouchers. List queries, paged list queries and row
 * counts pass straight to the data-access MemberVoucher class, which receives the caller's raw SQL
 * filter and order text. Failures are rethrown as a plain Exception whose message starts with
 * CODE_PATH and the method name.
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.DataAccess;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    public class MemberVoucher
    {
        private const string CODE_PATH = "Core.MemberVoucher.";
        private PRINENOR.Modules.ObneVel.Core.DataAccess.MemberVoucher memberVoucherObj;

        public MemberVoucher()
        {
            memberVoucherObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.MemberVoucher();
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return memberVoucherObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberVoucher.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paged overload; GetDataListCnt with the same filter gives the total for working out the
        /// page count, so 45 rows at pageSize 20 make 3 pages.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return memberVoucherObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberVoucher.GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberVoucherObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberVoucher.GetDataListCnt(...):" + ex.Message);
            }
        }
    }
}
