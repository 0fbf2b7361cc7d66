/*
 * Forwards online-payment order updates to a data-access Payonline object created in the
 * constructor. The only thing it adds is a "Core.Payonline." prefix on the message of any
 * exception.
 */
using System;
using System.Data.SqlClient;

using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.Core.Business
{
    /// <summary>
    /// 【业务逻辑层】 在线充值API
    /// </summary>
    public class Payonline
    {
        private const string CODE_PATH = "Core.Payonline.";

        private PRINENOR.Modules.Membershop.Core.DataAccess.Payonline payonlineObj = null;

        public Payonline()
        {
            payonlineObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Payonline();
        }

        #region 数据访问
        /// <summary>
        /// 更新本地系统订单信息，应用场景：更新终端POS的订单对应的本地系统订单信息、更新在线支付订单对应的在线充值的订单信息
        /// </summary>
        /// <param name="orderNo">订单编号</param>
        /// <param name="bizNo">业务（支付）流水号</param>
        /// <param name="trans">数据库事务对象</param>
        /// <returns>返回 bool类型的值, true:成功、false:失败</returns>
        public bool UpdateLocalSystemOrderInfo(string orderNo, string bizNo, SqlTransaction trans)
        {
            try
            {
                // Runs inside the caller's transaction and neither commits nor rolls it back, so
                // the caller owns the outcome. After an exception here, the caller must still roll
                // back trans itself.
                return payonlineObj.UpdateLocalSystemOrderInfo(orderNo, bizNo, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateLocalSystemOrderInfo(...):" + ex.Message);
            }
        }

        #endregion
    }
}
