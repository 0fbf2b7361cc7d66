/*
 * Steps a gift stocktaking bill back one stage and releases or re-locks the stock it covers. The
 * bill's current status decides the target bill status, the stock status and the lock text. One
 * SQL batch then updates the bill's master row and that shop's Gift_Stock rows for the bill's
 * items. After the batch, an operation-log entry is written through oprLogObj using the operator
 * stored on the bill.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using DBConfig = PRINENOR.Modules.Membershop.Core.Config.DBConfig;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
    public partial class Stocktaking
    {
        /// <summary>
        /// 将盘点单退回上一步：盘点中的单据退回未开始（未生成，解除库存锁定，可重新选取盘点项目）；
        /// 已完成且未校正库存的单据退回盘点中（重新锁定库存，可重新填写盘点结果）。
        /// </summary>
        /// <param name="keyID">盘点单RID</param>
        /// <param name="errorMsg">出错信息返回参数</param>
        /// <returns>true 成功，false 失败</returns>
        public bool BackStockBillToLastStep(int keyID, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                StocktakingBillInfo entity = GetStocktakingBillEntity(keyID);
                // A null result and an entity whose RID is 0 are both treated as a missing bill.
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "该盘点单不存在或已经删除！";
                    return false;
                }

                string status, stockStatus, lockDesc, desc;
                // Status holds the enum's integer rendered as text, so the comparison is on
                // strings. A bill in Taking goes back to NotBegin with stock set to Normal and an
                // empty lock text, which releases the lock.
                if (entity.Status == ((int)StocktakingBillStatus.Taking).ToString())
                {
                    status = ((int)StocktakingBillStatus.NotBegin).ToString();
                    stockStatus = ((int)StockStatus.Normal).ToString();
                    lockDesc = "";
                    desc = "将盘点单退回到未开始。";
                }
                else if (entity.Status == ((int)StocktakingBillStatus.Finished).ToString() && entity.Is_Adjusted != ((int)PRINENOR.BizComponents.CommonEntities.Enums.YesNo.Yes).ToString())
                {
                    // Reached only for a Finished bill whose Is_Adjusted text differs from
                    // YesNo.Yes, a null value included. It returns to Taking, its stock is Locked
                    // again, and the lock text carries the bill number.
                    status = ((int)StocktakingBillStatus.Taking).ToString();
                    stockStatus = ((int)StockStatus.Locked).ToString();
                    lockDesc = "库存盘点，盘点单号：" + entity.Bill_No;
                    desc = "将盘点单退回到盘点中。";
                }
                else
                {
                    // Any other status, or a Finished bill that is already adjusted, is refused
                    // before the database is touched.
                    errorMsg = "该盘点单的当前状态不支持该操作！";
                    return false;
                }

                // Is_Created follows the target status: NotBegin sends "0" and Taking sends "1".
                // For example, a Finished bill moving to Taking is sent Is_Created "1" and
                // Stock_Status Locked.
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, keyID),
                    SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, status),
                    SQLHelper.MakeInParam("@Is_Created", SqlDbType.VarChar, status == ((int)StocktakingBillStatus.NotBegin).ToString() ? "0" : "1"),
                    SQLHelper.MakeInParam("@Stock_Status", SqlDbType.VarChar, stockStatus),
                    SQLHelper.MakeInParam("@Lock_Desc", SqlDbType.VarChar, lockDesc),
                    SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code)};
                // Both paths clear Stocktaking_Result. The stock update only reaches rows with the
                // bill's Shop_Code whose Item_Code is listed in Gift_Stocktaking_Items under this
                // bill's RID, so the same item in other shops keeps its state.
                string SQL = "UPDATE " + DBConfig.Tb_Prefix + "Gift_Stocktaking_Master SET Status=@Status,Is_Created=@Is_Created,Stocktaking_Result='' WHERE RID=@RID;" +
                    "UPDATE " + DBConfig.Tb_Prefix + "Gift_Stock SET Stock_Status=@Stock_Status,Lock_Desc=@Lock_Desc" +
                    " WHERE Shop_Code=@Shop_Code AND Item_Code IN" +
                    "(SELECT Item_Code FROM " + DBConfig.Tb_Prefix + "Gift_Stocktaking_Items WHERE MasterID=@RID)";
                SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL, parms);

                //给操作日志表插入日志记录
                string range = null;
                StocktakingOprLogInfo opr_entity = new StocktakingOprLogInfo();
                opr_entity.Stocktaking_BillID = keyID;
                opr_entity.Operator_Code = entity.Operator_Code;
                opr_entity.Operator_Name = entity.Operator_Name;
                opr_entity.Opr_Date = DateTime.Now;
                opr_entity.Opr_IP = Net.GetClientIP();
                opr_entity.Opr_Desc = desc;
                oprLogObj.Add(opr_entity, out range);
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BackStockBillToLastStep(...):" + ex.Message);
            }
        }
    }
}
