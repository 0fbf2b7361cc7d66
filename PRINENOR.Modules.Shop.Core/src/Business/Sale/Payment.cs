/*
 * Reads the shop's enabled payment methods through one static gateway on Shop_Payments, either a
 * single method by its PayType_Code or a filtered, sorted list.
 */
using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 商城启用的支付方式（每种系统支付方式至多一条，以 PayType_Code 区分）
    /// </summary>
    public partial class Payment
    {
        private static readonly TableGateway<PaymentInfo> payments = new TableGateway<PaymentInfo>("Shop_Payments", "RID");

        /// <summary>
        /// 按支付方式代码取；没有时返回空对象（PayType_Code为空）
        /// </summary>
        public PaymentInfo GetEntity(string payTypeCode)
        {
            // Looks up by the PayType_Code column rather than the RID key.
            return payments.GetEntityBy("PayType_Code", payTypeCode);
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return payments.GetDataList(sqlFilter, orderBy);
        }
    }
}
