/*
 * Manages extension columns on entity tables by changing the physical table schema and the column
 * metadata records together. Add rejects a duplicate table/column pair, derives a SQL column type
 * from the declared data type, then adds the column and inserts its metadata inside one
 * TransactionWrapper, so a failure in either step rolls back both. Delete first reads the metadata
 * record to learn the table and column names, then drops the column and deletes the record in one
 * transaction. The other methods forward to a shared data-access object and rewrap any exception
 * with the CODE_PATH prefix, keeping only the original message.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using PRINENOR.BizComponents;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 业务实体扩展列逻辑处理类
    /// </summary>
    public class BizEntityExtendColumn
    {
        #region 变量及属性

        /// <summary>
        /// Prefix put before every rewrapped exception message so the failing method shows in the
        /// text, e.g. "Core.BizEntityExtendColumn.BizEntityExtendColumn.Add(...):" followed by the
        /// inner message.
        /// </summary>
        private const string CODE_PATH = "Core.BizEntityExtendColumn.";

        /// <summary>
        /// Single data-access instance created in the constructor and used by every method here,
        /// including Add and Delete, which hand it the wrapper's transaction.
        /// </summary>
        private PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.BizEntityExtendColumn bizEntityExtendColumnObj;

        #endregion
        #region 构造函数

        public BizEntityExtendColumn()
		{
			bizEntityExtendColumnObj = new PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.BizEntityExtendColumn();
		}
		#endregion

        #region 基础方法

        /// <summary>
		/// 向实体表中插入列并将元数据插入到BizEntityExtendColumn表中
        /// </summary>
        public bool Add(BizEntityExtendColumnInfo entity, out string errorMsg, params object[] args)
		{
            // errorMsg is set only when the column already exists; later failures are reported by
            // exceptions, not by this out value.
            errorMsg = null;
            try
            {
                // The duplicate check runs before the transaction opens; a match returns false
                // without touching the schema.
                if (ExistsByName(entity.Entity_Table_Name, entity.Col_Name))
                {
                    errorMsg = "已经存在扩展列：" + entity.Col_Name;
                    return false;
                }

                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        #region 构造扩展列属性

                        // Maps Col_DataType, which holds the numeric enum value as a string, to a
                        // SQL type; for example String with Col_MaxCharacters 50 gives
                        // "varchar(50)", and Decimal always gives "decimal(9,2)". If the value
                        // matches none of the four branches, strColType stays empty and is passed
                        // on as is.
                        string strColType = "";
                        string strDefaultValue = "";
                        // Enum columns use the same varchar form as plain strings, sized by
                        // Col_MaxCharacters.
                        if (entity.Col_DataType == ((int)DictBizEntityExtendColumnDataType.String).ToString()
                            || entity.Col_DataType == ((int)DictBizEntityExtendColumnDataType.Enum).ToString())
                        {
                            strColType = "varchar(" + entity.Col_MaxCharacters + ")";
                            strDefaultValue = entity.Col_DefaultValue;
                        }
                        else if (entity.Col_DataType == ((int)DictBizEntityExtendColumnDataType.Integer).ToString())
                        {
                            strColType = "int";
                            strDefaultValue = "0";
                        }
                        else if (entity.Col_DataType == ((int)DictBizEntityExtendColumnDataType.Decimal).ToString())
                        {
                            strColType = "decimal(9,2)";
                            strDefaultValue = "0.00";
                        }
                        else if (entity.Col_DataType == ((int)DictBizEntityExtendColumnDataType.DateTime).ToString())
                        {
                            strColType = "datetime";
                            strDefaultValue = DateHelper.GetShortDateString(DateHelper.NULL_DATE);
                        }

                        #endregion

                        // 添加
                        if (!SQLHelper.AddColumns(tw.Transaction, entity.Entity_Table_Name, entity.Col_Name, strColType))
                        {
                            // A false result from AddColumns is turned into an exception so the
                            // catch below rolls the transaction back rather than returning false.
                            throw new Exception("给表 " + entity.Entity_Table_Name + " 添加列 " + entity.Col_Name + " 失败！");
                        }

                        // The metadata row is inserted only after the column exists and on the
                        // same transaction, so a failed insert also undoes the added column.
                        if (!bizEntityExtendColumnObj.Insert(entity, tw.Transaction))
                        {
                            throw new Exception("记录实体扩展元数据失败！");
                        }

                        // Reached only when both steps succeeded; any exception above skips
                        // Complete and goes to Rollback.
                        tw.Complete();
                        return true;
                    }
                    catch
                    {
                        // Undoes schema and metadata changes together, then rethrows so the outer
                        // catch adds the CODE_PATH prefix.
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps every failure, including those from the duplicate check, in a new
                // Exception that keeps only the message, not the inner exception or its stack.
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定编码删除BizEntityExtendColumn表基础数据,以及实体表扩展列
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            // The record is read first to get the table and column names DropColumns needs; a null
            // result or RID 0 means nothing to delete, so false is returned with a message. This
            // call sits outside the try, so its exceptions carry the GetEntity prefix, not the
            // Delete one.
            BizEntityExtendColumnInfo oldEntity = this.GetEntity(rID);
            if (oldEntity == null
                || oldEntity.RID == 0)
            {
                errorMsg = "该记录不存在或已经删除！";
                return false;
            }

            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // 删除表列
                        if (!SQLHelper.DropColumns(tw.Transaction, oldEntity.Entity_Table_Name, oldEntity.Col_Name))
                        {
                            // The column is dropped first and the metadata row second, both on
                            // tw.Transaction, so a failure in either undoes both.
                            throw new Exception("删除表 " + oldEntity.Entity_Table_Name + " 的列 " + oldEntity.Col_Name + " 失败！");
                        }

                        if (!bizEntityExtendColumnObj.Delete(rID, tw.Transaction))
                        {
                            throw new Exception("删除实体扩展元数据失败！");
                        }

                        tw.Complete();
                        return true;
                    }
                    catch
                    {
                        // Restores the column and the metadata row, then rethrows for the outer
                        // wrapper.
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.Delete(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 更新BizEntityExtendColumn数据
		/// </summary>
        public bool Update(BizEntityExtendColumnInfo entity, out string errorMsg, params object[] args)
		{
            errorMsg = null;
            try
            {
                // Only the metadata record changes; no SQLHelper call runs here, so a changed type
                // or length is not applied to the entity table.
                return bizEntityExtendColumnObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据表名和列名判定BizEntityExtendColumn表中是否已经存在
        /// </summary>
        public bool ExistsByName(string entity_Table_Name, string colName)
        {
            try
            {
                // Add calls this to reject a second column with the same table and column name.
                return bizEntityExtendColumnObj.ExistsByName(entity_Table_Name, colName);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定编码获取BizEntityExtendColumn数据实体
        /// </summary>
        public BizEntityExtendColumnInfo GetEntity(int rID)
		{
            try
            {
                // Delete treats a null result or one with RID 0 as a missing record.
                return bizEntityExtendColumnObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetEntity(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据指定条件获取BizEntityExtendColumn表数据集
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
		{
            try
            {
                // sqlFilter and orderBy go to the data-access layer unchanged; no checks are added
                // here.
                return bizEntityExtendColumnObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取BizEntityExtendColumn表数据集
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged form; currPage and pageSize are passed through unchanged, so their base
                // and limits are whatever the data-access layer uses.
                return bizEntityExtendColumnObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Pairs with the paged GetDataList: the same sqlFilter gives the total row count
                // for working out page numbers.
                return bizEntityExtendColumnObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取BizEntityExtendColumn表数据集实体列表
        /// </summary>
        public List<BizEntityExtendColumnInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Reuses the same query as GetDataList and then maps each row, so filter and order
                // apply to the entity list alike.
                DataTable dtb = bizEntityExtendColumnObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取BizEntityExtendColumn表数据集实体列表
        /// </summary>
        public List<BizEntityExtendColumnInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = bizEntityExtendColumnObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集转换为实体列表
        /// </summary>
        private List<BizEntityExtendColumnInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<BizEntityExtendColumnInfo> lst = new List<BizEntityExtendColumnInfo>();
                BizEntityExtendColumnInfo entity = null;
                // An empty table yields an empty list; each row is mapped by the data-access
                // ConvertDataRowToEntity, keeping table order.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new BizEntityExtendColumnInfo();
                    DataRow row = dtb.Rows[i];

                    entity = bizEntityExtendColumnObj.ConvertDataRowToEntity(row);
                    lst.Add(entity);
                }
                return lst;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据行转换为实体
        /// </summary>
        public BizEntityExtendColumnInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // Pass-through to the same row mapping GetList uses, for callers holding a single
                // DataRow.
                return bizEntityExtendColumnObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }

        #endregion
    }
}
