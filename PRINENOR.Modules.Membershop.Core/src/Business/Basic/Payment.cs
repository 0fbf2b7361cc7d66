/*
 * Provides the business rules for payment methods on top of a single data-access object, which is
 * created in the constructor and used by every method. Add and Update reject a name that already
 * exists, and Update also refuses any entity that arrives flagged as system-defined. Delete first
 * loads the record through GetEntity, then refuses a missing or predefined one. The list methods
 * read a DataTable and turn each row into a PaymentInfo through the data layer's row converter.
 * Every method catches any exception and throws a new Exception whose message is CODE_PATH, the
 * method name and the inner message.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using PRINENOR.BizComponents;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Utils;
using PaymentInfo = PRINENOR.Modules.Membershop.Core.Models.Basic.PaymentInfo;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 支付方式逻辑处理类
    /// </summary>
    public class Payment
    {
        #region 变量及属性

        /// <summary>
        /// Prefix for rethrown messages, giving "Core.Payment.&lt;Method&gt;(...):".
        /// </summary>
        private const string CODE_PATH = "Core.Payment.";

        /// <summary>
        /// The only data-access object this class calls. Every query and write goes through it.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Payment paymentObj;

        #endregion
        #region 构造函数

        public Payment()
		{
			// Created once per Payment instance, so each business object has its own data-access
			// object.
			paymentObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Payment();
		}
		#endregion

        #region 基础方法

        /// <summary>
		/// 新增支付方式
        /// </summary>
        public bool Add(PaymentInfo entity, out string errorMsg, params object[] args)
		{
            // Assigned first, so a true result, or a false one from the insert, leaves errorMsg
            // null.
            errorMsg = null;
            try
            {
                // Names must be unique; a duplicate is reported through errorMsg and returns
                // false.
                if (ExistsByName(entity.PayType_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.PayType_Name + "]的支付方式！";
                    return false;
                }
                // The insert's own result is returned as it is. When it is false, errorMsg stays
                // null, unlike the duplicate-name case.
                return paymentObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only the message is carried over. For example, an inner "timeout" becomes
                // "Core.Payment.Add(...):timeout", and the original exception type is not kept.
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据编码删除支付方式
		/// </summary>
        public bool Delete(string payType_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // A null result or one with an empty code both count as missing.
                PaymentInfo pay = GetEntity(payType_Code);
                // A record is treated as found only when GetEntity returns an object and its
                // PayType_Code is not empty.
                if (pay != null && !string.IsNullOrEmpty(pay.PayType_Code))
                {
                    //不允许删除预定义项
                    if (pay.Is_SysDefine == ((int)DictDataIsSysDefine.Yes).ToString("d"))
                    {
                        // The flag is compared as text with the integer value of
                        // DictDataIsSysDefine.Yes formatted as a decimal string.
                        errorMsg = "不允许删除系统预定义项！";
                        return false;
                    }
                }
                else
                {
                    // Returned both for a null entity and for one whose code is empty, so the
                    // caller cannot tell these two cases apart.
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }
                // The delete only runs once the record is found to exist and is not predefined.
                return paymentObj.Delete(payType_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 更新支付方式
		/// </summary>
        public bool Update(PaymentInfo entity, string oldName,out string errorMsg, params object[] args)
		{
            // Assigned before the checks, so the out parameter has a value on every return path.
            errorMsg = null;
            try
            {
                // Checks the incoming entity's flag, not the stored one, so an entity passed in
                // marked predefined is always refused.
                if (entity.Is_SysDefine == ((int)DictDataIsSysDefine.Yes).ToString("d"))
                {
                    errorMsg = "不允许更改系统预定义项！";
                    return false;
                }
                //名称做了修改
                if (entity.PayType_Name != oldName && ExistsByName(entity.PayType_Name))
                {
                    // The uniqueness check runs only when the name changed, so saving an entity
                    // under its current name passes.
                    errorMsg = "系统中已经存在名称为[" + entity.PayType_Name + "]的支付方式！";
                    return false;
                }
                // Update is reached only after both checks pass. Its boolean result comes straight
                // from the data layer.
                return paymentObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 修改字段
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Passes key and value straight to data access; no predefined-item check is
                // applied here.
                return paymentObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                // This prefix makes the message start with
                // "Core.Payment.Payment.UpdateStatus(...):", which differs from the other methods
                // here.
                throw new Exception(CODE_PATH + "Payment.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定编码判定支付方式表中是否已经存在
        /// </summary>
        public bool ExistsByID(string payType_Code)
        {
            try
            {
                // Only reports whether the code exists. No method in this class calls it.
                return paymentObj.ExistsByID(payType_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定名称判定支付方式表中是否已经存在
        /// </summary>
        public bool ExistsByName(string payType_Name)
        {
            try
            {
                // Add and Update both call this method, so its result decides whether those writes
                // go ahead.
                return paymentObj.ExistsByName(payType_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定编码获取支付方式数据实体
        /// </summary>
        public PaymentInfo GetEntity(string payType_Code)
		{
            try
            {
                // Delete relies on the result here being either null or an entity with an empty
                // code when no record matches.
                return paymentObj.GetEntity(payType_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据指定条件获取支付方式表数据集
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
		{
            try
            {
                // The filter and order text are passed on as they are. Callers must quote and
                // escape any values they put in them.
                return paymentObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取支付方式表数据集
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values go to the data layer without any check here.
                return paymentObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return paymentObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取支付方式表数据集实体列表
        /// </summary>
        public List<PaymentInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = paymentObj.GetDataList(sqlFilter, orderBy);
                // The table is converted with the same row conversion as ConvertDataRowToEntity,
                // so both methods give the same entities.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取支付方式表数据集实体列表
        /// </summary>
        public List<PaymentInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = paymentObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Gives one page of entities. An empty page gives an empty list rather than null.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Returns at most topNum rows matching the filter, in the given order.
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // topNum is not checked here and goes to the data layer as given.
                return paymentObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集转换为实体列表
        /// </summary>
        private List<PaymentInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<PaymentInfo> lst = new List<PaymentInfo>();
                PaymentInfo entity = null;
                // Rows are converted in table order, and an empty table gives an empty list. A
                // null table throws while reading Rows, and that exception is wrapped by the catch
                // below.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new PaymentInfo();
                    DataRow row = dtb.Rows[i];

                    // Each entity comes from the data layer's converter, so the mapping from
                    // column to property is kept in one place.
                    entity = paymentObj.ConvertDataRowToEntity(row);
                    lst.Add(entity);
                }
                return lst;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据行转换为实体
        /// </summary>
        public PaymentInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // Public, so callers holding a single DataRow get the same mapping as GetList.
                return paymentObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }

        #endregion
    }
}
