/*
 * Business layer for gift stocktaking bills. It wraps three data-access objects, for bill headers,
 * bill items and adjusted bills, and rethrows every failure as a new exception whose message is
 * prefixed with the class path and method label. A bill is created in one transaction together
 * with its items and a new bill number. FinishCreate then locks the matching gift stock rows.
 * FinishBill records whether book and real quantities agree and unlocks the stock; CancelBill only
 * unlocks it. Status values are stored and compared as the string form of the enum's integer
 * value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess.Gift;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
	/// <summary>
	/// 盘点单
	/// </summary>
	public class StocktakingBill
	{
		#region 变量和对象 ======================================================
        /// <summary>
        /// Prefix for every rethrown message, so a failure in Add reads
        /// "Core.StocktakingBill.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.StocktakingBill.";
        /// <summary>
        /// Data-access object for bill headers, referred to by its full name because this class has
        /// the same simple name.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Gift.StocktakingBill stocktakingBillObj;
        private StocktakingBillItem stocktakingBillItemObj;
        private StocktakingAdjustedBill stocktakingAdjustedBillObj;

        /// <summary>
        /// 构造方法
        /// </summary>
		public StocktakingBill()
		{
			// The three data-access objects are created once per instance and shared by every
			// method here.
			this.stocktakingBillObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.StocktakingBill();
            this.stocktakingBillItemObj = new StocktakingBillItem();
            this.stocktakingAdjustedBillObj = new StocktakingAdjustedBill();
        }

        #endregion 变量和对象 =====================================================

        #region 操作方法=========================================================
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="errorMsg">出错信息</param>
        /// <param name="args">其它参数</param>
        /// <returns>是否成功</returns>
		public bool Add(StocktakingBillInfo entity, PRINENOR.FX.Core.Config.SystemConfig systemConfig, out int keyID, out string errorMsg, params object[] args)
        {
            // Both out values are set first so they are assigned on every path; errorMsg stays
            // null because failures are thrown, not reported through it.
            keyID = 0;
            errorMsg = null;
            try
            {
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        // The bill number lookup, header insert, item inserts and sequence update
                        // all run on tran.Transaction, so they commit or roll back together.
                        tran.BeginTrans();

                        BillNoHelper helper = new BillNoHelper();
                        // The bill number is drawn inside the transaction with the same shop code
                        // and "3" that UpdateSequenceNo uses further down, and it is written into
                        // the entity before the header insert.
                        entity.Bill_No = helper.GetNewBillNo(entity.Shop_Code, "3", systemConfig, tran.Transaction);

                        int rid = 0;
                        if (!stocktakingBillObj.Insert(entity, tran.Transaction, out rid))
                            throw new Exception("插入主记录失败！");

                        // A header insert that reports success but returns an id of 0 is treated
                        // as a failure, because the items need a real header id to link to.
                        if (rid == 0)
                            throw new Exception("插入主记录失败！");
                        keyID = rid;

                        foreach (StocktakingBillItemInfo itemInfo in entity.Items)
                        {
                            // Each item is linked to the new header through MasterID before it is
                            // inserted. An empty Items collection inserts only the header.
                            itemInfo.MasterID = rid;
                            if (!this.stocktakingBillItemObj.Insert(itemInfo, tran.Transaction))
                                throw new Exception("插入明细记录失败！");
                        }

                        if (!new BillNoHelper().UpdateSequenceNo(entity.Shop_Code, "3", tran.Transaction))
                            throw new Exception("更新单据序号失败！");

                        // Nothing is committed until this point; any exception above reaches the
                        // catch, which rolls back and rethrows to the outer wrapper.
                        tran.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        tran.Rollback();
                        throw;
                    }
                    finally
                    {
                        tran.Dispose();
                    }
                }
            }
            catch (Exception exc)
            {
                // Only the message is carried into the new exception, not the inner exception
                // object.
                throw new Exception(CODE_PATH + "Add(...):" + exc.Message);
            }
		}
        /// <summary>
        /// Inserts a single item in its own transaction. A false result from the insert returns
        /// false without calling Complete.
        /// </summary>
        public bool AddItem(StocktakingBillItemInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        tran.BeginTrans();
                        if (this.stocktakingBillItemObj.Insert(entity, tran.Transaction))
                        {
                            tran.Complete();
                            return true;
                        }
                        else
                            return false;
                    }
                    catch (Exception)
                    {
                        tran.Rollback();
                        throw;
                    }
                    finally
                    {
                        tran.Dispose();
                    }
                }                
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "AddItem(...):" + exc.Message);
            }
        }

		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="rID">编号</param>
        /// <param name="errorMsg">出错信息</param>
        /// <param name="args">其它参数</param>
        /// <returns>是否成功</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Runs without an explicit transaction; the result is whatever the data-access
                // delete returns.
                return this.stocktakingBillObj.Delete(rID);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + exc.Message);
            }
        }
        public bool DeleteItem(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Deletes one item row by its id, independent of its header.
                return this.stocktakingBillItemObj.Delete(rID);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "DeleteItem(...):" + exc.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="oldName">修改前的名称</param>
        /// <param name="errorMsg">出错信息</param>
        /// <param name="args">其它参数</param>
        /// <returns>是否成功</returns>
		public bool Update(StocktakingBillInfo entity, string oldName, out string errorMsg, params object[] args)
		{
            errorMsg = null;
            try
            {
                // Saves the whole entity through the data-access object; no status checks are made
                // here.
                return this.stocktakingBillObj.Update(entity);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "Update(...):" + exc.Message);
            }
		}

        /// <summary>
        /// Writes the counted quantity for one item row. FinishBill later compares Real_Quantity
        /// with Account_Quantity to decide the result.
        /// </summary>
        public bool UpdateItemRealQuantity(int keyID, decimal realQuantity)
        {
            try
            {
                return this.stocktakingBillItemObj.UpdateRealQuantity(keyID, realQuantity);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "UpdateItemRealQuantity(...):" + exc.Message);
            }
        }

        /// <summary>
        /// 记录是否存在
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                return this.stocktakingBillObj.ExistsByID(rID);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + exc.Message);
            }
        }
        /// <summary>
        /// 记录是否存在
        /// </summary>
        /// <param name="operator_Name">名称</param>
        /// <returns>是否存在</returns>
        public bool ExistsByName(string operator_Name)
        {
            try
            {
                return this.stocktakingBillObj.ExistsByName(operator_Name);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + exc.Message);
            }
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>相应编号的实体</returns>
        public StocktakingBillInfo GetEntity(int rID)
        {
            try
            {
                return this.stocktakingBillObj.GetEntity(rID);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + exc.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns>列表</returns>
        public DataTable GetDataList(string sqlFilter,string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed through unchanged, so callers must supply text
                // that is valid in the query.
                return stocktakingBillObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + exc.Message);
            }
        }
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="currPage">页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <returns>列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged variant; the paging rules come from the data-access GetDataList.
                return this.stocktakingBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + exc.Message);
            }
        }
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts header rows matching the same kind of filter, for paging alongside the
                // paged list.
                return this.stocktakingBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + exc.Message);
            }
        }
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns>列表</returns>
        public List<StocktakingBillInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.stocktakingBillObj.GetDataList(sqlFilter, orderBy);
                // The rows are mapped one by one; an empty table yields an empty list, not null.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + exc.Message);
            }
        }
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="currPage">页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <returns>列表</returns>
        public List<StocktakingBillInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.stocktakingBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + exc.Message);
            }
        }

        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // Returns at most topNum header rows that match the filter.
                return stocktakingBillObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + exc.Message);
            }
        }

        /// <summary>
        /// 转换成实体列表
        /// </summary>
        /// <param name="dtb">表</param>
        /// <returns>实体列表</returns>
        private List<StocktakingBillInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<StocktakingBillInfo> list = new List<StocktakingBillInfo>();
                StocktakingBillInfo infoObj = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    infoObj = new StocktakingBillInfo();
                    DataRow row = dtb.Rows[i];
                    // The mapping is done by the data-access object, so this list holds the same
                    // entities GetEntity would build.
                    infoObj = stocktakingBillObj.ConvertDataRowToEntity(row);
                    list.Add(infoObj);
                }
                return list;
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + exc.Message);
            }
        }

        public StocktakingBillInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                return this.stocktakingBillObj.ConvertDataRowToEntity(row);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + exc.Message);
            }
        }

        #endregion 操作方法 ========================================================

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example O'Neil becomes O''Neil; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Moves a bill from creation into taking. It sets the create status and bill status, then
        /// locks the stock rows for the bill's items. Each statement runs as its own call, so an
        /// exception part-way leaves the earlier updates in place.
        /// </summary>
        public bool FinishCreate(int keyID)
        {
            try
            {
                stocktakingBillObj.UpdateCreateStatus(keyID, "1");
                stocktakingBillObj.UpdateBillStatus(keyID, ((int)StocktakingBillStatus.Taking).ToString());
                // The bill is read back only for its number and shop code. If no entity comes
                // back, reading Bill_No throws and the wrapper below rethrows it.
                StocktakingBillInfo entity = GetEntity(keyID);
                // Locks the stock rows of this shop whose item code appears among the bill's
                // items, and records the bill number in Lock_Desc.
                string SQL = "UPDATE " + DBConfig.Tb_Prefix + "Gift_Stock SET Stock_Status='" + ((int)StockStatus.Locked).ToString() + "'" +
                    ",Lock_Desc='库存盘点，盘点单号：" + SqlText(entity.Bill_No) + "'" +
                    " WHERE Shop_Code='" + SqlText(entity.Shop_Code) + "' AND Item_Code IN" +
                    "(SELECT Item_Code FROM " + DBConfig.Tb_Prefix + "Gift_Stocktaking_Items WHERE MasterID=" + keyID.ToString() + ")";
                DBUtils.ExecuteNonQuery(SQL);
                return true;
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "FinishCreate(...):" + exc.Message);
            }
        }
        /// <summary>
        /// Closes a bill that is in the Taking state. It returns false with errorMsg set when the
        /// bill is missing or in another state, and throws on database errors.
        /// </summary>
        public bool FinishBill(int keyID, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                StocktakingBillInfo entity = stocktakingBillObj.GetEntity(keyID);
                // An entity with RID 0 is handled the same as a missing one.
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "该盘点单不存在或已经删除！";
                    return false;
                }
                if (entity.Status != ((int)StocktakingBillStatus.Taking).ToString())
                {
                    errorMsg = "该盘点单的当前状态不支持该操作！";
                    return false;
                }
                // Counts the bill's items whose book and real quantities differ. For example, with
                // three items where one has Account_Quantity 10 and Real_Quantity 8, cnt is 1, so
                // the result becomes Zhangshibufu. If all three match, cnt is 0 and the result is
                // Zhangshixiangfu.
                int cnt = GetBillItemDataListCnt("MasterID=" + keyID.ToString() + " AND Account_Quantity<>Real_Quantity");
                string result = "";
                if (cnt > 0)
                    result = ((int)StocktakingResult.Zhangshibufu).ToString();
                else
                    result = ((int)StocktakingResult.Zhangshixiangfu).ToString();

                // The result is written before the stock is unlocked and the bill is marked
                // finished; the three updates run as separate statements.
                string SQL = "UPDATE " + DBConfig.Tb_Prefix + "Gift_Stocktaking_Master SET Stocktaking_Result='" + result + "'" +
                   " WHERE RID=" + keyID.ToString();
                DBUtils.ExecuteNonQuery(SQL);

                // Clears the lock on this shop's stock rows for every item code in the bill. The
                // rows are matched by shop and item code, not by Lock_Desc.
                SQL = "UPDATE " + DBConfig.Tb_Prefix + "Gift_Stock SET Stock_Status='" + ((int)StockStatus.Normal).ToString() + "'" +
                    ",Lock_Desc=''" +
                    " WHERE Shop_Code='" + SqlText(entity.Shop_Code) + "' AND Item_Code IN" +
                    "(SELECT Item_Code FROM " + DBConfig.Tb_Prefix + "Gift_Stocktaking_Items WHERE MasterID=" + keyID.ToString() + ")";
                DBUtils.ExecuteNonQuery(SQL);

                // Finish_Date comes from getdate(), so it is the database server's time, not the
                // application's.
                SQL = "UPDATE " + DBConfig.Tb_Prefix + "Gift_Stocktaking_Master SET Status='" + ((int)StocktakingBillStatus.Finished).ToString() + "'" +
                    ",Finish_Date=getdate()" +
                    " WHERE RID=" + keyID.ToString();
                DBUtils.ExecuteNonQuery(SQL);
                return true;
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "FinishBill(...):" + exc.Message);
            }
        }


        /// <summary>
        /// Cancels a bill that is either NotBegin or Taking and unlocks its stock; other states
        /// return false with errorMsg set. Item rows and quantities are left as they are.
        /// </summary>
        public bool CancelBill(int keyID, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                StocktakingBillInfo entity = stocktakingBillObj.GetEntity(keyID);
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "该盘点单不存在或已经删除！";
                    return false;
                }
                if (entity.Status != ((int)StocktakingBillStatus.NotBegin).ToString()
                    && entity.Status != ((int)StocktakingBillStatus.Taking).ToString())
                {
                    errorMsg = "该盘点单的当前状态不支持该操作！";
                    return false;
                }

                // The status changes before the unlock; the two steps are not wrapped in a shared
                // transaction.
                stocktakingBillObj.UpdateBillStatus(keyID, ((int)StocktakingBillStatus.Canceled).ToString());

                // This is the same unlock as in FinishBill, so stock locked by FinishCreate
                // returns to Normal. Stock for a NotBegin bill was never locked and is simply set
                // to Normal.
                string SQL = "UPDATE " + DBConfig.Tb_Prefix + "Gift_Stock SET Stock_Status='" + ((int)StockStatus.Normal).ToString() + "'" +
                   ",Lock_Desc=''" +
                   " WHERE Shop_Code='" + SqlText(entity.Shop_Code) + "' AND Item_Code IN" +
                   "(SELECT Item_Code FROM " + DBConfig.Tb_Prefix + "Gift_Stocktaking_Items WHERE MasterID=" + keyID.ToString() + ")";
                DBUtils.ExecuteNonQuery(SQL);
                return true;
            }
            catch (Exception exc)
            {
                // The prefix here uses a descriptive label instead of the method name, unlike the
                // other wrappers.
                throw new Exception(CODE_PATH + "取消盘点(...):" + exc.Message);
            }
        }
        public DataTable GetBillItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Item queries go through the item data-access object, so the filter refers to
                // item columns such as MasterID.
                return this.stocktakingBillItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetBillItemDataList(...):" + exc.Message);
            }
        }
        public int GetBillItemDataListCnt(string sqlFilter)
        {
            try
            {
                // FinishBill relies on this count to compare book and real quantities.
                return this.stocktakingBillItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetBillItemDataListCnt(...):" + exc.Message);
            }
        }
        public DataTable GetAdjuestedBillDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Reads adjusted-bill rows; nothing in this class writes them.
                return this.stocktakingAdjustedBillObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetAdjuestedBillDataList(...):" + exc.Message);
            }
        }

        public int GetAdjuestedBillDataListCnt(string sqlFilter)
        {
            try
            {
                return this.stocktakingAdjustedBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetAdjuestedBillDataListCnt(...):" + exc.Message);
            }
        }

        public bool ExistItem(int stockBillID, string itemCode)
        {
            try
            {
                // The item code is escaped with SqlText because it is placed inside a quoted
                // literal, while the integer bill id is added directly. Any count above zero means
                // the item is already on the bill.
                int cnt = stocktakingBillItemObj.GetDataListCnt("MasterID=" + stockBillID.ToString()
                    + " AND Item_Code='" + SqlText(itemCode) + "'");
                return cnt > 0;
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "ExistItem(...):" + exc.Message);
            }
        }
	}
}
