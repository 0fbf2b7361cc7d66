/*
 * Business layer for daily settlement records, each made of a master row and detail rows by
 * payment type. Add runs in one transaction: it inserts the master and gets its new ID, inserts
 * each detail with that ID as MasterID, then makes four calls that tag recharge, count-card
 * consumption, consumption and card-refund records with the ID. DayAccountCX reverses the master
 * and the four taggings in one transaction. The read methods turn DataTable rows into
 * DayAccountInfo objects, skipping DBNull columns. GetEntity can also load the detail rows. Every
 * public method rewraps exceptions with CODE_PATH and a method label.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.DayAccount;
using PRINENOR.Modules.Membershop.Core.DataAccess.DayAccount;

namespace PRINENOR.Modules.Membershop.Core.Business.DayAccount
{
    /// <summary>
    /// 日结账
    /// </summary>
    public class DayAccount
    {
        private const string CODE_PATH = "Core.DayAccount.";

        /// <summary>
        /// Data object for master settlement rows and for the tagging and reversal calls; created
        /// once in the constructor.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.DayAccount.DayAccount dayAccountObj;
        /// <summary>
        /// Data object for detail rows, used by Add to insert items and by GetEntity to list them.
        /// </summary>
        private DayAccountItem dayAccountItemObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DayAccount()
        {
            dayAccountObj = new PRINENOR.Modules.Membershop.Core.DataAccess.DayAccount.DayAccount();
            dayAccountItemObj = new DayAccountItem();
        }

        /// <summary>
        /// 插入日结账
        /// </summary>
        /// <param name="entity">日结账实体</param>
        /// <param name="dtPointString">结账时间点</param>
        /// <returns>成功状态</returns>
        public bool Add(DayAccountInfo entity, string dtPointString,out string errorMsg, params object[] args)
        {
            // errorMsg is set to null here and never assigned again, so failures reach the caller
            // only as exceptions.
            errorMsg = null;

            // Filled by the master Insert through its out parameter, then reused as MasterID for
            // each detail and as the tag for the four settle calls.
            int dayAccountID;

            try
            {
                // Every step below uses tw.Transaction, so the master, its details and the four
                // taggings are committed together at Complete or undone together by Rollback.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();
                        //先插入主记录
                        dayAccountID = 0;
                        // The master must be inserted first, because the detail rows and tagging
                        // calls all need the ID it returns.
                        bool rInsert = dayAccountObj.Insert(entity, tw.Transaction, out dayAccountID);

                        // A false return is turned into an exception, so the inner catch rolls
                        // back before anything else is written.
                        if (!rInsert)
                        {
                            throw new Exception("插入日结账主记录失败！");
                        }

                        //循环插入明细记录
                        foreach(DayAccountItemInfo dayAccountItemInfoItem in entity.Items)
                        {
                            // This writes into the caller's own item objects, which keep the new
                            // MasterID even if the transaction is later rolled back.
                            dayAccountItemInfoItem.MasterID = dayAccountID;

                            bool rInsertItem = dayAccountItemObj.Insert(dayAccountItemInfoItem, tw.Transaction);
                            // One failed detail aborts the whole settlement. An earlier detail or
                            // master row is not left behind, because the catch rolls back.
                            if (!rInsertItem)
                            {
                                throw new Exception("插入日结账明细记录失败！");
                            }
                        }

                        //充值——列出所有充值记录（增加相应的日结账记录ID）
                        dayAccountObj.CZ_SettleAccount(dayAccountID
                            , entity.Operator_Code
                            , entity.Shop_Code
                            , dtPointString
                            , tw.Transaction);
                        
                        //计次卡消费——列出所有计次卡消费记录（增加相应的日结账记录ID）
                        dayAccountObj.JCK_SettleAccount(dayAccountID
                            , entity.Operator_Code
                            , entity.Shop_Code
                            , dtPointString
                            , tw.Transaction);

                        //消费——列出所有消费记录（增加相应的日结账记录ID）
                        dayAccountObj.XF_SettleAccount(dayAccountID
                            , entity.Operator_Code
                            , entity.Shop_Code
                            , dtPointString
                            , tw.Transaction);
                        
                        //退卡——列出所有退卡记录（增加相应的日结账记录ID）
                        dayAccountObj.TX_SettleAccount(dayAccountID
                            , entity.Operator_Code
                            , entity.Shop_Code
                            , dtPointString
                            , tw.Transaction);

                        // Reached only when the master, every detail and all four tagging calls
                        // ran without throwing.
                        tw.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Rollback runs before the rethrow, so the outer catch rewraps an
                        // exception whose writes have already been undone.
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        // Dispose runs on both the success and failure paths.
                        tw.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner message is kept, for example the master-insert failure text, behind
                // CODE_PATH and the method label.
                throw new Exception(CODE_PATH + "DayAccount.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 撤销——结账
        /// </summary>
        public bool DayAccountCX(int dayAccountID, out string errorMsg, params object[] args)
        {
            // As in Add, errorMsg stays null and failures surface as exceptions.
            errorMsg = null;

            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {//注意：没有撤销“明细记录”！
                        tw.BeginTrans();
                        //先撤销主记录
                        bool isMasterReversed = dayAccountObj.SettleAccount_CX(dayAccountID, tw.Transaction);

                        // If the master reversal returns false, the method throws before any of
                        // the four record reversals run, and the transaction is rolled back.
                        if (!isMasterReversed)
                        {
                            throw new Exception("撤销结账主记录失败！");
                        }

                        //充值——撤销
                        dayAccountObj.CZ_SettleAccount_CX(dayAccountID
                            , tw.Transaction);

                        //计次卡消费——撤销
                        dayAccountObj.JCK_SettleAccount_CX(dayAccountID
                            , tw.Transaction);

                        //消费——撤销
                        dayAccountObj.XF_SettleAccount_CX(dayAccountID
                            , tw.Transaction);

                        //退卡——撤销
                        dayAccountObj.TX_SettleAccount_CX(dayAccountID
                            , tw.Transaction);

                        // Commit is reached only after the master reversal and all four record
                        // reversals finished without throwing.
                        tw.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Undo the partial reversal, then rethrow for the outer wrapper.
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
                throw new Exception(CODE_PATH + "DayAccount.DayAccountCX(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="rID">日结账记录ID</param>
        /// <returns>实体</returns>
        public DayAccountInfo GetEntity(int rID, bool isLasy)
        {
            try
            {
                // The master comes from the data layer as is; when isLasy is true, its Items are
                // whatever that call set.
                DayAccountInfo dayAccountInfo = dayAccountObj.GetEntity(rID);

                //如果非惰性模式

                if (!isLasy)
                {
                    // rID is an int, so the filter text is just digits, for example MasterID=17.
                    // Details come back in ascending RID order.
                    DataTable dtbChild = dayAccountItemObj.GetDataList("MasterID=" + rID.ToString(),"RID ASC");

                    List<DayAccountItemInfo> items = new List<DayAccountItemInfo>();

                    DayAccountItemInfo item = null;
                    // A new DayAccountItemInfo is made per row. A DBNull column leaves that
                    // property at its default instead of throwing in Convert.
                    for (int i = 0; i < dtbChild.Rows.Count; i++)
                    {
                        item = new DayAccountItemInfo();
                        DataRow row = dtbChild.Rows[i];

                        if (row["RID"] != DBNull.Value)
                        {
                            item.RID = Convert.ToInt32(row["RID"]);
                        }



                        if (row["MasterID"] != DBNull.Value)
                        {
                            item.MasterID = Convert.ToInt32(row["MasterID"]);
                        }



                        if (row["PayType_Code"] != DBNull.Value)
                        {
                            item.PayType_Code = row["PayType_Code"].ToString();
                        }



                        if (row["PayType_Name"] != DBNull.Value)
                        {
                            item.PayType_Name = row["PayType_Name"].ToString();
                        }



                        // Yj_Amount is read as decimal and the code columns as strings.
                        if (row["Yj_Amount"] != DBNull.Value)
                        {
                            item.Yj_Amount = Convert.ToDecimal(row["Yj_Amount"]);
                        }



                        if (row["Biz_Type"] != DBNull.Value)
                        {
                            item.Biz_Type = row["Biz_Type"].ToString();
                        }

                        items.Add(item);
                    }

                    // Items is replaced by the freshly built list, which is empty when the master
                    // has no detail rows.
                    dayAccountInfo.Items = items;

                }

                return dayAccountInfo;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取满足指定条件的数据列表
        /// </summary>
        /// <param name="sqlFilter">限定条件SQL语句</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and ordering are passed through as raw SQL text.
                return dayAccountObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取满足指定条件的列表（分页）
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序字段（及排序方式）</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging semantics, such as whether currPage starts at 0 or 1, are decided by the
                // data layer and passed on unchanged.
                return dayAccountObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取满足指定条件的记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts rows for the same kind of filter, for use alongside the paged GetDataList
                // or GetList to work out page totals.
                return dayAccountObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="sqlCondition">限定条件SQL语句</param>
        /// <returns>实体列表</returns>
        public List<DayAccountInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // GetList is the typed form of GetDataList: same query, then every row is mapped
                // by ConvertDataTableToEntityList.
                DataTable dtb = dayAccountObj.GetDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体列表（分页）
        /// </summary>
        /// <param name="currPage">当前页号</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<DayAccountInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged variant: only the rows of the requested page are converted to entities.
                DataTable dtb = dayAccountObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集转换为实体集
        /// </summary>
        /// <param name="dtb">数据集</param>
        private List<DayAccountInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one new DayAccountInfo per row in table order, so an empty table gives an
            // empty list. Each column is read by name, so a result set without one of these
            // columns makes the DataRow indexer throw.
            List<DayAccountInfo> entityList = new List<DayAccountInfo>();
            DayAccountInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new DayAccountInfo();
                DataRow row = dtb.Rows[i];

                // Each column is copied only when it is not DBNull, so a null value leaves the
                // property at its default.
                if (row["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(row["RID"]);
                }



                if (row["SettleAccount_Date"] != DBNull.Value)
                {
                    // SettleAccount_Date is kept as the column's string form, while
                    // SettleAccount_DateTime further down is converted to a DateTime.
                    entity.SettleAccount_Date = row["SettleAccount_Date"].ToString();
                }



                if (row["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = row["Shop_Code"].ToString();
                }



                if (row["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = row["Shop_Name"].ToString();
                }



                if (row["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = row["Operator_Code"].ToString();
                }



                if (row["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = row["Operator_Name"].ToString();
                }



                // Amount columns go through Convert.ToDecimal, so a numeric or numeric-string
                // value is accepted.
                if (row["Charge_Amount"] != DBNull.Value)
                {
                    entity.Charge_Amount = Convert.ToDecimal(row["Charge_Amount"]);
                }



                if (row["Refund_Amount"] != DBNull.Value)
                {
                    entity.Refund_Amount = Convert.ToDecimal(row["Refund_Amount"]);
                }



                if (row["Discount_Amount"] != DBNull.Value)
                {
                    entity.Discount_Amount = Convert.ToDecimal(row["Discount_Amount"]);
                }



                if (row["Donate_Amount"] != DBNull.Value)
                {
                    entity.Donate_Amount = Convert.ToDecimal(row["Donate_Amount"]);
                }



                if (row["Czsk_Amount"] != DBNull.Value)
                {
                    entity.Czsk_Amount = Convert.ToDecimal(row["Czsk_Amount"]);
                }



                if (row["Cztk_Amount"] != DBNull.Value)
                {
                    entity.Cztk_Amount = Convert.ToDecimal(row["Cztk_Amount"]);
                }



                if (row["Xfsk_Amount"] != DBNull.Value)
                {
                    entity.Xfsk_Amount = Convert.ToDecimal(row["Xfsk_Amount"]);
                }



                if (row["Xftk_Amount"] != DBNull.Value)
                {
                    entity.Xftk_Amount = Convert.ToDecimal(row["Xftk_Amount"]);
                }



                if (row["Jckxssk_Amount"] != DBNull.Value)
                {
                    entity.Jckxssk_Amount = Convert.ToDecimal(row["Jckxssk_Amount"]);
                }



                if (row["Jckxstk_Amount"] != DBNull.Value)
                {
                    entity.Jckxstk_Amount = Convert.ToDecimal(row["Jckxstk_Amount"]);
                }



                // Count columns go through Convert.ToInt32.
                if (row["Czsk_Count"] != DBNull.Value)
                {
                    entity.Czsk_Count = Convert.ToInt32(row["Czsk_Count"]);
                }



                if (row["Cztk_Count"] != DBNull.Value)
                {
                    entity.Cztk_Count = Convert.ToInt32(row["Cztk_Count"]);
                }



                if (row["Xfsk_Count"] != DBNull.Value)
                {
                    entity.Xfsk_Count = Convert.ToInt32(row["Xfsk_Count"]);
                }



                if (row["Xftk_Count"] != DBNull.Value)
                {
                    entity.Xftk_Count = Convert.ToInt32(row["Xftk_Count"]);
                }



                if (row["Jckxssk_Count"] != DBNull.Value)
                {
                    entity.Jckxssk_Count = Convert.ToInt32(row["Jckxssk_Count"]);
                }



                if (row["Jckxstk_Count"] != DBNull.Value)
                {
                    entity.Jckxstk_Count = Convert.ToInt32(row["Jckxstk_Count"]);
                }



                // The Yj_ columns are read as decimals, each into the property of the same name.
                if (row["Yj_Cash"] != DBNull.Value)
                {
                    entity.Yj_Cash = Convert.ToDecimal(row["Yj_Cash"]);
                }



                if (row["Yj_MasterCard"] != DBNull.Value)
                {
                    entity.Yj_MasterCard = Convert.ToDecimal(row["Yj_MasterCard"]);
                }



                if (row["Yj_DebitCard"] != DBNull.Value)
                {
                    entity.Yj_DebitCard = Convert.ToDecimal(row["Yj_DebitCard"]);
                }


                if (row["Yj_Weixin"] != DBNull.Value)
                {
                    entity.Yj_Weixin = Convert.ToDecimal(row["Yj_Weixin"]);
                }


                if (row["Yj_Zhifubao"] != DBNull.Value)
                {
                    entity.Yj_Zhifubao = Convert.ToDecimal(row["Yj_Zhifubao"]);
                }

                if (row["Yj_Huiyuanka"] != DBNull.Value)
                {
                    entity.Yj_Huiyuanka = Convert.ToDecimal(row["Yj_Huiyuanka"]);
                }

                if (row["Yj_PointCard"] != DBNull.Value)
                {
                    entity.Yj_PointCard = Convert.ToDecimal(row["Yj_PointCard"]);
                }

                if (row["Remark"] != DBNull.Value)
                {
                    entity.Remark = row["Remark"].ToString();
                }



                if (row["SettleAccount_DateTime"] != DBNull.Value)
                {
                    // Convert.ToDateTime accepts either a DateTime value or a parsable string from
                    // the column.
                    entity.SettleAccount_DateTime = Convert.ToDateTime(row["SettleAccount_DateTime"]);
                }



                if (row["Status"] != DBNull.Value)
                {
                    // Status is copied as text without any mapping.
                    entity.Status = row["Status"].ToString();
                }


                entityList.Add(entity);
            }
            // Entities are returned in the row order of the source table, so any ordering comes
            // from the orderBy used in the query.
            return entityList;
        }

        /// <summary>
        /// 账号充值[账单的合计值]
        /// </summary>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            try
            {
                // The out value is set by the data layer; if that call throws, the exception is
                // rewrapped and the caller never reads totalCharges.
                dayAccountObj.GetTotalCharges(sqlFilter, out totalCharges);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetTotalCharges(...):" + ex.Message);
            }
        }
    }
}
