/*
 * Serves announcement records to callers by handing each operation to a data-access Announcement
 * object that each instance creates for itself. That object is the only state, so nothing beyond
 * construction is needed before any call. Every public method catches any exception and throws a
 * new Exception whose message is CODE_PATH, a method label and the original message, so callers
 * get one string rather than the original exception type. Reads return the data layer's DataTable
 * directly, or go through ConvertDataTableToEntityList to become AnnouncementInfo lists.
 * GetReaderDataList reads the view log for one announcement through a separate data-access object.
 */
using System;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.DataAccess.CorporateAffairs;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums;
namespace PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs
{
    /// <summary>
    /// 公告通知
    /// </summary>
    public class Announcement
    {
        /// <summary>
        /// Prefix of every wrapped error message, giving for example
        /// "Core.Announcement.Announcement.Delete(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.Announcement.";
        /// <summary>
        /// Performs every read and write except the view-log read in GetReaderDataList; it is
        /// created once in the constructor and reused by every call on this instance.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.CorporateAffairs.Announcement announcementObj = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        public Announcement()
        {
            // Each business Announcement gets its own data-access instance here rather than
            // sharing one.
            this.announcementObj = new PRINENOR.Modules.Membershop.Core.DataAccess.CorporateAffairs.Announcement();
        }

        /// <summary>
        /// 新增
        /// </summary>
        public bool Add(AnnouncementInfo entity, out string errorMsg, params object[] args)
        {
            // The out parameter must be assigned before leaving, and it stays null on every path:
            // a failed insert shows up as a false result or as the wrapped exception, never as a
            // message.
            errorMsg = null;
            try
            {
                return this.announcementObj.Insert(entity);
            }
            catch (Exception err)
            {
                // Only the message text of the caught exception is kept, so its type and stack
                // trace do not reach the caller, and a catch for a specific exception type will
                // not match.
                throw new Exception(CODE_PATH + "Announcement.Add(...):" + err.Message);
            }
        }
        /// <summary>
        ////删除
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Deletes by record ID with no existence check first; the result is whatever the
                // data layer reports.
                return this.announcementObj.Delete(rID);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.Delete(...):" + err.Message);
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(AnnouncementInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                return this.announcementObj.Update(entity);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.Update(...):" + err.Message);
            }
        }
        /// <summary>
        /// 更新状态
        /// </summary>
        public bool UpdateStatus(string key, string value, string operatorCode, string operatorName, DateTime operateDateTime)
        {
            try
            {
                // Key is the record identifier as text and value the new status; the operator
                // code, name and time are handed over unchanged with them.
                return this.announcementObj.UpdateStatus(key, value, operatorCode, operatorName, operateDateTime);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.UpdateStatus(...):" + err.Message);
            }
        }
        /// <summary>
        /// 更新查看次数
        /// </summary>
        public bool UpdateHis(string key, int hits)
        {
            try
            {
                // Passes an absolute count chosen by the caller;
                // AnnouncementAssistant.AnnouncementViewReg supplies a fresh count of the view-log
                // rows for the announcement.
                return this.announcementObj.UpdateHis(key, hits);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.UpdateHits(...):" + err.Message);
            }
        }
        /// <summary>
        /// 是否已经存在
        /// </summary>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                return this.announcementObj.ExistsByID(rID);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.ExistsByID(...):" + err.Message);
            }
        }
        /// <summary>
        /// 是否已经存在
        /// </summary>
        /// <returns></returns>
        public bool ExistsByName(string create_Operator_Name)
        {
            try
            {
                return this.announcementObj.ExistsByName(create_Operator_Name);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.ExistsByName(...):" + err.Message);
            }
        }
        /// <summary>
        /// 获得实体
        /// </summary>
        public AnnouncementInfo GetEntity(int rID)
        {
            try
            {
                // How a missing ID is reported is decided by the data layer, not here.
                return this.announcementObj.GetEntity(rID);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.GetEntity(...):" + err.Message);
            }
        }

        /// <summary>
        /// 获得列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and order text are handed on unchanged; AnnouncementAssistant doubles
                // single quotes in operator codes before building such a filter.
                return this.announcementObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataList(...):" + err.Message);
            }

        }
        /// <summary>
        /// 获得分页列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged overload; pair it with GetDataListCnt using the same filter to get the
                // total needed for page counts.
                return this.announcementObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataList(...):" + err.Message);
            }
        }
        /// <summary>
        /// 获得记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return this.announcementObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataListCnt(...):" + err.Message);
            }
        }
        /// <summary>
        /// 获得前几条数据列表
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                return this.announcementObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + err.Message);
            }
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        public System.Collections.Generic.List<AnnouncementInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Reads through the data-access object directly rather than through GetDataList
                // above, so a failure is wrapped once, with the GetList label.
                System.Data.DataTable dtb = this.announcementObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.GetList(...):" + err.Message);
            }
        }

        /// <summary>
        /// 获取实体分页列表
        /// </summary>
        public System.Collections.Generic.List<AnnouncementInfo> GetList(int currPage, int pageSize, 
            string sqlFilter, string orderBy)
        {
            try
            {
                // Same conversion for one page; the list holds only that page's rows.
                System.Data.DataTable dtb = this.announcementObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.GetList(...):" + err.Message);
            }
        }

        /// <summary>
        /// 将Datatable转换成实体列表
        /// </summary>
        private System.Collections.Generic.List<AnnouncementInfo> ConvertDataTableToEntityList(System.Data.DataTable dtb)
        {
            // Builds one AnnouncementInfo per row in table order; an empty table yields an empty
            // list, and a null table raises a NullReferenceException that GetList wraps.
            System.Collections.Generic.List<AnnouncementInfo> list = new System.Collections.Generic.List<AnnouncementInfo>();
            AnnouncementInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new AnnouncementInfo();
                DataRow dr = dtb.Rows[i];
                // Each column is read by name, so every column listed here must exist in the table
                // or the DataRow indexer throws; a DBNull value leaves that property as the new
                // entity set it.
                if (dr["RID"] != DBNull.Value)
                {
                    entity.RID = System.Convert.ToInt32(dr["RID"]);
                }
                if (dr["Announcement_Type"] != DBNull.Value)
                {
                    entity.Announcement_Type = dr["Announcement_Type"].ToString();
                }
                if (dr["Title"] != DBNull.Value)
                {
                    entity.Title = dr["Title"].ToString();
                }
                if (dr["Content"] != DBNull.Value)
                {
                    entity.Content = dr["Content"].ToString();
                }
                if (dr["Create_Date"] != DBNull.Value)
                {
                    // Convert.ToDateTime and Convert.ToInt32 throw on values they cannot convert,
                    // which stops the whole conversion; no row is skipped.
                    entity.Create_Date = System.Convert.ToDateTime(dr["Create_Date"]);
                }
                if (dr["Create_Operator_Code"] != DBNull.Value)
                {
                    entity.Create_Operator_Code = dr["Create_Operator_Code"].ToString();
                }
                if (dr["Create_Operator_Name"] != DBNull.Value)
                {
                    entity.Create_Operator_Name = dr["Create_Operator_Name"].ToString();
                }
                if (dr["Release_Date"] != DBNull.Value)
                {
                    entity.Release_Date = System.Convert.ToDateTime(dr["Release_Date"]);
                }
                if (dr["Release_Operator_Code"] != DBNull.Value)
                {
                    entity.Release_Operator_Code = dr["Release_Operator_Code"].ToString();
                }
                if (dr["Release_Operator_Name"] != DBNull.Value)
                {
                    entity.Release_Operator_Name = dr["Release_Operator_Name"].ToString();
                }
                if (dr["Release_Shop_Code"] != DBNull.Value)
                {
                    entity.Release_Shop_Code = dr["Release_Shop_Code"].ToString();
                }
                if (dr["Release_Shop_Name"] != DBNull.Value)
                {
                    entity.Release_Shop_Name = dr["Release_Shop_Name"].ToString();
                }
                if (dr["Hits"] != DBNull.Value)
                {
                    entity.Hits = System.Convert.ToInt32(dr["Hits"]);
                }
                if (dr["Is_Highlight"] != DBNull.Value)
                {
                    entity.Is_Highlight = dr["Is_Highlight"].ToString();
                }
                if (dr["Is_SetTop"] != DBNull.Value)
                {
                    entity.Is_SetTop = dr["Is_SetTop"].ToString();
                }
                if (dr["Status"] != DBNull.Value)
                {
                    entity.Status = dr["Status"].ToString();
                }
                if (dr["Last_Edit_Log"] != DBNull.Value)
                {
                    entity.Last_Edit_Log = dr["Last_Edit_Log"].ToString();
                }
                if (dr["Row_State"] != DBNull.Value)
                {
                    entity.Row_State = dr["Row_State"].ToString();
                }

                // The entity is added even when every column was DBNull.
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 获得阅读明细记录数列
        /// </summary>
        public DataTable GetReaderDataList(int announcementID)
        {
            try
            {
                // The int ID is concatenated into the filter, so ID 42 gives "Announcement_ID=42",
                // and rows come back in ascending RID order.
                string sqlFilter = "Announcement_ID=" + announcementID;
                string orderBy = "RID ASC";
                // A separate view-log data-access object is made on each call, since the field
                // only covers announcement records.
                PRINENOR.Modules.Membershop.Core.DataAccess.CorporateAffairs.AnnouncementViewLog readerObj = new PRINENOR.Modules.Membershop.Core.DataAccess.CorporateAffairs.AnnouncementViewLog();
                return readerObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.GetReaderDataList(...):" + err.Message);
            }
        }
    }
}
