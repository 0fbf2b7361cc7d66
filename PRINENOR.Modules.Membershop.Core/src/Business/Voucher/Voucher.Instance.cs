/*
 * Loads a voucher instance by its number and attaches the voucher dictionary record found through
 * the instance's Voucher_Code, using voucherObj for both reads.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;

namespace PRINENOR.Modules.Membershop.Core.Business.Voucher
{
    public partial class Voucher
    {
        /// <summary>
        /// 获取代金券实例
        /// </summary>
        public VoucherInstanceInfo GetVoucherInstanceEntity(string voucherNo)
        {
            try
            {
                VoucherInstanceInfo entity = voucherObj.GetVoucherInstanceEntity(voucherNo);
                // This read needs the Voucher_Code from the first. A null instance throws here,
                // and the catch wraps that exception.
                entity.VoucherDictInfo = voucherObj.GetVoucherEntity(entity.Voucher_Code);
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceEntity(...):" + ex.Message);
            }
        }
    }
}
