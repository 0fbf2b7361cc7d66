/*
 * Business layer for sale activities and their three rule kinds: donate amount, donate points and
 * discount amount. Each method passes the call to a data access object created in the constructor
 * and turns any failure into a new Exception whose message is CODE_PATH, a method label and the
 * caught message. Add and Update check the activity name for duplicates first. The rule update
 * methods replace an activity's rules and set its enable column inside one TransactionWrapper, and
 * the Get methods turn DataTable rows into info objects, copying only non-null columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Membershop.Core.DataAccess.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    /// <summary>
    /// 营销活动业务对象
    /// </summary>
    public class SaleActivity
    {
        //异常字符
        const string CODE_PATH = "Core.SaleActivity.";

        //数据操作对象
        private PRINENOR.Modules.Membershop.Core.DataAccess.Sale.Activity.SaleActivity saleActivityObj = null;
        /// <summary>
        /// One data access object per rule table; each SaleActivity instance owns its own set,
        /// built in the constructor.
        /// </summary>
        private SADonateAmountRule donateAmountRuleObj = null;
        private SADonatePointRule donatePointRuleObj = null;
        private SADiscountAmountRule discountAmountRuleObj = null;

        /// <summary>
        /// 初始化类
        /// </summary>
        public SaleActivity()
        {
            saleActivityObj = new DataAccess.Sale.Activity.SaleActivity();
            donateAmountRuleObj = new SADonateAmountRule();
            donatePointRuleObj = new SADonatePointRule();
            // All four data access objects exist before any other method runs, so none of the
            // methods checks them for null.
            discountAmountRuleObj = new SADiscountAmountRule();
        }

        #region 添加、修改、删除、状态变更

        /// <summary>
        /// 添加的营销活动
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="strategyCode"></param>
        /// <returns>返回是否成功或者已经存在</returns>
        public bool Add(SaleActivityInfo entity, out string strategyCode, out string errorMsg, params object[] args)
        {
            // Both out values stay null unless set below. errorMsg is set only for a duplicate
            // name, so a false result with a null errorMsg means Insert itself returned false.
            strategyCode = null;
            errorMsg = null;

            try
            {
                // ExistsByName goes through this class's own wrapper, so its failure message ends
                // up nested inside Add's, as in CODE_PATH + "SaleActivity.Add(...):" followed by
                // CODE_PATH + "SaleActivity.ExistsByName(...):" and the data access message.
                if (this.ExistsByName(entity.Activity_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Activity_Name + "]的营销活动！";
                    return false;
                }

                // The new code comes from DBUtils.GetMaxValue over Activity_Code in the prefixed
                // Sale_Activities table. It is written to the entity and to the out value before
                // Insert runs, so the caller gets the code even when Insert returns false.
                entity.Activity_Code = PRINENOR.Modules.Membershop.Core.DataAccess.DBUtils.GetMaxValue(Config.DBConfig.Tb_Prefix + "Sale_Activities", "Activity_Code", true).ToString();
                strategyCode = entity.Activity_Code;

                return saleActivityObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only the caught exception's message text goes into the new exception; its type
                // and stack are not carried over.
                throw new Exception(CODE_PATH + "SaleActivity.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除营销活动和对应的规则
        /// </summary>
        /// <param name="activity_Code">营销编码</param>
        /// <returns></returns>
        public bool Delete(string activity_Code, out string errorMsg, params object[] args)
        {
            // errorMsg is always null on return; the result is whatever the data access Delete
            // reports for this code.
            errorMsg = null;

            try
            {
                return saleActivityObj.Delete(activity_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改营销活动
        /// </summary>
        /// <param name="entity">实体数据</param>
        /// <param name="oldName">修改前的名称</param>
        /// <returns>返回是否修改成功或名称已经存在</returns>
        public bool Update(SaleActivityInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The name check runs only when the name has changed, so saving an activity under
                // its own name is not seen as a duplicate. Example: renaming A to B fails when B
                // exists, while keeping A skips the check.
                if (entity.Activity_Name != oldName && this.ExistsByName(entity.Activity_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Activity_Name + "]的营销活动！";
                    return false;
                }

                return saleActivityObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 营销活动状态变更
        /// </summary>
        /// <param name="key">营销编码的值</param>
        /// <param name="value">状态的值</param>
        /// <returns>返回是否成功</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key and value are handed to the data access UpdateStatus as they are; this layer
                // checks neither of them.
                return saleActivityObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.UpdateStatus(...):" + ex.Message);
            }
        }

        #endregion

        #region 查询方法

        /// <summary>
        /// 营销活动编码是否存在
        /// </summary>
        /// <param name="activity_Code">营销编码值</param>
        /// <returns>返回是否存在</returns>
        public bool ExistsByID(string activity_Code)
        {
            try
            {
                return saleActivityObj.ExistsByID(activity_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 营销活动名称是否存在
        /// </summary>
        /// <param name="strategy_Name">营销活动名称值</param>
        /// <returns>返回是否存在</returns>
        public bool ExistsByName(string strategy_Name)
        {
            try
            {
                // Add and Update both call this before writing, and a failure here shows up
                // wrapped twice in their messages.
                return saleActivityObj.ExistsByName(strategy_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据营销编码获取实体数据
        /// </summary>
        /// <param name="activity_Code">营销编码的值</param>
        /// <returns></returns>
        public SaleActivityInfo GetEntity(string activity_Code)
        {
            try
            {
                return saleActivityObj.GetEntity(activity_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回营销活动基本表数据列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter is used as given, so callers such as ConsumeSaleActivityAPI build the
                // WHERE text and quote values themselves.
                return saleActivityObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页返回营销活动基本表数据列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values are passed on unchanged; this layer sets no bounds on currPage or
                // pageSize.
                return saleActivityObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表条数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>        
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return saleActivityObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回营销活动实体列表
        /// </summary>
        /// <param name="sqlCondition">查询条件Where子句</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public List<SaleActivityInfo> GetList(string sqlCondition, string orderBy)
        {
            // The data access GetDataList and ConvertDataTableToEntityList run in the same try, so
            // failures in either one, including bad dates, are reported with the GetList label.
            try
            {
                //1 获取列表数据
                DataTable dataSource = saleActivityObj.GetDataList(sqlCondition, orderBy);

                //2 转换数据
                List<SaleActivityInfo> entities = ConvertDataTableToEntityList(dataSource);

                //3 返回数据
                return entities;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回营销活动实体列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public List<SaleActivityInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // The paged form of GetList; only the rows of the requested page are turned into
            // entities.
            try
            {
                //1 获取列表数据
                DataTable dataSource = saleActivityObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                //2 转换数据
                List<SaleActivityInfo> entities = ConvertDataTableToEntityList(dataSource);

                //3 返回数据
                return entities;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetList(...):" + ex.Message);
            }
        }

        //转换数据表为营销活动实体列表
        private List<SaleActivityInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list. Every column read below must exist in the table,
            // because the DataRow string indexer throws ArgumentException for an unknown column. A
            // DBNull value just leaves that property at its default.
            List<SaleActivityInfo> entities = new List<SaleActivityInfo>();
            SaleActivityInfo entity = null;
            DataRow row;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new SaleActivityInfo();
                row = dtb.Rows[i];
                {
                    if (row["Activity_Code"] != DBNull.Value)
                    {
                        entity.Activity_Code = row["Activity_Code"].ToString();
                    }
                    if (row["Activity_Name"] != DBNull.Value)
                    {
                        entity.Activity_Name = row["Activity_Name"].ToString();
                    }
                    if (row["Activity_Desc"] != DBNull.Value)
                    {
                        entity.Activity_Desc = row["Activity_Desc"].ToString();
                    }
                    if (row["Biz_Type"] != DBNull.Value)
                    {
                        entity.Biz_Type = row["Biz_Type"].ToString();
                    }
                    if (row["Category_Code"] != DBNull.Value)
                    {
                        entity.Category_Code = row["Category_Code"].ToString();
                    }
                    if (row["Limit_Age_Range"] != DBNull.Value)
                    {
                        entity.Limit_Age_Range = row["Limit_Age_Range"].ToString();
                    }
                    if (row["Limit_Sex"] != DBNull.Value)
                    {
                        entity.Limit_Sex = row["Limit_Sex"].ToString();
                    }
                    if (row["Limit_Customer_Type"] != DBNull.Value)
                    {
                        entity.Limit_Customer_Type = row["Limit_Customer_Type"].ToString();
                    }
                    if (row["Limit_Member_Level"] != DBNull.Value)
                    {
                        entity.Limit_Member_Level = row["Limit_Member_Level"].ToString();
                    }
                    if (row["Discount_Range_Type"] != DBNull.Value)
                    {
                        entity.Discount_Range_Type = row["Discount_Range_Type"].ToString();
                    }

                    // Dates go through Convert.ToDateTime, which throws on a value it cannot read
                    // as a date.
                    if (row["Begin_Date"] != DBNull.Value)
                    {
                        entity.Begin_Date = Convert.ToDateTime(row["Begin_Date"]);
                    }
                    if (row["End_Date"] != DBNull.Value)
                    {
                        entity.End_Date = Convert.ToDateTime(row["End_Date"]);
                    }
                    if (row["Status"] != DBNull.Value)
                    {
                        entity.Status = row["Status"].ToString();
                    }
                    if (row["Is_Donate_Amount"] != DBNull.Value)
                    {
                        entity.Is_Donate_Amount = row["Is_Donate_Amount"].ToString();
                    }
                    if (row["Is_Donate_Gift"] != DBNull.Value)
                    {
                        entity.Is_Donate_Gift = row["Is_Donate_Gift"].ToString();
                    }
                    if (row["Is_Donate_Point"] != DBNull.Value)
                    {
                        entity.Is_Donate_Point = row["Is_Donate_Point"].ToString();
                    }
                    if (row["Is_Donate_Voucher"] != DBNull.Value)
                    {
                        entity.Is_Donate_Voucher = row["Is_Donate_Voucher"].ToString();
                    }

                    if (row["Is_Discount_Amount"] != DBNull.Value)
                    {
                        entity.Is_Discount_Amount = row["Is_Discount_Amount"].ToString();
                    }
                    if (row["Is_Discount_Rate"] != DBNull.Value)
                    {
                        entity.Is_Discount_Rate = row["Is_Discount_Rate"].ToString();
                    }

                    if (row["Create_Date"] != DBNull.Value)
                    {
                        entity.Create_Date = Convert.ToDateTime(row["Create_Date"]);
                    }
                    if (row["Create_Operator_Code"] != DBNull.Value)
                    {
                        entity.Create_Operator_Code = row["Create_Operator_Code"].ToString();
                    }
                    if (row["Create_Operator_Name"] != DBNull.Value)
                    {
                        entity.Create_Operator_Name = row["Create_Operator_Name"].ToString();
                    }
                    if (row["Shop_Code"] != DBNull.Value)
                    {
                        entity.Shop_Code = row["Shop_Code"].ToString();
                    }
                }
                // A new entity is created for each row, so no two list items share an object.
                entities.Add(entity);
            }

            return entities;
        }

        #endregion

        #region 营销子规则

        /// <summary>
        /// 修改赠送金额规则
        /// </summary>
        /// <param name="strategyCode">营销编码</param>
        /// <param name="isEnableRule">是否启用</param>
        /// <param name="rules">规则数据</param>
        /// <returns></returns>
        public bool UpdateDonateAmountRule(string strategyCode, string isEnableRule, List<SADonateAmountRuleInfo> rules, out string errorMsg, params object[] args)
        {
            // Replaces all donate amount rules of the activity and writes isEnableRule into its
            // Is_Donate_Amount column in one transaction. The delete runs first so that the new
            // rules replace the old set rather than adding to it.
            errorMsg = null;

            try
            {
                // The wrapper is disposed in the finally block as well as at the end of the using
                // block.
                using (TransactionWrapper t = new TransactionWrapper())
                {
                    try
                    {
                        // BeginTrans has to come before t.Transaction is handed to the delete, the
                        // inserts and the field update.
                        t.BeginTrans();
                        bool isDelete = false;
                        // isInsert starts true, so an empty rules list still counts as a
                        // successful insert step. The loop stops at the first insert that returns
                        // false, while the field update below still runs.
                        bool isInsert = true;
                        bool isUpdateStatus = false;

                        //1 删除
                        isDelete = donateAmountRuleObj.DeleteByStategyCode(strategyCode, t.Transaction);

                        //2 插入规则
                        foreach (SADonateAmountRuleInfo entity in rules)
                        {
                            // Each insert is given the same t.Transaction as the delete.
                            isInsert = donateAmountRuleObj.Insert(entity, t.Transaction);
                            if (!isInsert) break;
                        }

                        //3 更改激活状态
                        isUpdateStatus = saleActivityObj.UpdateFieldValue(strategyCode, isEnableRule, "Is_Donate_Amount", t.Transaction);

                        // Complete is reached only when the delete, every insert that was
                        // attempted and the field update each returned true; otherwise false is
                        // returned without Complete. Success therefore also depends on what
                        // DeleteByStategyCode reports.
                        if (isDelete && isInsert && isUpdateStatus)
                        {
                            t.Complete();
                            return true;
                        }

                        return false;
                    }
                    catch (Exception)
                    {
                        // Any exception from the steps above rolls the transaction back and is
                        // rethrown, and the outer catch then wraps it with the CODE_PATH label.
                        t.Rollback();
                        throw;
                    }
                    finally
                    {
                        t.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateDonateAmountRule.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改赠送积分规则
        /// </summary>
        /// <param name="strategyCode">营销编码</param>
        /// <param name="isEnableRule">是否启用</param>
        /// <param name="rules">规则数据</param>
        /// <returns></returns>
        public bool UpdateDonatePointRule(string strategyCode, string isEnableRule, List<SADonatePointRuleInfo> rules, out string errorMsg, params object[] args)
        {
            // Follows the same delete, insert and flag sequence as UpdateDonateAmountRule, for the
            // point rule table and the Is_Donate_Point column.
            errorMsg = null;
            try
            {
                using (TransactionWrapper t = new TransactionWrapper())
                {
                    try
                    {
                        t.BeginTrans();
                        bool isDelete = false;
                        // Starting at true lets an empty list through, and the first insert that
                        // returns false ends the loop.
                        bool isInsert = true;
                        bool isUpdateStatus = false;

                        //1 删除
                        isDelete = donatePointRuleObj.DeleteByStategyCode(strategyCode, t.Transaction);

                        //2 插入规则
                        foreach (SADonatePointRuleInfo entity in rules)
                        {
                            isInsert = donatePointRuleObj.Insert(entity, t.Transaction);

                            if (!isInsert) break;
                        }

                        //3 更改激活状态
                        isUpdateStatus = saleActivityObj.UpdateFieldValue(strategyCode, isEnableRule, "Is_Donate_Point", t.Transaction);

                        // Complete is called only when all three steps report true.
                        if (isDelete && isInsert && isUpdateStatus)
                        {
                            t.Complete();
                            return true;
                        }

                        return false;
                    }
                    catch (Exception)
                    {
                        // Rolls back before rethrowing, so the outer catch wraps an exception
                        // whose transaction has already been rolled back.
                        t.Rollback();
                        throw;
                    }
                    finally
                    {
                        t.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateDonatePointRule.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改折扣金额规则
        /// </summary>
        /// <param name="strategyCode">营销编码</param>
        /// <param name="isEnableRule">是否启用</param>
        /// <param name="rules">规则数据</param>
        /// <returns></returns>
        public bool UpdateDiscountAmountRule(string strategyCode, string isEnableRule, List<SADiscountAmountRuleInfo> rules, out string errorMsg, params object[] args)
        {
            // Follows the same sequence for discount amount rules and the Is_Discount_Amount
            // column. ConsumeSaleActivityAPI reads these rules from its cached dictionary, which
            // is rebuilt only when it expires or lacks a current code.
            errorMsg = null;
            try
            {
                using (TransactionWrapper t = new TransactionWrapper())
                {
                    try
                    {
                        t.BeginTrans();
                        bool isDelete = false;
                        bool isInsert = true;
                        // isUpdateStatus is set only after the insert loop, whatever that loop's
                        // outcome.
                        bool isUpdateStatus = false;

                        //1 删除
                        isDelete = discountAmountRuleObj.DeleteByStategyCode(strategyCode, t.Transaction);

                        //2 插入规则
                        foreach (SADiscountAmountRuleInfo entity in rules)
                        {
                            isInsert = discountAmountRuleObj.Insert(entity, t.Transaction);
                            if (!isInsert) break;
                        }

                        //3 更改激活状态
                        isUpdateStatus = saleActivityObj.UpdateFieldValue(strategyCode, isEnableRule, "Is_Discount_Amount", t.Transaction);

                        // Complete is called only when all three steps report true.
                        if (isDelete && isInsert && isUpdateStatus)
                        {
                            t.Complete();
                            return true;
                        }

                        return false;
                    }
                    catch (Exception)
                    {
                        // Rolls back before rethrowing, like the other rule updates.
                        t.Rollback();
                        throw;
                    }
                    finally
                    {
                        t.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateDiscountAmountRule.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取赠送金额规则
        /// </summary>
        /// <param name="strategyCode"></param>
        /// <returns></returns>
        public List<SADonateAmountRuleInfo> GetDonateAmountRules(string strategyCode)
        {
            try
            {
                // Single quotes in the code are doubled before it enters the filter, and rows come
                // back ordered by Charges ascending.
                DataTable dtb = donateAmountRuleObj.GetDataList("Activity_Code='" + (strategyCode ?? string.Empty).Replace("'", "''") + "'", "Charges ASC");

                List<SADonateAmountRuleInfo> entities = new List<SADonateAmountRuleInfo>();
                SADonateAmountRuleInfo entity = null;
                DataRow row;

                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new SADonateAmountRuleInfo();
                    row = dtb.Rows[i];
                    {
                        // Only non-null columns are copied. RID, Charges and Donate_Amount go
                        // through Convert, which throws on values it cannot convert, and the catch
                        // below then wraps that failure.
                        if (row["RID"] != DBNull.Value)
                        {
                            entity.RID = Convert.ToInt32(row["RID"]);
                        }
                        if (row["Activity_Code"] != DBNull.Value)
                        {
                            entity.Activity_Code = row["Activity_Code"].ToString();
                        }
                        if (row["Charges"] != DBNull.Value)
                        {
                            entity.Charges = Convert.ToDecimal(row["Charges"]);
                        }
                        if (row["Donate_Amount"] != DBNull.Value)
                        {
                            entity.Donate_Amount = Convert.ToDecimal(row["Donate_Amount"]);
                        }
                    }
                    entities.Add(entity);
                }

                return entities;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetDonateAmountRules(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取赠送积分规则
        /// </summary>
        /// <param name="strategyCode"></param>
        /// <returns></returns>
        public List<SADonatePointRuleInfo> GetDonatePointRules(string strategyCode)
        {
            try
            {
                // Point rules are ordered by RID ascending rather than by Charges.
                DataTable dtb = donatePointRuleObj.GetDataList("Activity_Code='" + (strategyCode ?? string.Empty).Replace("'", "''") + "'", "RID ASC");

                List<SADonatePointRuleInfo> entities = new List<SADonatePointRuleInfo>();
                SADonatePointRuleInfo entity = null;
                DataRow row;

                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new SADonatePointRuleInfo();
                    row = dtb.Rows[i];
                    {
                        if (row["RID"] != DBNull.Value)
                        {
                            entity.RID = Convert.ToInt32(row["RID"]);
                        }
                        if (row["Activity_Code"] != DBNull.Value)
                        {
                            entity.Activity_Code = row["Activity_Code"].ToString();
                        }
                        if (row["Charges"] != DBNull.Value)
                        {
                            entity.Charges = Convert.ToDecimal(row["Charges"]);
                        }
                        if (row["Donate_Points"] != DBNull.Value)
                        {
                            // Donate_Points is converted to int, while Charges stays decimal.
                            entity.Donate_Points = Convert.ToInt32(row["Donate_Points"]);
                        }

                        //扩展
                        if (row["Rule_Type"] != DBNull.Value)
                        {
                            // Rule_Type and Rule_Expression are copied as plain text, and nothing
                            // in this method reads them.
                            entity.Rule_Type = row["Rule_Type"].ToString();
                        }
                        if (row["Rule_Expression"] != DBNull.Value)
                        {
                            entity.Rule_Expression = row["Rule_Expression"].ToString();
                        }
                    }
                    entities.Add(entity);
                }

                return entities;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetDonatePointRules(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取折扣金额规则
        /// </summary>
        /// <param name="strategyCode"></param>
        /// <returns></returns>
        public List<SADiscountAmountRuleInfo> GetDiscountAmountRules(string strategyCode)
        {
            try
            {
                // Ordered by Charges ascending. GetResult in ConsumeSaleActivityValidator sorts
                // and reverses the list again, so it does not rely on this order.
                DataTable dtb = discountAmountRuleObj.GetDataList("Activity_Code='" + (strategyCode ?? string.Empty).Replace("'", "''") + "'", "Charges ASC");

                List<SADiscountAmountRuleInfo> entities = new List<SADiscountAmountRuleInfo>();
                SADiscountAmountRuleInfo entity = null;
                DataRow row;

                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new SADiscountAmountRuleInfo();
                    row = dtb.Rows[i];
                    {
                        if (row["RID"] != DBNull.Value)
                        {
                            entity.RID = Convert.ToInt32(row["RID"]);
                        }
                        if (row["Activity_Code"] != DBNull.Value)
                        {
                            entity.Activity_Code = row["Activity_Code"].ToString();
                        }
                        if (row["Charges"] != DBNull.Value)
                        {
                            entity.Charges = Convert.ToDecimal(row["Charges"]);
                        }
                        if (row["Discount_Amount"] != DBNull.Value)
                        {
                            // Discount_Amount is the amount GetResult returns for the highest
                            // Charges threshold that a visit reaches.
                            entity.Discount_Amount = Convert.ToDecimal(row["Discount_Amount"]);
                        }
                    }
                    entities.Add(entity);
                }

                // An activity with no rule rows gives an empty list. GetResult then returns a zero
                // discount, and the validator rejects the activity.
                return entities;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleActivity.GetDiscountAmountRules(...):" + ex.Message);
            }
        }

        #endregion
    }
}
