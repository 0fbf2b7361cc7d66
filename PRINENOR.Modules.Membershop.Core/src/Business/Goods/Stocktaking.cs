/*
 * Runs the stocktaking workflow for member-shop charge items, mostly by handing each call to a
 * StocktakingBill data object. Create, finish and cancel write an operation-log row through
 * StocktakingOprLog only after the bill step succeeds. AdjustStock reads each counted line and
 * compares the book quantity with the counted quantity. It splits the differences into surplus and
 * shortage lines and posts them as in and out bills, in batches of the configured size. It then
 * writes reference rows, marks the bill adjusted and logs the step, all in one transaction. Every
 * public method catches any exception and rethrows a new one whose message starts with CODE_PATH
 * and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.Core;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Modules.Membershop.Core.DataAccess.Goods;
using PRINENOR.Utils;
using System.Data.Common;
using DBConfig = PRINENOR.Modules.Membershop.Core.Config.DBConfig;

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    /// <summary>
    /// 会员店收费项目盘点工作
    /// </summary>
    public class Stocktaking
    {
        #region 变量定义

        /// <summary>
        /// 此类代码路径
        /// </summary>
        private const string CODE_PATH = "Core.Stocktaking.";

        /// <summary>
        /// 盘点单主控对象
        /// </summary>
        private StocktakingBill stocktakingBillObj;

        /// <summary>
        /// 盘点单操作日志对象
        /// </summary>
        private StocktakingOprLog oprLogObj;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public Stocktaking()
        {
            // Both helpers are created once per instance and used by every method. The class keeps
            // no state of its own beyond these two objects.
            stocktakingBillObj = new StocktakingBill();
            oprLogObj = new StocktakingOprLog();
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 发起盘点
        /// </summary>
        /// <returns></returns>
        public bool CreateStocktakingBill(StocktakingBillInfo entity, SystemConfig systemConfig, out int keyID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // isSuccess stays false when Add returns false. keyID and errorMsg then hold
                // whatever Add set through its out parameters.
                bool isSuccess = false;

                //创建盘点主单
                if (stocktakingBillObj.Add(entity, systemConfig, out keyID, out errorMsg))
                {
                    isSuccess = true;
                }

                //增加操作日志
                if (isSuccess)
                {
                    // The log is written only after the bill exists, because it needs the new
                    // keyID. Its own error text goes to logErr only, so the returned value
                    // reflects bill creation alone.
                    string logErr = null;
                    StocktakingOprLogInfo oprLogEntity = new StocktakingOprLogInfo();
                    oprLogEntity.Stocktaking_BillID = keyID;
                    oprLogEntity.Operator_Code = entity.Operator_Code;
                    oprLogEntity.Operator_Name = entity.Operator_Name;
                    // The timestamp comes from the server clock when the log is written, not from
                    // the bill entity.
                    oprLogEntity.Opr_Date = System.DateTime.Now;
                    // The IP is read from the current client request at log time.
                    oprLogEntity.Opr_IP = Net.GetClientIP();
                    oprLogEntity.Opr_Desc = "发起了盘点。";
                    oprLogObj.Add(oprLogEntity, out logErr);
                }

                return isSuccess;
            }
            catch (Exception ex)
            {
                // Only the original exception's message text is carried into the new exception,
                // prefixed with CODE_PATH and the method name.
                throw new Exception(CODE_PATH + "CreateStocktakingBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 增加盘点明细项
        /// </summary>
        /// <returns></returns>
        public bool AddStocktakingBillItem(StocktakingBillItemInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is set before the try so the out parameter is assigned on the early
            // duplicate return below.
            errorMsg = null;
            try
            {
                // Duplicates are judged on MasterID, Item_Code and Item_SpecCode together. The
                // same item code with a different spec code can still be added to the same bill.
                if (stocktakingBillObj.ExistItem(entity.MasterID, entity.Item_Code, entity.Item_SpecCode))
                {
                    errorMsg = "盘点单中已经存在该项目！";
                    return false;
                }

                // Reached only when no matching line exists. The result and errorMsg then come
                // from AddItem.
                return stocktakingBillObj.AddItem(entity, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AddStocktakingBillItem(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除盘点明细项
        /// </summary>
        /// <returns></returns>
        public bool DeleteStocktakingBillItem(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Removes one detail line by its row ID. No existence check is made here, so the
                // result and errorMsg come straight from DeleteItem.
                return stocktakingBillObj.DeleteItem(rID, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteStocktakingBillItem(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public StocktakingBillInfo GetStocktakingBillEntity(int rID)
        {
            try
            {
                // FinishStocktaking, CancelStocktaking and AdjustStock also use this to read the
                // stored operator and bill state.
                return stocktakingBillObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                // The message names GetEntity, so a failure here is reported under that name
                // rather than the public method name.
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页获取盘点单列表
        /// </summary>
        /// <param name="currPage">页编号（当前为第几页）</param>
        /// <param name="pageSize">分页大小(每页最大记录数)</param>
        /// <param name="sqlFilter">过滤条件(如:ID>0 and Hos_ID=12)</param>
        /// <param name="orderBy">排序(如:Card_No desc,Name desc)</param>
        /// <returns></returns>
        public DataTable GetStocktakingBillDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order texts are passed unchanged to the data layer. Pair this
                // with GetStockingBillDataListCnt, using the same filter, to get the total needed
                // for paging.
                return stocktakingBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetStocktakingBillDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据过滤条件获取总记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetStockingBillDataListCnt(string sqlFilter)
        {
            try
            {
                // Returns the bill count for the filter, not the row count of one page.
                return stocktakingBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetStockingBillDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页获取盘点单明细列表
        /// </summary>
        /// <param name="currPage">页编号（当前为第几页）</param>
        /// <param name="pageSize">分页大小(每页最大记录数)</param>
        /// <param name="sqlFilter">过滤条件(如:ID>0 and Hos_ID=12)</param>
        /// <param name="orderBy">排序(如:Card_No desc,Name desc)</param>
        /// <returns></returns>
        public DataTable GetStocktakingBillItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The detail list is paged the same way as the bill list. Its total comes from
                // GetStocktakingBillItemDataListCnt with the same filter.
                return stocktakingBillObj.GetBillItemDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetStocktakingBillItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据过滤条件获取总记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetStocktakingBillItemDataListCnt(string sqlFilter)
        {
            try
            {
                return stocktakingBillObj.GetBillItemDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetStocktakingBillItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取盘点核准明细列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件(如:ID>0 and Hos_ID=12)</param>
        /// <param name="orderBy">排序(如:Card_No desc,Name desc)</param>
        /// <returns></returns>
        public DataTable GetAdjuestedBillDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // This list is not paged. GetAdjuestedBillDataListCnt gives the matching total for
                // the same filter.
                return stocktakingBillObj.GetAdjuestedBillDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetAdjuestedBillDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据过滤条件获取库存调整单明细总记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetAdjuestedBillDataListCnt(string sqlFilter)
        {
            try
            {
                return stocktakingBillObj.GetAdjuestedBillDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetAdjuestedBillDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 完成发起盘点工作
        /// </summary>
        /// <returns></returns>
        public bool FinishCreateStocktakingBill(int keyID)
        {
            try
            {
                // Marks the bill creation step as finished. Unlike create, finish and cancel, this
                // step writes no operation log entry.
                return stocktakingBillObj.FinishCreate(keyID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FinishCreateStocktakingBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 完成盘点处理
        /// </summary>
        /// <returns></returns>
        public bool FinishStocktaking(int keyID, out string errorMsg)
        {
            try
            {
                // FinishBill assigns errorMsg through its out parameter, so no separate reset is
                // needed in this method.
                bool isSuccess = false;

                //完成盘点工作
                isSuccess = stocktakingBillObj.FinishBill(keyID, out errorMsg);

                //增加操作日志
                if (isSuccess)
                {
                    // The bill is reloaded after FinishBill so the log records the operator stored
                    // on the bill rather than a caller-supplied one.
                    StocktakingBillInfo entity = GetStocktakingBillEntity(keyID);
                    string logErr = null;
                    StocktakingOprLogInfo oprLogEntity = new StocktakingOprLogInfo();
                    oprLogEntity.Stocktaking_BillID = keyID;
                    oprLogEntity.Operator_Code = entity.Operator_Code;
                    oprLogEntity.Operator_Name = entity.Operator_Name;
                    oprLogEntity.Opr_Date = System.DateTime.Now;
                    oprLogEntity.Opr_IP = Net.GetClientIP();
                    oprLogEntity.Opr_Desc = "完成了盘点。";
                    // The log outcome stays in logErr. The method still returns the FinishBill
                    // result unchanged.
                    oprLogObj.Add(oprLogEntity, out logErr);
                }

                return isSuccess;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FinishStocktaking(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取消盘点
        /// </summary>
        /// <returns></returns>
        public bool CancelStocktaking(int keyID, out string errorMsg)
        {
            try
            {
                // As in FinishStocktaking, errorMsg comes from CancelBill, and the log is written
                // only when the cancel succeeds.
                bool isSuccess = false;

                //取消盘点
                isSuccess = stocktakingBillObj.CancelBill(keyID, out errorMsg);

                //增加操作日志
                if (isSuccess)
                {
                    // Reloads the bill after cancelling to copy its stored operator into the log
                    // entry.
                    StocktakingBillInfo entity = GetStocktakingBillEntity(keyID);
                    string logErr = null;
                    StocktakingOprLogInfo oprLogEntity = new StocktakingOprLogInfo();
                    oprLogEntity.Stocktaking_BillID = keyID;
                    oprLogEntity.Operator_Code = entity.Operator_Code;
                    oprLogEntity.Operator_Name = entity.Operator_Name;
                    oprLogEntity.Opr_Date = System.DateTime.Now;
                    oprLogEntity.Opr_IP = Net.GetClientIP();
                    oprLogEntity.Opr_Desc = "取消了盘点。";
                    oprLogObj.Add(oprLogEntity, out logErr);
                }

                return isSuccess;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelStocktaking(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修正实盘数
        /// </summary>
        /// <returns></returns>
        public bool UpdateStocktakingBillItemRealQuantity(int keyID, decimal realQuantity)
        {
            try
            {
                // Overwrites the counted quantity of one detail line. AdjustStock later compares
                // this Real_Quantity against Account_Quantity to decide surplus or shortage.
                return stocktakingBillObj.UpdateItemRealQuantity(keyID, realQuantity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateStocktakingBillItemRealQuantity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 校正会员店收费项目库存
        /// </summary>
        /// <param name="stockBillID"></param>
        /// <param name="adjustType"></param>
        /// <param name="operatorCode"></param>
        /// <param name="operatorName"></param>
        /// <param name="shopCode"></param>
        /// <param name="shopName"></param>
        /// <param name="systemConfig"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool AdjustStock(int stockBillID, string adjustType, string operatorCode, string operatorName, string shopCode, string shopName,
            SystemConfig systemConfig, out string errorMsg)
        {
            // Works in two phases. First come validation and line classification, outside any
            // transaction. Then bill numbers, postings, reference rows, the adjusted flag and the
            // log are written inside one transaction.
            errorMsg = null;
            try
            {
                //取得盘点单的信息
                StocktakingBillInfo stockBillInfo = GetStocktakingBillEntity(stockBillID);

                // An RID of 0 is treated like null, so an empty entity returned for a missing row
                // is also rejected.
                if (stockBillInfo == null || stockBillInfo.RID == 0)
                {
                    errorMsg = "该盘点单不存在或已删除！";
                    return false;
                }
                //检查是否已经校正过了
                if (stockBillInfo.Is_Adjusted == ((int)YesNo.Yes).ToString("d"))
                {
                    errorMsg = "库存已经校正过，不能重复校正！";
                    return false;
                }

                // The bill number is kept for the Remark of every generated in and out bill.
                string stockBillNo = stockBillInfo.Bill_No;

                //adjustType 取值：1或2
                if (adjustType != "1" && adjustType != "2")
                {
                    errorMsg = "参数adjustType的值无效！";
                    return false;
                }

                // Both lists are filled in the adjustType 1 branch below and become the item lists
                // of the in-bill and out-bill templates.
                List<BillItemInfo> inBillItems = new List<BillItemInfo>();
                List<BillItemInfo> outBillItems = new List<BillItemInfo>();

                if (adjustType == "1")
                {
                    //先获取盈亏数据，区分出盈亏项，并生成出入库单

                    string sql = "SELECT sItem.MasterID,sItem.Item_Name,sItem.Item_Code,sItem.Item_SpecCode,sItem.Item_Spec,sItem.Unit,sItem.Account_Quantity,sItem.Real_Quantity,"
                        + "dictItem.Item_Type,dictItem.Category_Code,dictItem.Price "
                        + "FROM " + DBConfig.Tb_Prefix + "ChargeItem_Stocktaking_Items sItem LEFT JOIN " + DBConfig.Tb_Prefix + "ChargeItems dictItem ON sItem.Item_Code=dictItem.Item_Code "
                        + "WHERE sItem.MasterID=" + stockBillID;
                    // The LEFT JOIN keeps every stocktaking line even without a ChargeItems match.
                    // In that case Item_Type, Category_Code and Price are DBNull and read as empty
                    // strings through ToString.
                    DataTable stockItems = DBUtils.ExecuteDataSet(sql).Tables[0];

                    // Clone copies the column schema but no rows, so ImportRow can copy selected
                    // rows into each set.
                    DataTable inProfitItems = stockItems.Clone();//存储盘盈项目集合
                    DataTable outLossItems = stockItems.Clone();//存储盘亏项目集合

                    #region 区分盘盈项与盘亏项

                    foreach (DataRow dr in stockItems.Rows)
                    {
                        // A DBNull quantity makes Convert.ToDecimal throw InvalidCastException,
                        // which ends the call through the outer catch.
                        decimal accountQuantity = Convert.ToDecimal(dr["Account_Quantity"]);
                        decimal realQuantity = Convert.ToDecimal(dr["Real_Quantity"]);

                        // Example: book 10 and counted 12 goes to the surplus set; book 10 and
                        // counted 7 goes to the shortage set. Equal counts go to neither set and
                        // produce no bill line.
                        if (accountQuantity < realQuantity)
                        {
                            //盘盈项目集合
                            inProfitItems.ImportRow(dr);
                        }
                        else if (accountQuantity > realQuantity)
                        {
                            //盘亏项目集合
                            outLossItems.ImportRow(dr);
                        }
                    }

                    #endregion

                    #region 生成入库单明细项列表

                    if (inProfitItems != null && inProfitItems.Rows.Count > 0)
                    {
                        //盘盈入库
                        foreach (DataRow dr in inProfitItems.Rows)
                        {
                            string itemCode = dr["Item_Code"].ToString();
                            string itemName = dr["Item_Name"].ToString();
                            string itemSpec = dr["Item_SpecCode"].ToString();
                            string itemSpecName = dr["Item_Spec"].ToString();
                            string itemType = dr["Item_Type"].ToString();
                            string itemCategory = dr["Category_Code"].ToString();
                            string unit = dr["Unit"].ToString();
                            //累计获取的数量
                            decimal inNum = Convert.ToDecimal(dr["Real_Quantity"]) - Convert.ToDecimal(dr["Account_Quantity"]);

                            // Example: counted 12 minus book 10 gives a Quantity of 2 for this
                            // line.
                            BillItemInfo billItemInfo = new BillItemInfo();
                            billItemInfo.Item_Type = itemType;
                            billItemInfo.Item_Category = itemCategory;
                            billItemInfo.Item_Name = itemName;
                            billItemInfo.Item_Code = itemCode;
                            billItemInfo.Item_SpecCode = itemSpec;
                            billItemInfo.Item_Spec = itemSpecName;
                            billItemInfo.Unit = unit;
                            // Surplus lines are posted at zero price, so Amount and the in-bill
                            // totals are zero; the quantity alone carries the adjustment.
                            billItemInfo.Price = 0.0M;
                            billItemInfo.Quantity = inNum;
                            billItemInfo.Amount = billItemInfo.Price * billItemInfo.Quantity;

                            inBillItems.Add(billItemInfo);
                        }
                    }

                    #endregion

                    #region 生成出库单明细项列表

                    if (outLossItems != null && outLossItems.Rows.Count > 0)
                    {
                        //盘亏出库
                        foreach (DataRow dr in outLossItems.Rows)
                        {
                            string itemCode = dr["Item_Code"].ToString();
                            string itemName = dr["Item_Name"].ToString();
                            string itemSpec = dr["Item_SpecCode"].ToString();
                            string itemSpecName = dr["Item_Spec"].ToString();
                            string itemType = dr["Item_Type"].ToString();
                            string itemCategory = dr["Category_Code"].ToString();
                            string unit = dr["Unit"].ToString();
                            // Price comes from a LEFT JOIN on ChargeItems. If no dictionary row
                            // matches, the column is DBNull and the price is taken as zero.
                            string price_text = dr["Price"].ToString();
                            decimal price = string.IsNullOrEmpty(price_text) ? 0.0m : Convert.ToDecimal(price_text);
                            //需要扣减的数量
                            decimal outNum = Convert.ToDecimal(dr["Account_Quantity"]) - Convert.ToDecimal(dr["Real_Quantity"]);

                            // The shortage quantity is always positive here because only rows with
                            // book above counted reach this loop.
                            BillItemInfo billItemInfo = new BillItemInfo();
                            billItemInfo.Item_Type = itemType;
                            billItemInfo.Item_Category = itemCategory;
                            billItemInfo.Item_Name = itemName;
                            billItemInfo.Item_Code = itemCode;
                            billItemInfo.Item_SpecCode = itemSpec;
                            billItemInfo.Item_Spec = itemSpecName;
                            billItemInfo.Unit = unit;
                            billItemInfo.Price = price;
                            billItemInfo.Quantity = outNum;
                            // Example: book 10, counted 7 and price 2.5 give Quantity 3 and Amount
                            // 7.5.
                            billItemInfo.Amount = billItemInfo.Price * billItemInfo.Quantity;

                            outBillItems.Add(billItemInfo);
                        }
                    }

                    #endregion
                }

                // When every line balances, both lists are empty. The method then returns false
                // with a message and creates no empty bills.
                if (inBillItems.Count == 0 && outBillItems.Count == 0)
                {
                    errorMsg = "由于账实相符，故无须矫正库存！";
                    return false;
                }

                // Every step up to Complete passes tran.Transaction, so bill numbers, postings,
                // reference rows, the adjusted flag and the log commit or roll back together.
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        tran.BeginTrans();

                        #region 库存销售入出库单及库存盘点单入出库单对照关系维护类

                        // One reference writer serves both the in and out sections. Each generated
                        // bill gets one row linking its number to stockBillID.
                        PRINENOR.Modules.Membershop.Core.DataAccess.Goods.StocktakingAdjustedBill stockAdjustedBillRef = new PRINENOR.Modules.Membershop.Core.DataAccess.Goods.StocktakingAdjustedBill();
                        StocktakingAdjustedBillInfo stockAdjustedBillRefInfo = null;//库存销售入出库单及库存盘点单入出库单对照关系

                        #endregion

                        #region 入库方式矫正库存

                        if (adjustType == "1")
                        {
                            //盘盈入出库
                            if (inBillItems.Count > 0)
                            {
                                InBillInfo inBillInfo = new InBillInfo();

                                #region 主单赋值

                                // Bill_No stays empty on this template; each split bill receives
                                // its own number just before posting.
                                inBillInfo.Bill_No = string.Empty;
                                inBillInfo.Out_Bill_No = "";
                                inBillInfo.Storage_Code = "";
                                inBillInfo.Storage_Name = "";
                                inBillInfo.In_Class_Code = Enums.StockManage.Product.InClass.盘盈入库_Code;//库存盘点
                                inBillInfo.In_Class_Name = "盘盈入库";

                                // The shop's own code is recorded as the supplier, with the fixed
                                // name 本店 and supplier type "9".
                                inBillInfo.Supplier_Code = shopCode;
                                inBillInfo.Supplier_Name = "本店";//供货商
                                inBillInfo.Supplier_Type = "9";//供货商类型

                                inBillInfo.Register_Code = operatorCode;
                                inBillInfo.Register_Name = operatorName;
                                inBillInfo.Register_Date = System.DateTime.Now;//登记日期

                                // The same operator is recorded as registrant and checker, and
                                // Status is Checked, so each bill is created already in checked
                                // state.
                                inBillInfo.Checker_Code = operatorCode;
                                inBillInfo.Checker_Name = operatorName;
                                inBillInfo.Check_Date = System.DateTime.Now;//审核日期

                                // Bill_Amount is zero on the template. Each split bill is given
                                // the sum of its own line amounts below.
                                inBillInfo.Bill_Amount = 0;
                                inBillInfo.Print_Count = 0;
                                inBillInfo.Last_Print_Date = DateHelper.NULL_DATE;
                                inBillInfo.Status = ((int)BillStatus.Checked).ToString("d");

                                inBillInfo.Remark = "盘点单号：" + stockBillNo;
                                inBillInfo.Shop_Code = shopCode;
                                inBillInfo.Shop_Name = shopName;
                                inBillInfo.Items = inBillItems;

                                #endregion

                                #region 根据设置的每单包含项目数分割主单，获得分割后的主单集合（每单含项目数均匀分配）

                                #region 先计算分割后出入库单的数量，并预先定义和实例化，避免多次调用对象的属性，降低资源的浪费

                                List<InBillInfo> inBillInfos = new List<InBillInfo>();

                                // This needs a positive Item_Count_PerBill. A zero makes the
                                // modulo below throw DivideByZeroException, which ends the call
                                // through both catches.
                                int itemCountPerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;//设置的每单包含的项目数
                                //分割后出入库单的数量，算法：总项目数÷每单包含的项目数=单据数（当余数不为0时，单据数加1）
                                int billsCount = inBillInfo.Items.Count % itemCountPerBill == 0 ? (inBillInfo.Items.Count / itemCountPerBill) : (inBillInfo.Items.Count / itemCountPerBill + 1);

                                //分割后要增加的入库明细由于出入库项目集合分割后的计数
                                int inDetailIndex = 0;

                                #endregion

                                // Ceiling division example: 7 items at 3 per bill gives 7 % 3 = 1,
                                // so 7 / 3 + 1 = 3 bills holding 3, 3 and 1 items.
                                for (int i = 0; i < billsCount; i++)
                                {
                                    // Each split bill starts from Clone(false) of the template
                                    // header, and its lines are appended in the loop below.
                                    InBillInfo billInfo = inBillInfo.Clone(false);

                                    decimal amount = 0.0M;

                                    #region 设置每张入出库单要添加的项目，通过循环添加指定数目项目，如果数目小于最大项目数，则处理完

                                    // inDetailIndex is shared across all split bills, so lines are
                                    // taken in list order with none repeated. The guard lets the
                                    // last bill stop short of the limit.
                                    for (int j = 0; j < itemCountPerBill; j++)
                                    {
                                        if (inDetailIndex < inBillInfo.Items.Count)
                                        {
                                            BillItemInfo entity = inBillInfo.Items[inDetailIndex].Clone();

                                            billInfo.Items.Add(entity);
                                            amount += entity.Amount;
                                            inDetailIndex++;
                                        }
                                    }

                                    #endregion

                                    // The bill total is the sum of this bill's own line amounts,
                                    // which is zero for surplus lines.
                                    billInfo.Bill_Amount = amount;
                                    inBillInfos.Add(billInfo);
                                }

                                #endregion

                                #region 入出库

                                BillNoHelper billNoHelper = new BillNoHelper();
                                InBill inBillObj = new InBill();

                                foreach (InBillInfo inBill in inBillInfos)
                                {
                                    // Numbers are drawn inside the transaction, one per split
                                    // bill, with kind "1" for in bills; the out section uses "2".
                                    inBill.Bill_No = billNoHelper.GetNewBillNo(inBill.Shop_Code, "1", systemConfig, tran.Transaction);//入库单
                                    //入库
                                    if (!inBillObj.ChargeItemIn(inBill, tran.Transaction, out errorMsg))
                                    {
                                        // On a failed posting, the transaction is rolled back and
                                        // false is returned, with errorMsg as set by ChargeItemIn.
                                        // Earlier postings in this call went through the same
                                        // transaction.
                                        tran.Rollback();
                                        return false;
                                    }
                                }
                                #endregion

                                #region 为本次库存盘点的入库单（每张或几张入库单）维护一条记录 库存销售入出库单及库存盘点单入出库单对照关系集合
                                // Reference rows are written only after every in bill has been
                                // posted, so they always carry the final bill numbers. Bill_Type
                                // InBill marks stock-in.
                                foreach (InBillInfo inBill in inBillInfos)
                                {
                                    stockAdjustedBillRefInfo = new StocktakingAdjustedBillInfo();
                                    stockAdjustedBillRefInfo.MasterID = stockBillID;
                                    stockAdjustedBillRefInfo.Bill_No = inBill.Bill_No;
                                    stockAdjustedBillRefInfo.Bill_Type = ((int)StockAdjustedBillType.InBill).ToString("d");

                                    //添加一条记录 库存销售入出库单及库存盘点单入出库单对照关系
                                    if (!stockAdjustedBillRef.Insert(stockAdjustedBillRefInfo, tran.Transaction))
                                    {
                                        // Throwing instead of returning false sends control to the
                                        // inner catch, which rolls back and rethrows for the outer
                                        // wrapper.
                                        throw new Exception("记录本次库存调整与所生成的入出库单的对照关系失败！");
                                    }
                                }
                                #endregion
                            }
                            //盘亏入出库
                            if (outBillItems.Count > 0)
                            {
                                // The out section follows the same steps as the in section. It
                                // fills a header template, splits by Item_Count_PerBill, numbers
                                // and posts through ChargeItemOut, then writes reference rows of
                                // type OutBill.
                                OutBillInfo outBillInfo = new OutBillInfo();

                                #region 主单赋值

                                outBillInfo.Bill_No = string.Empty;
                                outBillInfo.In_Bill_No = "";
                                outBillInfo.Storage_Code = "";
                                outBillInfo.Storage_Name = "";
                                outBillInfo.Out_Class_Code = Enums.StockManage.Product.OutClass.盘亏出库_Code;//库存盘点
                                outBillInfo.Out_Class_Name = "盘亏出库";

                                // The shop itself is the receiver, with the fixed name 本店 and
                                // receiver type "9", matching the supplier fields of the in bill.
                                outBillInfo.Receiver_Code = shopCode;
                                outBillInfo.Receiver_Name = "本店";
                                outBillInfo.Receiver_Type = "9";

                                outBillInfo.Register_Code = operatorCode;
                                outBillInfo.Register_Name = operatorName;
                                outBillInfo.Register_Date = System.DateTime.Now;//登记日期

                                outBillInfo.Checker_Code = operatorCode;
                                outBillInfo.Checker_Name = operatorName;
                                outBillInfo.Check_Date = System.DateTime.Now;//审核日期

                                // As with in bills, the template total is zero and each split bill
                                // is given the sum of its own lines.
                                outBillInfo.Bill_Amount = 0;
                                outBillInfo.Print_Count = 0;
                                outBillInfo.Last_Print_Date = DateHelper.NULL_DATE;
                                outBillInfo.Status = ((int)BillStatus.Checked).ToString("d");

                                outBillInfo.Remark = "盘点单号：" + stockBillNo;
                                outBillInfo.Shop_Code = shopCode;
                                outBillInfo.Shop_Name = shopName;
                                outBillInfo.Items = outBillItems;

                                #endregion

                                #region 根据设置的每单包含项目数分割主单，获得分割后的主单集合（每单含项目数均匀分配）

                                #region 先计算分割后出入库单的数量，并预先定义和实例化，避免多次调用对象的属性，降低资源的浪费

                                List<OutBillInfo> outBillInfos = new List<OutBillInfo>();

                                // The same positive-value rule applies here. A zero
                                // Item_Count_PerBill throws DivideByZeroException on the modulo.
                                int itemCountPerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;//设置的每单包含的项目数
                                //分割后出入库单的数量，算法：总项目数÷每单包含的项目数=单据数（当余数不为0时，单据数加1）
                                int billsCount = outBillInfo.Items.Count % itemCountPerBill == 0 ? (outBillInfo.Items.Count / itemCountPerBill) : (outBillInfo.Items.Count / itemCountPerBill + 1);

                                //分割后要增加的出库明细由于出入库项目集合分割后的计数
                                int outDetailIndex = 0;

                                #endregion

                                // Same ceiling split as for in bills: 5 shortage lines at 2 per
                                // bill gives 3 bills holding 2, 2 and 1 lines.
                                for (int i = 0; i < billsCount; i++)
                                {
                                    OutBillInfo billInfo = outBillInfo.Clone(false);

                                    decimal amount = 0.0M;

                                    #region 设置每张入出库单要添加的项目，通过循环添加指定数目项目，如果数目小于最大项目数，则处理完

                                    for (int j = 0; j < itemCountPerBill; j++)
                                    {
                                        // outDetailIndex is shared across bills, so each shortage
                                        // line lands in exactly one out bill.
                                        if (outDetailIndex < outBillInfo.Items.Count)
                                        {
                                            BillItemInfo entity = outBillInfo.Items[outDetailIndex].Clone();

                                            billInfo.Items.Add(entity);
                                            amount += entity.Amount;
                                            outDetailIndex++;
                                        }
                                    }

                                    #endregion

                                    // Unlike surplus bills, this total is usually non-zero because
                                    // shortage lines carry the dictionary price.
                                    billInfo.Bill_Amount = amount;
                                    outBillInfos.Add(billInfo);
                                }

                                #endregion

                                #region 入出库

                                BillNoHelper billNoHelper = new BillNoHelper();
                                OutBill outBillObj = new OutBill();

                                foreach (OutBillInfo outBill in outBillInfos)
                                {
                                    // Kind "2" draws an out-bill number inside the same
                                    // transaction, immediately before each bill is posted.
                                    outBill.Bill_No = billNoHelper.GetNewBillNo(outBill.Shop_Code, "2", systemConfig, tran.Transaction);//出库单
                                    //出库
                                    if (!outBillObj.ChargeItemOut(outBill, tran.Transaction, out errorMsg))
                                    {
                                        // A failed out posting also rolls back any in bills posted
                                        // earlier in this call, because both used
                                        // tran.Transaction.
                                        tran.Rollback();
                                        return false;
                                    }
                                }
                                #endregion

                                #region 为本次库存盘点的出库单（每张或几张出库单）维护一条记录 库存销售入出库单及库存盘点单入出库单对照关系集合
                                // Out-bill reference rows are also written after every out bill is
                                // posted, with Bill_Type OutBill.
                                foreach (OutBillInfo outBill in outBillInfos)
                                {
                                    stockAdjustedBillRefInfo = new StocktakingAdjustedBillInfo();
                                    stockAdjustedBillRefInfo.MasterID = stockBillID;
                                    stockAdjustedBillRefInfo.Bill_No = outBill.Bill_No;
                                    stockAdjustedBillRefInfo.Bill_Type = ((int)StockAdjustedBillType.OutBill).ToString("d");

                                    //添加一条记录 库存销售入出库单及库存盘点单入出库单对照关系
                                    if (!stockAdjustedBillRef.Insert(stockAdjustedBillRefInfo, tran.Transaction))
                                    {
                                        // This throw rolls back the whole adjustment, including
                                        // the in bills already posted in this call.
                                        throw new Exception("记录本次库存调整与所生成的入出库单的对照关系失败！");
                                    }
                                }
                                #endregion
                            }

                        }

                        #endregion

                        #region 改变盘点主单相关数据属性

                        // Setting Is_Adjusted and Adjust_Type in the same transaction means the
                        // duplicate check above sees the flag only after Complete commits.
                        string markAdjustedSql = "UPDATE " + DBConfig.Tb_Prefix + "ChargeItem_Stocktaking_Master SET "
                            + "Is_Adjusted=" + ((int)(YesNo.Yes)).ToString("d") + ",Adjust_Type='" + adjustType + "' "
                            + "WHERE RID=" + stockBillID.ToString();

                        DBUtils.ExecuteNonQuery(markAdjustedSql, tran.Transaction);

                        #endregion

                        #region 增加操作日志

                        // Unlike the other lifecycle logs, this one is written through
                        // tran.Transaction and commits or rolls back with the adjustment. It
                        // records the operator stored on the bill, not the operatorCode argument.
                        StocktakingOprLogInfo oprLogEntity = new StocktakingOprLogInfo();
                        oprLogEntity.Stocktaking_BillID = stockBillInfo.RID;
                        oprLogEntity.Operator_Code = stockBillInfo.Operator_Code;
                        oprLogEntity.Operator_Name = stockBillInfo.Operator_Name;
                        oprLogEntity.Opr_Date = System.DateTime.Now;
                        oprLogEntity.Opr_IP = Net.GetClientIP();
                        oprLogEntity.Opr_Desc = "矫正了库存。";
                        // errorMsg is passed to this log write, so on success the caller receives
                        // whatever that call set.
                        oprLogObj.Add(oprLogEntity, tran.Transaction, out errorMsg);

                        #endregion

                        // Reached only after every posting, reference row, flag update and log
                        // write above has returned without failing.
                        tran.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any exception inside the transaction, including the reference-row
                        // failures thrown above, is rolled back here and rethrown to the outer
                        // catch.
                        tran.Rollback();
                        throw;
                    }
                }//using
            }
            catch (Exception ex)
            {
                // The rethrown exception gets the AdjustStock prefix here, like the wrapping in
                // the other public methods.
                throw new Exception(CODE_PATH + "AdjustStock(...):" + ex.Message);
            }
        }

        #endregion

    }
}
