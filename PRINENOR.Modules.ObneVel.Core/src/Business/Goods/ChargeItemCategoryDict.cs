/*
 * Maintains the category list for goods and service items. It adds and renames categories with a
 * name-uniqueness check, deletes only categories that are not predefined and have no items, sets
 * status, and reads single entries or lists. Rule checks run before the data-access call and
 * return false with errorMsg when a rule fails; otherwise the data-access result is returned as
 * is. SQL work goes through the object in chargeItemCategoryDictObj, while the item count that
 * guards a delete comes from ChargeItemDict. Every public method rewraps exceptions with CODE_PATH
 * in front of the message.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Goods;
namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
    /// <summary>
    /// BPET:商品/服务项目种类字典业务逻辑类
    /// 备    注：基于BizProcessEntityFramework（BPET）框架设计而成
    /// </summary>
    public class ChargeItemCategoryDict
    {
        #region 构造方法
        /// <summary>
        /// Prefix for wrapped exception messages, followed by the class and method name.
        /// </summary>
        private const string CODE_PATH = "Core.ChargeItemCategoryDict.";
        /// <summary>
        /// Single data-access instance created in the constructor and shared by all methods of this
        /// object.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.ChargeItemCategoryDict chargeItemCategoryDictObj;
        /// <summary>
        /// 商品/服务项目种类字典类构造方法
        /// </summary>
        public ChargeItemCategoryDict()
        {
            chargeItemCategoryDictObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.ChargeItemCategoryDict();
        }
        #endregion

        #region 添加信息方法
        /// <summary>
        /// 新增商品/服务项目种类字典信息
        /// </summary>
        /// <param name="entity">商品/服务项目种类字典实体</param>
        /// <param name="errorMsg">提示消息</param>
        /// <param name="args">0:当前登录会员名称；</param>
        /// <returns>如果操作成功返回true，否则返回false</returns>
        public bool Add(ChargeItemCategoryDictInfo entity, out string errorMsg,params object[] args)
        {
            errorMsg = null;
            try
            {
                //检测名称是否被占用
                if (ExistsByName(entity.Category_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }

                return chargeItemCategoryDictObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region 删除信息方法
        /// <summary>
        /// 删除商品/服务项目种类字典信息
        /// </summary>
        /// <param name="category_Code">分类编码</param>
        /// <param name="errorMsg">提示消息</param>
        /// <param name="args">0：当前登录会员名称</param>
        /// <returns>如果操作成功返回true，否则返回false</returns>
        public bool Delete(string category_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                 //在删除时需要作一下判断，
                 //1、如果是预定义分类（Is_SysDefine==1）则不能删除
                 //2、如果有隶属于该分类的商品/服务项目，暂时不能删除。
                ChargeItemCategoryDictInfo chargeitemCategoryDictInfo=GetEntity(category_Code);
                if (chargeitemCategoryDictInfo.Is_SysDefine == Enums.DictDataIsSysDefine.Yes.ToString("d"))
                {
                    errorMsg = "不允许删除系统预定义分类！";
                    return false;
                }
                // Items are counted through ChargeItemDict with a filter built in place. The code
                // is quoted, null becomes an empty string and each single quote is doubled, so a
                // code of O'K gives Category_Code='O''K'. Any count above zero blocks the delete.
                ChargeItemDict chargeItemDictObj = new ChargeItemDict();
                if (chargeItemDictObj.GetDataListCnt("Category_Code='" + (category_Code ?? "").Replace("'", "''") + "'") > 0)
                {
                    errorMsg = "有隶属于该分类的商品/服务项目，暂时不能删除！";
                    return false;
                }
                // Reached only for a category that is not predefined and has no items. The delete
                // result is returned as is.
                return chargeItemCategoryDictObj.Delete(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 修改信息方法
        /// <summary>
        /// 更新商品/服务项目种类字典信息
        /// </summary>
        /// <param name="entity">商品/服务项目种类字典实体</param>
        /// <param name="oldName">原分类名称</param>
        /// <param name="errorMsg">提示消息</param>
        /// <param name="args">1:当前进行操作的登录名（编码或名称）</param>
        /// <returns>如果操作成功返回true，否则返回false</returns>
        public bool Update(ChargeItemCategoryDictInfo entity, string oldName,out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                //检验分类名称是否被占用
                if (entity.Category_Name!=oldName && ExistsByName(entity.Category_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }
                // The update result is returned directly. Nothing here checks that the code
                // exists.
                return chargeItemCategoryDictObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 设置状态方法
        /// <summary>
        /// 修改商品/服务项目种类字典启用状态
        /// </summary>
        /// <param name="key">分类编码</param>
        /// <param name="value">状态值</param>
        /// <returns>如果操作成功返回true，否则返回false</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Status is written with the value passed in, without checking the value or
                // Is_SysDefine.
                return chargeItemCategoryDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region 判断是否存在方法
        /// <summary>
        /// 判断商品/服务项目种类字典是否存在
        /// </summary>
        /// <param name="category_Code">分类编码</param>
        /// <returns>true或false</returns>
        public bool ExistsByID(string category_Code)
        {
            try
            {
                // Check by code, passed straight through. Add and Update use the name-based
                // ExistsByName instead.
                return chargeItemCategoryDictObj.ExistsByID(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.ExistsByID(...):" + ex.Message);
            }
        }
        #endregion

        #region 判断是否存在方法
        /// <summary>
        /// 判断指定名称的分类是否存在
        /// </summary>
        /// <returns>true或false</returns>
        public bool ExistsByName(string category_Name)
        {
            try
            {
                // Add calls this for every name, and Update calls it only when the name changed.
                return chargeItemCategoryDictObj.ExistsByName(category_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 得到实体方法
        /// <summary>
        /// 得到商品/服务项目种类字典实体
        /// </summary>
        /// <param name="category_Code">分类编码</param>
        /// <returns>实体对象</returns>
        public ChargeItemCategoryDictInfo GetEntity(string category_Code)
        {
            try
            {
                // Whatever the data access returns is passed back. Delete reads Is_SysDefine from
                // the result directly.
                return chargeItemCategoryDictObj.GetEntity(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

       #region 得到分类列表方法
       
        /// <summary>
        /// 得到商品/服务项目种类字典记录列表
        /// </summary>
        /// <param name="sqlFilter">SQL条件过滤语句，不带Where</param>
        /// <param name="orderBy">排序语句，不带OrderBy</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are raw SQL fragments handed to the data access. Callers
                // must escape values themselves, as Delete does for its filter.
                return chargeItemCategoryDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到商品/服务项目种类字典记录列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="sqlFilter">SQL条件过滤语句，不带Where</param>
        /// <param name="orderBy">排序语句，不带OrderBy</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged variant. Page numbering and bounds are left to the data access.
                return chargeItemCategoryDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取记录列表方法
        /// <summary>
        /// 获取商品/服务项目种类字典记录条数
        /// </summary>
        /// <param name="sqlFilter">SQL条件过滤语句，不带Where</param>
        /// <returns>记录条数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes the same filter fragment as GetDataList, so the two can be used together
                // to work out a page count.
                return chargeItemCategoryDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取信息列表方法
        /// <summary>
        /// 获取商品/服务项目种类字典实体表
        /// </summary>
        /// <param name="sqlCondition">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>List</returns>
        public List<ChargeItemCategoryDictInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // The full unpaged result is mapped into entities.
                DataTable dtb = chargeItemCategoryDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品/服务项目种类字典对象列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="sqlFilter">SQL条件过滤语句，不带Where</param>
        /// <param name="orderBy">排序语句，不带OrderBy</param>
        /// <returns>List</returns>
        public List<ChargeItemCategoryDictInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Only the requested page is mapped.
                DataTable dtb = chargeItemCategoryDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetList(...):" + ex.Message);
            }
        }

        #endregion

        #region 数据转换方法
        /// <summary>
        /// DataTable数据转换成EntityList
        /// </summary>
        /// <param name="dtb">DataTable</param>
        /// <returns>EntityList对象列表</returns>
        private List<ChargeItemCategoryDictInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // One entity per row, in row order, and an empty table gives an empty list. All four
            // columns must exist in the table or the DataRow indexer throws, while DBNull leaves
            // that property at its default. Every value, Is_SysDefine and Status included, is kept
            // as a string.
            List<ChargeItemCategoryDictInfo> modulesList = new List<ChargeItemCategoryDictInfo>();
            ChargeItemCategoryDictInfo modulesInfo = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                modulesInfo = new ChargeItemCategoryDictInfo();
                DataRow row = dtb.Rows[i];

                if (row["Category_Code"]!= System.DBNull.Value) modulesInfo.Category_Code = row["Category_Code"].ToString();
                if (row["Category_Name"]!= System.DBNull.Value) modulesInfo.Category_Name = row["Category_Name"].ToString();
                if (row["Is_SysDefine"]!= System.DBNull.Value) modulesInfo.Is_SysDefine = row["Is_SysDefine"].ToString();
                if (row["Status"]!= System.DBNull.Value) modulesInfo.Status = row["Status"].ToString();

                modulesList.Add(modulesInfo);
            }
            return modulesList;
        }
        #endregion
    }
}
