//CreateTime:2013/8/7 18:47:49
using System;
using System.Data; 
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Models.SMS;

namespace PRINENOR.Modules.Membershop.Core.Business.SMS
{
    /// <summary>
    /// 业务逻辑类SMSSendFailedLog 的摘要说明。
    /// </summary>
    public class SMSSendFailedLog
    {
        /// <summary>
        /// Prefix for every wrapped exception message in this class.
        /// </summary>
        private const string CODE_PATH = "Core.SMSSendFailedLog.";  //代码路径常量
        /// <summary>
        /// Data-access object created once per instance and used by every member; the static Add
        /// builds its own instance to reach it.
        /// </summary>
        private DataAccess.SMS.SMSSendFailedLog sMSSendFailedLogObj;	//数据访问类实例

        public SMSSendFailedLog()
        {
            sMSSendFailedLogObj = new DataAccess.SMS.SMSSendFailedLog();
        }

        #region 业务逻辑类方法
        /// <summary>
        /// 添加一条记录
        /// </summary>
        public bool Add(SMSSendFailedLogInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is never set to anything but null here; failures surface only as exceptions
            // or as a false result from Insert.
            errorMsg = null;
            try
            {
                // The entity is passed to Insert as it is; no field, including Send_Date, is
                // filled in by this overload.
                return sMSSendFailedLogObj.Insert(entity);
            }
            catch( Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.Add(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 添加一条记录
        /// </summary>
        public static bool Add(string SMSInterfaceID, string SMSInterfaceName,string mobileNos,string msgContent,string failedReason,out string errorMsg)
        {
            // Static helper for logging a failed send without first creating an instance; the
            // interface, recipients, content and failure reason are recorded exactly as passed.
            errorMsg = null;
            try
            {
                SMSSendFailedLog sFailedLog = new SMSSendFailedLog();
                // Send_Date is stamped with the server's local current time, not UTC.
                SMSSendFailedLogInfo sFailedLogInfo = new SMSSendFailedLogInfo
                {
                    Interface_ID = SMSInterfaceID,
                    Interface_Name = SMSInterfaceName,
                    MobileNos = mobileNos,
                    SMS_Content = msgContent,
                    Failed_Reason = failedReason,
                    Send_Date=DateTime.Now
                };
                
                // errorMsg comes straight from the instance Add. An exception from that call is
                // already wrapped there, so the catch below adds a second prefix, giving a message
                // such as
                // "Core.SMSSendFailedLog.SMSSendFailedLog.Add(...):Core.SMSSendFailedLog.SMSSendFailedLog.Add(...):"
                // followed by the original text.
                return sFailedLog.Add(sFailedLogInfo, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.Add(...):" + ex.Message);
            }

        }
        
        /// <summary>
        ///  根据RID删除一条记录
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg=null;
            try
            {
                // Deletes by primary key; the result comes directly from the data-access layer.
                return sMSSendFailedLogObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.Delete(...):" + ex.Message);
            }
          
        }

        /// <summary>
        ///  更新一条记录
        /// </summary>
        public bool Update(SMSSendFailedLogInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg=null;
            try
            {
                // No duplicate-name check is done before the update, unlike the name check in
                // SMSSend.Update.
                return sMSSendFailedLogObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.Update(...):" + ex.Message);
            }
         
        }

        /// <summary>
        ///  根据ID检查记录是否存在
        /// </summary>
        public bool ExistsByID(int rID)
        {
            try
            {
                return sMSSendFailedLogObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.ExistsByID(...):" + ex.Message);
            }
           
        }

        /// <summary>
        ///  根据Name检查记录是否存在
        /// </summary>
        public bool ExistsByName(string interface_Name)
        {
            try
            {
                // The name checked here is the interface name stored in the log rows.
                return sMSSendFailedLogObj.ExistsByName(interface_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.ExistsByName(...):" + ex.Message);
            }
          
        }

        /// <summary>
        ///  根据RID获取单个实体
        /// </summary>
        public SMSSendFailedLogInfo  GetEntity(int rID)
        {
            try
            {
                return sMSSendFailedLogObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取DataTable列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed unchanged as SQL fragments to the data-access
                // layer.
                return sMSSendFailedLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取DataTable列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged read; pair it with GetDataListCnt using the same sqlFilter to get the
                // total for page counts.
                return sMSSendFailedLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取DataTable总记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return sMSSendFailedLogObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取List
        /// </summary>
        public List<SMSSendFailedLogInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Runs the same query as GetDataList and then maps each row to an entity.
                DataTable dtb = sMSSendFailedLogObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取List
        /// </summary>
        public List<SMSSendFailedLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = sMSSendFailedLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  实体类与DataTable之间的转换
        /// </summary>
        private List<SMSSendFailedLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one entity per row, in row order, and returns an empty list for an empty
            // table. A DBNull column leaves that property at its default. A column name missing
            // from the table makes the DataRow indexer throw.
            List<SMSSendFailedLogInfo> SMSSendFailedLogList = new List<SMSSendFailedLogInfo>();
            SMSSendFailedLogInfo entity =null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new SMSSendFailedLogInfo();
                DataRow rowData = dtb.Rows[i];
					
					
                if (rowData["RID"]!=DBNull.Value) 
                {
                    // Convert.ToInt32 throws on a non-numeric value, which aborts the whole
                    // conversion and reaches the caller wrapped by GetList.
                    entity.RID=Convert.ToInt32(rowData["RID"]);
                }
                if (rowData["Interface_ID"]!=DBNull.Value) 
                {
                    entity.Interface_ID=rowData["Interface_ID"].ToString();
                }
                if (rowData["Interface_Name"]!=DBNull.Value) 
                {
                    entity.Interface_Name=rowData["Interface_Name"].ToString();
                }
                if (rowData["MobileNos"] != DBNull.Value) 
                {
                    entity.MobileNos = rowData["MobileNos"].ToString();
                }
                if (rowData["SMS_Content"] != DBNull.Value)
                {
                    entity.SMS_Content = rowData["SMS_Content"].ToString();
                }

                if (rowData["Send_Date"] != DBNull.Value)
                {
                    // A DBNull Send_Date leaves the property at its default; any other value must
                    // be convertible to DateTime or the conversion throws.
                    entity.Send_Date = Convert.ToDateTime(rowData["Send_Date"]);
                }
                if (rowData["Failed_Reason"] != DBNull.Value)
                {
                    entity.Failed_Reason = rowData["Failed_Reason"].ToString();
                }

                SMSSendFailedLogList.Add(entity);
            }

            return SMSSendFailedLogList;
        }


        #endregion



    }
}
