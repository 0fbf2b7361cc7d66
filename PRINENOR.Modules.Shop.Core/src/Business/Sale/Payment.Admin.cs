/*
 * Maintains the shop's payment methods through the payments gateway, keyed by PayType_Code. Add
 * and update refuse a code that another row already holds, and delete and reorder work by code.
 * The list methods pass paging, filter and order straight to the gateway. Failures come back as
 * false with a message in errorInfo, not as exceptions.
 */
using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 商城支付方式的维护（043 sale/payment_edit、payment_editlist）
    /// </summary>
    public partial class Payment
    {
        /// <summary>
        /// 添加支付方式：每种系统支付方式至多一条；没有给出时启用，且 PC 与触屏都支持
        /// </summary>
        public bool Add(PaymentInfo info, ref string errorInfo)
        {
            // Uniqueness is checked on PayType_Code alone, so a second row for the same code is
            // refused whatever its other fields are.
            if (payments.Exists("PayType_Code=@Code", TableGateway<PaymentInfo>.MakeParam("@Code", info.PayType_Code)))
            {
                errorInfo = "支付方式“" + info.PayType_Name + "”已经存在！";
                return false;
            }
            // The defaults are written into the caller's info object, so after the call the caller
            // sees status "1" and the Both device type.
            if (string.IsNullOrEmpty(info.Shop_Payment_Status)) info.Shop_Payment_Status = "1";
            if (string.IsNullOrEmpty(info.Support_Device_Type))
                info.Support_Device_Type = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PaymentSupportDeviceType.Both.ToString("d");
            info.RID = payments.Insert(info);
            // The key returned by Insert is stored back on info, and a non-positive key counts as
            // failure.
            return info.RID > 0;
        }

        public bool Update(PaymentInfo info, ref string errorInfo)
        {
            // Excluding the row's own RID lets a method keep its code while its other fields
            // change; the check fails only when a different row already holds the code.
            if (payments.Exists("PayType_Code=@Code AND RID<>@RID",
                TableGateway<PaymentInfo>.MakeParam("@Code", info.PayType_Code), TableGateway<PaymentInfo>.MakeParam("@RID", info.RID)))
            {
                errorInfo = "支付方式“" + info.PayType_Name + "”已经存在！";
                return false;
            }
            // With a code clash already ruled out, a false from Update is reported as the row
            // having gone.
            if (!payments.Update(info))
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 按支付方式代码删除
        /// </summary>
        public bool Delete(string payTypeCode, ref string errorInfo)
        {
            // Deletes every row with this code; zero rows affected means nothing was there.
            if (payments.DeleteWhere("PayType_Code=@Code", null, TableGateway<PaymentInfo>.MakeParam("@Code", payTypeCode)) == 0)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            return true;
        }

        public bool UpdateOrderIndex(string payTypeCode, int orderIndex)
        {
            // True only if at least one row with the code was updated.
            return payments.UpdateFields("Order_Index=@Order_Index", "PayType_Code=@Code", null,
                TableGateway<PaymentInfo>.MakeParam("@Order_Index", orderIndex), TableGateway<PaymentInfo>.MakeParam("@Code", payTypeCode)) > 0;
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return payments.GetDataListCnt(sqlFilter);
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return payments.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }
    }
}
