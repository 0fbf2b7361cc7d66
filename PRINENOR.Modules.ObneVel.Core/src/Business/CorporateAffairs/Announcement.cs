/*
 * Business layer for announcements that hands each request to one data-access object created in
 * the constructor, so callers never touch the data layer directly. Every public method wraps its
 * work in try/catch and rethrows a new Exception whose message starts with CODE_PATH and the
 * method's tag, followed by the original message; only the message text is kept, not the original
 * exception object. The two GetList overloads reuse the same queries as GetDataList and turn the
 * resulting DataTable into typed entities through ConvertDataTableToEntityList. GetReaderDataList
 * is the one method that reaches a different data-access class, the announcement view log.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs
{
    /// <summary>
    /// 公告管理业务处理类
    /// </summary>
    public class Announcement
    {
        /// <summary>
        /// Prefix for every rethrown message; a failure in Add, for example, surfaces as
        /// "Core.Announcement.Announcement.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.Announcement.";
        /// <summary>
        /// Single shared accessor used by every method except GetReaderDataList, which builds its
        /// own view-log accessor.
        /// </summary>
        private DataAccess.CorporateAffairs.Announcement announcementObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Announcement()
        {
            // Built here so every method can use the accessor without a null check.
            announcementObj = new DataAccess.CorporateAffairs.Announcement();
        }

        #region Add

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(Model.CorporateAffairs.AnnouncementInfo entity, out string errorMsg, params object[] args)
        {
            // An out parameter must be assigned on every path; it stays null here, so failure
            // reaches the caller only through the return value or a thrown exception.
            errorMsg = null;

            try
            {
                return announcementObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Rethrowing with a plain message keeps the text but drops the original stack
                // trace and exception type.
                throw new Exception(CODE_PATH + "Announcement.Add(...):" + ex.Message);
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Left null as in Add; the caller learns the outcome from the bool or an exception.
            errorMsg = null;

            try
            {
                return announcementObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.Delete(...):" + ex.Message);
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Update(Model.CorporateAffairs.AnnouncementInfo entity, out string errorMsg, params object[] args)
        {
            // Same out-parameter rule as Add: assigned up front so the method compiles on every
            // path.
            errorMsg = null;

            try
            {
                return announcementObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 状态更新
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="operatorCode"></param>
        /// <param name="operatorName"></param>
        /// <param name="operateDateTime"></param>
        /// <returns></returns>
        public bool UpdateStatus(string key, string value,string operatorCode,string operatorName,DateTime operateDateTime)
        {
            try
            {
                // The key, value and operator details go to the data layer unchanged; this layer
                // does no checking of its own.
                return announcementObj.UpdateStatus(key, value,operatorCode,operatorName,operateDateTime);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// UpdateHits
        /// </summary>
        /// <param name="key"></param>
        /// <param name="hits"></param>
        /// <returns></returns>
        public bool UpdateHis(string key, int hits)
        {
            try
            {
                return announcementObj.UpdateHis(key, hits);
            }
            catch (Exception ex)
            {
                // The message tag reads UpdateHits although the method is UpdateHis, so log
                // entries for this method carry the UpdateHits name.
                throw new Exception(CODE_PATH + "Announcement.UpdateHits(...):" + ex.Message);
            }
        } 

        #endregion

        #region Exists

        /// <summary>
        /// 根据ID判断记录是否已存在
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // Returns the data layer's answer as is.
                return announcementObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据名称判断记录是否已存在
        /// </summary>
        /// <param name="create_Operator_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string create_Operator_Name)
        {
            try
            {
                // The argument is passed through unchanged to the data layer's name check.
                return announcementObj.ExistsByName(create_Operator_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.ExistsByName(...):" + ex.Message);
            }
        } 

        #endregion

        #region GetEntity

        /// <summary>
        /// 根据ID获取实体
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public Model.CorporateAffairs.AnnouncementInfo GetEntity(int rID)
        {
            try
            {
                // Whatever the data layer returns for an unknown rID is handed straight back to
                // the caller.
                return announcementObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetEntity(...):" + ex.Message);
            }
        } 

        #endregion

        #region GetDataList

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and sort strings go to the data layer unaltered, so the caller is
                // responsible for their content.
                return announcementObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataList(...):" + ex.Message);
            }
        }   

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging arguments are forwarded untouched; how a page is cut from the rows is
                // decided by the data layer.
                return announcementObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Passing the same sqlFilter as the paged GetDataList call gives the total for the
                // rows that page is drawn from.
                return announcementObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion

        #region GetList

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        public List<Model.CorporateAffairs.AnnouncementInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same query as the two-argument GetDataList, so both see the same rows.
                DataTable dtb = announcementObj.GetDataList(sqlCondition, orderBy);

                // A conversion failure, such as a missing column, is also caught below and tagged
                // as GetList.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Model.CorporateAffairs.AnnouncementInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same paged query as GetDataList(currPage, pageSize, ...), mapped to entities
                // instead of returned raw.
                DataTable dtb = announcementObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable中的数据转换成实体列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<Model.CorporateAffairs.AnnouncementInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // A table with zero rows yields an empty list, not null; a null table throws at
            // dtb.Rows, which the calling GetList wraps.
            List<Model.CorporateAffairs.AnnouncementInfo> list = new List<Model.CorporateAffairs.AnnouncementInfo>();
            Model.CorporateAffairs.AnnouncementInfo accountingLine = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh instance per row keeps each list entry separate; reusing one object
                // would make every entry point to the last row.
                accountingLine = new Model.CorporateAffairs.AnnouncementInfo();
                DataRow row = dtb.Rows[i];

                // Indexing a DataRow by column name throws ArgumentException when that column is
                // absent, so the table must carry all 18 columns read below. A DBNull value leaves
                // the property at whatever a new AnnouncementInfo holds.
                if (row["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 accepts any numeric or numeric string; a non-integer value
                    // is rounded to the nearest integer, with halves going to the even one, so 2.5
                    // becomes 2.
                    accountingLine.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Announcement_Type"] != DBNull.Value)
                {
                    accountingLine.Announcement_Type = row["Announcement_Type"].ToString();
                }
                if (row["Title"] != DBNull.Value)
                {
                    accountingLine.Title = row["Title"].ToString();
                }
                if (row["Content"] != DBNull.Value)
                {
                    accountingLine.Content = row["Content"].ToString();
                }
                if (row["Create_Date"] != DBNull.Value)
                {
                    // Convert.ToDateTime returns a DateTime column value as is, but parses a
                    // string column using the current culture.
                    accountingLine.Create_Date = Convert.ToDateTime(row["Create_Date"]);
                }
                if (row["Create_Operator_Code"] != DBNull.Value)
                {
                    accountingLine.Create_Operator_Code = row["Create_Operator_Code"].ToString();
                }
                if (row["Create_Operator_Name"] != DBNull.Value)
                {
                    accountingLine.Create_Operator_Name = row["Create_Operator_Name"].ToString();
                }
                if (row["Release_Date"] != DBNull.Value)
                {
                    // Same conversion as Create_Date, with the same rules for null and string
                    // values.
                    accountingLine.Release_Date =Convert.ToDateTime(row["Release_Date"]);
                }
                if (row["Release_Operator_Code"] != DBNull.Value)
                {
                    accountingLine.Release_Operator_Code = row["Release_Operator_Code"].ToString();
                }
                if (row["Release_Operator_Name"] != DBNull.Value)
                {
                    accountingLine.Release_Operator_Name = row["Release_Operator_Name"].ToString();
                }
                if (row["Release_Shop_Code"] != DBNull.Value)
                {
                    accountingLine.Release_Shop_Code = row["Release_Shop_Code"].ToString();
                }
                if (row["Release_Shop_Name"] != DBNull.Value)
                {
                    accountingLine.Release_Shop_Name = row["Release_Shop_Name"].ToString();
                }
                if (row["Hits"] != DBNull.Value)
                {
                    // Hits is read as an integer under the same rounding rule as RID.
                    accountingLine.Hits = Convert.ToInt32(row["Hits"]);
                }
                if (row["Is_Highlight"] != DBNull.Value)
                {
                    // The flag is kept as text via ToString, so a boolean column turns into "True"
                    // or "False" rather than a bool.
                    accountingLine.Is_Highlight = row["Is_Highlight"].ToString();
                }
                if (row["Is_SetTop"] != DBNull.Value)
                {
                    accountingLine.Is_SetTop = row["Is_SetTop"].ToString();
                }
                if (row["Status"] != DBNull.Value)
                {
                    // Status is copied as text; its values come from whatever UpdateStatus or the
                    // data layer wrote.
                    accountingLine.Status = row["Status"].ToString();
                }
                if (row["Last_Edit_Log"] != DBNull.Value)
                {
                    accountingLine.Last_Edit_Log = row["Last_Edit_Log"].ToString();
                }
                if (row["Row_State"] != DBNull.Value)
                {
                    // Row_State is likewise copied as plain text, with no interpretation here.
                    accountingLine.Row_State = row["Row_State"].ToString();
                }
                // Rows are added in table order, so the list keeps the ordering produced by
                // orderBy.
                list.Add(accountingLine);
            }

            // The list has exactly one entry per DataTable row.
            return list;
        }

        #endregion

        #region GetReaderDataList

        /// <summary>
        /// 获取公告阅读情况列表
        /// </summary>
        /// <param name="announcementID"></param>
        /// <returns></returns>
        public DataTable GetReaderDataList(int announcementID)
        {
            try
            {
                // The filter is built by string concatenation; since announcementID is an int, it
                // holds only that number, so 12 becomes "Announcement_ID=12". Rows come back
                // sorted by RID ascending, and a new view-log accessor is created on each call.
                return new DataAccess.CorporateAffairs.AnnouncementViewLog().GetDataList("Announcement_ID=" + announcementID.ToString(), "RID ASC");
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Announcement.GetReaderDataList(...):" + ex.Message);
            }
        }
        #endregion
    }
}
