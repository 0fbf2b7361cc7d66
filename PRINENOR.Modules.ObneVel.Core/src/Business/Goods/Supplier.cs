/*
 * Manages supplier records: it creates them with a generated code after a name uniqueness check,
 * updates them with the same check when the name changes, and deletes them only when no InBill
 * record refers to them. The other public methods forward to a single data-access Supplier object.
 * Failures are rethrown as a new Exception whose message is CODE_PATH, the runtime type name, the
 * method name and the inner message; since Add calls ExistsByName and GetNewCode, which wrap too,
 * a failure there carries two prefixes. GetList maps query rows to SupplierInfo entities holding
 * only code, name and input code.
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
    public class Supplier
    {
        private const string CODE_PATH = "Core.Supplier.";
        /// <summary>
        /// Qualified through DataAccess because this class has the same short name; created in the
        /// constructor and shared by every method.
        /// </summary>
        private DataAccess.Goods.Supplier supplierObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Supplier()
        {
            supplierObj = new DataAccess.Goods.Supplier();
        }

        /// <summary>
        /// 添加对象
        /// </summary> 
        public bool Add(SupplierInfo entity, out string errorMsg, params object[] args)
        {
            // Set first because an out parameter must be assigned before any return; it stays null
            // on success and is filled only when the name rule blocks the insert.
            errorMsg = null;
            try
            {
                // 检查是否存在同名记录
                if (this.ExistsByName(entity.Supplier_Name))
                {
                    // A name already present blocks the insert: the method returns false with this
                    // message, and the caller gets no exception for this case.
                    errorMsg = "系统中已经存在名称为[" + entity.Supplier_Name + "]的供应商！";
                    return false;
                }

                // The code is generated here and overwrites any Supplier_Code the caller set, so
                // after a successful Add the new code is read back from entity.Supplier_Code.
                entity.Supplier_Code = this.GetNewCode();

                return supplierObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // A failure inside ExistsByName or GetNewCode is already wrapped once, so the
                // message becomes e.g.
                // "Core.Supplier.Supplier.Add(...):Core.Supplier.Supplier.GetNewCode(...):"
                // followed by the innermost message.
                throw new Exception(CODE_PATH + this.GetType().Name + ".Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="supplier_Code">ID</param>
        public bool Delete(string supplier_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // 检查指定供应商是否存在入库单记录，若存在则不能被删除
                InBill inBillObj = new InBill();
                // The code is placed inside a quoted SQL literal with each single quote doubled,
                // so A'1 becomes Supplier_Code='A''1', and a null code becomes the empty literal
                // ''. A new InBill object is made per call, and any count above zero blocks the
                // delete.
                if(inBillObj.GetDataListCnt("Supplier_Code='" + (supplier_Code ?? "").Replace("'", "''") + "'") > 0)
                {
                    errorMsg = "该往来单位已经存在业务数据，不能删除！";
                    return false;
                }
                
                // When the data layer's Delete returns false, errorMsg stays null, which tells
                // that case apart from the blocked one above.
                return supplierObj.Delete(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新对象
        /// </summary>
        public bool Update(SupplierInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // 检测名称是否已经被更新，若已更新需要校验新的名称是否已经存在于数据库
                if (entity.Supplier_Name != oldName)
                {
                    // 检查是否存在同名记录
                    if (ExistsByName(entity.Supplier_Name))
                    {
                        // The lookup runs only when the new name differs from oldName under the
                        // ordinal, case-sensitive != comparison: renaming "abc" to "ABC" counts as
                        // a change and is checked, while keeping the same name skips the lookup,
                        // so the record does not collide with itself.
                        errorMsg = "系统中已经存在名称为[" + entity.Supplier_Name + "]的供应商！";
                        return false;
                    }
                }

                // Supplier_Code is not regenerated here; the entity's existing code is passed to
                // the data layer as is.
                return supplierObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新对象状态
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key and value go to the data layer unchanged; which record and column they
                // select is decided there.
                return supplierObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断指定的ID是否存在
        /// </summary> 
        public bool ExistsByID(string supplier_Code)
        {
            try
            {
                return supplierObj.ExistsByID(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断指定的名称是否存在
        /// </summary>
        public bool ExistsByName(string supplier_Name)
        {
            try
            {
                return supplierObj.ExistsByName(supplier_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定的ID获取SupplierInfo对象
        /// </summary> 
        public SupplierInfo GetEntity(string supplier_Code)
        {
            try
            {
                return supplierObj.GetEntity(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取数据库表中的记录
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        /// <returns>结果集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return supplierObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取数据库表中的记录（分页）
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        /// <returns>结果集对象</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return supplierObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取数据库表中的总记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <returns>满足指定条件的记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return supplierObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取供应商列表对象
        /// </summary>
        /// <param name="sqlCondition">满足SQL语法的过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        public System.Collections.Generic.List<SupplierInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = supplierObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取供应商列表对象(分页)
        /// </summary>
        /// <param name="sqlFilter">满足SQL语法的过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        public System.Collections.Generic.List<SupplierInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = supplierObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetList(...):" + ex.Message);
            }
        }

        // 将DataTable转换为实体对象列表
        private System.Collections.Generic.List<SupplierInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            System.Collections.Generic.List<SupplierInfo> list = new System.Collections.Generic.List<SupplierInfo>();
            // This local hides the supplierObj field inside this method; here the name means the
            // SupplierInfo being filled, not the data-access object.
            SupplierInfo supplierObj = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                supplierObj = new SupplierInfo();
                DataRow row = dtb.Rows[i];

                // Only Supplier_Code, Supplier_Name and Input_Code are mapped, and each must exist
                // in the table or the DataRow indexer throws; a DBNull value leaves the entity
                // default.
                if (row["Supplier_Code"] != System.DBNull.Value)
                {
                    supplierObj.Supplier_Code = row["Supplier_Code"].ToString();
                }

                if (row["Supplier_Name"] != System.DBNull.Value)
                {
                    supplierObj.Supplier_Name = row["Supplier_Name"].ToString();
                }

                if (row["Input_Code"] != System.DBNull.Value)
                {
                    supplierObj.Input_Code = row["Input_Code"].ToString();
                }

                // One entity per row in table order, so an empty table yields an empty list rather
                // than null.
                list.Add(supplierObj);
            }

            return list;
        }

        /// <summary>
        /// 生成新的Code
        /// </summary>
        /// <returns>String类型的Code</returns>
        public string GetNewCode()
        {
            try
            {
                // The table name is the configured prefix joined to ChargeItem_Supplier_Dict, with
                // Supplier_Code as the column; the integer result becomes the new code.
                int result = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "ChargeItem_Supplier_Dict", "Supplier_Code", true);

                // 若新的单号为1(表示表中暂无内容)，则新编号从1001开始
                string entityCode = result.ToString();
                // A result of 1 is replaced by "1001"; any other result is used as its plain
                // decimal text, e.g. 1002 gives "1002". The test is on the string form of the
                // number.
                if (entityCode == "1")
                {
                    entityCode = "1001";
                }

                // The code is a digit string with no padding, so sorting codes as text differs
                // from numeric order once lengths differ, e.g. "999" sorts after "1001".
                return entityCode;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetNewCode(...):" + ex.Message);
            }
        }
    }
}
