/*
 * Business layer for the unit dictionary. Every public method forwards to one data-access UnitDict
 * created in the constructor. Any exception is rethrown as a plain Exception whose message joins
 * CODE_PATH, the method name and the inner message, so the inner exception's type and stack trace
 * are lost. Add and Update ask ExistsByName before writing. Queries return either the raw
 * DataTable or UnitDictInfo objects built by ConvertDataTableToEntityList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.Core.Model.Basic;

using PRINENOR.Modules.ObneVel.Core.Business.Goods;

namespace PRINENOR.Modules.ObneVel.Core.Business.Basic
{
	/// <summary>
	/// Business wrapper over the data-access UnitDict. It keeps unit names unique on add and
	/// rename, and wraps every error with CODE_PATH.
	/// </summary>
	public class UnitDict
	{        
		/// <summary>
		/// Messages read like "Core.UnitDict.UnitDict.Add(...):" followed by the inner message,
		/// because every method repeats the class name after this prefix.
		/// </summary>
		private const string CODE_PATH = "Core.UnitDict.";

        /// <summary>
        /// Created once per business object and shared by all of its methods, so each method
        /// reaches the database through this single instance.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Basic.UnitDict UnitDictObj;
		/// <summary>
		/// UnitDict
		/// </summary>
		public UnitDict()
		{
            UnitDictObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Basic.UnitDict();
		}

        #region method
        /// <summary>
        /// Refuses a unit whose name already exists anywhere, with no per-shop scope. Returns false
        /// with errorMsg set. args is not read.
        /// </summary>
        public bool Add(UnitDictInfo entity, out string errorMsg,params object[] args)
        {
            errorMsg = null;
            try
            {
                // ExistsByName already wraps its own errors, so here the prefix doubles:
                // "Core.UnitDict.UnitDict.Add(...):Core.UnitDict.UnitDict.ExistsByName(...):"
                // followed by the inner message.
                if (this.ExistsByName(entity.Unit_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Unit_Name + "]的计价单位！";
                    // errorMsg is set only on this duplicate path. When the return is false and
                    // errorMsg is null, the data layer refused the insert.
                    return false;
                }

                // The data layer's boolean is passed through unchanged.
                return UnitDictObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.Add(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Unlike ChargeItemDict.Delete, this runs no in-use check. It calls the data layer
        /// straight away.
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The row ID is handed on as given. A false result here leaves errorMsg null.
                return UnitDictObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// oldName is the stored name before editing. Comparing against it lets an unchanged name
        /// pass without matching its own row.
        /// </summary>
        public bool Update(UnitDictInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // 修改时：名称存在检查
                if ((entity.Unit_Name != oldName) && ExistsByName(entity.Unit_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Unit_Name + "]的计价单位！";
                    return false;
                }

                // When oldName equals the new name, for example "kg" and "kg", no lookup runs and
                // the row is written directly. A null oldName never equals a name, so the check
                // always runs.
                return UnitDictObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.Update(...):" + ex.Message);
            }
        }

        public bool ExistsByID(int rID)
        {
            try
            {
                // Unlike the writers, this method has no errorMsg; a failure reaches the caller
                // only as the wrapped exception.
                return UnitDictObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.ExistsByID(...):" + ex.Message);
            }
        }
        public bool ExistsByName(string unit_Name)
        {
            try
            {
                return UnitDictObj.ExistsByName(unit_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Returns whatever the data layer gives for the ID, with no extra null or empty check
        /// here.
        /// </summary>
        public UnitDictInfo GetEntity(int rID)
        {
            try
            {
                return UnitDictObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetEntity(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy reach the data layer unchanged; this layer neither checks
                // nor escapes them.
                return UnitDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataList(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging depends entirely on how the data layer reads currPage and pageSize.
                return UnitDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Pass the same filter as GetDataList so that the count matches the listed rows.
                return UnitDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        public List<UnitDictInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // This calls the data layer directly, not this class's GetDataList, so an error is
                // wrapped once and names GetList.
                DataTable dtb = UnitDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetList(...):" + ex.Message);
            }
        }

        public List<UnitDictInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // A page past the end presumably yields an empty table, which becomes an empty
                // list.
                DataTable dtb = UnitDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UnitDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Maps only RID, Unit_Name and Input_Code. Each of these columns must be present in the
        /// table. A DBNull value leaves the property at its default.
        /// </summary>
        private List<UnitDictInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<UnitDictInfo> list = new List<UnitDictInfo>();
            UnitDictInfo entity = null;
            // Rows are read in table order, so the data layer's orderBy is kept in the list.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new UnitDictInfo();
                DataRow row = dtb.Rows[i];
                if (row["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws when the value is not numeric, and the calling
                    // GetList wraps that error.
                    entity.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Unit_Name"] != DBNull.Value)
                {
                    entity.Unit_Name = row["Unit_Name"].ToString();
                }
                if (row["Input_Code"] != DBNull.Value)
                {
                    entity.Input_Code = row["Input_Code"].ToString();
                }

                // Each row adds exactly one entity, even when all three columns are null.
                list.Add(entity);
            }
            return list;
        }
        #endregion
        #region methodEx
        #endregion
	}
}
