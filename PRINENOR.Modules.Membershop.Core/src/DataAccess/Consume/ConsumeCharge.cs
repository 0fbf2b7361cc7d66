/*
 * Deducts uses from a member's count card with one parameterized UPDATE run inside a transaction
 * the caller supplies; failures come back as a new exception tagged with this class's code path.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Consume;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
    /// <summary>
    /// Description:消费
    /// Create date: 2015-07-06
    /// </summary>    
    public class ConsumeCharge : DAOBase
    {
        
         
        /// <summary>
        /// Subtracts the quantity from the row whose RID matches; remaining 10 and quantity 3
        /// leaves 7.
        /// </summary>
        private string SQL_POINTCARD_CONSUME = string.Concat("UPDATE ", Tb_Prefix, "Member_PointCards SET PointCard_RemainingCount=PointCard_RemainingCount-@ConsumeQuantity WHERE RID=@MemberPointCardID");
        private string PRO_GETLIST = string.Concat(Tb_Prefix, "Pager201301");

        private const string CODE_PATH = "DAL.ConsumeCharge.";
        private SqlParameter[] parms;

        /// <summary>
        /// 计次卡消费
        /// </summary>
        /// <param name="memberPointCardID"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool PointCardConsume(int memberPointCardID,int consumeQuantity,SqlTransaction trans)
        {
            try
            {   
                parms = new SqlParameter[]{                                   
                                   SQLHelper.MakeInParam("@ConsumeQuantity",SqlDbType.Int,consumeQuantity),
                                   SQLHelper.MakeInParam("@MemberPointCardID",SqlDbType.Int, memberPointCardID),
                               };
                // Joins the caller's transaction, so the update commits or rolls back with the
                // caller's other work.
                int iResult = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_POINTCARD_CONSUME, parms);
                // False when no card has that RID.
                return (iResult > 0 ? true : false);
            }
            catch (Exception ex)
            {
                // Keeps only the message; the original exception is not attached.
                throw new Exception(CODE_PATH + "ConsumeCharge.PointCardConsume(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Static, so it is set before the instance SQL strings above read it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;        
    }
}
