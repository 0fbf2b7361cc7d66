/*
 * Business layer for payment types (支付方式) that forwards every call to the data-access ThePayment
 * object in thePaymentObj. Add, Delete and Update pass the entity or code straight through and
 * leave errorMsg null, so a false result comes from the data layer. List methods fetch a DataTable
 * and map each row through the data layer's ConvertDataRowToEntity. Each method after the
 * constructor rethrows failures as a new Exception prefixed with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.Core.DataAccess.Basic;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using ThePaymentInfo = PRINENOR.Modules.Membershop.Core.Models.Basic.ThePaymentInfo;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 支付方式
    /// </summary>
    public class ThePayment
    {
        #region 属性及构造方法
        /// <summary>
        /// 当前类导致异常的路径
        /// </summary>
        private const string CODE_PATH = "Core.ThePayment.";

        /// <summary>
        /// 支付方式
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.ThePayment thePaymentObj;

        /// <summary>
        /// 构造方法
        /// </summary>
        public ThePayment()
        {
            // Every method below shares this single data-access instance.
            thePaymentObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.ThePayment();
        }
        #endregion

        #region 增、删、改操作

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="entity">支付方式对象</param>
        /// <param name="errorMsg">异常消息</param>
        /// <param name="args">扩展参数</param>
        /// <returns>true/false</returns>
        public bool Add(ThePaymentInfo entity, out string errorMsg, params Object[] args)
        {
            errorMsg = null;
            try
            {
                // Nothing is generated here, unlike Duty.Add or Supplier.Add; the entity goes to
                // Insert exactly as the caller built it.
                return thePaymentObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据支付方式标识删除记录
        /// </summary>
        /// <param name="payType_Code">支付方式标识</param>
        /// <param name="errorMsg">异常信息</param>
        /// <param name="args">扩展参数</param>
        /// <returns>true/false</returns>
        public bool Delete(string payType_Code, out string errorMsg, params Object[] args)
        {
            errorMsg = null;
            try
            {
                // Removes a record by its payment-type code, and the data layer's result is
                // returned unchanged.
                return thePaymentObj.Delete(payType_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity">支付方式对象</param>
        /// <param name="oldName">原始名称</param>
        /// <param name="errorMsg">异常消息</param>
        /// <param name="args">扩展参数</param>
        /// <returns>true/false</returns>
        public bool Update(ThePaymentInfo entity, string oldName, out string errorMsg, params Object[] args)
        {
            errorMsg = null;
            try
            {
                // The entity is passed to the data layer as given, and the data layer's result is
                // returned unchanged.
                return thePaymentObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        #endregion

        #region 查询操作
        /// <summary>
        /// 检测ID是否存在
        /// </summary>
        /// <param name="payType_Code">支付方式标识</param>
        /// <returns>true/false</returns>
        public bool ExistsByID(string payType_Code)
        {
            try
            {
                // Looks up by the payment-type code, the same key used by Delete and GetEntity.
                return thePaymentObj.ExistsByID(payType_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据支付方式标识获取支付方式对象
        /// </summary>
        /// <param name="payType_Code">支付方式标识</param>
        /// <returns>支付方式对象</returns>
        public ThePaymentInfo GetEntity(string payType_Code)
        {
            try
            {
                // Returns whatever the data layer builds for this code.
                return thePaymentObj.GetEntity(payType_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个DataTable值
        /// </summary>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable对象</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and order text go to the data layer unchanged, and GetList reads the same
                // table.
                return thePaymentObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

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
                // Paging values are passed without range checks here.
                return thePaymentObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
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
                // Counts with the same filter text as GetDataList, so it pairs with the paged
                // list.
                return thePaymentObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个支付方式列表
        /// </summary>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>支付方式列表</returns>
        public List<ThePaymentInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // The same DataTable as GetDataList is turned into ThePaymentInfo objects, so
                // filtering and ordering match.
                DataTable dtb = thePaymentObj.GetDataList(sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个支付方式列表(带分页功能)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>支付方式列表</returns>
        public List<ThePaymentInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Only the rows of the requested page are mapped.
                DataTable dtb = thePaymentObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  取前几条数据
        /// </summary>
        /// <param name="topNum">前几条数据数</param>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable对象</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // topNum, the filter and the order are passed on unchanged, and the row limit is
                // applied by the data layer.
                return thePaymentObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable对象转化为实体列表
        /// </summary>
        /// <param name="dtb">DataTable对象</param>
        /// <returns>泛型列表</returns>
        private List<ThePaymentInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                // One entity is produced per row, in table order, by the data layer's mapper. An
                // empty table gives an empty list.
                List<ThePaymentInfo> list = new List<ThePaymentInfo>();
                ThePaymentInfo entity = null;
                for (int index = 0; index < dtb.Rows.Count; index++)
                {
                    entity = new ThePaymentInfo();
                    DataRow row = dtb.Rows[index];
                    entity = thePaymentObj.ConvertDataRowToEntity(row);

                    list.Add(entity);
                }
                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据行转化为实体
        /// </summary>
        /// <param name="row">数据行</param>
        /// <returns>实体对象</returns>
        public ThePaymentInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // Public, so a caller holding a row from GetDataList gets the same mapping that
                // GetList uses.
                return thePaymentObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }

        #endregion
    }
}
