/*
 * Offers static reads of payment institution records. Each method builds its own
 * DataAccess.PayOccasion and returns its DataTable or count: a paged list, the total count for a
 * filter, and an unpaged list. Errors are rethrown as a plain Exception whose message starts with
 * CODE_PATH and the method name, for example "Core.PayOccasion.GetDataListCnt(...):" followed by
 * the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    /// <summary>
    /// 支付机构
    /// </summary>
    public class PayOccasion
    {
        private const string CODE_PATH = "Core.PayOccasion.";//此类代码路径
        DataAccess.PayOccasion payOccasionObj;

        /// <summary>
        /// 初始化
        /// </summary>
        public PayOccasion()
        {
            // An instance builds its own data-access object here; the static methods below each
            // create a separate one per call.
            payOccasionObj = new DataAccess.PayOccasion();
        }

        /// <summary>
        /// 获取符合条件的支付机构
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>支付机构数据集</returns>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.PayOccasion payOccasionObj = new DataAccess.PayOccasion();
                // Paging, filter and order values are passed through unchecked.
                return payOccasionObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取满足条件的所有记录的数量
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns>记录数量</returns>
        public static int GetDataListCnt(string sqlFilter) 
		{
			try
			{
                DataAccess.PayOccasion payOccasionObj = new DataAccess.PayOccasion();
                // Counts with the filter alone, so the result covers all pages for that sqlFilter.
                return payOccasionObj.GetDataListCnt(sqlFilter);
			}
			catch (Exception ex) 
			{
				throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message); 
			}
		}

        /// <summary>
        /// 获取符合条件的支付机构（不分页）
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>支付机构数据集</returns>
        public static DataTable GetPaymentsDataList(string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.PayOccasion payOccasionObj = new DataAccess.PayOccasion();
                // Takes the same filter and order as the paged list but no page arguments.
                return payOccasionObj.GetPaymentsDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetPaymentsDataList(...):" + ex.Message);
            }
        }
    }
}
