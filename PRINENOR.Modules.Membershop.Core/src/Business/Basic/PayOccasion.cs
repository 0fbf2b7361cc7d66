/*
 * Business layer for pay occasions (支付场合) and the payment types linked to them, delegating to the
 * data-access PayOccasion object in payOccasionObj. The query methods pass straight through.
 * AddPayment first looks up the occasion and payment-type pair and refuses to link it twice,
 * reporting through errorMsg, while DeletePayment removes a link by its RID. Each method after the
 * constructor rethrows failures as a new Exception prefixed with CODE_PATH and the method name.
 */
using System;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.Core.DataAccess.Basic;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 支付场合
    /// </summary>
    public class PayOccasion
    {
        #region 属性及构造方法
        /// <summary>
        /// 当前类导致异常的路径
        /// </summary>
        private const string CODE_PATH = "Core.PayOccasion.";

        /// <summary>
        /// 支付场合
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.PayOccasion payOccasionObj;

        /// <summary>
        /// 构造方法
        /// </summary>
        public PayOccasion()
        {
            payOccasionObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.PayOccasion();
        }
        #endregion

        #region 查询操作
        /// <summary>
        /// 返回一个DataTable值(带分页功能)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable对象</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging arguments, filter and order go to the data layer unchanged.
                return payOccasionObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回记录数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return payOccasionObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个DataTable值
        /// </summary>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable对象</returns>
        public DataTable GetPaymentsDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // AddPayment also uses this method for its duplicate check, so it returns the link
                // rows between occasions and payment types.
                return payOccasionObj.GetPaymentsDataList(sqlFilter,orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetPaymentsDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="payOccasion_Code">支付场合标识</param>
        /// <param name="payType_Code">支付方式标识</param>
        /// <param name="errorMsg">异常消息</param>
        /// <returns>true/false</returns>
        public bool AddPayment(string payOccasion_Code, string payType_Code, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                // The filter matches both codes at once, with nulls turned into empty strings and
                // single quotes doubled. For example, adding the same pair twice finds one row on
                // the second call and returns false.
                DataTable dtb = this.GetPaymentsDataList("PayOccasion_Code='" + (payOccasion_Code ?? string.Empty).Replace("'", "''") + "' AND PayType_Code='" + (payType_Code ?? string.Empty).Replace("'", "''") + "'", "RID ASC");
                // A null table is treated like an empty one, so the insert goes ahead.
                if (dtb != null && dtb.Rows.Count > 0)
                {
                    errorMsg = "该支付场合中已经存在该支付方式！";
                    return false;
                }
                // Reached only when no link exists for the pair. errorMsg stays null, and the data
                // layer's result is returned as is.
                return payOccasionObj.AddPayment(payOccasion_Code, payType_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AddPayment(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="RID">记录标识</param>
        /// <returns>true/false</returns>
        public bool DeletePayment(int RID)
        {
            try
            {
                // Links are removed by their row id RID rather than by the code pair.
                return payOccasionObj.DeletePayment(RID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeletePayment(...):" + ex.Message);
            }
        }

        #endregion
    }
}
