/*
 * Wraps the stocktaking bill data-access objects with the business rules for a stock count's life
 * cycle. It creates a bill and its item lines under one transaction with a new shop bill number,
 * then moves the bill on through FinishCreate, FinishBill or CancelBill. FinishCreate sets the
 * bill to Taking and locks the shop's stock rows for every item code on the bill. FinishBill and
 * CancelBill first check the stored status, then unlock those same rows. Most other methods pass
 * straight through to the bill, item or adjusted-bill object, and rethrow any exception as a new
 * one whose message starts with the class path and method name. Statuses and results are stored as
 * the integer text of their enums.
 */
using System;
using System.Collections.Generic;
using System.Data;

using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.FX.Core.Config;

using DbDataAccess = PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using DBConfig = PRINENOR.Modules.Membershop.Core.Config.DBConfig;

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    /// <summary>
    /// 盘点单
    /// </summary>	
    public class StocktakingBill
    {
        #region 变量声明

        /// <summary>
        /// Prefix for every rethrown error message. A failing Delete, for example, throws
        /// "Core.StocktakingBill.Delete(...):" followed by the original message, and only that
        /// message text is carried over.
        /// </summary>
        private const string CODE_PATH = "Core.StocktakingBill.";

        /// <summary>
        /// Data-access objects for the bill header, its item lines and adjusted bills. Each
        /// instance creates its own set in the constructor and reuses it for every call below.
        /// </summary>
        private DbDataAccess.Goods.StocktakingBill stocktakingBillObj;   // 盘点单Dao
        private DbDataAccess.Goods.StocktakingBillItem stocktakingBillItemObj;   // 盘点单明细Dao
        private DbDataAccess.Goods.StocktakingAdjustedBill stocktakingAdjustedBillObj;   // 盘点调整单Dao

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>		
        public StocktakingBill()
        {
            stocktakingBillObj = new DbDataAccess.Goods.StocktakingBill();
            stocktakingBillItemObj = new DbDataAccess.Goods.StocktakingBillItem();
            stocktakingAdjustedBillObj = new DbDataAccess.Goods.StocktakingAdjustedBill();
        }

        #region 增删改查

        /// <summary>
        /// 添加盘点单
        /// </summary>
        /// <param name="entity">实体变量</param>
        /// <param name="systemConfig"></param>
        /// <param name="keyID"></param>
        /// <param name="errorMsg">错误提示</param>
        /// <param name="args">自定义参数</param>        
        /// <returns>true、false</returns>
        public bool Add(StocktakingBillInfo entity, SystemConfig systemConfig, out int keyID, out string errorMsg, params object[] args)
        {
            // The out values are set first so they are assigned on every path. errorMsg is never
            // filled in this method, because failures surface as exceptions instead.
            keyID = 0;
            errorMsg = null;

            try
            {
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        // Reading the bill number, inserting the header and items, and advancing
                        // the sequence all use trans.Transaction, so they take part in one
                        // transaction together.
                        trans.BeginTrans();
                        //获取单据号
                        BillNoHelper billNoHelper = new BillNoHelper();
                        // The number is read before the header insert because it is stored on the
                        // entity that gets inserted. The same shop code and "3" are passed to
                        // UpdateSequenceNo below, so change them together.
                        entity.Bill_No = billNoHelper.GetNewBillNo(entity.Shop_Code, "3", systemConfig, trans.Transaction);

                        int returnKeyID;
                        // A true result that comes back with a key of 0 is also treated as a
                        // failure, since every item line below takes this key as its MasterID.
                        if (!stocktakingBillObj.Insert(entity, trans.Transaction, out returnKeyID))
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        else if (returnKeyID == 0)
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        // keyID is set before the items are inserted. Any later throw ends the
                        // call with an exception, so a caller only uses it after a true return.
                        keyID = returnKeyID;

                        //插入明细
                        foreach (StocktakingBillItemInfo item in entity.Items)
                        {
                            // Each item is tied to the new header key here, and any MasterID it
                            // came with is overwritten. An empty Items list saves a header with no
                            // lines.
                            item.MasterID = returnKeyID;
                            // A false result or an exception stops the loop and rolls back the
                            // whole bill.
                            if (!stocktakingBillItemObj.Insert(item, trans.Transaction))
                            {
                                throw new Exception("插入明细记录失败！");
                            }
                        }

                        //更新单据号
                        BillNoHelper newBillNoHelper = new BillNoHelper();
                        // The sequence is advanced only after the header and all items have been
                        // inserted, inside the same transaction. A failure anywhere earlier means
                        // this step never runs.
                        if (!newBillNoHelper.UpdateSequenceNo(entity.Shop_Code, "3", trans.Transaction))
                        {
                            throw new Exception("更新单据序号失败！");
                        }
                        // Complete is reached only when every step above succeeded. Any throw goes
                        // to the catch, which calls Rollback and rethrows to the outer wrapper.
                        trans.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                    finally
                    {
                        trans.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception is not attached, so callers see text such as
                // "Core.StocktakingBill.Add(...):插入主记录失败！".
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        } 

        /// <summary>
        /// 添加盘点单明细
        /// </summary>
        /// <param name="entity">实体变量</param>
        /// <param name="errorMsg">错误提示</param>
        /// <param name="args">自定义参数</param>        
        /// <returns>true、false</returns>
        public bool AddItem(StocktakingBillItemInfo entity, out string errorMsg, params object[] args)
        {
            // Inserts one item line on its own transaction. The item's MasterID is used as given:
            // unlike Add, nothing here sets it.
            errorMsg = null;

            try
            {
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        // A false insert returns false without calling Complete. Only an exception
                        // reaches the Rollback path.
                        if (stocktakingBillItemObj.Insert(entity, trans.Transaction))
                        {  
                            trans.Complete();
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                    finally
                    {
                        trans.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AddItem(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除盘点单
        /// </summary>
        /// <param name="rID">主键ID</param>
        /// <param name="errorMsg">错误提示</param>
        /// <param name="args">自定义参数</param>
        /// <returns>true、false</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // Deletes the header by key through the bill data-access object alone. No item
                // lines or stock statuses are touched in this method.
                return stocktakingBillObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除盘点单明细
        /// </summary>
        /// <param name="rID">主键ID</param>
        /// <param name="errorMsg">错误提示</param>
        /// <param name="args">自定义参数</param>
        /// <returns>true、false</returns>
        public bool DeleteItem(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {                
                // Deletes one item line by its own key, not by its MasterID.
                return stocktakingBillItemObj.Delete(rID);                
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteItem(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新盘点单
        /// </summary>
        /// <param name="entity">实体变量</param>
        /// <param name="oldName">旧值</param>
        /// <param name="errorMsg">错误提示</param>
        /// <param name="args">自定义参数</param>
        /// <returns>true、false</returns>
        public bool Update(StocktakingBillInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // Passes the whole entity to the data-access update and returns that result
                // unchanged.
                return stocktakingBillObj.Update(entity);    
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }   

        /// <summary>
        /// 更新盘点单明细实盘数量
        /// </summary>
        /// <param name="keyID"></param>
        /// <param name="realQuantity"></param>
        /// <returns></returns>
        public bool UpdateItemRealQuantity(int keyID, decimal realQuantity)
        {
            try
            {
                // Sets the counted quantity on one item line, chosen by the line's key. FinishBill
                // later compares Real_Quantity with Account_Quantity to choose the bill's result.
                return stocktakingBillItemObj.UpdateRealQuantity(keyID, realQuantity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateItemRealQuantity(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询相关

        /// <summary>
        /// 是否存在当前主键ID的记录
        /// </summary>
        /// <param name="rID">主键ID</param>        
        /// <returns>true、false</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                return stocktakingBillObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在当前字段值的记录
        /// </summary>
        /// <param name="operator_Name">操作人名称</param>	
        /// <returns>true、false</returns>
        public bool ExistsByName(string operator_Name)
        {
            try
            {
                // Looks the record up by operator name, as the parameter says, through the bill
                // data-access object.
                return stocktakingBillObj.ExistsByName(operator_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回指定主键ID的实体记录
        /// </summary>
        /// <param name="rID">主键ID</param>		
        /// <returns>StocktakingBillInfo实体</returns>        
        public StocktakingBillInfo GetEntity(int rID)
        {
            try
            {
                return stocktakingBillObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 不分页返回所有的列表记录		
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
        /// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed unchanged as raw SQL text, so any quotes in
                // values the caller puts into them must already be escaped.
                return stocktakingBillObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页返回列表记录		
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">一页记录数</param>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
        /// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize go to the data-access layer as given. This method adds no
                // range checks.
                return stocktakingBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回列表记录数
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>         
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return stocktakingBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 不分页返回所有的列表记录	
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
        /// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
        /// <returns>泛型List</returns>  
        public List<StocktakingBillInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = stocktakingBillObj.GetDataList(sqlFilter, orderBy);
                // Runs the same query as GetDataList, then turns each row into an entity in row
                // order.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 分页返回列表记录		
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">一页记录数</param>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
        /// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
        /// <returns>泛型List</returns>
        public List<StocktakingBillInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = stocktakingBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 不分页返回前几名的记录	(主要用于数据权限的过滤)
        /// </summary>
        /// <param name="topNum">前topNum名</param>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
        /// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
        /// <returns>DataTable</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // Returns at most topNum rows that match the filter, in orderBy order, as a
                // DataTable.
                return stocktakingBillObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region ConvertToEnittyOrList

        /// <summary>
        /// 将DataTable转换为Entitys
        /// </summary>
        /// <param name="dtb">DataTable</param>
        /// <returns>泛型List</returns>
        private List<StocktakingBillInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<StocktakingBillInfo> myList = new List<StocktakingBillInfo>();
                StocktakingBillInfo entity = null;

                // Builds one entity per row, in table order. An empty table gives an empty list,
                // and a null table throws, which is rethrown with this method's prefix.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new StocktakingBillInfo();
                    DataRow row = dtb.Rows[i];

                    // The entity built by the data-access converter replaces the empty one created
                    // above.
                    entity = stocktakingBillObj.ConvertDataRowToEntity(row);
                    myList.Add(entity);
                }

                return myList;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataRow转换为Entity
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns>StocktakingBillInfo实体</returns>
        public StocktakingBillInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // Public single-row form of the same converter that the list methods use.
                return stocktakingBillObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 业务逻辑

        /// <summary>
        /// Called once a bill's items are saved. It marks creation as done, sets the bill to
        /// Taking, then locks the shop's stock for each item code on the bill, with a description
        /// that holds the bill number. The steps are separate calls with no shared transaction
        /// here, so an exception partway through leaves the earlier updates in place. No status
        /// check is made before these updates.
        /// </summary>
        public bool FinishCreate(int keyID)
        {
            try
            {
                //更新生成状态
                stocktakingBillObj.UpdateCreateStatus(keyID, "1");
                //更新单据状态为盘点中
                stocktakingBillObj.UpdateBillStatus(keyID, ((int)StocktakingBillStatus.Taking).ToString());
                //将库存状态更改为锁定，锁定原因为库存盘点
                StocktakingBillInfo entity = this.GetEntity(keyID);
                // EscapeSql doubles any quotes in Bill_No and Shop_Code before they are embedded,
                // and keyID goes in as digits. The IN subquery selects every item code listed
                // under this bill, so each matching stock row of the shop is locked once, even if
                // a code appears with several spec codes.
                string sql = "UPDATE " + DBConfig.Tb_Prefix + "ChargeItem_Stock SET Stock_Status='" + ((int)StockStatus.Locked).ToString()
                            + "',Lock_Desc='库存盘点，盘点单号：" + EscapeSql(entity.Bill_No) + "' WHERE Shop_Code='"
                            + EscapeSql(entity.Shop_Code) + "' AND Item_Code IN(SELECT Item_Code FROM " + DBConfig.Tb_Prefix + "ChargeItem_Stocktaking_Items WHERE MasterID=" + keyID.ToString() + ")";
                // The method returns true whenever no exception is thrown, even if the update
                // changed no stock rows.
                DBUtils.ExecuteNonQuery(sql);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FinishCreate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 完成盘点
        /// </summary>
        /// <returns></returns>
        public bool FinishBill(int keyID, out string errorMsg)
        {
            // Closes a bill that is in Taking. It refuses missing bills and other statuses by
            // setting errorMsg and returning false. Otherwise it writes the result, unlocks the
            // stock and sets the status to Finished.
            errorMsg = null;
            try
            {
                StocktakingBillInfo entity = stocktakingBillObj.GetEntity(keyID);
                // A missing record may come back as null or as an entity with RID 0, and both are
                // treated as not found.
                if(entity==null || entity.RID==0)
                {
                    errorMsg = "该盘点单不存在或已经删除！";
                    return false;
                }

                // The status is compared as the enum's integer text, so only a bill in Taking can
                // be finished. A bill that is already Finished or Canceled is refused.
                if(entity.Status!=((int)StocktakingBillStatus.Taking).ToString())
                {
                    errorMsg = "该盘点单的当前状态不支持该操作！";
                    return false;
                }

                //判断该盘点单是否盘平
                int cnt = this.GetBillItemDataListCnt("MasterID=" + keyID.ToString() + " AND Account_Quantity<>Real_Quantity");
                // The count of lines whose Account_Quantity and Real_Quantity differ decides the
                // result. With 5 lines of which 1 differs, cnt is 1 and the result is
                // Zhangshibufu. With no differing lines, or no lines at all, the result is
                // Zhangshixiangfu.
                string stockTakingResult = "";
                //不平
                if (cnt > 0)
                {
                    stockTakingResult = ((int)StocktakingResult.Zhangshibufu).ToString(); 
                }
                else //平
                {
                    stockTakingResult = ((int)StocktakingResult.Zhangshixiangfu).ToString();                    
                }
                //更新盘点结果
                string sql = "UPDATE " + DBConfig.Tb_Prefix + "ChargeItem_Stocktaking_Master SET Stocktaking_Result='" + stockTakingResult 
                    + "' WHERE RID=" + keyID.ToString();
                // The result is written first, before the stock is unlocked and the status is
                // changed. Each of these is its own statement.
                DBUtils.ExecuteNonQuery(sql);

                //将库存状态更改为正常
                sql = "UPDATE " + DBConfig.Tb_Prefix + "ChargeItem_Stock SET Stock_Status='" + ((int)StockStatus.Normal).ToString()
                            + "',Lock_Desc='' WHERE Shop_Code='"
                            + EscapeSql(entity.Shop_Code) + "' AND Item_Code IN(SELECT Item_Code FROM " + DBConfig.Tb_Prefix + "ChargeItem_Stocktaking_Items WHERE MasterID=" + keyID.ToString() + ")";
                // Unlocking uses the same shop condition and item-code subquery as the lock in
                // FinishCreate, so it clears the rows that lock set, and it empties Lock_Desc.
                DBUtils.ExecuteNonQuery(sql);  

                //更新单据状态为盘点完成，更新盘点完成日期
                sql = "UPDATE " + DBConfig.Tb_Prefix + "ChargeItem_Stocktaking_Master SET Status='" + ((int)StocktakingBillStatus.Finished).ToString()
                            + "',Finish_Date=getdate() WHERE RID=" + keyID.ToString();
                // getdate() takes the finish date from the database server's clock, not from the
                // application's.
                DBUtils.ExecuteNonQuery(sql);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FinishBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取消盘点
        /// </summary>
        /// <returns></returns>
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

                // Cancelling is allowed only from NotBegin or Taking. Finished and already
                // Canceled bills are refused with errorMsg and false.
                if (entity.Status != ((int)StocktakingBillStatus.NotBegin).ToString()
                    && entity.Status != ((int)StocktakingBillStatus.Taking).ToString())
                {
                    errorMsg = "该盘点单的当前状态不支持该操作！";
                    return false;
                }

                //更新单据状态为盘点已取消
                stocktakingBillObj.UpdateBillStatus(keyID, ((int)StocktakingBillStatus.Canceled).ToString());

                //将库存状态更改为正常
                string sql = "UPDATE " + DBConfig.Tb_Prefix + "ChargeItem_Stock SET Stock_Status='" + ((int)StockStatus.Normal).ToString()
                            + "',Lock_Desc='' WHERE Shop_Code='"
                            + EscapeSql(entity.Shop_Code) + "' AND Item_Code IN(SELECT Item_Code FROM " + DBConfig.Tb_Prefix + "ChargeItem_Stocktaking_Items WHERE MasterID=" + keyID.ToString() + ")";
                // This runs for NotBegin bills too. It sets Normal status and an empty Lock_Desc
                // on every stock row of the shop whose item code is on the bill, whether or not
                // FinishCreate locked those rows.
                DBUtils.ExecuteNonQuery(sql); 

                return true;
            }
            catch (Exception ex)
            {
                // The prefix here is "取消盘点(...)" rather than the method name, so look for that
                // text when tracing this error.
                throw new Exception(CODE_PATH + "取消盘点(...):" + ex.Message);
            }
        }

        #endregion

        #region 其它相关

        /// <summary>
        /// 分页返回盘点单明细
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">一页记录数</param>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
        /// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
        /// <returns>DataTable</returns>
        public DataTable GetBillItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Pages over item lines, not bills. To stay within one bill, the filter must carry
                // its own MasterID condition.
                return stocktakingBillItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetBillItemDataList(...):" + ex.Message);
            }
        }

       /// <summary>
        /// 返回盘点单明细记录数
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>         
        /// <returns>int</returns>
        public int GetBillItemDataListCnt(string sqlFilter)
        {
            try
            {
                // FinishBill and ExistItem count lines through this method, using filters built
                // from MasterID and item fields.
                return stocktakingBillItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetBillItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 不分页返回所有的列表记录		
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
        /// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
        /// <returns>DataTable</returns>
        public DataTable GetAdjuestedBillDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Reads adjusted bills through the third data-access object. The filter text is
                // passed on unchanged.
                return stocktakingAdjustedBillObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetAdjuestedBillDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回盘点调整单记录数
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>         
        /// <returns>int</returns>
        public int GetAdjuestedBillDataListCnt(string sqlFilter)
        {
            try
            {
                return stocktakingAdjustedBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetAdjuestedBillDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断相同品项(及相同规格编码)是否已经存在
        /// </summary>
        /// <param name="stockBillID"></param>
        /// <param name="itemCode"></param>
        /// <param name="itemSpecCode"></param>
        /// <returns></returns>
        public bool ExistItem(int stockBillID, string itemCode, string itemSpecCode)
        {
            try
            {
                int cnt = 0;
                // With a spec code, a line matches only if both its item code and its spec code
                // match. Without one, any line with that item code counts, whatever its spec. For
                // example, if bill 10 holds item A with spec S1, ExistItem(10,"A","S2") is false
                // but ExistItem(10,"A",null) is true.
                if (!string.IsNullOrEmpty(itemSpecCode))
                {
                    cnt = stocktakingBillItemObj.GetDataListCnt("MasterID=" + stockBillID.ToString() + " AND Item_Code='" + EscapeSql(itemCode) + "' AND Item_SpecCode='" + EscapeSql(itemSpecCode) + "'");
                }
                else
                {
                    cnt = stocktakingBillItemObj.GetDataListCnt("MasterID=" + stockBillID.ToString() + " AND Item_Code='" + EscapeSql(itemCode) + "'");                
                }
                return cnt > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistItem(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, which
            // turns a'b into a''b. A null stays null, and concatenation then inserts nothing,
            // which leaves '' in the SQL.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
