/*
 * Handles temporary refund requests, the rows that PayonlineRefund.RefundProcess looks up by
 * refund trade number and deletes once a final refund record exists. Each method forwards to the
 * data-access PayonlineRefundTemp object made in the constructor. On failure it throws a new
 * Exception carrying a literal "Core.PayonlineRefundTemp.<method>(...):" prefix and the caught
 * message. Update checks name uniqueness before writing, and the list methods turn a DataTable
 * into entities through the data layer's row converter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Payonline.Core.DataAccess;
using PRINENOR.FX.Core.Tools;

namespace PRINENOR.Modules.Payonline.Core.Business {
    /// <summary>
    /// Description:	在线支付-退款临时记录类(非自动生成，手动维护)
    /// </summary>
    public class PayonlineRefundTemp {
        #region "-- 常量、私有成员变量 --"

        private const string CODE_PATH = "Core.PayonlineRefundTemp.";
        /// <summary>
        /// Data-access object that every method on this instance calls; one is made per business
        /// object.
        /// </summary>
        private PRINENOR.Modules.Payonline.Core.DataAccess.PayonlineRefundTemp payonlineRefundTempObj;
         #endregion
        #region "-- 初始化 --"

        /// <summary>
        /// Made fresh in each instance, so a caller such as RefundProcess that creates its own
        /// object shares no state with other instances.
        /// </summary>
        public PayonlineRefundTemp() {
            payonlineRefundTempObj = new PRINENOR.Modules.Payonline.Core.DataAccess.PayonlineRefundTemp();
        }
        #endregion

        #region "-- 业务操作 --"

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity">实体对象；引用传递</param>
        /// <param name="errorMsg">错误描述</param>
        /// <param name="args">参数个数不确定，在不破坏业务接口的情况下通过参数传递，所需业务参数已知，由内部逻辑简化使用而添加的参数</param>
        public bool Add(PayonlineRefundTempInfo entity, out string errorMsg, params object[] args) {
            // errorMsg stays null; a failed insert shows only as a false return.
            errorMsg = null;
            try {
                return payonlineRefundTempObj.Insert(entity);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID">自增编号</param>
        /// <param name="errorMsg">错误描述</param>
        /// <param name="args">参数个数不确定，在不破坏业务接口的情况下通过参数传递，所需业务参数已知，由内部逻辑简化使用而添加的参数</param>
        public bool Delete(int rID, out string errorMsg, params object[] args) {
            errorMsg = null;

            try {
                // Removes the row by its RID; the data layer's bool is returned as is, and
                // errorMsg stays null.
                return payonlineRefundTempObj.Delete(rID);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="entity">更新的实体对象</param>
        /// <param name="oldName">更新前的实体名</param>
        public bool Update(PayonlineRefundTempInfo entity, string oldName, out string errorMsg, params object[] args) {
            errorMsg = null;
            try {
               // oldName must be the name before the edit. Passing the new name skips the
               // duplicate check entirely.
               if (entity.Factory_Name != oldName) {//检查下是否已存在名称
                    // Only reached when the name changed, so an unchanged name never triggers the
                    // lookup or the rejection message.
                    if (this.ExistsByName(entity.Factory_Name)) {
                        errorMsg = "系统中已经存在名称为[" + entity.Factory_Name + "]的在线支付-退款临时记录！";
                        return false;
                    }
                }
               // Reached when the name is unchanged or still free; the write and its result come
               // from the data layer.
               return payonlineRefundTempObj.Update(entity);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查记录是否存在
        /// </summary>
        /// <param name="rID">自增编号</param>
        /// <returns></returns>
        public bool ExistsByID(int rID) {
            try {
                // Checks by RID only, without loading the entity.
                return payonlineRefundTempObj.ExistsByID(rID);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 检查名称是否存在
        /// </summary>
        /// <param name="factory_Name">工厂名</param>
        /// <returns></returns>
        public bool ExistsByName(string factory_Name) {
            try {
                // Backs the duplicate check in Update; the name is passed through unchanged.
                return payonlineRefundTempObj.ExistsByName(factory_Name);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  根据退款流水号获取支付宝信息
        /// </summary>
        /// <param name="refundTradeNo">退款流水号</param>
        public PayonlineRefundTempInfo GetEntityByRefundTradeNo(string refundTradeNo) {
            try {
                // RefundProcess treats a null result or an entity with RID 0 from this call as a
                // missing request.
                return payonlineRefundTempObj.GetEntityByRefundTradeNo(refundTradeNo);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.GetEntityByRefundTradeNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取业务数据列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件，不能包含where</param>
        /// <param name="orderBy">排序规则，不能包含order by</param>
        public DataTable GetDataList(string sqlFilter, string orderBy) {
            try {
                // The filter and order text go to the data layer unchanged and must not include
                // the WHERE or ORDER BY keywords.
                return payonlineRefundTempObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 分页获取业务数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">过滤条件，不能包含where</param>
        /// <param name="orderBy">排序规则，不能包含order by</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            try {
                // Page number and size are passed as given; this layer checks no ranges.
                return payonlineRefundTempObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取业务数据的总条数
        /// </summary>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter) {
            try {
                // Counts rows for the same filter text as GetDataList, without loading them, so it
                // can sit beside the paged list.
                return payonlineRefundTempObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取业务数据列表List&lt;PayonlineRefundTempInfo&gt;
        /// </summary>
        /// <param name="sqlFilter">过滤条件，不能包含where</param>
        /// <param name="orderBy">排序规则，不能包含order by</param>
        public List<PayonlineRefundTempInfo> GetList(string sqlFilter, string orderBy) {
            try {
                // Loads the full filtered table, then maps each row to an entity through
                // ConvertDataTableToEntityList.
                DataTable dt = payonlineRefundTempObj.GetDataList(sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 分页获取业务数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">过滤条件，不能包含where</param>
        /// <param name="orderBy">排序规则，不能包含order by</param>
        /// <returns></returns>
        public List<PayonlineRefundTempInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            try {
                // Same mapping as the unpaged GetList, but only for the rows of the requested
                // page.
                DataTable dt = payonlineRefundTempObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取前{topNum}个业务数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy) {
            try {
                // topNum, filter and order go through unchanged to the data layer.
                return payonlineRefundTempObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region "-- 通用私有方法 --"

        /// <summary>
        /// 将数据表转换为数据实体列表
        /// </summary>
        /// <param name="dtb">数据表（<see cref="DataTable"/>）</param>
        private List<PayonlineRefundTempInfo> ConvertDataTableToEntityList(DataTable dtb) {
            try {
                #region "-- 声明、初始化变量 --"

                // An empty table gives an empty list; a null table throws at dtb.Rows and is
                // rethrown with this method's prefix.
                List<PayonlineRefundTempInfo> list = new List<PayonlineRefundTempInfo>();
                PayonlineRefundTempInfo entity = null;

                #endregion

                for (int i = 0; i < dtb.Rows.Count; i++) {
                    #region "-- 执行转换 --"

                    // This new object is replaced on the next line by the converted row and is
                    // never used.
                    entity = new PayonlineRefundTempInfo();
                    DataRow dr = dtb.Rows[i];

                    // The column-to-property mapping lives in the data layer's converter, the same
                    // one ConvertDataRowToEntity exposes.
                    entity = payonlineRefundTempObj.ConvertDataRowToEntity(dr);


                    #endregion

                    // Rows are added in table order, so the list keeps whatever ordering the query
                    // applied.
                    list.Add(entity);
                }


                return list;
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.ConvertDataTableToEntityList(...):" + ex.Message);
            }

        }
        /// <summary>
        /// 将数据行转换为数据实体<see cref="PayonlineRefundTempInfo"/>
        /// </summary>
        /// <param name="row">数据行（<see cref="DataRow"/>）</param>
        public PayonlineRefundTempInfo ConvertDataRowToEntity(DataRow row) {
            try {
                // Public pass-through to the data layer's converter, for callers that already hold
                // a single row.
                return payonlineRefundTempObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex) {
                throw new Exception("Core.PayonlineRefundTemp.ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
        #endregion
    }
}
