/*
 * Writes one row to the refund operation log per call. Insert binds each field of an
 * OrderRefundOprLogInfo to a parameterised INSERT and returns true when the database reports at
 * least one row written.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Core.DataAccess.Sale
{
    /// <summary>
    /// 退单(服务)申请处理操作记录 数据访问
    /// </summary>
    public class OrderRefundOprLog
    {
        /// <summary>
        /// The table prefix is read once, when the instance is created, and the statement text is
        /// reused for every Insert on that instance.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + DBConfig.Tb_Prefix + "Shop_OrderRefundOprLogs(Refund_ID,Operator_Type,Operator_Code,Operator_Name,Opr_Date,Opr_Desc,Opr_IP)"
            + "VALUES(@Refund_ID,@Operator_Type,@Operator_Code,@Operator_Name,@Opr_Date,@Opr_Desc,@Opr_IP)";

        public bool Insert(OrderRefundOprLogInfo entity)
        {
            try
            {
                return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT,
                    SQLHelper.MakeInParam("@Refund_ID", SqlDbType.Int, entity.Refund_ID),
                    SQLHelper.MakeInParam("@Operator_Type", SqlDbType.VarChar, entity.Operator_Type),
                    SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
                    SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
                    SQLHelper.MakeInParam("@Opr_Date", SqlDbType.DateTime, entity.Opr_Date),
                    SQLHelper.MakeInParam("@Opr_Desc", SqlDbType.VarChar, entity.Opr_Desc),
                    SQLHelper.MakeInParam("@Opr_IP", SqlDbType.VarChar, entity.Opr_IP)) > 0;
            }
            catch (Exception e)
            {
                // Any failure comes back as a plain Exception whose message is this method's name
                // followed by the original message, so callers see a single exception type.
                throw new Exception("DAL.Sale.OrderRefundOprLog.Insert(...):" + e.Message);
            }
        }
    }
}
