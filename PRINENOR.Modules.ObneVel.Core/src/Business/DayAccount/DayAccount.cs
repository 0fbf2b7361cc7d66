/*
 * Business layer for daily settlement: a master record, its detail rows, and the CZ, JCK, XF and
 * TX settlement steps with their _CX reversals. Add and DayAccountCX each open a
 * TransactionWrapper, run their steps in a fixed order on db.Transaction, and call Complete only
 * when every step has finished. On any exception they call Rollback and rethrow, and the outer
 * catch adds the CODE_PATH prefix. GetEntity loads detail rows on request, and the GetList
 * overloads map master rows into entities through a shared row converter. The remaining methods
 * pass DataTables, counts and totals straight through.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.DataAccess.DayAccount;
using PRINENOR.Modules.ObneVel.Core.Model.DayAccount;

namespace PRINENOR.Modules.ObneVel.Core.Business.DayAccount
{
    /// <summary>
    /// 日结账主记录(DayAccount业务逻辑层)
    /// </summary>
    public class DayAccount
    {
        //代码路径
        private const string CODE_PATH = "Core.DayAccount.";

        /// <summary>
        /// Master-table access object; besides the plain reads it runs the CZ, JCK, XF and TX
        /// settlement calls and their _CX reversals.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.DayAccount.DayAccount dayAccountObj;
        /// <summary>
        /// Detail-table access object, written in Add and read in GetEntity when details are
        /// requested.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.DayAccount.DayAccountItem dayAccountItemObj;

        public DayAccount()
        {
            dayAccountObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.DayAccount.DayAccount();
            dayAccountItemObj = new DataAccess.DayAccount.DayAccountItem();
        }

        /// <summary>
        /// 插入结账记录
        /// </summary>
        /// <param name="entity">日结账主记录实体</param>
        /// <param name="dtPointString">各收银机结账日期</param>
        /// <param name="errorMsg">出错时返回错误信息</param>
        /// <param name="args">其它参数</param>
        /// <returns>成功为true，反之为false</returns>
        public bool Add(DayAccountInfo entity, string dtPointString, out string errorMsg, params object[] args)
        {
            // errorMsg is only ever set to null; every failure reaches the caller as an exception.
            errorMsg = null;
            try
            {
                using (TransactionWrapper db = new TransactionWrapper())
                {
                    try
                    {
                        // Every write below is given db.Transaction, and the catch calls Rollback
                        // if any step throws.
                        db.BeginTrans();

                        // This key is set by the master insert and then serves as the link for
                        // every detail row and as the first argument of all four settlement calls.
                        // A new master key of 88 gives each item MasterID 88.
                        int dayAccountID = 0;
                        //1、插入结账主记录
                        if (!this.dayAccountObj.Insert(entity, db.Transaction, out dayAccountID))
                        {
                            // A false insert result is turned into an exception so the catch rolls
                            // back; Add never returns false.
                            throw new Exception("插入日结账主记录失败！");
                        }

                        //2、插入结账明细
                        foreach (DayAccountItemInfo itemEntity in entity.Items)
                        {
                            // Details are inserted only after the master exists, since each needs
                            // its key.
                            itemEntity.MasterID = dayAccountID;
                            if (!this.dayAccountItemObj.Insert(itemEntity, db.Transaction))
                            {
                                throw new Exception("插入日结账明细记录失败！");
                            }
                        }

                        //3、新增储值临时记录
                        this.dayAccountObj.CZ_SettleAccount(dayAccountID, entity.Operator_Code, entity.Shop_Code, dtPointString, db.Transaction);
                        //4、新增积储存临时记录
                        this.dayAccountObj.JCK_SettleAccount(dayAccountID, entity.Operator_Code, entity.Shop_Code, dtPointString, db.Transaction);
                        //5、新增消费临时记录
                        this.dayAccountObj.XF_SettleAccount(dayAccountID, entity.Operator_Code, entity.Shop_Code, dtPointString, db.Transaction);
                        //6、新增提现临时记录
                        this.dayAccountObj.TX_SettleAccount(dayAccountID, entity.Operator_Code, entity.Shop_Code, dtPointString, db.Transaction);

                        // Complete is reached only after the master, every detail row and the four
                        // settlement calls (CZ, JCK, XF, TX, in that order) have run without
                        // throwing. The settlement calls' return values are not checked, so only
                        // an exception from one of them prevents Complete.
                        db.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        // Rollback is called for whichever step failed. The bare throw then passes
                        // the same exception to the outer catch, which rewraps its message.
                        db.Rollback();
                        throw;
                    }
                    finally
                    {
                        db.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // The final message carries the inner text. For example, when a detail insert
                // fails, the result is "Core.DayAccount.DayAccount.Add(...):插入日结账明细记录失败！".
                throw new Exception(CODE_PATH + "DayAccount.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据结账记录键值撤销结账
        /// </summary>
        /// <param name="dayAccountID">结账记录键值</param>
        /// <param name="errorMsg">出错时返回错误信息</param>
        /// <param name="args">其它参数</param>
        /// <returns>成功为true，反之为false</returns>
        public bool DayAccountCX(int dayAccountID, out string errorMsg, params object[] args)
        {
            // As in Add, errorMsg stays null and failures surface as exceptions.
            errorMsg = null;
            try
            {
                using (TransactionWrapper db = new TransactionWrapper())
                {
                    try
                    {
                        // The reversal runs in its own transaction: the master reversal first,
                        // then the four _CX calls in the same CZ, JCK, XF, TX order that Add used.
                        db.BeginTrans();

                        //1、撤销结账主记录
                        if (!this.dayAccountObj.SettleAccount_CX(dayAccountID, db.Transaction))
                        {
                            // A false master reversal aborts before any of the four _CX calls run,
                            // because the exception jumps straight to Rollback.
                            throw new Exception("撤销结账主记录失败！");
                        }

                        //2、更新储值临时记录
                        this.dayAccountObj.CZ_SettleAccount_CX(dayAccountID, db.Transaction);
                        //3、更新积储存临时记录
                        this.dayAccountObj.JCK_SettleAccount_CX(dayAccountID, db.Transaction);
                        //4、更新消费临时记录
                        this.dayAccountObj.XF_SettleAccount_CX(dayAccountID, db.Transaction);
                        //5、更新提现临时记录
                        this.dayAccountObj.TX_SettleAccount_CX(dayAccountID, db.Transaction);

                        // This is reached only when all five reversal steps ran without throwing;
                        // the four _CX calls' results are not checked.
                        db.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        db.Rollback();
                        throw;
                    }
                    finally
                    {
                        db.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.DayAccountCX(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据结账记录键值得到结账记录实体
        /// </summary>
        /// <param name="rID">结账记录键值</param>
        /// <param name="isLasy">是否懒于加载字段</param>
        /// <returns>结账记录实体</returns>
        public DayAccountInfo GetEntity(int rID, bool isLasy)
        {
            try
            {
                // With isLasy true, the entity is returned as the lookup built it and no detail
                // query runs. With false, one extra query loads its detail rows.
                DayAccountInfo entity = dayAccountObj.GetEntity(rID);
                if (!isLasy)
                {
                    // Details are matched and ordered as MasterID=rID with ascending RID; rID 88
                    // gives the filter "MasterID=88".
                    DataTable dtb = dayAccountItemObj.GetDataList("MasterID=" + rID.ToString(), "RID ASC");
                    List<DayAccountItemInfo> items = new List<DayAccountItemInfo>();
                    DayAccountItemInfo newEntity = null;
                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        newEntity = new DayAccountItemInfo();
                        DataRow row = dtb.Rows[i];
                        // Columns holding DBNull are skipped, leaving that property at the new
                        // item's initial value.
                        if (row["RID"] != System.DBNull.Value)
                        {
                            newEntity.RID = Convert.ToInt32(row["RID"]);
                        }
                        if (row["MasterID"] != System.DBNull.Value)
                        {
                            newEntity.MasterID = Convert.ToInt32(row["MasterID"]);
                        }
                        if (row["PayType_Code"] != System.DBNull.Value)
                        {
                            newEntity.PayType_Code = row["PayType_Code"].ToString();
                        }
                        if (row["PayType_Name"] != System.DBNull.Value)
                        {
                            newEntity.PayType_Name = row["PayType_Name"].ToString();
                        }
                        if (row["Yj_Amount"] != System.DBNull.Value)
                        {
                            newEntity.Yj_Amount = Convert.ToDecimal(row["Yj_Amount"]);
                        }
                        if (row["Biz_Type"] != System.DBNull.Value)
                        {
                            newEntity.Biz_Type = row["Biz_Type"].ToString();
                        }
                        items.Add(newEntity);
                    }
                    // The loaded list replaces whatever Items the lookup set. An entity with no
                    // detail rows gets an empty list.
                    entity.Items = items;
                }
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到DayAccount表中符合查询条件的记录
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>DayAccount表中符合查询条件的记录</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The DataTable comes straight from the data-access layer, with no mapping into
                // entities.
                return this.dayAccountObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到DayAccount表的其中一页符合查询条件的记录
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页的记录个数</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>DayAccount表的其中一页符合查询条件的记录</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The data-access layer chooses the page; currPage and pageSize pass through
                // unchecked.
                return this.dayAccountObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件得到DayAccount表的记录个数
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <returns>DayAccount表的记录个数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count uses the same filter text as the list overloads, so it matches the
                // number of rows they would return unpaged.
                return this.dayAccountObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// This uses the same filter and order as GetDataList, but each row is converted into a
        /// DayAccountInfo by ConvertDataTableToEntityList.
        /// </summary>
        public List<DayAccountInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = dayAccountObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// In this paged variant, the data-access layer picks the page and the same converter then
        /// maps its rows.
        /// </summary>
        public List<DayAccountInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = dayAccountObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetList(...):" + ex.Message);
            }
        }

        
        /// <summary>
        /// Builds one DayAccountInfo per row in table order, and an empty table gives an empty
        /// list. Every column read below must exist in dtb, or the row indexer throws and the
        /// calling GetList rewraps the error.
        /// </summary>
        private List<DayAccountInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<DayAccountInfo> items = new List<DayAccountInfo>();
            DayAccountInfo newEntity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                newEntity = new DayAccountInfo();
                DataRow row = dtb.Rows[i];
                if (row["RID"] != System.DBNull.Value)
                {
                    newEntity.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["SettleAccount_Date"] != System.DBNull.Value)
                {
                    // SettleAccount_Date is kept as text via ToString, while
                    // SettleAccount_DateTime further down goes through Convert.ToDateTime.
                    newEntity.SettleAccount_Date = row["SettleAccount_Date"].ToString();
                }
                if (row["Shop_Code"] != System.DBNull.Value)
                {
                    newEntity.Shop_Code = row["Shop_Code"].ToString();
                }
                if (row["Shop_Name"] != System.DBNull.Value)
                {
                    newEntity.Shop_Name = row["Shop_Name"].ToString();
                }
                if (row["Operator_Code"] != System.DBNull.Value)
                {
                    newEntity.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != System.DBNull.Value)
                {
                    newEntity.Operator_Name = row["Operator_Name"].ToString();
                }
                if (row["Charge_Amount"] != System.DBNull.Value)
                {
                    // Amount columns are read with Convert.ToDecimal and the count columns further
                    // down with Convert.ToInt32; a NULL in any of them leaves the property unset.
                    newEntity.Charge_Amount = Convert.ToDecimal(row["Charge_Amount"]);
                }
                if (row["Refund_Amount"] != System.DBNull.Value)
                {
                    newEntity.Refund_Amount = Convert.ToDecimal(row["Refund_Amount"]);
                }
                if (row["Discount_Amount"] != System.DBNull.Value)
                {
                    newEntity.Discount_Amount = Convert.ToDecimal(row["Discount_Amount"]);
                }
                if (row["Donate_Amount"] != System.DBNull.Value)
                {
                    newEntity.Donate_Amount = Convert.ToDecimal(row["Donate_Amount"]);
                }
                if (row["Czsk_Amount"] != System.DBNull.Value)
                {
                    newEntity.Czsk_Amount = Convert.ToDecimal(row["Czsk_Amount"]);
                }
                if (row["Cztk_Amount"] != System.DBNull.Value)
                {
                    newEntity.Cztk_Amount = Convert.ToDecimal(row["Cztk_Amount"]);
                }
                if (row["Xfsk_Amount"] != System.DBNull.Value)
                {
                    newEntity.Xfsk_Amount = Convert.ToDecimal(row["Xfsk_Amount"]);
                }
                if (row["Xftk_Amount"] != System.DBNull.Value)
                {
                    newEntity.Xftk_Amount = Convert.ToDecimal(row["Xftk_Amount"]);
                }
                if (row["Jckxssk_Amount"] != System.DBNull.Value)
                {
                    newEntity.Jckxssk_Amount = Convert.ToDecimal(row["Jckxssk_Amount"]);
                }
                if (row["Jckxstk_Amount"] != System.DBNull.Value)
                {
                    newEntity.Jckxstk_Amount = Convert.ToDecimal(row["Jckxstk_Amount"]);
                }
                if (row["Czsk_Count"] != System.DBNull.Value)
                {
                    newEntity.Czsk_Count = Convert.ToInt32(row["Czsk_Count"]);
                }
                if (row["Cztk_Count"] != System.DBNull.Value)
                {
                    newEntity.Cztk_Count = Convert.ToInt32(row["Cztk_Count"]);
                }
                if (row["Xfsk_Count"] != System.DBNull.Value)
                {
                    newEntity.Xfsk_Count = Convert.ToInt32(row["Xfsk_Count"]);
                }
                if (row["Xftk_Count"] != System.DBNull.Value)
                {
                    newEntity.Xftk_Count = Convert.ToInt32(row["Xftk_Count"]);
                }
                if (row["Jckxssk_Count"] != System.DBNull.Value)
                {
                    newEntity.Jckxssk_Count = Convert.ToInt32(row["Jckxssk_Count"]);
                }
                if (row["Jckxstk_Count"] != System.DBNull.Value)
                {
                    newEntity.Jckxstk_Count = Convert.ToInt32(row["Jckxstk_Count"]);
                }
                if (row["Yj_Cash"] != System.DBNull.Value)
                {
                    // Yj_Cash through Yj_PointCard are seven decimal columns, each copied into the
                    // property of the same name.
                    newEntity.Yj_Cash = Convert.ToDecimal(row["Yj_Cash"]);
                }
                if (row["Yj_MasterCard"] != System.DBNull.Value)
                {
                    newEntity.Yj_MasterCard = Convert.ToDecimal(row["Yj_MasterCard"]);
                }
                if (row["Yj_DebitCard"] != System.DBNull.Value)
                {
                    newEntity.Yj_DebitCard = Convert.ToDecimal(row["Yj_DebitCard"]);
                }
                if (row["Yj_Weixin"] != System.DBNull.Value)
                {
                    newEntity.Yj_Weixin = Convert.ToDecimal(row["Yj_Weixin"]);
                }
                if (row["Yj_Zhifubao"] != System.DBNull.Value)
                {
                    newEntity.Yj_Zhifubao = Convert.ToDecimal(row["Yj_Zhifubao"]);
                }
                if (row["Yj_Huiyuanka"] != System.DBNull.Value)
                {
                    newEntity.Yj_Huiyuanka = Convert.ToDecimal(row["Yj_Huiyuanka"]);
                }
                if (row["Yj_PointCard"] != System.DBNull.Value)
                {
                    newEntity.Yj_PointCard = Convert.ToDecimal(row["Yj_PointCard"]);
                }
                if (row["Remark"] != System.DBNull.Value)
                {
                    newEntity.Remark = row["Remark"].ToString();
                }
                if (row["SettleAccount_DateTime"] != System.DBNull.Value)
                {
                    // Convert.ToDateTime throws if the value cannot be read as a date. That
                    // exception leaves the loop and is rewrapped by the calling GetList.
                    newEntity.SettleAccount_DateTime = Convert.ToDateTime(row["SettleAccount_DateTime"]);
                }
                if (row["Status"] != System.DBNull.Value)
                {
                    newEntity.Status = row["Status"].ToString();
                }
                items.Add(newEntity);
            }
            return items;
        }
        
        /// <summary>
        /// 根据条件得到DayAccount表总计
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="totalCharges">总综合消费金额</param>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            try
            {
                // Only one total, totalCharges, is computed, by the data-access layer over the
                // rows that match sqlFilter.
                this.dayAccountObj.GetTotalCharges(sqlFilter, out totalCharges);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DayAccount.GetTotalCharges(...):" + ex.Message);
            }
        }
    }
}
