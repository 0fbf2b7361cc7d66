/*
 * Gives static, read-only access to SMS interface records. Each query method creates a fresh
 * DataAccess.SMSInterface, forwards the caller's filter, sort and paging values, and rethrows any
 * failure as a plain Exception tagged with the method name. The two GetList overloads first fetch
 * a DataTable. They then pass it to ConvertDataTableToEntityList, which copies the columns into
 * SMSInterfaceInfo objects in this class rather than in the data layer. No state is kept between
 * calls, and no call order is required.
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
    public class SMSInterface
    {
        /// <summary>
        /// 错误信息提示KEY值路径
        /// </summary>
        private const string CODE_PATH = "Core.SMSInterface.";

        #region 数据查询
        /// <summary>
        /// 根据接口ID获取短信接口信息
        /// </summary>
        /// <param name="interface_ID"></param>
        /// <returns></returns>
        public static SMSInterfaceInfo GetEntity(string interface_ID)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface smsInterfaceObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface();
                return smsInterfaceObj.GetEntity(interface_ID);
            }
            catch (Exception ex)
            {
                // The rethrown text is the method tag plus the original message. The original
                // exception's type and stack trace are not carried along.
                throw new Exception("Core.SMSInterface.SMSInterface.GetEntity(...):" + ex.Message);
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
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface smsInterfaceObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface();
                // sqlFilter and orderBy reach the data layer unchanged; nothing here checks or
                // escapes them.
                return smsInterfaceObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSInterface.SMSInterface.GetDataList(...):" + ex.Message);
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
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface smsInterfaceObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface();
                // Paging values are passed through unchecked; how pages are numbered is decided by
                // the data layer.
                return smsInterfaceObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSInterface.SMSInterface.GetDataList(...):" + ex.Message);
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
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface smsInterfaceObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface();
                // Counts over the same filter string the list methods take, so a paged listing and
                // its total can share one sqlFilter.
                return smsInterfaceObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSInterface.SMSInterface.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Fetches the whole filtered table and maps it to entities in table order; any mapping
        /// error is rethrown with this method's tag.
        /// </summary>
        public static List<SMSInterfaceInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface smsInterfaceObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface();
                DataTable dtb = smsInterfaceObj.GetDataList(sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSInterface.SMSInterface.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Paged counterpart: only the rows of the requested page are mapped.
        /// </summary>
        public static List<SMSInterfaceInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface smsInterfaceObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.SMSInterface();
                DataTable dtb = smsInterfaceObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSInterface.SMSInterface.GetList(...):" + ex.Message);
            }
        }
        #endregion

        #region 数据转换
        /// <summary>
        /// 将DataTable 转化为 SMSInterfaceInfo 对象集合
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private static List<SMSInterfaceInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // This method has no try/catch of its own. Its errors surface through the calling
            // GetList, whose handler adds that method's tag.
            List<SMSInterfaceInfo> list = new List<SMSInterfaceInfo>();
            SMSInterfaceInfo info = null;
            // An empty table gives an empty list.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new SMSInterfaceInfo();
                DataRow row = dtb.Rows[i];
                // Every column read below must exist in the table, because the DataRow indexer
                // throws for an unknown column name. A null (DBNull) value is skipped, which
                // leaves that property at the default set by SMSInterfaceInfo.
                if (row["Interface_ID"] != DBNull.Value)
                {
                    info.Interface_ID =row["Interface_ID"].ToString();
                }
                if (row["Interface_Name"] != DBNull.Value)
                {
                    info.Interface_Name = row["Interface_Name"].ToString();
                }
                if (row["Interface_ConfigPage_URL"] != DBNull.Value)
                {
                    info.Interface_ConfigPage_URL = row["Interface_ConfigPage_URL"].ToString();
                }
                if (row["Interface_NotifyPage_URL"] != DBNull.Value)
                {
                    info.Interface_NotifyPage_URL = row["Interface_NotifyPage_URL"].ToString();
                }
                if (row["Interface_SendPage_URL"] != DBNull.Value)
                {
                    info.Interface_SendPage_URL = row["Interface_SendPage_URL"].ToString();
                }
                if (row["Interface_VerificationCodeSendPage_URL"] != DBNull.Value)
                {
                    info.Interface_VerificationCodeSendPage_URL = row["Interface_VerificationCodeSendPage_URL"].ToString();
                }
                if (row["Interface_Status"] != DBNull.Value)
                {
                    // Status is stored as text via ToString, not converted to a number or enum, so
                    // comparisons on it are string comparisons.
                    info.Interface_Status = row["Interface_Status"].ToString();
                }
                if (row["Interface_Desc"] != DBNull.Value)
                {
                    info.Interface_Desc = row["Interface_Desc"].ToString();
                }
                if (row["Interface_SendType"] != DBNull.Value)
                {
                    // The send type is also kept as text, unchanged from the column value.
                    info.Interface_SendType = row["Interface_SendType"].ToString();
                }
                if (row["Signature"] != DBNull.Value)
                {
                    // The signature and its position are copied as separate strings; combining
                    // them with message text is left to whatever consumes SMSInterfaceInfo.
                    info.Signature = row["Signature"].ToString();
                }
                if (row["Signature_Position"] != DBNull.Value)
                {
                    info.Signature_Position = row["Signature_Position"].ToString();
                }

                // Each row adds exactly one entity whatever its nulls, so the list count equals
                // the table's row count.
                list.Add(info);
            }
            return list;
        }

        #endregion
    }
}
