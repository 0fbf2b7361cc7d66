/*
 * Business layer for suppliers (供应商) over the data-access Supplier object in supplierObj. Add
 * checks that the name is unique within the supplier's shop, then assigns a code from GetNewCode,
 * made of the shop code, an underscore and a number. Delete refuses while any stock-in record in
 * ChargeItem_In_Master or Gift_In_Master names the supplier. Update re-checks the name only when
 * it changed. GetList maps rows in this class and fills only code, name and input code. Each
 * method except the constructor and that row mapper rethrows failures with CODE_PATH, the class
 * name and the method name as a prefix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.Core.DataAccess.Basic;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 供应商
    /// </summary>
    public class Supplier
    {
        #region 属性及构造方法
        /// <summary>
        /// 当前类导致异常的路径
        /// </summary>
        private const string CODE_PATH = "Core.Supplier.";

        /// <summary>
        /// 供应商
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Supplier supplierObj;

        /// <summary>
        /// 构造方法
        /// </summary>
        public Supplier()
        {
            // Every method below shares this single data-access instance.
            supplierObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.Supplier();
        }
        #endregion

        #region 增、删、改操作
        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="entity">供应商对象</param>
        /// <param name="errorMsg">异常消息</param>
        /// <param name="args">扩展参数</param>
        /// <returns>true/false</returns>
        public bool Add(SupplierInfo entity, out string errorMsg, params Object[] args)
        {
            // Starts null and is set only by a failed name check, so a false result with a null
            // message comes from Insert.
            errorMsg = null;

            try
            {
                //检测是否已存在名称
                if (ExistsByName(entity.Supplier_Name,entity.Shop_Code))
                {
                    // The check is scoped by Shop_Code. On a clash no code is generated and
                    // nothing is inserted.
                    errorMsg = "系统中已经存在名称为[" + entity.Supplier_Name + "]的供应商！";
                    return false;
                }
                // The code is built only after the name check passes and is stored in the entity
                // before Insert.
                entity.Supplier_Code = this.GetNewCode(entity.Shop_Code);
                return supplierObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据供应商标识删除记录
        /// </summary>
        /// <param name="supplier_Code">供应商标识</param>
        /// <param name="errorMsg">异常信息</param>
        /// <param name="args">扩展参数</param>
        /// <returns>true/false</returns>
        public bool Delete(string supplier_Code, out string errorMsg, params Object[] args)
        {
            errorMsg = null;
            try
            {
                //供应商中心库存入库单
                if (DBUtils.ExecuteCount("SELECT COUNT(*) FROM " + DBConfig.Tb_Prefix + "ChargeItem_In_Master WHERE Supplier_Code='" + (supplier_Code ?? string.Empty).Replace("'", "''") + "'") > 0)
                {
                    // Rows in the central stock-in table block deletion. The supplier code is
                    // quoted with single quotes doubled, and a null code is treated as empty.
                    errorMsg = "该供应商已存在业务数据，不允许删除！";
                    return false;
                }
                //赠品入库单
                if (DBUtils.ExecuteCount("SELECT COUNT(*) FROM " + DBConfig.Tb_Prefix + "Gift_In_Master WHERE Supplier_Code='" + (supplier_Code ?? string.Empty).Replace("'", "''") + "'") > 0)
                {
                    // The gift stock-in table is checked second and gives the same message, so the
                    // caller can't tell which table held the reference.
                    errorMsg = "该供应商已存在业务数据，不允许删除！";
                    return false;
                }

                // Reached only when both counts are zero; the data layer's result is returned
                // unchanged.
                return supplierObj.Delete(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity">供应商对象</param>
        /// <param name="oldName">原始名称</param>
        /// <param name="errorMsg">异常消息</param>
        /// <param name="args">扩展消息</param>
        /// <returns>true/false</returns>
        public bool Update(SupplierInfo entity, string oldName, out string errorMsg, params Object[] args)
        {
            errorMsg = null;
            try
            {
                //检测名称
                if (entity.Supplier_Name != oldName && ExistsByName(entity.Supplier_Name, entity.Shop_Code))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Supplier_Name + "]的供应商！";
                    return false;
                }
                // The name check runs only when the name changed, so saving a supplier under its
                // current name succeeds. A new name is checked within the entity's shop.
                return supplierObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.Update(...):" + ex.Message);
            }
        }

        #endregion

        #region 状态操作
        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key">标识</param>
        /// <param name="value">新值</param>
        /// <returns>true/false</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // The key and new status value go straight to the data layer, which decides what
                // values are accepted.
                return supplierObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询操作

        /// <summary>
        /// 检测ID是否存在
        /// </summary>
        /// <param name="supplier_Code">供应商标识</param>
        /// <returns>true/false</returns>
        public bool ExistsByID(string supplier_Code)
        {
            try
            {
                // Looks up by the full code, for example "A_1001", including the shop prefix.
                return supplierObj.ExistsByID(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测名称是否存在
        /// </summary>
        /// <param name="supplier_Name">供应商名称</param>
        /// <param name="shop_Code">店铺标识</param>
        /// <returns>true/false</returns>
        public bool ExistsByName(string supplier_Name, string shop_Code)
        {
            try
            {
                // Add and Update call this with the entity's shop code, so names only clash within
                // one shop.
                return supplierObj.ExistsByName(supplier_Name, shop_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据供应商标识获取供应商对象
        /// </summary>
        /// <param name="supplier_Code">供应商标识</param>
        /// <returns>供应商对象</returns>
        public SupplierInfo GetEntity(string supplier_Code)
        {
            try
            {
                // Returns whatever the data layer builds for the full supplier code.
                return supplierObj.GetEntity(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个DataTable值
        /// </summary>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable对象</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and order text go to the data layer unchanged.
                return supplierObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个DataTable值(带分页功能)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable对象</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values are passed without range checks here.
                return supplierObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回记录数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts with the same filter text as GetDataList, so it pairs with the paged
                // list.
                return supplierObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个供应商列表
        /// </summary>
        /// <param name="sqlCondition">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>供应商列表</returns>
        public List<SupplierInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // The mapper below fills only Supplier_Code, Supplier_Name and Input_Code. Every
                // other property of each SupplierInfo keeps the value a new instance has.
                DataTable dtb = supplierObj.GetDataList(sqlCondition, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个供应商列表(带分页功能)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">条件语句</param>
        /// <param name="orderBy">排序</param>
        /// <returns>供应商列表</returns>
        public List<SupplierInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Only the rows of the requested page are mapped, with the same three fields.
                DataTable dtb = supplierObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable对象转化为泛型列表
        /// </summary>
        /// <param name="dtb">DataTable对象</param>
        /// <returns>泛型列表</returns>
        private List<SupplierInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // One SupplierInfo is built per row, in table order, and an empty table gives an empty
            // list. There is no try block, so failures surface through the calling GetList's
            // catch.
            List<SupplierInfo> list = new List<SupplierInfo>();
            SupplierInfo entity = null;
            for (int index = 0; index < dtb.Rows.Count; index++)
            {
                entity = new SupplierInfo();
                DataRow row = dtb.Rows[index];
                // Columns are read by name, so the table must contain all three; the DataRow
                // indexer throws ArgumentException for a missing one. DBNull values are skipped.
                if (row["Supplier_Code"] != DBNull.Value)
                {
                    entity.Supplier_Code = row["Supplier_Code"].ToString();
                }
                if (row["Supplier_Name"] != DBNull.Value)
                {
                    entity.Supplier_Name = row["Supplier_Name"].ToString();
                }
                if (row["Input_Code"] != DBNull.Value)
                {
                    entity.Input_Code = row["Input_Code"].ToString();
                }

                list.Add(entity);
            }
            return list;
        }

        #endregion

        /// <summary>
        /// 生成编码
        /// </summary>
        /// <returns>新编码</returns>
        public string GetNewCode(string shopCode)
        {
            try
            {
                // GetMaxValue works on the code with the shop prefix stripped:
                // replace(Supplier_Code,'A_','') turns "A_1005" into "1005", counting only rows of
                // the same shop. The shop code is escaped in both the expression and the filter.
                int maxValue = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Suppliers", "replace(Supplier_Code," + "'" + (shopCode ?? string.Empty).Replace("'", "''") + "_'" + ",'')", "Shop_Code='" + (shopCode ?? string.Empty).Replace("'", "''") + "'", true);
                string strValue = maxValue.ToString();
                // A result of 1 marks the shop's first supplier, so numbering starts at 1001. Any
                // other result is used as returned.
                if (strValue == "1")
                {
                    strValue = "1001";//不能是0001
                }
                // For example, shop "A" with a result of 1 gives "A_1001". A null shopCode
                // concatenates as empty, which gives "_1001".
                strValue = shopCode + "_" + strValue;
                return strValue;
            }
            catch (Exception ex)
            {
                // GetNewCode is public, so this prefix can also appear when it is called outside
                // Add.
                throw new Exception(CODE_PATH + "Supplier.GetNewCode(...):" + ex.Message);
            }
        }
    }
}
