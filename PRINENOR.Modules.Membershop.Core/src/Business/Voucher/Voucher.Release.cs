/*
 * Issues one batch of voucher instances inside the caller's SQL transaction. It writes a
 * release-log row and uses the returned ID as both master ID and batch number. It then inserts
 * Release_Quantity instance rows with consecutive serial numbers and adds the quantity to the
 * dictionary's released count. Every failing step throws, so the caller can roll the whole batch
 * back.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.Utils;
using static PRINENOR.Modules.Membershop.Core.Enums.Voucher;
using static PRINENOR.FX.Core.SystemInfo;

namespace PRINENOR.Modules.Membershop.Core.Business.Voucher
{
    public partial class Voucher
    {
        /// <summary>
        /// 在事务中发行代金券（ReleaseVouchers 与 ReleaseVouchersOnly 调用）：
        /// 1、插入代金券发行日志表；2、按发行数量插入代金券实例（流水号接该代金券已有的最大号，首批自“代金券编码+100001”起）；
        /// 3、更新代金券字典表的发行数量；独立门店版本（SoftType 为 "1"）时，本批代金券自动分配给发行门店。
        /// </summary>
        private bool ReleaseVouchersOnly(VoucherReleaseLog entity, out string errorMsg, SqlTransaction trans)
        {
            errorMsg = null;

            // Filled by the log insert; every instance row in this batch points back to that log
            // row.
            int masterID = 0;
            if (!voucherObj.InsertVoucherReleaseLog(entity, trans, out masterID))
            {
                throw new Exception("添加发行日志失败！");
            }

            // One object is reused for every insert and only VoucherNo changes per row, so all
            // other fields are set once here. Empty strings and NULL_DATE leave each instance
            // unallocated, undistributed and unused.
            VoucherInstanceInfo voucherInstanceInfo = new VoucherInstanceInfo();
            voucherInstanceInfo.Voucher_Code = entity.Voucher_Code;
            voucherInstanceInfo.MasterID = masterID;
            voucherInstanceInfo.Batch_No = masterID.ToString();
            voucherInstanceInfo.Voucher_TakeEffect_Date = entity.Voucher_TakeEffect_Date;
            voucherInstanceInfo.Voucher_Expire_Date = entity.Voucher_Expire_Date;
            voucherInstanceInfo.BelongTo_Shop_Code = string.Empty;
            voucherInstanceInfo.BelongTo_Shop_Name = string.Empty;
            voucherInstanceInfo.Allocate_Date = DateHelper.NULL_DATE;
            voucherInstanceInfo.Allocate_Operator_Code = string.Empty;
            voucherInstanceInfo.Allocate_Operator_Name = string.Empty;
            voucherInstanceInfo.Distribute_Date = DateHelper.NULL_DATE;
            voucherInstanceInfo.Distribute_Operator_Code = string.Empty;
            voucherInstanceInfo.Distribute_Operator_Name = string.Empty;
            voucherInstanceInfo.Customer_Type = string.Empty;
            voucherInstanceInfo.MemberID = string.Empty;
            voucherInstanceInfo.Using_Flag = ((int)VoucherUsingFlag.NoUse).ToString("d");
            voucherInstanceInfo.Used_Date = DateHelper.NULL_DATE;
            voucherInstanceInfo.Used_Shop_Code = string.Empty;
            voucherInstanceInfo.Used_Shop_Name = string.Empty;

            long maxNo = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Voucher_Instances", "VoucherNo", "Voucher_Code='" + EscapeSql(entity.Voucher_Code) + "'", true);
            // A lookup result of 1 restarts numbering at the voucher code followed by 100001. For
            // example, code 1001 gives 1001100001. Any other result becomes the first number
            // unchanged.
            if (maxNo == 1)
            {
                maxNo = long.Parse(voucherInstanceInfo.Voucher_Code + "100001");
            }
            string endVoucherNo = "";
            // A zero or negative quantity inserts nothing and leaves endVoucherNo empty for the
            // allocation below.
            for (int i = 0; i < entity.Release_Quantity; i++)
            {
                voucherInstanceInfo.VoucherNo = (maxNo + i).ToString();
                // For example, maxNo 1001100001 with quantity 3 numbers the batch 1001100001 to
                // 1001100003.
                if (i == entity.Release_Quantity - 1)
                {
                    endVoucherNo = voucherInstanceInfo.VoucherNo;
                }
                if (!voucherObj.InsertVoucherInstance(voucherInstanceInfo, trans))
                {
                    throw new Exception("添加代金券实例记录失败！");
                }
            }

            if (!voucherObj.UpdateVoucherRelesaeQuantity(entity.Voucher_Code, entity.Release_Quantity, trans))
            {
                throw new Exception("更新代金券发行数量失败！");
            }

            if (SoftInfo.SoftType == "1")
            {
                // The range starts at maxNo, the first number inserted above, and runs on the same
                // transaction.
                AllocateVouchers(entity.Voucher_Code, maxNo.ToString(), endVoucherNo, entity.Operator_Shop_Code, entity.Operator_Shop_Name,
                    entity.Operator_Code, entity.Operator_Name, entity.Release_Date, trans);
            }
            // Failures throw instead of returning false, so errorMsg stays null.
            return true;
        }
    }
}
