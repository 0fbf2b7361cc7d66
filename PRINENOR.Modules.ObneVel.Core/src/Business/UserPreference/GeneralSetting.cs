/*
 * Business layer for user-preference settings, sitting on one data-access object that the
 * constructor creates and every method shares. Each public method forwards its arguments to the
 * matching data-access call inside a try block and rethrows any failure as a new Exception whose
 * message starts with CODE_PATH and the method name. The two GetList overloads make the same query
 * as the matching GetDataList and then turn the DataTable into GeneralSettingInfo objects through
 * ConvertDataTableToEntityList.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.DataAccess.UserPreference;
using PRINENOR.Modules.ObneVel.Core.Model.UserPreference;
namespace PRINENOR.Modules.ObneVel.Core.Business.UserPreference
{
    ///<summary>
    ///GeneralSetting
    ///</summary>
    public class GeneralSetting
    {
        /// <summary>
        /// Prefix for every rethrown message, so a failing Add reports
        /// "Core.GeneralSetting.GeneralSetting.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.GeneralSetting.";
		/// <summary>
		/// Shared by all methods of this object and assigned once, in the constructor.
		/// </summary>
		private ObneVel.Core.DataAccess.UserPreference.GeneralSetting generalSettingObj;
		
		public class Keys
		{
			public const string ENABLE_CUSTOM_FAVMENU  = "1";
		}

		public GeneralSetting()
		{
			generalSettingObj = new ObneVel.Core.DataAccess.UserPreference.GeneralSetting();
		}
        #region Public method GeneralSetting Members
        public bool Add(GeneralSettingInfo entity,  out string errorMsg,params object[] args)
        {
            // Nothing else in this method sets errorMsg, so callers always get null here and learn
            // of failures only through the thrown exception.
            errorMsg = null;
			try
			{
				return generalSettingObj.Insert(entity);
			}
			catch (Exception ex)
			{
				// The new exception carries only ex.Message; the caught exception is not attached
				// as its InnerException.
				throw new Exception(CODE_PATH  +"GeneralSetting.Add(...):" + ex.Message);
			}
        }
        public bool Delete(int rID, out string errorMsg,params object[] args) 
        {
            errorMsg = null;
			
			try
			{
				return generalSettingObj.Delete(rID);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH  +"GeneralSetting.Delete(...):" + ex.Message);
			}
        }
        public bool Update(GeneralSettingInfo entity, string oldName, out string errorMsg,params object[] args) 
        {
            errorMsg = null;
			
			try
			{
				return generalSettingObj.Update(entity);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH  +"GeneralSetting.Update(...):" + ex.Message);
			}
        }
        public bool ExistsByID(int rID)
        {
			try
			{
				return generalSettingObj.ExistsByID(rID);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH  +"GeneralSetting.ExistsByID(...):" + ex.Message);
			}
        }
        public GeneralSettingInfo GetEntity(int rID)
        {
			try
			{
				return generalSettingObj.GetEntity(rID);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH  +"GeneralSetting.GetEntity(...):" + ex.Message);
			}
        }
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
			try
			{
				return generalSettingObj.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH  +"GeneralSetting.GetDataList(...):" + ex.Message);
			}
        }
        /// <summary>
        /// currPage and pageSize reach the data layer unchanged, and the page numbering base is
        /// whatever that layer uses.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
			try
			{
				return generalSettingObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH  +"GeneralSetting.GetDataList(...):" + ex.Message);
			}
        }
        public int GetDataListCnt(string sqlFilter)
        {
			try
			{
				return generalSettingObj.GetDataListCnt(sqlFilter);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH  +"GeneralSetting.GetDataListCnt(...):" + ex.Message);
			}
        }
        /// <summary>
        /// The condition string goes into the data layer's filter as it is given, and the rows that
        /// come back are mapped one by one into entities.
        /// </summary>
        public List<GeneralSettingInfo> GetList(string sqlCondition, string orderBy)
        {
			try
			{
                DataTable dtbIndex = generalSettingObj.GetDataList(sqlCondition, orderBy);

			    return ConvertDataTableToEntityList(dtbIndex);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH  +"GeneralSetting.GetList(...):" + ex.Message);
			}
        }
        public List<GeneralSettingInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
			try
			{
                DataTable dtbIndex = generalSettingObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
			    return ConvertDataTableToEntityList(dtbIndex);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH  +"GeneralSetting.GetList(...):" + ex.Message);
			}
        }
        /// <summary>
        /// Reads the columns RID, UserID, Item_Key and Item_Value by name, and the DataRow indexer
        /// throws if any of them is missing from the table. An empty table yields an empty list,
        /// not null.
        /// </summary>
        private List<GeneralSettingInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<GeneralSettingInfo> generalSettingList = new List<GeneralSettingInfo>();
            GeneralSettingInfo generalSetting = null;
			for (int i = 0; i < dtb.Rows.Count; i++)
			{
                // Each row gets a fresh object, so every list entry is a separate instance even
                // though the variable is declared outside the loop.
                generalSetting = new GeneralSettingInfo();
			    DataRow dr = dtb.Rows[i];

                // A DBNull column leaves that property as the new object's constructor set it. RID
                // goes through Convert.ToInt32, and the other three columns are read as text.
                if (dr["RID"] != DBNull.Value)
                {
                    generalSetting.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["UserID"] != DBNull.Value)
                {
                    generalSetting.UserID = dr["UserID"].ToString();
                }
                if (dr["Item_Key"] != DBNull.Value)
                {
                    generalSetting.Item_Key = dr["Item_Key"].ToString();
                }
                if (dr["Item_Value"] != DBNull.Value)
                {
                    generalSetting.Item_Value = dr["Item_Value"].ToString();
                }

				generalSettingList.Add(generalSetting);
			}
			return generalSettingList;
        }
        #endregion
    }
}
