/**
 * 文件名：PaymentInterface.cs
 * 文件功能描述：线下支付接口配置
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    /// <summary>
    /// 线下支付接口配置
    /// </summary>
    public class PaymentInterface
    {
#region 本地变量
        /// <summary>
        /// 错误信息提示KEY值路径
        /// </summary>
        private const string CODE_PATH = "Core.PaymentInterface.";
#endregion
#region 构造函数
        /// <summary>
        /// 构造
        /// </summary>
        public PaymentInterface()
        {
        }
#endregion
#region 数据查询

        /// <summary>
        /// 根据输入SQL条件和排序字段获取相应的信息用
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Errors are rethrown as a new Exception whose message is the
            // "Core.PaymentInterface.GetDataList(...):" tag plus the original message. The
            // original exception object is not attached.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.PaymentInterface paymentInterfaceObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.PaymentInterface();
                // This is the only query this class offers. The filter and sort text go straight
                // to the data layer, and its DataTable comes back as is, with no conversion to
                // entities.
                return paymentInterfaceObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.PaymentInterface.GetDataList(...):" + ex.Message);
            }
        }
        #endregion
    }
}
