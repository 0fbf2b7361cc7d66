/*
 * Exposes merchant lookups as static methods. Each one creates its own DataAccess.Merchant, passes
 * the filter, sort, paging or code arguments through unchanged, and rethrows any failure as a
 * plain Exception. That exception's message is CODE_PATH, then the method name, then the inner
 * message, so the original exception type and stack trace are lost. List methods fetch a DataTable
 * first and then map each row with the data-access layer's row converter, so the entities keep the
 * table's row order. Only the constant prefix is shared between calls.
 */
using System;
using System.Data;

using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    public class Merchant
    {
        #region " 构造器 "

        public Merchant()
        { }

        #endregion

        #region " 属性与字段 "

        /// <summary>
        /// The method name is appended directly after this prefix, so a failed lookup reports
        /// "Core.Merchant.GetEntity(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.Merchant.";

        #endregion

        #region " 公开方法  "

        /// <summary>
        /// 获取指定门店实体
        /// </summary>
        /// <param name="merchant_Code">门店代码</param>
        public static PRINENOR.BizComponents.SystemBasic.Entities.Models.MerchantInfo GetEntity(string merchant_Code)
        {
            try
            {
                // A new data-access object is created on every call, so callers need no setup or
                // ordering between calls.
                DataAccess.Merchant myDA = new DataAccess.Merchant();
                return myDA.GetEntity(merchant_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取符合条件的门店表
        /// 根据filter和oderBy构造成Select的SQL,返回一个DataTable
        /// </summary>		
        public static System.Data.DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.Merchant myDA = new DataAccess.Merchant();
                return myDA.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// The paged variant leaves paging to the data-access layer. Use it with GetDataListCnt and
        /// the same sqlFilter so the page count matches the rows that can be returned.
        /// </summary>
        public static System.Data.DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.Merchant myDA = new DataAccess.Merchant();
                return myDA.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取根据指定Filter得到的门店记录总数
        /// </summary>
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count uses only the filter; paging and sort order do not affect it.
                DataAccess.Merchant myDA = new DataAccess.Merchant();
                return myDA.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取符合条件的门店信息
        /// </summary>
        public static System.Collections.Generic.List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MerchantInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.Merchant myDA = new DataAccess.Merchant();
                System.Data.DataTable dt = myDA.GetDataList(sqlFilter, orderBy);
                // If conversion fails, the error is wrapped twice, giving a message such as
                // "Core.Merchant.GetList(...):Core.Merchant.ConvertDataTableToEntityList(...):"
                // followed by the original text.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + e.Message);
            }
        }

        public static System.Collections.Generic.List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MerchantInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.Merchant myDA = new DataAccess.Merchant();
                System.Data.DataTable dt = myDA.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// topNum is forwarded along with the filter and sort, and the raw DataTable is returned
        /// without any entity conversion.
        /// </summary>
        public static DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.Merchant myDA = new DataAccess.Merchant();
                return myDA.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转换门店数据表为实体集合
        /// </summary>
        /// <param name="dtb">门店数据表</param>
        /// <returns>返回转换后的实体集合</returns>      
        private static System.Collections.Generic.List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MerchantInfo> ConvertDataTableToEntityList(System.Data.DataTable dtb)
        {
            try
            {

                // One data-access object is reused to convert every row of the table.
                DataAccess.Merchant myDA = new DataAccess.Merchant();

                System.Collections.Generic.List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MerchantInfo> entities = new System.Collections.Generic.List<PRINENOR.BizComponents.SystemBasic.Entities.Models.MerchantInfo>();

                PRINENOR.BizComponents.SystemBasic.Entities.Models.MerchantInfo entity = null;

                // Counting up to Rows.Count - 1 inclusive visits each row once. An empty table
                // skips the loop and returns an empty list, not null.
                for (int i = 0; i <= dtb.Rows.Count - 1; i++)
                {
                    entity = new PRINENOR.BizComponents.SystemBasic.Entities.Models.MerchantInfo();//实例化一个新的门店对像

                    System.Data.DataRow row = dtb.Rows[i];                    

                    // The data-access converter decides which columns are read and how DBNull
                    // values are handled.
                    entity = myDA.ConvertDataRowToEntity(row);

                    entities.Add(entity);

                }
                return entities;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + e.Message);
            }

        }

        /// <summary>
        /// 将DataRow实例转换成门店的实体实例
        /// </summary>
        /// <param name="row">实体类的实例</param>
        /// <returns>转换后的实体类实例</returns>
        public static PRINENOR.BizComponents.SystemBasic.Entities.Models.MerchantInfo ConvertDataRowToEntity(System.Data.DataRow row)
        {
            // This is the same per-row mapping the list methods use, so a row taken from
            // GetDataList or GetTopXDataList converts to the same entity as one returned by
            // GetList.
            try
            {
                DataAccess.Merchant myDA = new DataAccess.Merchant();
                return myDA.ConvertDataRowToEntity(row);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + e.Message);
            }
        }
        #endregion      
    }
}
