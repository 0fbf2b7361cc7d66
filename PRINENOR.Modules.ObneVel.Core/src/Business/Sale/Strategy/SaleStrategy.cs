/*
 * Sits between callers and the data-access objects for sales strategies and the five rule tables
 * that have update and read methods here. Strategy CRUD and list calls pass straight through to
 * DataAccess.Sale.Strategy.SaleStrategy, and any exception is rethrown with a CODE_PATH prefix.
 * Add and Update first reject a strategy name that is already in use. Each Update…Rule method runs
 * inside one TransactionWrapper: it deletes every rule of that kind for the strategy code, inserts
 * the new list, then writes the strategy's on/off column for that kind. The Get…Rules methods
 * build an escaped Strategy_Code filter and map the returned DataTable rows onto rule entities.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    /// <summary>
    /// Holds one data-access object per table and keeps no other state between calls, so each
    /// method stands alone and needs no call order.
    /// </summary>
    public class SaleStrategy
    {
        /// <summary>
        /// Prefix for wrapped exception messages; for example, a failure in Add produces
        /// "Core.SaleStrategy.SaleStrategy.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.SaleStrategy.";

        /// <summary>
        /// Data access for the strategy header rows; it also writes the per-kind flag columns
        /// inside the rule transactions.
        /// </summary>
        private DataAccess.Sale.Strategy.SaleStrategy saleStrategyObj;
        /// <summary>
        /// Each rule object below serves one rule table, and each is used for delete, insert and
        /// list within its own pair of Update/Get methods.
        /// </summary>
        private SSDonateAmountRule donateAmountRuleObj;
        private SSDonatePointRule donatePointRuleObj;
        private SSDonateGiftRule donateGiftRuleObj;
        private SSDonateVoucherRule donateVoucherRuleObj;
        private SSDiscountAmountRule discountAmountRuleObj;
        /// <summary>
        /// Built in the constructor with the others, but no method in this class reads it.
        /// </summary>
        private SSDiscountRateRule discountRateRuleObj;

        /// <summary>
        /// Creates every data-access object up front, so all fields are non-null for the life of
        /// the instance.
        /// </summary>
        public SaleStrategy()
        {
            saleStrategyObj = new DataAccess.Sale.Strategy.SaleStrategy();
            donateAmountRuleObj = new SSDonateAmountRule();
            donatePointRuleObj = new SSDonatePointRule();
            donateGiftRuleObj = new SSDonateGiftRule();
            donateVoucherRuleObj = new SSDonateVoucherRule();
            discountAmountRuleObj = new SSDiscountAmountRule();
            discountRateRuleObj = new SSDiscountRateRule();
        }

        /// <summary>
        /// 增加
        /// </summary>
        public bool Add(SaleStrategyInfo entity, out string strategyCode, out string errorMsg, params object[] args)
        {
            // The out values are set before the try so they have a value on every return path,
            // including the duplicate-name exit.
            strategyCode = null;
            errorMsg = null;

            try
            {
                // Rejects a second strategy with the same name; errorMsg then says that a
                // marketing strategy named [name] already exists, and the method returns false
                // without inserting.
                if (ExistsByName(entity.Strategy_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Strategy_Name + "]的营销策略！";
                    return false;
                }

                // The new code comes from DBUtils.GetMaxValue over the Strategy_Code column of the
                // prefixed Sale_Strategies table. It is written onto the entity, so any code the
                // caller set is replaced.
                entity.Strategy_Code = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Sale_Strategies", "Strategy_Code", true).ToString();
                // The caller receives the generated code even when the Insert below returns false.
                strategyCode = entity.Strategy_Code;

                 // The result is whatever the data layer's Insert reports; errorMsg stays null on
                 // this path.
                 return saleStrategyObj.Insert(entity);
               
            }
            catch (Exception ex)
            {
                // The wrapped exception carries only the inner message text, not the original
                // exception or its stack trace; the other catch blocks in this class behave the
                // same way.
                throw new Exception(CODE_PATH + "SaleStrategy.Add(...):" + ex.Message); 
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(string strategy_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // errorMsg is never filled here, so the bool from the data layer is the only
                // signal of success.
                return saleStrategyObj.Delete(strategy_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(SaleStrategyInfo entity,string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The name check runs only when the name actually changed. Renaming "A" to "A"
                // skips the lookup, while renaming "A" to "B" when "B" exists returns false with
                // the duplicate-name message.
                if (entity.Strategy_Name != oldName && ExistsByName(entity.Strategy_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Strategy_Name + "]的营销策略！";
                    return false;
                }

                // The record is updated from the entity as given, keyed by whatever the data layer
                // uses from it.
                return saleStrategyObj.Update(entity);
                
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Passes key and value unchanged to the data layer; what they select and write is
                // decided there.
                return saleStrategyObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回与条件匹配的记录是否存在
        /// </summary>
        public bool ExistsByID(string strategy_Code)
        {
            try
            {
                // Lookup by strategy code, done entirely in the data layer.
                return saleStrategyObj.ExistsByID(strategy_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在名称相同的营销策略
        /// </summary>
        public bool ExistsByName(string strategy_Name)
        {
            try
            {
                // Used by Add and Update before writing. The comparison rules, such as case, are
                // those of the data layer's query.
                return saleStrategyObj.ExistsByName(strategy_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回营销策略
        /// </summary>
        public SaleStrategyInfo GetEntity(string strategy_Code)
        {
            try
            {
                // Returns whatever the data layer produces for the code, including its result when
                // no row matches.
                return saleStrategyObj.GetEntity(strategy_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetEntity(...):" + ex.Message);
            }
        } 

        /// <summary>
        /// 获取列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy go to the data layer as given and are not escaped here, so
                // callers must build them safely.
                return saleStrategyObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回分页数据表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging semantics, such as whether currPage starts at 0 or 1, belong to the data
                // layer.
                return saleStrategyObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回数据行总数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Pair this with the paged GetDataList using the same sqlFilter to compute page
                // counts.
                return saleStrategyObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public List<SaleStrategyInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Same query as GetDataList(sqlFilter, orderBy), then converted to typed entities.
                DataTable dtb = saleStrategyObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public List<SaleStrategyInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Converts only the rows of the requested page.
                DataTable dtb = saleStrategyObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转换
        /// </summary>
        private List<SaleStrategyInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table yields an empty list, not null.
            List<SaleStrategyInfo> list = new List<SaleStrategyInfo>();
            SaleStrategyInfo entity = null;

            // Every column named below must exist in the table; the DataRow indexer throws
            // ArgumentException for a missing column, and the outer GetList wraps that exception.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new SaleStrategyInfo();
                DataRow row = dtb.Rows[i];

                // DBNull columns are skipped, so the matching property keeps its SaleStrategyInfo
                // default instead of receiving an empty string.
                if (row["Strategy_Code"] != DBNull.Value)
                {
                    entity.Strategy_Code = row["Strategy_Code"].ToString();
                }
                if (row["Strategy_Name"] != DBNull.Value)
                {
                    entity.Strategy_Name = row["Strategy_Name"].ToString();
                }
                if (row["Strategy_Desc"] != DBNull.Value)
                {
                    entity.Strategy_Desc = row["Strategy_Desc"].ToString();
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
                // Date columns go through Convert.ToDateTime, so a non-date value in the column
                // throws instead of being skipped.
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
                // The Is_… flag columns are copied as strings; they are the same columns that the
                // Update…Rule methods write through UpdateFieldValue.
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


                // A new entity is created for each row, so the list never shares instances between
                // rows.
                list.Add(entity);
            }

            return list;
        }

        /// <summary>
        /// 更新充值金额规则
        /// </summary>
        public bool UpdateDonateAmountRule(string strategyCode, string isEnableRule, List<SSDonateAmountRuleInfo> rules, out string errorMsg, params object[] args)
        {
            // errorMsg is never filled in any of the rule-update methods; failure shows only
            // through the false return or an exception.
            errorMsg = null;
            // insertSuccess starts true so that an empty rules list counts as a successful insert
            // phase. With no rules, the outcome depends only on the delete and the flag update.
            bool deleteSuccess = false,
                insertSuccess = true,
                updateIsEnableRule = false;

            try
            {
                
                // Delete, inserts and flag update share one transaction through tw.Transaction, so
                // they commit or roll back together.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // Removes every existing amount rule for this strategy code before the new
                        // set is inserted, which makes the call a full replacement rather than a
                        // merge.
                        deleteSuccess = donateAmountRuleObj.DeleteByStategyCode(strategyCode, tw.Transaction);

                        // Each rule is inserted as passed; the method does not stamp strategyCode
                        // onto it, so callers must set Strategy_Code on every rule themselves.
                        foreach (SSDonateAmountRuleInfo rule in rules)
                        {
                            insertSuccess = donateAmountRuleObj.Insert(rule, tw.Transaction);

                            // Stops at the first failed insert and leaves insertSuccess false,
                            // which later blocks the commit. Rules after the failed one are not
                            // attempted.
                            if (!insertSuccess)
                            {
                                break;
                            }
                        }

                        // Runs even after a failed insert, because break only leaves the loop. It
                        // writes isEnableRule into the Is_Donate_Amount column of the strategy
                        // row.
                        updateIsEnableRule = saleStrategyObj.UpdateFieldValue(strategyCode, isEnableRule, "Is_Donate_Amount", tw.Transaction);

                        // Commits only when all three steps succeeded. For example, delete true,
                        // two inserts true and flag update false gives no Complete and a false
                        // return.
                        if (deleteSuccess && insertSuccess && updateIsEnableRule)
                        {
                            tw.Complete();
                            return true;
                        }
                        
                        // On this path neither Complete nor Rollback is called here; what happens
                        // to the uncommitted work is left to TransactionWrapper's disposal.
                        return false;
                    }
                    catch (Exception)
                    {
                        // Any exception from the delete, insert or flag step rolls back
                        // explicitly, then rethrows it to the outer catch for wrapping.
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        // Dispose is called here and again when the using block ends, so
                        // TransactionWrapper is disposed twice on every path.
                        tw.Dispose();
                    }
                }  
            }
            catch (Exception ex)
            {
                // Wraps the rethrown exception, so callers see only an exception with the
                // CODE_PATH-prefixed message.
                throw new Exception(CODE_PATH + "UpdateDonateAmountRule.Add(...):" + ex.Message); 
            }
        }

        /// <summary>
        /// 更新充送积分规则
        /// </summary>
        public bool UpdateDonatePointRule(string strategyCode, string isEnableRule, List<SSDonatePointRuleInfo> rules, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            bool deleteSuccess = false,
                insertSuccess = true,
                updateIsEnableRule = false;

            try
            {
                 using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // Same replace-all sequence as the amount rules, applied to the point rule
                        // table within its own transaction.
                        deleteSuccess = donatePointRuleObj.DeleteByStategyCode(strategyCode, tw.Transaction);

                        foreach (SSDonatePointRuleInfo rule in rules)
                        {
                            insertSuccess = donatePointRuleObj.Insert(rule, tw.Transaction);

                            if (!insertSuccess)
                            {
                                break;
                            }
                        }


                        // Writes the Is_Donate_Point flag; it runs whether or not the inserts
                        // succeeded.
                        updateIsEnableRule = saleStrategyObj.UpdateFieldValue(strategyCode, isEnableRule, "Is_Donate_Point", tw.Transaction);

                        if (deleteSuccess && insertSuccess && updateIsEnableRule)
                        {
                            tw.Complete();
                            return true;
                        }
                        
                        return false;
                    }
                    catch (Exception)
                    {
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
                throw new Exception(CODE_PATH + "UpdateDonatePointRule.Add(...):" + ex.Message); 
            }
        }

        /// <summary>
        /// 更新充送赠品规则
        /// </summary>
        public bool UpdateDonateGiftRule(string strategyCode, string isEnableRule, List<SSDonateGiftRuleInfo> rules, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            bool deleteSuccess = false,
                insertSuccess = true,
                updateIsEnableRule = false;

            try
            {
                 using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // Replaces all gift rules for the strategy code inside the transaction.
                        deleteSuccess = donateGiftRuleObj.DeleteByStategyCode(strategyCode, tw.Transaction);

                        foreach (SSDonateGiftRuleInfo rule in rules)
                        {
                            insertSuccess = donateGiftRuleObj.Insert(rule, tw.Transaction);

                            if (!insertSuccess)
                            {
                                break;
                            }
                        }

                        // Writes the Is_Donate_Gift flag of the strategy in the same transaction.
                        updateIsEnableRule = saleStrategyObj.UpdateFieldValue(strategyCode, isEnableRule, "Is_Donate_Gift", tw.Transaction);

                        if (deleteSuccess && insertSuccess && updateIsEnableRule)
                        {
                            tw.Complete();
                            return true;
                        }
                        
                        return false;
                    }
                    catch (Exception)
                    {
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
                throw new Exception(CODE_PATH + "UpdateDonateGiftRule.Add(...):" + ex.Message); 
            }
        }

        /// <summary>
        /// 更新充送储值券规则
        /// </summary>
        public bool UpdateDonateVoucherRule(string strategyCode, string isEnableRule, List<SSDonateVoucherRuleInfo> rules, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            bool deleteSuccess = false,
                insertSuccess = true,
                updateIsEnableRule = false;

            try
            {
                 using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // Replaces all voucher rules for the strategy code inside the transaction.
                        deleteSuccess = donateVoucherRuleObj.DeleteByStategyCode(strategyCode, tw.Transaction);

                        foreach (SSDonateVoucherRuleInfo rule in rules)
                        {
                            insertSuccess = donateVoucherRuleObj.Insert(rule, tw.Transaction);

                            if (!insertSuccess)
                            {
                                break;
                            }
                        }


                        // Writes the Is_Donate_Voucher flag of the strategy in the same
                        // transaction.
                        updateIsEnableRule = saleStrategyObj.UpdateFieldValue(strategyCode, isEnableRule, "Is_Donate_Voucher", tw.Transaction);

                        if (deleteSuccess && insertSuccess && updateIsEnableRule)
                        {
                            tw.Complete();
                            return true;
                        }
                        
                        return false;
                    }
                    catch (Exception)
                    {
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
                throw new Exception(CODE_PATH + "UpdateDonateVoucherRule.Add(...):" + ex.Message); 
            }
        }

        /// <summary>
        /// 更新折扣规则--充值金额
        /// </summary>
        public bool UpdateDiscountAmountRule(string strategyCode, string isEnableRule, List<SSDiscountAmountRuleInfo> rules, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            bool deleteSuccess = false,
                insertSuccess = true,
                updateIsEnableRule = false;

            try
            {
                
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // Replaces all discount-amount rules for the strategy code inside the
                        // transaction.
                        deleteSuccess = discountAmountRuleObj.DeleteByStategyCode(strategyCode, tw.Transaction);

                        foreach (SSDiscountAmountRuleInfo rule in rules)
                        {
                            insertSuccess = discountAmountRuleObj.Insert(rule, tw.Transaction);

                            if (!insertSuccess)
                            {
                                break;
                            }
                        }

                        // Writes the Is_Discount_Amount flag of the strategy in the same
                        // transaction.
                        updateIsEnableRule = saleStrategyObj.UpdateFieldValue(strategyCode, isEnableRule, "Is_Discount_Amount", tw.Transaction);

                        if (deleteSuccess && insertSuccess && updateIsEnableRule)
                        {
                            tw.Complete();
                            return true;
                        }
                        
                        return false;
                    }
                    catch (Exception)
                    {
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
                throw new Exception(CODE_PATH + "UpdateDiscountAmountRule.Add(...):" + ex.Message); 
            }
        }


        /// <summary>
        /// 获取充值金额规则
        /// </summary>
        public List<SSDonateAmountRuleInfo> GetDonateAmountRules(string strategyCode)
        {
            try
            {
                // The filter quotes the escaped code, so code 1001 becomes Strategy_Code='1001'.
                // Rules come back sorted by Charges ascending, while point, gift and voucher rules
                // are sorted by RID.
                DataTable dtb = donateAmountRuleObj.GetDataList("Strategy_Code='" + EscapeSqlValue(strategyCode) + "'", "Charges ASC");
                List<SSDonateAmountRuleInfo> list = new List<SSDonateAmountRuleInfo>();
                SSDonateAmountRuleInfo entity = null;

                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new SSDonateAmountRuleInfo();
                    DataRow row = dtb.Rows[i];

                    // Columns holding DBNull are skipped, leaving the property at its default, for
                    // example 0 for a numeric field.
                    if (row["RID"] != DBNull.Value)
                    {
                        entity.RID = Convert.ToInt32(row["RID"]);
                    }
                    if (row["Strategy_Code"] != DBNull.Value)
                    {
                        entity.Strategy_Code = row["Strategy_Code"].ToString();
                    }
                    if (row["Charges"] != DBNull.Value)
                    {
                        // Convert.ToDecimal throws on a value that is not numeric, and the catch
                        // below wraps that exception.
                        entity.Charges = Convert.ToDecimal(row["Charges"]);
                    }
                    if (row["Donate_Amount"] != DBNull.Value)
                    {
                        entity.Donate_Amount = Convert.ToDecimal(row["Donate_Amount"]);
                    }

                  
                    list.Add(entity);
                }

                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetDonateAmountRules(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取充送积分规则
        /// </summary>
        public List<SSDonatePointRuleInfo> GetDonatePointRules(string strategyCode)
        {
            try
            {
                // Returns the point rules in RID order, which follows the order in which rows
                // received their RID.
                DataTable dtb = donatePointRuleObj.GetDataList("Strategy_Code='" + EscapeSqlValue(strategyCode) + "'", "RID ASC");
                List<SSDonatePointRuleInfo> list = new List<SSDonatePointRuleInfo>();
                SSDonatePointRuleInfo entity = null;

                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new SSDonatePointRuleInfo();
                    DataRow row = dtb.Rows[i];

                    if (row["RID"] != DBNull.Value)
                    {
                        entity.RID = Convert.ToInt32(row["RID"]);
                    }
                    if (row["Strategy_Code"] != DBNull.Value)
                    {
                        entity.Strategy_Code = row["Strategy_Code"].ToString();
                    }
                    if (row["Charges"] != DBNull.Value)
                    {
                        entity.Charges = Convert.ToDecimal(row["Charges"]);
                    }
                    if (row["Donate_Points"] != DBNull.Value)
                    {
                        // Donate_Points is converted with Convert.ToInt32, so a stored decimal
                        // value is rounded to the nearest integer, with halves going to the even
                        // neighbour, rather than truncated.
                        entity.Donate_Points = Convert.ToInt32(row["Donate_Points"]);
                    }
                    if (row["Rule_Type"] != DBNull.Value)
                    {
                        // Rule_Type and Rule_Expression are copied as raw text; this class does
                        // not interpret them.
                        entity.Rule_Type = row["Rule_Type"].ToString();
                    }
                    if (row["Rule_Expression"] != DBNull.Value)
                    {
                        entity.Rule_Expression = row["Rule_Expression"].ToString();
                    }

                  
                    list.Add(entity);
                }

                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetDonatePointRules(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取充值赠品规则
        /// </summary>
        public List<SSDonateGiftRuleInfo> GetDonateGiftRules(string strategyCode)
        {
            try
            {
                // Gift rules also carry item code, name, unit, quantity and price from the same
                // row.
                DataTable dtb = donateGiftRuleObj.GetDataList("Strategy_Code='" + EscapeSqlValue(strategyCode) + "'", "RID ASC");
                List<SSDonateGiftRuleInfo> list = new List<SSDonateGiftRuleInfo>();
                SSDonateGiftRuleInfo entity = null;

                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new SSDonateGiftRuleInfo();
                    DataRow row = dtb.Rows[i];

                    if (row["RID"] != DBNull.Value)
                    {
                        entity.RID = Convert.ToInt32(row["RID"]);
                    }
                    if (row["Strategy_Code"] != DBNull.Value)
                    {
                        entity.Strategy_Code = row["Strategy_Code"].ToString();
                    }
                    if (row["Charges"] != DBNull.Value)
                    {
                        entity.Charges = Convert.ToDecimal(row["Charges"]);
                    }
                    if (row["Item_Code"] != DBNull.Value)
                    {
                        entity.Item_Code = row["Item_Code"].ToString();
                    }
                    if (row["Item_Name"] != DBNull.Value)
                    {
                        entity.Item_Name = row["Item_Name"].ToString();
                    }
                    if (row["Unit"] != DBNull.Value)
                    {
                        entity.Unit = row["Unit"].ToString();
                    }
                    if (row["Quantity"] != DBNull.Value)
                    {
                        entity.Quantity = Convert.ToDecimal(row["Quantity"]);
                    }
                    if (row["Price"] != DBNull.Value)
                    {
                        entity.Price = Convert.ToDecimal(row["Price"]);
                    }

                  
                    list.Add(entity);
                }

                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetDonateGiftRules(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取充值储值券规则
        /// </summary>
        public List<SSDonateVoucherRuleInfo> GetDonateVoucherRules(string strategyCode)
        {
            try
            {
                // Voucher rules are mapped with the same Charges and Donate_Amount columns as
                // amount rules, but they are read from their own table and ordered by RID.
                DataTable dtb = donateVoucherRuleObj.GetDataList("Strategy_Code='" + EscapeSqlValue(strategyCode) + "'", "RID ASC");
                List<SSDonateVoucherRuleInfo> list = new List<SSDonateVoucherRuleInfo>();
                SSDonateVoucherRuleInfo entity = null;

                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new SSDonateVoucherRuleInfo();
                    DataRow row = dtb.Rows[i];

                    if (row["RID"] != DBNull.Value)
                    {
                        entity.RID = Convert.ToInt32(row["RID"]);
                    }
                    if (row["Strategy_Code"] != DBNull.Value)
                    {
                        entity.Strategy_Code = row["Strategy_Code"].ToString();
                    }
                    if (row["Charges"] != DBNull.Value)
                    {
                        entity.Charges = Convert.ToDecimal(row["Charges"]);
                    }
                    if (row["Donate_Amount"] != DBNull.Value)
                    {
                        entity.Donate_Amount = Convert.ToDecimal(row["Donate_Amount"]);
                    }

                  
                    list.Add(entity);
                }

                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetDonateVoucherRules(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取充值金额折扣规则
        /// </summary>
        public List<SSDiscountAmountRuleInfo> GetDiscountAmountRules(string strategyCode)
        {
            try
            {
                // Sorted by Charges ascending, like the amount rules, so the lowest threshold
                // comes first.
                DataTable dtb = discountAmountRuleObj.GetDataList("Strategy_Code='" + EscapeSqlValue(strategyCode) + "'", "Charges ASC");
                List<SSDiscountAmountRuleInfo> list = new List<SSDiscountAmountRuleInfo>();
                SSDiscountAmountRuleInfo entity = null;

                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new SSDiscountAmountRuleInfo();
                    DataRow row = dtb.Rows[i];

                    if (row["RID"] != DBNull.Value)
                    {
                        entity.RID = Convert.ToInt32(row["RID"]);
                    }
                    if (row["Strategy_Code"] != DBNull.Value)
                    {
                        entity.Strategy_Code = row["Strategy_Code"].ToString();
                    }
                    if (row["Charges"] != DBNull.Value)
                    {
                        entity.Charges = Convert.ToDecimal(row["Charges"]);
                    }
                    if (row["Discount_Amount"] != DBNull.Value)
                    {
                        entity.Discount_Amount = Convert.ToDecimal(row["Discount_Amount"]);
                    }
                  
                    list.Add(entity);
                }

                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleStrategy.GetDiscountAmountRules(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转义SQL字符串值
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Null becomes an empty string, and each single quote is doubled so the value stays
            // inside its quoted literal: O'Brien becomes O''Brien.
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
