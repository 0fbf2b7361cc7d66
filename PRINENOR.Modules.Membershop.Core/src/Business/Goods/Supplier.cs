/*
 * Manages supplier records for a shop through DataAccess.Goods.Supplier, with business checks done
 * before each write. Add rejects a duplicate name and then assigns a new code from GetNewCode.
 * Update repeats the name check only when the name changed, and Delete refuses when inbound bills
 * refer to the supplier. A rule violation returns false with a message in errorMsg, while an
 * unexpected error is rethrown as a plain Exception prefixed with the class path. SqlEscape
 * doubles single quotes in values this class puts into SQL text.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Modules.Membershop.Core.DataAccess.Goods;

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    /// <summary>
    /// Filename: Supplier		
    /// Version：1.0.0
    /// Description: 供应商
    /// </summary>
    public class Supplier
    {
        #region 变量

        /// <summary>
        /// Error message prefix, followed by class and method name and then the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.Supplier.";

        //数据引用
        private DataAccess.Goods.Supplier supplierObj = null;

        #endregion

        #region 构造函数

        /// <summary> 
        /// 构造函数
        /// </summary> 
        public Supplier()
        {

            supplierObj = new DataAccess.Goods.Supplier();

        }

        #endregion
        #region 增删改

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>操作是否成功</returns>
        public bool Add(SupplierInfo entity, out string errorMsg,params object[] args)
        {
            // Assigned before the try so the out parameter has a value on every return. It is
            // non-null only when a rule rejected the add.
            errorMsg = null;
            try
            {
                // A name that ExistsByName reports stops the add before any code is generated. The
                // caller gets false with the name quoted in errorMsg.
                if (ExistsByName(entity.Supplier_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Supplier_Name + "]的供应商！";
                    return false;
                }

                // Any Supplier_Code the caller set is overwritten with one built from the shop's
                // existing codes, e.g. "S01_1001" for a shop's first supplier.
                entity.Supplier_Code = this.GetNewCode(entity.Shop_Code);
                    return supplierObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.Add(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据给定的主键删除
        /// </summary>
        /// <param name="supplier_Code">主键Supplier_Code</param>
        /// <returns>操作是否成功</returns>
        public bool Delete(String supplier_Code,out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                InBill inBillBus = new InBill();
                // Business data is detected by counting InBill rows with this supplier code. The
                // code is escaped because it is placed inside the filter text, e.g. a'b becomes
                // a''b.
                if (inBillBus.GetDataListCnt("Supplier_Code='" + SqlEscape(supplier_Code) + "'") > 0)
                {
                    errorMsg = "该往来单位已经存在业务数据，不能删除！";
                    return false;
                }

                // Reached only when the count was 0; the data layer's bool is returned as it is.
                return supplierObj.Delete(supplier_Code);

                
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>操作是否成功</returns>
        public bool Update(SupplierInfo entity, string oldName, out string errorMsg,params object[] args)
        {
            errorMsg = null;
            try
            {
                // Comparing with oldName lets a supplier keep its own name. The duplicate check
                // runs only when the name changed; otherwise the supplier's own row would match.
                if (entity.Supplier_Name != oldName && ExistsByName(entity.Supplier_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Supplier_Name + "]的供应商！";
                    return false;
                }
              
                // The entity goes to the data layer as given, including the Supplier_Code it
                // already carries.
                return supplierObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 批量更新某字段值
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns>操作是否成功</returns>
        public bool UpdateStatus(String key, String value)
        {
            try
            {
                // key and value are forwarded unchanged; what they select and set is decided by
                // the data layer.
                return supplierObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.UpdateStatus(...):" + ex.Message);
            }
        }

        #endregion
        #region 查询


        /// <summary>
        /// 根据给定的主键判断是否存在
        /// </summary>
        /// <param name="supplier_Code">主键Supplier_Code</param>
        /// <returns>存在状态</returns>
        public bool ExistsByID(string supplier_Code)
        {
            try
            {
                return supplierObj.ExistsByID(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Add and Update call this inside their own try blocks, so a failure here is wrapped twice
        /// and carries both prefixes.
        /// </summary>
        public bool ExistsByName(string supplier_Name)
        {
            try
            {
                return supplierObj.ExistsByName(supplier_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据给定的供应商编码获得实体对象
        /// </summary>
        /// <param name="supplier_Code">供应商编码</param>
        /// <returns>实体对象</returns>
        public SupplierInfo GetEntity(string supplier_Code)
        {
            try
            {
                return supplierObj.GetEntity(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetEntity(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable</returns>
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
        /// 获取数据列表（分页存储过程）
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">记录数</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging arguments go to the paging routine unchanged.
                return supplierObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表数量
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return supplierObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataListCnt(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlCondition">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>实体列表</returns>
        public List<SupplierInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = supplierObj.GetDataList(sqlCondition, orderBy);

                // Row conversion happens inside the try, so a bad or missing column surfaces as
                // this method's wrapped exception.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表（分页存储过程）
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">记录数</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>实体列表</returns>
        public List<SupplierInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = supplierObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 数据表转换成实体列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<SupplierInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Only the four columns read below are mapped, and other columns are ignored. If any
            // of the four is missing from the table, the DataRow indexer throws.
            List<SupplierInfo> list = new List<SupplierInfo>();
            SupplierInfo entity = null;
            for(int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new SupplierInfo();
                DataRow dr = dtb.Rows[i];


                    if (dr["Supplier_Code"] != DBNull.Value) 
					{
                        entity.Supplier_Code = dr["Supplier_Code"].ToString();
                    }
                    if (dr["Supplier_Name"] != DBNull.Value) 
					{
                        entity.Supplier_Name = dr["Supplier_Name"].ToString();
                    }
                    if (dr["Input_Code"] != DBNull.Value) 
					{
                        entity.Input_Code = dr["Input_Code"].ToString();
                    }
                    if (dr["Shop_Code"] != DBNull.Value) 
					{
                        entity.Shop_Code = dr["Shop_Code"].ToString();
                    }
               
                list.Add(entity);
            }

            return list;
        }


        /// <summary>
        /// 获取最新编码
        /// </summary>
        /// <returns></returns>
        public string GetNewCode(string shopCode)
        {
            try
            {
                // The escaped copy is used only inside the SQL text, while the unescaped shopCode
                // goes into the returned code.
                string safeShopCode = SqlEscape(shopCode);
                // The SQL replace strips the "shopCode_" part from each code so only the numeric
                // suffix is compared, e.g. "S01_1004" counts as 1004 for shop S01. The filter
                // limits the search to this shop's rows.
                int maxNum = DataAccess.DBUtils.GetMaxValue(Config.DBConfig.Tb_Prefix+"ChargeItem_Suppliers", "replace(Supplier_Code,'"+safeShopCode+"_','')", "Shop_Code='" + safeShopCode + "'",true);
                string maxNumstr = maxNum.ToString();
                // A result of 1 is raised to 1001, so a shop's numbering starts at 1001. Any other
                // value is used as returned, e.g. 1005 gives "S01_1005".
                if (maxNumstr == "1")
                {
                    maxNumstr = "1001";
                }
                maxNumstr = shopCode + "_" + maxNumstr;
                return maxNumstr;
            }
                
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetNewCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal, e.g. a'b
            // becomes a''b. Null comes back as null.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
