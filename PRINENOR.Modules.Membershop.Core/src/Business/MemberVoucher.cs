/*
 * Exposes member voucher queries to the business layer by forwarding each call to a data-access
 * MemberVoucher object created in the constructor and kept for the instance's lifetime. The
 * methods add no logic of their own. Any exception from the data layer is rethrown as a plain
 * Exception whose message gains a method prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.Core.Business
{
    /// <summary>
    /// 【业务逻辑层】会员代金券
    /// </summary>
    public class MemberVoucher
    {
        private const string CODE_PATH = "Core.MemberVoucher.";
        /// <summary>
        /// This single data-access instance is shared by every query on this object and is non-null
        /// once the constructor has run.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.MemberVoucher memberVoucherObj = null;

        public MemberVoucher()
        {
            memberVoucherObj = new PRINENOR.Modules.Membershop.Core.DataAccess.MemberVoucher();
        }

        #region 查询操作
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return memberVoucherObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.MemberVoucher.MemberVoucher." + "GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Paged variant of the list query. currPage and pageSize are handed on unchanged, so the
        /// paging rules live in the data layer.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return memberVoucherObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.MemberVoucher.MemberVoucher." + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the row count for a filter in the same form GetDataList takes, so a count and a
        /// paged list can be built from one filter string.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberVoucherObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.MemberVoucher.MemberVoucher." + "GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
    }
}
