/*
 * Business layer for temporary SMS send records. Add, Update, Delete, Exists and GetEntity go
 * straight to the data-access SMSSendTemp built in the constructor. The two GetList overloads
 * fetch a DataTable and map each row into an SMSSendTempInfo. No method validates its input, the
 * errorMsg outputs are always null, and args is not used. Any exception is rethrown as a new
 * Exception whose message starts with CODE_PATH and a method label, without the original attached
 * as an inner exception.
 */
using System;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using System.Collections.Generic;


namespace PRINENOR.Modules.Membershop.Core.Business.SMS
{
    /// <summary>
    /// 逻辑处理类。
    /// </summary>
    public class SMSSendTemp
    {
        /// <summary>
        /// Message prefix; for example, a failed Add produces
        /// "Core.SMSSendTemp.SMSSendTemp.Add(...):" plus the caught exception's message.
        /// </summary>
        private const string CODE_PATH = "Core.SMSSendTemp.";

        /// <summary>
        /// Assigned only in the constructor, so all calls on one instance share this single
        /// data-access object.
        /// </summary>
        private DataAccess.SMS.SMSSendTemp sMSSendTempObj;

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public SMSSendTemp()
        {
            sMSSendTempObj = new DataAccess.SMS.SMSSendTemp();
        }

        #region 事务逻辑

        /// <summary>
        /// 插入一个短信发送数据实体。
        /// 
        /// </summary>
        /// <param name="entity">短信发送数据实体</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功插入则返回真，否则返回假</returns>
        public bool Add(SMSSendTempInfo entity, out string errorMsg, params object[] args)
        {
            // Set before the try so the out parameter is assigned before any return; no path gives
            // it another value.
            errorMsg = null;


            try
            {
                // The data layer's Insert result is returned directly, so a false reaches the
                // caller with errorMsg still null and no reason attached.
                return sMSSendTempObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一个短信发送数据实体。
        /// 
        /// </summary>
        /// <param name="rID">短信发送主ID</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功删除则返回真，否则返回假</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;


            try
            {
                // The record is removed by its numeric rID alone; nothing here checks that it
                // exists first.
                return sMSSendTempObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一个短信发送数据实体。
        /// 
        /// </summary>
        /// <param name="entity">短信发送数据实体</param>
        /// <param name="oldName">更新之前的原名称</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功更新则返回真，否则返回假</returns>
        public bool Update(SMSSendTempInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            // oldName is accepted but not read anywhere in this method, so no name-change check
            // happens before the update.
            errorMsg = null;


            try
            {
                // The entity is handed to the data layer's Update with no checks at this layer.
                return sMSSendTempObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断SessionID是否存在
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="sessionID"></param>
        /// <returns></returns>
        public bool Exists(string memberID, string sessionID)
        {
            try
            {
                // Both memberID and sessionID are forwarded; the wrapped error message for this
                // call carries the label ExistsByID.
                return sMSSendTempObj.Exists(memberID, sessionID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取一个短信发送数据实体。
        /// </summary>
        /// <param name="rID">短信发送主ID</param>
        /// <returns></returns>
        public SMSSendTempInfo GetEntity(int rID)
        {
            try
            {
                // Whatever the data layer returns for rID is passed back; this layer adds no
                // not-found handling.
                return sMSSendTempObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetEntity(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 得到一个DataTable数据列表。
        /// </summary>
        /// <param name="sqlFilter">填写的sql过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return sMSSendTempObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到一个DataTable数据列表。
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return sMSSendTempObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到数据列表数量
        /// </summary>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return sMSSendTempObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件查询短信发送数据实体
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<SMSSendTempInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Uses the same unpaged query as GetDataList, so filter and ordering behave
                // identically; only the conversion step is added.
                DataTable data = sMSSendTempObj.GetDataList(sqlCondition, orderBy);
                return this.ConvertDataTableToEntityList(data);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件查询短信发送数据实体
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public List<SMSSendTempInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same row mapping as the unpaged overload, applied to the DataTable the paged
                // query returns.
                DataTable data = sMSSendTempObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(data);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds one SMSSendTempInfo per row, in table order, and an empty table gives an empty
        /// list. Columns are read by name, so the table must contain RID, MemberID, Operator_Code,
        /// Create_Date and Session_ID. The DataRow indexer throws for a missing column, and GetList
        /// then rewraps that exception.
        /// </summary>
        private List<SMSSendTempInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<SMSSendTempInfo> infoColl = new List<SMSSendTempInfo>();
            SMSSendTempInfo info = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh object per row, so list items never share state; a DBNull cell leaves
                // that property at its type's default value.
                info = new SMSSendTempInfo();
                DataRow dr = dtb.Rows[i];
                if ((dr["RID"]) != DBNull.Value)
                {
                    // Convert.ToInt32 accepts whichever numeric type the provider returns for RID,
                    // e.g. a long 42 becomes the int 42.
                    info.RID = Convert.ToInt32(dr["RID"]);
                }
                if ((dr["MemberID"]) != DBNull.Value)
                {
                    info.MemberID = dr["MemberID"].ToString();
                }
                if ((dr["Operator_Code"]) != DBNull.Value)
                {
                    info.Operator_Code = dr["Operator_Code"].ToString();
                }
                if ((dr["Create_Date"]) != DBNull.Value)
                {
                    // Convert.ToDateTime also accepts a string cell, which it parses using the
                    // current culture.
                    info.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                }
                if ((dr["Session_ID"]) != DBNull.Value)
                {
                    info.Session_ID = dr["Session_ID"].ToString();
                }
                infoColl.Add(info);
            }
            return infoColl;
        }

        #endregion

    }
}
