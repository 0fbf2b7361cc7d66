/*
 * Business layer for shop orders. The list and count methods forward to the data-access Order held
 * in dalObj, and GetEntity hands its arguments to GetFullEntity. Pay is the one method with logic:
 * it runs three data-access writes inside a transaction that the caller opens and owns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 商城订单
    /// </summary>
    public partial class Order
    {
        /// <summary>
        /// Every query and write goes through this one data-access object; Pay uses the caller's
        /// transaction, not one held here.
        /// </summary>
        private DataAccess.Sale.Order dalObj = new DataAccess.Sale.Order();

        /// <summary>
        /// 根据订单号获取订单
        /// </summary>
        /// <param name="orderNo">订单号</param>
        /// <param name="loadItems">是否加载订单明细（此处只取订单本身）</param>
        public OrderInfo GetEntity(string orderNo, bool loadItems)
        {
            return GetFullEntity(orderNo, loadItems);
        }

        /// <summary>
        /// 订单支付：在调用方的事务中置为已支付，记录支付记录与操作日志；已支付或不存在的订单返回false
        /// </summary>
        public bool Pay(int orderID, string operatorType, string operatorCode, string operatorName, string payTypeCode, string payTypeName, string paymentInterfaceID, ref string errorMsg, SqlTransaction trans)
        {
            try
            {
                // One timestamp is reused so the order's pay date, the pay log and the operation
                // log all record the same instant.
                DateTime payDate = DateTime.Now;
                // A false result ends here before any log is written, and errorMsg is set only on
                // this path.
                if (!dalObj.Pay(orderID, payDate, payTypeCode, payTypeName, paymentInterfaceID, trans))
                {
                    errorMsg = "订单（ID：" + orderID + "）不存在或已经支付！";
                    return false;
                }
                dalObj.InsertPayLog(orderID, payDate, payTypeCode, payTypeName, trans);
                dalObj.InsertOprLog(orderID, operatorType, operatorCode, operatorName, payDate, "订单支付成功，支付方式：" + payTypeName, trans);
                return true;
            }
            catch (Exception e)
            {
                // The exception is rethrown as a plain Exception carrying a method prefix and the
                // message only; rolling back the transaction is left to the caller.
                throw new Exception("Shop.Core.Sale.Order.Pay(...):" + e.Message);
            }
        }

        /// <summary>
        /// 订单数量（sqlFilter 为 Where 条件，不带 where）
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // sqlFilter is a condition without WHERE; using the same filter as GetDataList gives
            // the total for paging.
            return dalObj.GetDataListCnt(sqlFilter);
        }

        /// <summary>
        /// 订单列表（分页）
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return dalObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        /// <summary>
        /// 订单项列表
        /// </summary>
        public DataTable GetOrderItemDataList(string sqlFilter, string orderBy)
        {
            return dalObj.GetOrderItemDataList(sqlFilter, orderBy);
        }
    }
}
