/*
 * Exposes a read-only query over payment interface records by forwarding filter and order text to
 * a data-access object and rewrapping any exception with the CODE_PATH prefix, keeping only its
 * message.
 */
using System;
using System.Data;
using System.Web;
using PRINENOR.BizComponents;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 支付接口逻辑处理类
    /// </summary>
    public class PaymentInterface
    {
        #region 变量及属性

        private const string CODE_PATH = "Core.PaymentInterface.";

        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.PaymentInterface paymentObj;

        #endregion
        #region 构造函数

        public PaymentInterface()
		{
			paymentObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.PaymentInterface();
		}
		#endregion

        #region 基础方法

        /// <summary>
        /// 根据指定条件获取支付接口表数据集
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy pass through unchanged; the error prefix here omits the
                // class name, giving "Core.PaymentInterface.GetDataList(...):" before the inner
                // message.
                return paymentObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }


        #endregion
    }
}
