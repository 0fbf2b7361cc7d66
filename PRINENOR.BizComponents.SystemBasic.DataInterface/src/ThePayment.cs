/**
 * 文件名：ThePayment.cs
 * 文件功能描述：行业支付类别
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
    /// Static facade over DataAccess.ThePayment. It offers lookups, filtered and paged tables,
    /// counts, top-N tables and entity lists, each forwarded with the caller's arguments unchanged.
    /// </summary>
    public class ThePayment
    {
#region 本地变量
        /// <summary>
        /// 错误信息提示KEY值路径
        /// </summary>
        private const string CODE_PATH = "Core.ThePayment.";
        PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment thePaymentObj;
#endregion
#region 构造函数
        public ThePayment()
        {
            thePaymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment();
        }
#endregion
#region 数据查询

        /// <summary>
        /// 根据行业支付类别编码获取类别信息
        /// </summary>
        /// <param name="payType_Code">行业支付类别编码</param>
        /// <returns></returns>
        public static ThePaymentInfo GetEntity(string payType_Code)
        {
            // A data-layer failure is rethrown as a plain Exception carrying
            // "Core.ThePayment.GetEntity(...):" and the original message; the original exception
            // itself is dropped.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment thePaymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment();
                // The lookup by category code is done by the data layer; whatever it returns,
                // including for a code with no match, goes back to the caller.
                return thePaymentObj.GetEntity(payType_Code);
            }
            catch (Exception ex)
            {
               
                throw new Exception("Core.ThePayment.GetEntity(...):" + ex.Message);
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
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment thePaymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment();
                // Returns the raw DataTable. The filter and sort text are not inspected or altered
                // here.
                return thePaymentObj.GetDataList( sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                
                throw new Exception("Core.ThePayment.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据SQL条件和排序条件获取全部数据（分页）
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
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment thePaymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment();
                // Paged table query. currPage and pageSize are not range-checked in this class.
                return thePaymentObj.GetDataList(currPage,  pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                
                throw new Exception("Core.ThePayment.GetDataList(...):" + ex.Message);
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
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment thePaymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment();
                // Uses the same filter form as the list methods, so it can count the rows behind a
                // paged call that uses the same sqlFilter.
                return thePaymentObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
              
                throw new Exception("Core.ThePayment.GetDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据输入SQL条件和排序字段获取相应的信息用的支付方式
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public static List<ThePaymentInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment thePaymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment();
                // Reads the filtered table in full before any mapping happens.
                DataTable dtb = thePaymentObj.GetDataList(sqlFilter, orderBy);

                // Each row becomes a ThePaymentInfo, and the list follows the table's row order.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
               
                throw new Exception("Core.ThePayment.GetList(...):" + ex.Message);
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
        public static List<ThePaymentInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment thePaymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment();
                // Only the current page's rows are fetched and mapped.
                DataTable dtb = thePaymentObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
              
                throw new Exception("Core.ThePayment.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Gives back a table, not entities. The row limit, filter and ordering are all applied in
        /// the data layer.
        /// </summary>
        public static DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment thePaymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment();
                return thePaymentObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                
                throw new Exception("Core.ThePayment.GetTopXDataList(...):" + ex.Message);
            }
        }
#endregion

#region 数据转换
        /// <summary>
        /// 将DataTable 转化为 ThePaymentInfo 对象集合
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private static List<ThePaymentInfo> ConvertDataTableToEntityList(DataTable dtb)
        {

            try
            {
                // The same data-access object handles the conversion of every row.
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment thePaymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment();
                List<ThePaymentInfo> list = new List<ThePaymentInfo>();
                ThePaymentInfo info = null;
                // No rows means an empty list. A null table throws at dtb.Rows, and the catch
                // below adds this method's tag.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    info = new ThePaymentInfo();

                    DataRow row = dtb.Rows[i];
                    // Row-to-entity mapping is delegated, so this list matches what the public
                    // ConvertDataRowToEntity gives for each row.
                    info = thePaymentObj.ConvertDataRowToEntity(row);

                    list.Add(info);
                }
                return list;
            }
            catch (Exception ex)
            {
                throw new Exception("Core.ThePayment.ConvertDataTableToEntityList(...):" + ex.Message);
            }

        }
        /// <summary>
        /// 将DataRow转为ThePaymentInfo对象
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static ThePaymentInfo ConvertDataRowToEntity(DataRow row)
        {
            // Converts one DataRow a caller already holds, using the same data-layer mapping as
            // the list conversion. Errors get the "Core.ThePayment.ConvertDataRowToEntity(...):"
            // tag.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment thePaymentObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.ThePayment();
                return thePaymentObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
               
                throw new Exception("Core.ThePayment.ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
#endregion
    }
}
