/*
 * Business layer for in-stock goods categories; every call is forwarded to one
 * DataAccess.Goods.InClass object created in the constructor. Add and Update first call
 * ExistsByName to see whether the category name is taken; if it is, they return false with a
 * message and write nothing. Delete and the read methods pass straight through. Each public method
 * catches any exception and throws a plain Exception whose message is CODE_PATH, then the method
 * name, then the original message, so nested calls stack their prefixes. The GetList overloads
 * fetch the same DataTable as GetDataList and turn its rows into InClassInfo objects through
 * ConvertDataTableToEntityList.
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
    public class InClass
    {
        /// <summary>
        /// Prefix for rethrown messages; each catch then adds "InClass.&lt;method&gt;(...):", so
        /// every message from this class starts with "Core.InClass.InClass.".
        /// </summary>
        private const string CODE_PATH = "Core.InClass.";

        /// <summary>
        /// Data-access object that every call goes through; it is assigned only in the constructor,
        /// so each business instance has its own.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Goods.InClass
            inClassObj = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public InClass()
        {
            // Created eagerly and outside any try, so a failure in the data-access constructor
            // comes out of new InClass() without a prefix.
            inClassObj = new DataAccess.Goods.InClass();
        }

        /// <summary>
        /// 添加入库分类
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(InClassInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The name check runs before any insert, so a duplicate name returns false with
                // errorMsg set and nothing written. If ExistsByName throws, its already-prefixed
                // message is wrapped again here, for example
                // "Core.InClass.InClass.Add(...):Core.InClass.InClass.ExistsByName(...):<original>".
                if (ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }

                // The insert result is returned as it is; errorMsg stays null on this path, so a
                // false from here comes with no message.
                return inClassObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only the caught exception's message text goes into the new one, with this
                // method's prefix in front.
                throw new Exception(CODE_PATH + "InClass.Add(...):" + ex.Message);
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
            // errorMsg is only ever set to null here; success or failure shows only through the
            // return value or an exception.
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

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="oldName"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Update(InClassInfo entity, String oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The name check is skipped when the name is unchanged, so saving a category under
                // its own name cannot clash with itself. For example, oldName "Raw" with
                // Class_Name "Raw" goes straight to Update, while Class_Name "Dry" is checked and
                // returns false if "Dry" exists. The != comparison is ordinal and case-sensitive,
                // so "raw" against "Raw" counts as a change and is checked.
                if (entity.Class_Name != oldName && ExistsByName(entity.Class_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Class_Name + "]的入库分类！";
                    return false;
                }

                // As in Add, a false from the data layer comes back with errorMsg still null.
                return inClassObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测指定ID的入库分类是否存在
        /// </summary>
        /// <param name="class_Code"></param>
        /// <returns></returns>
        public bool ExistsByID(string class_Code)
        {
            // isHave is read only after the call succeeds; any failure leaves through the throw
            // instead.
            bool isHave = false;
            try
            {
                isHave = inClassObj.ExistsByID(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.ExistsByID(...):" + ex.Message);
            }

            return isHave;
        }

        /// <summary>
        /// 检测指定名称的入库分类是否存在
        /// </summary>
        /// <param name="class_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string class_Name)
        {
            bool isHave = false;
            try
            {
                isHave = inClassObj.ExistsByName(class_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.ExistsByName(...):" + ex.Message);
            }

            return isHave;
        }

        /// <summary>
        /// 获取指定ID的入库分类
        /// </summary>
        /// <param name="class_Code"></param>
        /// <returns></returns>
        public InClassInfo GetEntity(string class_Code)
        {
            InClassInfo entity = null;
            try
            {
                // Whatever the data layer returns for this code is handed back unchanged.
                entity = inClassObj.GetEntity(class_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetEntity(...):" + ex.Message);
            }

            return entity;
        }

        /// <summary>
        /// 获取入库分类列表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy go to the data layer as they are; this layer adds no
                // checks of its own.
                return inClassObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定页的入库分类数据列表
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
                // currPage and pageSize are passed on without range checks, so their meaning and
                // limits are those of the data-access method.
                return inClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取入库分类列表的总数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The filter is forwarded unchanged; this layer adds nothing to the count.
                return inClassObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取入库分类列表
        /// </summary>
        /// <returns></returns>
        public List<InClassInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Same query as GetDataList(sqlFilter, orderBy); any error while mapping the table
                // is wrapped with the GetList prefix.
                DataTable dtb = inClassObj.GetDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetList(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 获取指定页的入库分类数据列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<InClassInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same call as the paged GetDataList, followed by the same row-to-entity mapping.
                DataTable dtb = inClassObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 生成入库分类信息列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<InClassInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<InClassInfo> result = new List<InClassInfo>();

            InClassInfo entity = null;
            // One entity per row in table order, so the list keeps whatever order orderBy
            // produced; an empty table gives an empty list, not null.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new InClassInfo();
                // The row indexer below needs all five columns to exist in the table; a missing
                // column throws ArgumentException, which the calling GetList wraps.
                DataRow row = dtb.Rows[i];

                //分类编码 
                if (row["Class_Code"] != DBNull.Value)
                {
                    // Each column is copied only when it is not DBNull, so a NULL leaves the
                    // property at InClassInfo's default value.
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
                    // Values are taken through ToString, so a column that is not a string arrives
                    // as text; a Boolean true, for example, would be stored as "True".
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

                result.Add(entity);

            }

            return result;
        }
        
    } 
}
