/**
 *
 * 文件名：Payment.cs
 * 文件功能描述：支付方式
 * 
 *
 * 创建时间：2013/11/7 15:26:42
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    /// <summary>
    /// 支付方式
    /// </summary>
    public class Payment
    {
#region 本地变量
        /// <summary>
        /// 错误信息提示KEY值路径
        /// </summary>
        private const string CODE_PATH = "Core.Payment.";
        PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment paymentObj;
#endregion
#region 构造函数
        public Payment()
        {
            paymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment();
        }
#endregion
#region 数据查询

        /// <summary>
        /// 根据支付类型编码获取类别信息
        /// </summary>
        /// <param name="payType_Code">支付类型编码</param>
        /// <returns></returns>
        public static PaymentInfo GetEntity(string payType_Code)
        {
            // A failure in the data layer surfaces as a new Exception whose text starts with
            // "Core.Payment.GetEntity(...):" followed by the original message. Only that message
            // is kept.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment paymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment();
                // The lookup by payment type code happens entirely in the data layer. Its result,
                // including whatever it gives for an unknown code, is returned unchanged.
                return paymentObj.GetEntity(payType_Code);
            }
            catch (Exception ex)
            {
               
                throw new Exception("Core.Payment.GetEntity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据SQL条件和排序条件获取全部数据信息
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment paymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment();
                // Filter and sort strings pass through unmodified, so their syntax is whatever the
                // data layer expects.
                return paymentObj.GetDataList( sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Payment.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据SQL条件和排序条件获取全部数据（分页查询）
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment paymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment();
                // Paged form of the same query. currPage and pageSize are not validated here.
                return paymentObj.GetDataList(currPage,  pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                
                throw new Exception("Core.Payment.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据输入SQL条件获取全部数据数量
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment paymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment();
                // Takes the same filter string as the list methods, so reusing a paged query's
                // sqlFilter counts the rows behind it.
                return paymentObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
             
                throw new Exception("Core.Payment.GetDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据输入SQL条件和排序字段获取相应的信息
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static List<PaymentInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment paymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment();
                // Fetches the whole filtered table first.
                DataTable dtb = paymentObj.GetDataList(sqlFilter, orderBy);

                // ConvertDataTableToEntityList then turns each row into a PaymentInfo, in table
                // order.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
               
                throw new Exception("Core.Payment.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据SQL条件和排序条件获取全部数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static List<PaymentInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment paymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment();
                // Only the rows of the requested page are converted to entities.
                DataTable dtb = paymentObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
               
                throw new Exception("Core.Payment.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Returns a DataTable rather than entities. topNum, sqlFilter and orderBy are handed to
        /// the data layer, which applies the limit.
        /// </summary>
        public static DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment paymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment();
                return paymentObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
               
                throw new Exception("Core.Payment.GetTopXDataList(...):" + ex.Message);
            }
        }
#endregion

#region 数据转换
        /// <summary>
        /// 将DataTable 转化为 PaymentInfo 对象集合
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private static List<PaymentInfo> ConvertDataTableToEntityList(DataTable dtb)
        {

            try
            {
                // A single data-access object converts every row of the table.
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment paymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment();
                List<PaymentInfo> list = new List<PaymentInfo>();
                PaymentInfo info = null;
                // Zero rows give an empty list. A null table throws on dtb.Rows and is rethrown
                // with this method's tag.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    info = new PaymentInfo();

                    DataRow row = dtb.Rows[i];

                    // The mapping from columns to PaymentInfo properties is done by the data
                    // layer. This list therefore holds the same entities that
                    // ConvertDataRowToEntity below would produce row by row.
                    info = paymentObj.ConvertDataRowToEntity(row);
 
                    list.Add(info);
                }
                return list;
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Payment.ConvertDataTableToEntityList(...):" + ex.Message);
            }

        }
        /// <summary>
        /// 将DataRow转为PaymentInfo对象
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static PaymentInfo ConvertDataRowToEntity(DataRow row)
        {
            // Public single-row conversion for callers that already hold a DataRow. It uses the
            // same data-layer mapping as the list conversion and the same rethrow-with-tag
            // pattern.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment paymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Payment();
                return paymentObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
               
                throw new Exception("Core.Payment.ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
#endregion
    }
}
