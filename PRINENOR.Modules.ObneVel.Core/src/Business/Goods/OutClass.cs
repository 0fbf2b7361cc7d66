/*
 * Business layer for goods-issue classes. It mirrors the receipt-class layer: Add and Update run a
 * duplicate-name check before writing through the data-access OutClass, and all other calls are
 * forwarded unchanged. Query results can be mapped into OutClassInfo lists. Failures are rethrown
 * as a plain Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;

using System.Data;

using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Goods;

namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
    public class OutClass
    {
        #region 字段定义
        /// <summary>
        /// Message prefix; a failure in Add reads "Core.OutClass.OutClass.Add(...):" followed by
        /// the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.OutClass.";

        /// <summary>
        /// Created once in the constructor and shared by every call on this instance.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.OutClass outClassObj;
        #endregion

        #region 构造函数
        public OutClass()
        {
            outClassObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.OutClass();
        }
        #endregion

        #region 添加、删除、编辑处理
        /// <summary>
        /// A name that already exists returns false with errorMsg set, and nothing is inserted.
        /// Otherwise the insert result is returned as-is.
        /// </summary>
        public bool Add(OutClassInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                if (ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }

                return outClassObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Add(...):" + ex.Message);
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
                return outClassObj.Delete(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Delete(...):" + ex.Message);
            }
        }

        public bool Update(OutClassInfo entity,
                           string oldName,
                           out string errorMsg,
                           params object[] args)
        {
            errorMsg = null;
            try
            {
                // When the name is unchanged, no lookup runs. Renaming to a name already in use
                // returns false with errorMsg set, and no update is made.
                if (entity.Class_Name != oldName
                    && ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }

                return outClassObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询处理
        /// <summary>
        /// The check is by class code, passed straight through to the data-access layer.
        /// </summary>
        public bool ExistsByID(string class_Code)
        {
            try
            {
                return outClassObj.ExistsByID(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string class_Name)
        {
            try
            {
                return outClassObj.ExistsByName(class_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.ExistsByName(...):" + ex.Message);
            }
        }

        public OutClassInfo GetEntity(string class_Code)
        {
            try
            {
                return outClassObj.GetEntity(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// The filter and sort strings are handed to the data-access layer unchanged.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return outClassObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(int currPage,
                                     int pageSize,
                                     string sqlFilter,
                                     string orderBy)
        {
            try
            {
                return outClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Use with the paged GetDataList and the same filter to get the total row count.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return outClassObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataListCnt(...):" + ex.Message);
            }
        }

        public List<OutClassInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = outClassObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetList(...):" + ex.Message);
            }
        }

        public List<OutClassInfo> GetList(int currPage,
                                     int pageSize,
                                     string sqlFilter,
                                     string orderBy)
        {
            try
            {
                DataTable dtb = outClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Maps rows in table order into new OutClassInfo objects. An empty table yields an empty
        /// list, not null.
        /// </summary>
        private List<OutClassInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<OutClassInfo> list = new List<OutClassInfo>();
            OutClassInfo item = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                item = new OutClassInfo();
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
