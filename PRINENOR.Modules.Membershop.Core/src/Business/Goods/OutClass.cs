/*
 * Business layer for out-stock goods categories that routes every operation through one
 * DataAccess.Goods.OutClass instance built when the object is constructed. Before writing, Add
 * always checks the name and Update checks it only when the name changed; a name already in use
 * gives false plus an errorMsg. All other methods forward their arguments directly. Exceptions
 * from any step are caught and rethrown as a new Exception whose message begins with CODE_PATH and
 * the method name. Row data is returned either as a raw DataTable or, through GetList and
 * ConvertDataTableToEntityList, as OutClassInfo objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.DataAccess.Goods;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    public class OutClass
    {
        /// <summary>
        /// Start of every rethrown message here; with the "OutClass.&lt;method&gt;(...):" part each
        /// catch appends, messages read
        /// "Core.OutClass.OutClass.&lt;method&gt;(...):&lt;original&gt;".
        /// </summary>
        private const string CODE_PATH = "Core.OutClass.";

        /// <summary>
        /// The single data-access object used by all methods; it is set once in the constructor and
        /// never replaced.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Goods.OutClass
            outClassObj = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public OutClass()
        {
            // No try wraps this, so an exception from the data-access constructor reaches the
            // caller of new OutClass() as it was thrown.
            outClassObj = new DataAccess.Goods.OutClass();
        }

        /// <summary>
        /// 添加出库分类
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(OutClassInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // Duplicate names stop the add before the insert: the method returns false and
                // errorMsg holds the name. An exception inside ExistsByName picks up two prefixes,
                // first its own and then Add's.
                if (ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }

                // On this path errorMsg remains null whatever the insert returns, so a false here
                // carries no message.
                return outClassObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // The new exception keeps only ex.Message, with the Add prefix in front.
                throw new Exception(CODE_PATH + "OutClass.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="class_Code"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Delete(string class_Code, out string errorMsg, params object[] args)
        {
            // Nothing here ever sets errorMsg to anything but null; the outcome is the bool from
            // the data layer or an exception.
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

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="oldName"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Update(OutClassInfo entity, String oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The check only runs when the new name differs from oldName. For example,
                // renaming "Gift" to "Gift" writes directly, and renaming it to "Promo" first asks
                // ExistsByName("Promo") and returns false if that name is found. A case-only
                // change such as "gift" also triggers the check, because != is an ordinal,
                // case-sensitive comparison.
                if (entity.Class_Name != oldName && ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }

                // The data-layer result is returned directly; a false here leaves errorMsg null.
                return outClassObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测指定ID的出库分类是否存在
        /// </summary>
        /// <param name="class_Code"></param>
        /// <returns></returns>
        public bool ExistsByID(string class_Code)
        {
            bool isHave = false;
            try
            {
                // A successful call sets isHave; on any error the method throws, so the false
                // default is never returned for a failure.
                isHave = outClassObj.ExistsByID(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.ExistsByID(...):" + ex.Message);
            }

            return isHave;
        }

        /// <summary>
        /// 检测指定名称的出库分类是否存在
        /// </summary>
        /// <param name="class_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string class_Name)
        {
            bool isHave = false;
            try
            {
                isHave = outClassObj.ExistsByName(class_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.ExistsByName(...):" + ex.Message);
            }

            return isHave;
        }

        /// <summary>
        /// 获取指定ID的出库分类
        /// </summary>
        /// <param name="class_Code"></param>
        /// <returns></returns>
        public OutClassInfo GetEntity(string class_Code)
        {
            OutClassInfo entity = null;
            try
            {
                // The data layer's return value for class_Code is passed back to the caller
                // unchanged.
                entity = outClassObj.GetEntity(class_Code);
            }
            catch (Exception ex)

            {
                throw new Exception(CODE_PATH + "OutClass.GetEntity(...):" + ex.Message);
            }

            return entity;
        }

        /// <summary>
        /// 获取出库分类列表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Both arguments reach the data layer unaltered; nothing in this method inspects
                // them.
                return outClassObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定页的出库分类数据列表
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
                // Paging arguments are not checked here; the data-access method decides what
                // values are valid.
                return outClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取出库分类列表的总数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count comes straight from the data layer for the given filter.
                return outClassObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取出库分类列表
        /// </summary>
        /// <returns></returns>
        public List<OutClassInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // The table is built by the same call as GetDataList(sqlFilter, orderBy), then
                // mapped row by row; errors from either step get the GetList prefix.
                DataTable dtb = outClassObj.GetDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetList(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 获取指定页的出库分类数据列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<OutClassInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The paged table is mapped the same way as the unpaged one.
                DataTable dtb = outClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 生成出库分类信息列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<OutClassInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<OutClassInfo> result = new List<OutClassInfo>();

            OutClassInfo entity = null;
            // Rows are walked in table order, so the list keeps the order the query gave; zero
            // rows yield an empty list.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new OutClassInfo();
                // Every column name read below must be present in the table; otherwise the DataRow
                // indexer throws ArgumentException, which reaches the caller wrapped by GetList.
                DataRow row = dtb.Rows[i];

                //分类编码 
                if (row["Class_Code"] != DBNull.Value)
                {
                    // A DBNull column is skipped, leaving that OutClassInfo property at its
                    // default instead of an empty string.
                    entity.Class_Code = row["Class_Code"].ToString();
                }
                //分类名称
                if (row["Class_Name"] != DBNull.Value)
                {
                    entity.Class_Name = row["Class_Name"].ToString();
                }
                //是否系统定义
                if (row["Is_SysDefine"] != DBNull.Value)
                {
                    // ToString turns any column type into text, so a bit column holding true would
                    // end up as "True".
                    entity.Is_SysDefine = row["Is_SysDefine"].ToString();
                }
                //是否显示
                if (row["Is_Show"] != DBNull.Value)
                {
                    entity.Is_Show = row["Is_Show"].ToString();
                }
                //检索码
                if (row["Input_Code"] != DBNull.Value)
                {
                    entity.Input_Code = row["Input_Code"].ToString();
                }

                // Each row adds exactly one entity, including rows where every column was NULL.
                result.Add(entity);

            }

            return result;
        }
    } 
}
