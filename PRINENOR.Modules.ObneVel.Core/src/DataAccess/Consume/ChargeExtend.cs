/*
 * Links a charge business number to the stock out-bill numbers created for it, stored in
 * Charge_VS_Stock. Both methods run on the caller's SqlTransaction, so the link is written and
 * read in the same transaction as the bills it joins. One charge number may map to several
 * out-bill numbers.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// [DAL] 消费单与自动生成的商品出库单的对应 Charge_VS_Stock
    /// </summary>
    public class ChargeExtend : TableDAO<object>
    {
        public ChargeExtend() : base("Charge_VS_Stock", "Charge_BizNo", "ChargeItem_Out_Bill_No") { }

        public bool Insert_ChargeItem_VS_Stock(string chargeBizNo, string chargeItemOutBillNo, SqlTransaction trans)
        {
            return Execute("INSERT INTO " + TableName + "(Charge_BizNo,ChargeItem_Out_Bill_No) VALUES(@Charge_BizNo,@ChargeItem_Out_Bill_No)", trans,
                Param("Charge_BizNo", chargeBizNo), Param("ChargeItem_Out_Bill_No", chargeItemOutBillNo)) > 0;
        }

        /// <summary>取消费单对应的出库单号；没有时返回false</summary>
        public bool TryGetChargeItemOutBillNo(string chargeBizNo, out List<string> outBillNoList, SqlTransaction trans)
        {
            // The list stays null until a first row arrives, so no matching rows gives false with
            // a null list, and two rows give true with both numbers.
            outBillNoList = null;
            foreach (DataRow row in Query("SELECT * FROM " + TableName + " WHERE Charge_BizNo=@Charge_BizNo", trans, Param("Charge_BizNo", chargeBizNo)).Rows)
            {
                if (outBillNoList == null) outBillNoList = new List<string>();
                outBillNoList.Add(row["ChargeItem_Out_Bill_No"].ToString());
            }
            return outBillNoList != null;
        }
    }
}
