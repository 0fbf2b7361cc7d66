/*
 * Business layer for goods-receipt classes. It adds a duplicate-name check in Add and Update in
 * front of the data-access InClass, and forwards every other call to it unchanged. Query results
 * can be mapped into InClassInfo lists. Every method rethrows failures as a plain Exception whose
 * message is prefixed with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;

using System.Data;

using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Goods;

namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
    public class InClass
    {
        #region 字段定义
        /// <summary>
        /// Message prefix; a failure in Add reads "Core.InClass.InClass.Add(...):" followed by the
        /// inner message.
        /// </summary>
        private const string CODE_PATH = "Core.InClass.";

        /// <summary>
        /// Created once in the constructor and shared by every call on this instance.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.InClass inClassObj;
        #endregion

        #region 构造函数
        public InClass()
        {
            inClassObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.InClass();
        }
        #endregion

        #region 添加、删除、编辑处理
        /// <summary>
        /// A name that already exists returns false with errorMsg set, and nothing is inserted.
        /// Otherwise the insert result is returned as-is.
        /// </summary>
        public bool Add(InClassInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                if (ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }

                return inClassObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes by class code. errorMsg stays null, and failures arrive only as exceptions.
        /// </summary>
        public bool Delete(string class_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                return inClassObj.Delete(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.Delete(...):" + ex.Message);
            }
        }

        public bool Update(InClassInfo entity, 
                           string oldName,
                           out string errorMsg, 
                           params object[] args)
        {
            errorMsg = null;
            try
            {
                // When the name is unchanged, for example "A" kept as "A", no lookup runs.
                // Renaming to a name another class already uses returns false with errorMsg set.
                if (entity.Class_Name != oldName
                    && ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }

                return inClassObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询处理
        /// <summary>
        /// Despite the name, the check is by class code, passed straight through.
        /// </summary>
        public bool ExistsByID(string class_Code)
        {
            try
            {
                return inClassObj.ExistsByID(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string class_Name)
        {
            try
            {
                return inClassObj.ExistsByName(class_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.ExistsByName(...):" + ex.Message);
            }
        }

        public InClassInfo GetEntity(string class_Code)
        {
            try
            {
                return inClassObj.GetEntity(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// The filter and sort strings are handed to the data-access layer unchanged.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return inClassObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataList(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(int currPage,
                                     int pageSize,
                                     string sqlFilter,
                                     string orderBy)
        {
            try
            {
                return inClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Use with the paged GetDataList and the same filter to get the total row count.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return inClassObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataListCnt(...):" + ex.Message);
            }
        }

        public List<InClassInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = inClassObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetList(...):" + ex.Message);
            }
        }

        public List<InClassInfo> GetList(int currPage,
                                     int pageSize,
                                     string sqlFilter,
                                     string orderBy)
        {
            try
            {
                DataTable dtb = inClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Maps rows in table order into new InClassInfo objects. An empty table yields an empty
        /// list, not null.
        /// </summary>
        private List<InClassInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<InClassInfo> list = new List<InClassInfo>();
            InClassInfo item = null;

            for (int i = 0; i < dtb.Rows.Count; i++ )
            {
                item = new InClassInfo();
                DataRow row = dtb.Rows[i];

                // DBNull columns are skipped, leaving the property at its default. A missing
                // column makes the indexer throw, which GetList wraps.
                if (row["Class_Code"] != DBNull.Value)
                {
                    item.Class_Code = row["Class_Code"].ToString();
                }
                if (row["Class_Name"] != DBNull.Value)
                {
                    item.Class_Name = row["Class_Name"].ToString();
                }
                
                // Is_SysDefine and Is_Show are kept as their string form via ToString. They are
                // not converted to bool.
                if (row["Is_SysDefine"] != DBNull.Value)
                {
                    item.Is_SysDefine = row["Is_SysDefine"].ToString();
                }
                if (row["Is_Show"] != DBNull.Value)
                {
                    item.Is_Show = row["Is_Show"].ToString();
                }

                if (row["Input_Code"] != DBNull.Value)
                {
                    item.Input_Code = row["Input_Code"].ToString();
                }
                
                list.Add(item);
            }

            return list;
        }
        #endregion
    }
}
