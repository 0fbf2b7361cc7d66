/*
 * Implements the business steps of a gift stocktaking, using a StocktakingBill data object for
 * bills and their items and a StocktakingOprLog object for the operation log. Creating, finishing
 * and cancelling a bill each write a log row after the data call succeeds; item edits, queries and
 * the other calls pass straight through to StocktakingBill. AdjustStock compares the booked and
 * the counted quantity of each item. It writes goods-in bills for surpluses and goods-out bills
 * for shortages, split by a per-bill item limit. In one transaction it records which bills came
 * from the stocktaking, marks the stocktaking as adjusted and logs the step. Every public method
 * catches exceptions and throws a new one whose message is CODE_PATH, a method label and the
 * caught message.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.DataAccess.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using DBConfig = PRINENOR.Modules.Membershop.Core.Config.DBConfig;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
    /// <summary>
    /// 盘点
    /// </summary>
    public partial class Stocktaking
    {
        /// <summary>
        /// Prefix of every rethrown exception message. Only the caught exception's Message is
        /// carried into the new exception.
        /// </summary>
        private const string CODE_PATH = "Core.Stocktaking.";
        /// <summary>
        /// Data-access objects for the bill and the log. The constructor creates them, so each
        /// Stocktaking instance has its own pair and they are never null afterwards.
        /// </summary>
        private StocktakingBill stocktakingBillObj = null;
        private StocktakingOprLog oprLogObj = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Stocktaking()
        {
            stocktakingBillObj = new StocktakingBill();
            oprLogObj = new StocktakingOprLog();
        }

        /// <summary>
        /// 创建盘点单
        /// </summary>
        /// <param name="entity">盘点单实体</param>
        /// <param name="systemConfig">系统配置</param>
        /// <param name="keyID">盘点单的RID返回参数</param>
        /// <param name="errorMsg">错误信息返回参数</param>
        /// <param name="args">参数列表</param>
        /// <returns>true 成功，false 失败</returns>
        public bool CreateStocktakingBill(StocktakingBillInfo entity, SystemConfig systemConfig, out int keyID, out string errorMsg, params object[] args)
        {
            // errorMsg is assigned here because the catch block rethrows without assigning it. On
            // the normal path Add overwrites it through its out parameter.
            errorMsg = null;

            try
            {
                bool isAdded = false;

                // Add also fills keyID through its out parameter, so keyID is assigned even when
                // the add fails. Only a true result leads to the log row below.
                if (stocktakingBillObj.Add(entity, systemConfig, out keyID, out errorMsg))
                {
                    isAdded = true;
                }

                //给操作日志表插入日志记录
                if (isAdded)
                {
                    // The log's Add returns something through this out parameter, and it is
                    // ignored here.
                    string range = null;
                    StocktakingOprLogInfo opr_entity = new StocktakingOprLogInfo();
                    opr_entity.Stocktaking_BillID = keyID;
                    opr_entity.Operator_Code = entity.Operator_Code;
                    opr_entity.Operator_Name = entity.Operator_Name;
                    opr_entity.Opr_Date = DateTime.Now;
                    // Besides the operator taken from the bill entity, the log row records the
                    // time and the client IP given by Net.GetClientIP.
                    opr_entity.Opr_IP = Net.GetClientIP();
                    opr_entity.Opr_Desc = "发起了盘点。";
                    // The log's result is not checked, so the method reports success once the bill
                    // is added. An exception from the log is still wrapped and thrown, even though
                    // the bill already exists.
                    oprLogObj.Add(opr_entity, out range);
                }

                return isAdded;
            }
            catch (Exception ex)
            {
                // The wrapped message names this method, so a caller can tell which step failed.
                throw new Exception(CODE_PATH + "CreateStocktakingBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 添加盘点单项目
        /// </summary>
        /// <param name="entity">盘点单项目实体</param>
        /// <param name="errorMsg">失败提示信息</param>
        /// <param name="args">参数列表</param>
        /// <returns>true 成功，false 失败</returns>
        public bool AddStocktakingBillItem(StocktakingBillItemInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is preset for the duplicate check and the catch path. AddItem overwrites it
            // on the last line.
            errorMsg = null;

            try
            {
                //若盘点单中已经存在该项目，则不能新增
                if (stocktakingBillObj.ExistItem(entity.MasterID, entity.Item_Code))
                {
                    errorMsg = "盘点单中已经存在该项目！";
                    return false;
                }
                // The result and the message of AddItem are returned unchanged.
                return stocktakingBillObj.AddItem(entity, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AddStocktakingBillItem(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除盘点单项目
        /// </summary>
        /// <param name="rID">盘点单项目RID</param>
        /// <param name="errorMsg">失败提示信息</param>
        /// <param name="args">参数列表</param>
        /// <returns>true 成功，false 失败</returns>
        public bool DeleteStocktakingBillItem(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // errorMsg comes straight from DeleteItem. Nothing here checks the bill's state or
                // writes a log row.
                return stocktakingBillObj.DeleteItem(rID, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteStocktakingBillItem(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取盘点单实体
        /// </summary>
        /// <param name="rID">盘点单RID</param>
        /// <returns></returns>
        public StocktakingBillInfo GetStocktakingBillEntity(int rID)
        {
            try
            {
                // The wrapped message says "GetEntity(...)" rather than this method's name.
                // FinishStocktaking, CancelStocktaking and AdjustStock use this method, so their
                // failures from here carry that label inside their own.
                return stocktakingBillObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取盘点单列表数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页记录数</param>
        /// <param name="sqlFilter">SQL筛选条件</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns></returns>
        public DataTable GetStocktakingBillDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The paging values and the filter and order text go unchanged to the data layer.
                // sqlFilter is SQL text, not a parameter value.
                return stocktakingBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetStocktakingBillDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取盘点单列表数据统计
        /// </summary>
        /// <param name="sqlFilter">SQL筛选条件</param>
        /// <returns></returns>
        public int GetStockingBillDataListCnt(string sqlFilter)
        {
            try
            {
                // Row count for the same sqlFilter. Paired with GetStocktakingBillDataList, it
                // lets a caller work out the number of pages.
                return stocktakingBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetStockingBillDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取盘点单项目列表数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页记录数</param>
        /// <param name="sqlFilter">SQL筛选条件</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns></returns>
        public DataTable GetStocktakingBillItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Pages the items of bills. MasterID selection, if wanted, has to be in sqlFilter.
                return stocktakingBillObj.GetBillItemDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetStocktakingBillItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取盘点单项目列表数据统计
        /// </summary>
        /// <param name="sqlFilter">SQL筛选条件</param>
        /// <returns></returns>
        public int GetStocktakingBillItemDataListCnt(string sqlFilter)
        {
            try
            {
                // Count that goes with GetStocktakingBillItemDataList for the same filter.
                return stocktakingBillObj.GetBillItemDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetStocktakingBillItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取盘点单调整列表数据
        /// </summary>
        /// <param name="sqlFilter">SQL筛选条件(若没有则为null)</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns></returns>
        public DataTable GetAdjuestedBillDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The XML doc allows null for sqlFilter. Unlike the other list methods, this one
                // takes no paging arguments.
                return stocktakingBillObj.GetAdjuestedBillDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetAdjuestedBillDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取盘点单调整列表数据统计
        /// </summary>
        /// <param name="sqlFilter">SQL筛选条件(若没有则为null)</param>
        /// <returns></returns>
        public int GetAdjuestedBillDataListCnt(string sqlFilter)
        {
            try
            {
                // Count that goes with GetAdjuestedBillDataList for the same filter.
                return stocktakingBillObj.GetAdjuestedBillDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetAdjuestedBillDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 完成盘点单创建
        /// </summary>
        /// <param name="keyID">盘点单RID</param>
        /// <returns></returns>
        public bool FinishCreateStocktakingBill(int keyID)
        {
            try
            {
                // Returns only a flag. This method writes no log row and gives no error text.
                return stocktakingBillObj.FinishCreate(keyID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FinishCreateStocktakingBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 完成盘点
        /// </summary>
        /// <param name="keyID">盘点单RID</param>
        /// <param name="errorMsg">出错信息返回参数</param>
        /// <returns></returns>
        public bool FinishStocktaking(int keyID, out string errorMsg)
        {
            try
            {
                bool isFinished = false;
                // FinishBill assigns errorMsg through its out parameter, so no preset is needed.
                isFinished = stocktakingBillObj.FinishBill(keyID, out errorMsg);

                //给操作日志表插入日志记录
                if (isFinished)
                {
                    // The bill is read again after finishing, and only its operator fields are
                    // used. So the log names the operator stored on the bill, not whoever called
                    // this method.
                    StocktakingBillInfo entity = GetStocktakingBillEntity(keyID);
                    string range = null;
                    StocktakingOprLogInfo opr_entity = new StocktakingOprLogInfo();
                    opr_entity.Stocktaking_BillID = keyID;
                    opr_entity.Operator_Code = entity.Operator_Code;
                    opr_entity.Operator_Name = entity.Operator_Name;
                    opr_entity.Opr_Date = DateTime.Now;
                    opr_entity.Opr_IP = Net.GetClientIP();
                    opr_entity.Opr_Desc = "完成了盘点。";
                    // The log result is ignored, as in CreateStocktakingBill.
                    oprLogObj.Add(opr_entity, out range);
                }

                return isFinished;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FinishStocktaking(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取消盘点
        /// </summary>
        /// <param name="keyID">盘点单RID</param>
        /// <param name="errorMsg">出错信息返回参数</param>
        /// <returns></returns>
        public bool CancelStocktaking(int keyID, out string errorMsg)
        {
            try
            {
                bool isCancelled = false;
                // This follows the same pattern as FinishStocktaking: cancel first, and only on
                // success reload the bill and log under its stored operator.
                isCancelled = stocktakingBillObj.CancelBill(keyID, out errorMsg);

                //给操作日志表插入日志记录
                if (isCancelled)
                {
                    StocktakingBillInfo entity = GetStocktakingBillEntity(keyID);
                    string range = null;
                    StocktakingOprLogInfo opr_entity = new StocktakingOprLogInfo();
                    opr_entity.Stocktaking_BillID = keyID;
                    opr_entity.Operator_Code = entity.Operator_Code;
                    opr_entity.Operator_Name = entity.Operator_Name;
                    opr_entity.Opr_Date = DateTime.Now;
                    opr_entity.Opr_IP = Net.GetClientIP();
                    opr_entity.Opr_Desc = "取消了盘点。";
                    // The log result is ignored; the cancel result alone decides the return value.
                    oprLogObj.Add(opr_entity, out range);
                }

                return isCancelled;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelStocktaking(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新盘点单项目的实际数量
        /// </summary>
        /// <param name="keyID">盘点单项目RID</param>
        /// <param name="realQuantity">实际数量</param>
        /// <returns></returns>
        public bool UpdateStocktakingBillItemRealQuantity(int keyID, decimal realQuantity)
        {
            try
            {
                // This only stores the counted quantity. AdjustStock compares this Real_Quantity
                // column with Account_Quantity, so it should be set before an adjustment.
                return stocktakingBillObj.UpdateItemRealQuantity(keyID, realQuantity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateStocktakingBillItemRealQuantity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 对指定的盘点单，进行库存校正
        /// </summary>
        /// <param name="stockBillID">盘点单RID</param>
        /// <param name="adjustType">
        ///     库存校正类型
        ///     "1"按盘点结果 "2"按盘点单
        /// </param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员名称</param>
        /// <param name="shopCode">门店代码</param>
        /// <param name="shopName">门店名称</param>
        /// <param name="systemConfig">系统配置参数实体类</param>
        /// <param name="errorMsg">出错信息返回参数</param>
        /// <returns>true 成功，false 失败</returns>
        public bool AdjustStock(int stockBillID, string adjustType, string operatorCode, string operatorName, string shopCode, string shopName, SystemConfig systemConfig, out string errorMsg)
        {
            // errorMsg is preset so that every early return of false and the catch path leave it
            // assigned.
            errorMsg = null;

            try
            {
                #region 查找盘点单实体对象
                // A null result or a RID of 0 both count as a missing bill.
                StocktakingBillInfo stock_bill = GetStocktakingBillEntity(stockBillID);
                if (stock_bill == null || stock_bill.RID == 0)
                {
                    errorMsg = "该盘点单不存在或已删除！";
                    return false;
                }
                // Is_Adjusted holds the number of YesNo.Yes as text. The UPDATE further down sets
                // it, so a second adjustment of the same bill stops here before any stock bill is
                // written.
                if (stock_bill.Is_Adjusted == ((int)YesNo.Yes).ToString())
                {
                    errorMsg = "库存已经校正过，不能重复校正！";
                    return false;
                }
                #endregion

                #region 准备入出库单据数据

                // The stocktaking's bill number is kept so that each generated goods-in and
                // goods-out bill can reference it in Remark.
                string stock_bill_no = stock_bill.Bill_No;

                //入库单据项目记录集
                List<BillItemInfo> itemsInbill = new List<BillItemInfo>();
                //出库单据项目记录集
                List<BillItemInfo> itemsOutbill = new List<BillItemInfo>();

                // adjustType is checked only after the bill guards, so a missing or already
                // adjusted bill reports that message even when adjustType is invalid.
                if (adjustType != "1" && adjustType != "2")
                {
                    errorMsg = "参数adjustType的值无效！";
                    return false;
                }
                else
                {
                    if (adjustType == "1")
                    {
                        // Left join of the stocktaking items to the gift catalogue on Item_Code,
                        // with Purchase_Price renamed to Price. An item with no catalogue row
                        // still comes back, with null catalogue columns. stockBillID is an int, so
                        // it is concatenated directly.
                        string sql = "SELECT sItem.MasterID,sItem.Item_Name,sItem.Item_Code,sItem.Unit,sItem.Account_Quantity,sItem.Real_Quantity,dictItem.Item_Type,dictItem.Category_Code,dictItem.Purchase_Price as Price"
                            + " FROM " + DBConfig.Tb_Prefix + "Gift_Stocktaking_Items sItem LEFT JOIN " + DBConfig.Tb_Prefix + "Gifts dictItem ON sItem.Item_Code=dictItem.Item_Code"
                            + " WHERE sItem.MasterID=" + stockBillID;

                        // The query returns a single result set, and only its first table is read.
                        DataTable dt = DBUtils.ExecuteDataSet(sql).Tables[0];
                        // Clone copies the columns but not the rows. This gives two empty tables
                        // with the same schema, which ImportRow below can fill.
                        DataTable dt_In = dt.Clone();
                        DataTable dt_Out = dt.Clone();
                        foreach (DataRow dr in dt.Rows)
                        {
                            decimal account_qty = Convert.ToDecimal(dr["Account_Quantity"]);
                            decimal real_qty = Convert.ToDecimal(dr["Real_Quantity"]);
                            // Counted more than booked is a surplus and goes to the goods-in
                            // table; fewer is a shortage and goes to goods-out. Equal rows are
                            // dropped. Convert.ToDecimal throws on a DBNull quantity, and that
                            // ends in the wrapped exception.
                            if (account_qty < real_qty)
                            {
                                dt_In.ImportRow(dr);
                            }
                            else if (account_qty > real_qty)
                            {
                                dt_Out.ImportRow(dr);
                            }
                        }

                        BillItemInfo item = null;
                        if (dt_In != null && dt_In.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dt_In.Rows)
                            {
                                string item_code = dr["Item_Code"].ToString();
                                string item_name = dr["Item_Name"].ToString();
                                string category_code = dr["Category_Code"].ToString();
                                string item_type = dr["Item_Type"].ToString();
                                string unit = dr["Unit"].ToString();
                                // The surplus as a positive number. For example, booked 10 and
                                // counted 12 gives 12 - 10 = 2.
                                decimal qty = Convert.ToDecimal(dr["Real_Quantity"]) - Convert.ToDecimal(dr["Account_Quantity"]);

                                item = new BillItemInfo();
                                item.Item_Name = item_name;
                                item.Item_Code = item_code;
                                item.Unit = unit;
                                // Goods-in lines are priced at zero, so their Amount and the bill
                                // total stay 0. Only goods-out lines carry a value.
                                item.Price = 0.0m;
                                item.Quantity = qty;
                                item.Amount = item.Price * item.Quantity;
                                itemsInbill.Add(item);
                            }
                        }
                        if (dt_Out != null && dt_Out.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dt_Out.Rows)
                            {
                                string item_code = dr["Item_Code"].ToString();
                                string item_name = dr["Item_Name"].ToString();
                                string category_code = dr["Category_Code"].ToString();
                                string item_type = dr["Item_Type"].ToString();
                                string unit = dr["Unit"].ToString();
                                // Issue lines are priced at the gift's purchase price from the
                                // left join; a stocktaking item with no matching gift has a null
                                // price, which is taken as zero.
                                string price_text = dr["Price"].ToString();
                                decimal price = string.IsNullOrEmpty(price_text) ? 0.0m : Convert.ToDecimal(price_text);
                                // The shortage as a positive number. For example, booked 10 and
                                // counted 7 gives 3, and at a price of 5.00 the Amount is 15.00.
                                decimal qty = Convert.ToDecimal(dr["Account_Quantity"]) - Convert.ToDecimal(dr["Real_Quantity"]);

                                item = new BillItemInfo();
                                item.Item_Name = item_name;
                                item.Item_Code = item_code;
                                item.Unit = unit;
                                item.Price = price;
                                item.Quantity = qty;
                                item.Amount = item.Price * item.Quantity;
                                itemsOutbill.Add(item);
                            }
                        }
                    }
                }


                // Reached when no row differs, for example when every counted quantity equals the
                // booked one. It returns before any transaction is opened, so nothing is written.
                if (itemsInbill.Count == 0 && itemsOutbill.Count == 0)
                {
                    errorMsg = "由于账实相符，故无须矫正库存！";
                    return false;
                }

                #endregion

                #region 事务性插入数据

                // Every write below, from bill numbers to charges, links, the status update and
                // the log, receives transaction.Transaction, so they commit or roll back together.
                using (TransactionWrapper transaction = new TransactionWrapper())
                {
                    try
                    {
                        transaction.BeginTrans();

                        if (adjustType == "1")
                        {
                            // One link writer serves both the goods-in and the goods-out sections.
                            StocktakingAdjustedBill stockAdjustedBillObj = new StocktakingAdjustedBill();

                            if (itemsInbill.Count > 0)
                            {
                                //入库单
                                StocktakingAdjustedBillInfo adjust_entity = null;
                                // Template for every goods-in bill. It is a checked bill
                                // registered and checked by the given operator, with this shop as
                                // supplier. Bill_No stays empty until a number is drawn per split
                                // bill.
                                InBillInfo billInObj = new InBillInfo();
                                billInObj.Bill_No = string.Empty;
                                billInObj.Out_Bill_No = "";
                                billInObj.Storage_Code = "";
                                billInObj.Storage_Name = "";
                                billInObj.In_Class_Code = Enums.StockManage.Gift.InClass.盘盈入库_Code;
                                billInObj.In_Class_Name = "盘盈入库";
                                billInObj.Supplier_Code = shopCode;
                                billInObj.Supplier_Name = "本店";
                                billInObj.Supplier_Type = "9";
                                billInObj.Register_Code = operatorCode;
                                billInObj.Register_Name = operatorName;
                                billInObj.Register_Date = DateTime.Now;
                                billInObj.Checker_Code = operatorCode;
                                billInObj.Checker_Name = operatorName;
                                billInObj.Check_Date = DateTime.Now;
                                billInObj.Bill_Amount = 0;
                                billInObj.Print_Count = 0;
                                billInObj.Last_Print_Date = DateHelper.NULL_DATE;
                                billInObj.Status = ((int)BillStatus.Checked).ToString();
                                billInObj.Remark = "盘点单号：" + stock_bill_no;
                                billInObj.Shop_Code = shopCode;
                                billInObj.Shop_Name = shopName;
                                billInObj.Items = itemsInbill;

                                List<InBillInfo> billInList = new List<InBillInfo>();

                                //每张单最多的项目数
                                int fetchCnt = systemConfig.BizConfigInfo.Item_Count_PerBill;
                                //共需要添加的单数
                                int count = billInObj.Items.Count % fetchCnt == 0 ? billInObj.Items.Count / fetchCnt : billInObj.Items.Count / fetchCnt + 1;
                                // itemIndex lives outside the bill loop, so each bill continues
                                // where the previous one stopped.
                                int itemIndex = 0;
                                for (int i = 0; i < count; i++)
                                {
                                    //创建一个新对象
                                    InBillInfo new_billInObj = billInObj.Clone(false);

                                    decimal amount = 0.0m;
                                    for (int j = 0; j < fetchCnt; j++)
                                    {
                                        // The last bill may have fewer than fetchCnt items. This
                                        // check stops the copy once all items are used.
                                        if (itemIndex < billInObj.Items.Count)
                                        {
                                            BillItemInfo new_itemObj = billInObj.Items[itemIndex].Clone();
                                            new_billInObj.Items.Add(new_itemObj);
                                            amount += new_itemObj.Amount;
                                            itemIndex++;
                                        }
                                    }

                                    // The total is recomputed from the copied items only. For
                                    // goods-in bills it is always 0 because their lines are priced
                                    // at 0.
                                    new_billInObj.Bill_Amount = amount;//重新核定总金额

                                    billInList.Add(new_billInObj);
                                }

                                //生成单据号并入库
                                BillNoHelper noHelper = new BillNoHelper();
                                InBill billInManage = new InBill();
                                foreach (InBillInfo info in billInList)
                                {
                                    // A number is drawn per bill inside the transaction. The code
                                    // "1" is used here for goods-in and "2" in the goods-out
                                    // section.
                                    info.Bill_No = noHelper.GetNewBillNo(info.Shop_Code, "1", systemConfig, transaction.Transaction);
                                    if (!billInManage.ChargeItemIn(info, transaction.Transaction, out errorMsg))
                                    {
                                        // A failed charge undoes everything written so far in this
                                        // call, including earlier split bills, and errorMsg keeps
                                        // the charge's message.
                                        transaction.Rollback();
                                        return false;
                                    }
                                }

                                //记录本次库存调整与所生成的入出库单的对照关系
                                foreach (InBillInfo info in billInList)
                                {
                                    adjust_entity = new StocktakingAdjustedBillInfo();
                                    adjust_entity.MasterID = stockBillID;
                                    adjust_entity.Bill_No = info.Bill_No;
                                    adjust_entity.Bill_Type = ((int)StockAdjustedBillType.InBill).ToString("d");

                                    if (!stockAdjustedBillObj.Insert(adjust_entity, transaction.Transaction))
                                    {
                                        // Throwing here, rather than returning false, sends
                                        // control to the inner catch, which rolls back and
                                        // rethrows.
                                        throw new Exception("记录本次库存调整与所生成的入出库单的对照关系失败！");
                                    }
                                }
                            }

                            if (itemsOutbill.Count > 0)
                            {
                                //出库单
                                StocktakingAdjustedBillInfo adjust_entity = null;
                                // Goods-out template, built the same way as the goods-in one, with
                                // this shop as receiver and the shortage class code.
                                OutBillInfo billOutObj = new OutBillInfo();
                                billOutObj.Bill_No = string.Empty;
                                billOutObj.In_Bill_No = "";
                                billOutObj.Storage_Code = "";
                                billOutObj.Storage_Name = "";
                                billOutObj.Out_Class_Code = Enums.StockManage.Gift.OutClass.盘亏出库_Code;
                                billOutObj.Out_Class_Name = "盘亏出库";
                                billOutObj.Receiver_Code = shopCode;
                                billOutObj.Receiver_Name = "本店";
                                billOutObj.Receiver_Type = "9";
                                billOutObj.Register_Code = operatorCode;
                                billOutObj.Register_Name = operatorName;
                                billOutObj.Register_Date = DateTime.Now;
                                billOutObj.Checker_Code = operatorCode;
                                billOutObj.Checker_Name = operatorName;
                                billOutObj.Check_Date = DateTime.Now;
                                billOutObj.Bill_Amount = 0;
                                billOutObj.Print_Count = 0;
                                billOutObj.Last_Print_Date = DateHelper.NULL_DATE;
                                billOutObj.Status = ((int)BillStatus.Checked).ToString();
                                billOutObj.Remark = "盘点单号：" + stock_bill_no;
                                billOutObj.Shop_Code = shopCode;
                                billOutObj.Shop_Name = shopName;
                                billOutObj.Items = itemsOutbill;

                                List<OutBillInfo> billOutList = new List<OutBillInfo>();

                                //每张单最多的项目数
                                int fetchCnt = systemConfig.BizConfigInfo.Item_Count_PerBill;
                                //共需要添加的单数
                                int count = billOutObj.Items.Count % fetchCnt == 0 ? billOutObj.Items.Count / fetchCnt : billOutObj.Items.Count / fetchCnt + 1;
                                int itemIndex = 0;
                                for (int i = 0; i < count; i++)
                                {
                                    //创建一个新对象
                                    OutBillInfo new_billOutObj = billOutObj.Clone(false);

                                    decimal amount = 0.0m;
                                    for (int j = 0; j < fetchCnt; j++)
                                    {
                                        if (itemIndex < billOutObj.Items.Count)
                                        {
                                            BillItemInfo new_itemObj = billOutObj.Items[itemIndex].Clone();
                                            new_billOutObj.Items.Add(new_itemObj);
                                            amount += new_itemObj.Amount;
                                            itemIndex++;
                                        }
                                    }

                                    // The total here is the sum of price times quantity over the
                                    // copied lines. For example, lines of 15.00 and 4.00 give
                                    // 19.00.
                                    new_billOutObj.Bill_Amount = amount;//重新核定总金额

                                    billOutList.Add(new_billOutObj);
                                }

                                //生成单据号并入库
                                BillNoHelper noHelper = new BillNoHelper();
                                OutBill billOutManage = new OutBill();
                                foreach (OutBillInfo info in billOutList)
                                {
                                    info.Bill_No = noHelper.GetNewBillNo(info.Shop_Code, "2", systemConfig, transaction.Transaction);
                                    // A failed charge rolls back the whole adjustment, including
                                    // goods-in bills already charged in this call.
                                    if (!billOutManage.ChargeItemOut(info, transaction.Transaction, out errorMsg))
                                    {
                                        transaction.Rollback();
                                        return false;
                                    }
                                }

                                //记录本次库存调整与所生成的入出库单的对照关系
                                foreach (OutBillInfo info in billOutList)
                                {
                                    adjust_entity = new StocktakingAdjustedBillInfo();
                                    adjust_entity.MasterID = stockBillID;
                                    adjust_entity.Bill_No = info.Bill_No;
                                    adjust_entity.Bill_Type = ((int)StockAdjustedBillType.OutBill).ToString("d");

                                    // Links are recorded with the goods-out bill type, after all
                                    // charges in this section succeed.
                                    if (!stockAdjustedBillObj.Insert(adjust_entity, transaction.Transaction))
                                    {
                                        throw new Exception("记录本次库存调整与所生成的入出库单的对照关系失败！");
                                    }
                                }
                            }
                        }

                        //调整盘点表状态
                        string sqlUpdate = "UPDATE " + DBConfig.Tb_Prefix + "Gift_Stocktaking_Master SET Is_Adjusted="
                            + ((int)YesNo.Yes).ToString("d") + ",Adjust_Type='" + adjustType + "'"
                            + " WHERE RID=" + stockBillID.ToString();

                        // This update is what the Is_Adjusted guard checks on later calls.
                        // adjustType can only be "1" or "2" here, because of the earlier
                        // validation.
                        DBUtils.ExecuteNonQuery(sqlUpdate, transaction.Transaction);


                        //《-业务操作日志-》
                        StocktakingOprLogInfo opr_entity = new StocktakingOprLogInfo();
                        // The log names the operator stored on the stocktaking bill, not the
                        // operatorCode and operatorName passed in, which went into the stock
                        // bills.
                        opr_entity.Stocktaking_BillID = stock_bill.RID;
                        opr_entity.Operator_Code = stock_bill.Operator_Code;
                        opr_entity.Operator_Name = stock_bill.Operator_Name;
                        opr_entity.Opr_Date = DateTime.Now;
                        opr_entity.Opr_IP = Net.GetClientIP();
                        opr_entity.Opr_Desc = "矫正了库存。";
                        // The log's Add assigns errorMsg through its out parameter, and its return
                        // value is not checked. The method still returns true when it reaches the
                        // end.
                        oprLogObj.Add(opr_entity, transaction.Transaction, out errorMsg);

                        // Complete is the last call before success. Any exception raised earlier
                        // in the block goes to the catch below.
                        transaction.Complete();

                        return true;
                    }
                    catch
                    {
                        // Rolls back and rethrows unchanged. The outer catch then adds the
                        // CODE_PATH and method prefix.
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        // Disposal runs on every path out of the block, including the early return
                        // false after a failed charge.
                        transaction.Dispose();
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions from the guards, the query, the transaction or the rethrow above all
                // come out of this method in this form.
                throw new Exception(CODE_PATH + "AdjustStock(...):" + ex.Message);
            }
        }
    }
}
