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
                return voucherObj.GetVoucherInstanceEntity(voucherNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetVoucherInstanceEntity(...):" + ex.Message);
            }
        }
    }
}
