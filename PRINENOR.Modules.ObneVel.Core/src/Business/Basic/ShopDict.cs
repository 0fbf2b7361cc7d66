/*
 * Business layer for the shop dictionary, wrapping a data access object created in the
 * constructor. Add rejects a duplicate shop name, then assigns a new shop code taken from the
 * maximum in the shop table and inserts the row. Update repeats the name check only when the name
 * changed. Delete, status updates, existence checks and reads pass straight through to the data
 * layer, and list reads are turned into entities by ConvertDataTableToEntityList. Each method
 * rethrows failures as a plain Exception whose message begins with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;

namespace PRINENOR.Modules.ObneVel.Core.Business.Basic
{
    /// <summary>
    /// 门店字典业务类
    /// </summary>
    public class ShopDict
    {
        #region 变量声明...

        /// <summary>
        /// Message prefix. A failure in Update surfaces as 'Core.ShopDict.ShopDict.Update(...):'
        /// plus the inner message text.
        /// </summary>
        private const string CODE_PATH = "Core.ShopDict.";

        /// <summary>
        /// Data access object created per instance and used by every method of this class.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Basic.ShopDict shopDictObj;

        #endregion

        #region 类初始化...

        public ShopDict()
        {
            shopDictObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Basic.ShopDict();
        }

        #endregion

        #region 对象操作...

        #region 添加...

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误提示语</param>
        /// <param name="args">参数列表（如果需要的话）</param>
        /// <returns>是否成功</returns>
        public bool Add(ShopDictInfo entity, out string errorMsg, params Object[] args)
        {
            // Set to a message only when the name check fails; it is null on success and when an
            // exception is thrown.
            errorMsg = null;

            try
            {
                #region 是否名称不存在

                // A duplicate name ends the call with false and a message, before any code is
                // generated or any row is written.
                if (ExistsByName(entity.Shop_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的门店！";
                    return false;
                }

                #endregion

                #region 生成新门店号...

                // The table name is the configured prefix followed by Shop_Dict. The value DBUtils
                // returns for the Shop_Code column becomes the basis of the new code.
                int maxValue = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Shop_Dict", "Shop_Code", true);
                // PadLeft widens to at least three digits and never truncates: 7 becomes 007, 42
                // becomes 042, and 1234 stays 1234. Any Shop_Code the caller set on the entity is
                // overwritten here.
                entity.Shop_Code = maxValue.ToString().PadLeft(3, '0');

                #endregion

                // Insert's boolean result is returned directly. Unlike the member level Add, a
                // false result is not turned into an exception.
                return shopDictObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept in the rethrown exception; no inner exception is
                // attached.
                throw new Exception(CODE_PATH + "ShopDict.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region 删除...

        /// <summary>
        /// 根据Shop_Code删除
        /// </summary>
        /// <param name="shop_Code">门店代码</param>
        /// <param name="errorMsg">错误提示语</param>
        /// <param name="args">参数列表（如果需要的话）</param>
        /// <returns>是否成功</returns>
        public bool Delete(string shop_Code, out string errorMsg, params Object[] args)
        {
            errorMsg = null;

            try
            {
                // The code goes to the data layer with no usage check at this level, and the
                // result is returned unchanged. errorMsg is always null from this method.
                return shopDictObj.Delete(shop_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 修改...

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="oldName">原姓名（名称）</param>
        /// <param name="errorMsg">错误提示语</param>
        /// <param name="args">参数列表（如果需要的话）</param>
        /// <returns>是否成功</returns>
        public bool Update(ShopDictInfo entity, string oldName, out string errorMsg, params Object[] args)
        {
            errorMsg = null;

            try
            {
                #region 是否名称不存在

                // Skipping the lookup when the name is unchanged keeps the row from colliding with
                // itself. The comparison is case-sensitive.
                if (entity.Shop_Name != oldName)
                {
                    if (ExistsByName(entity.Shop_Name))
                    {
                        // A taken name returns false with this message rather than throwing.
                        errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的门店！";
                        return false;
                    }
                }

                #endregion

                // Unlike Add, no new shop code is generated here; the entity is written with
                // whatever Shop_Code it carries. The boolean result is returned unchanged.
                return shopDictObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key">主键</param>
        /// <param name="value">要设置的值</param>
        /// <returns>是否成功</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Key and value reach the data layer unchanged.
                return shopDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region 判断存在...

        /// <summary>
        /// 根据是否存在
        /// </summary>
        /// <param name="shop_Code">门店代码</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(string shop_Code)
        {
            try
            {
                return shopDictObj.ExistsByID(shop_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据名称判断存在
        /// </summary>
        /// <param name="shop_Name">名称</param>
        /// <returns>是否存在</returns>
        public bool ExistsByName(string shop_Name)
        {
            try
            {
                // Backs the duplicate-name checks in Add and Update. The matching rules live in
                // the data layer.
                return shopDictObj.ExistsByName(shop_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体...

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="shop_Code">门店代码</param>
        /// <returns>实体对象</returns>
        public ShopDictInfo GetEntity(string shop_Code)
        {
            try
            {
                return shopDictObj.GetEntity(shop_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetEntity(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取某一表达式在表中的值...

        /// <summary>
        /// 获取数据表信息列表
        /// </summary>
        /// <param name="sqlFilter">查询语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and order are SQL fragments passed through unchanged.
                return shopDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据表信息列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values are not validated at this layer.
                return shopDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取列表数据数量
        /// </summary>
        /// <param name="sqlFilter">查询条件语句</param>
        /// <returns>列表数据数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Returns the row count for the same kind of filter that GetDataList accepts.
                return shopDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体列表...

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="sqlCondition">条件语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>实体对象列表</returns>
        public List<ShopDictInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Unpaged query; every matching row becomes an entity.
                DataTable tb = shopDictObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(tb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>实体对象列表</returns>
        public List<ShopDictInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged variant. Which rows appear depends on how the data layer handles currPage
                // and pageSize.
                DataTable tb = shopDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(tb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Maps each row to a ShopDictInfo in table order, copying code, name, phone, address and
        /// status. A DBNull leaves that property at its default, and a missing column raises an
        /// exception that the calling GetList wraps. An empty table gives an empty list, never
        /// null.
        /// </summary>
        private List<ShopDictInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<ShopDictInfo> list = new List<ShopDictInfo>();
            ShopDictInfo inf = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                inf = new ShopDictInfo();
                DataRow row = dtb.Rows[i];

                if (row["Shop_Code"] != DBNull.Value) { inf.Shop_Code = row["Shop_Code"].ToString(); }
                if (row["Shop_Name"] != DBNull.Value) { inf.Shop_Name = row["Shop_Name"].ToString(); }
                if (row["Shop_Phone"] != DBNull.Value) { inf.Shop_Phone = row["Shop_Phone"].ToString(); }
                if (row["Shop_Address"] != DBNull.Value) { inf.Shop_Address = row["Shop_Address"].ToString(); }
                if (row["Status"] != DBNull.Value) { inf.Status = row["Status"].ToString(); }

                list.Add(inf);
            }

            return list;
        }
        #endregion

        #endregion
    }
}
