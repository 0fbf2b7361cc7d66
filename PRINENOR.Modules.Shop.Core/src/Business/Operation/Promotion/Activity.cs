/*
 * Saves promotion activities together with their MEDZ and PFDZ rule rows, each write in one
 * transaction so an activity and its rules change together. Add inserts the activity and then its
 * rules. Update rewrites the activity, deletes all its rules and inserts the current lists. Delete
 * removes the rules before the activity. Reads load the activity and then, on request, its rules
 * in ascending order, and GetRunningList gathers enabled activities whose time span contains a
 * given moment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Enums.Activity;
using PRINENOR.Modules.Shop.Core.Models.Operation.Promotion;

namespace PRINENOR.Modules.Shop.Core.Business.Operation.Promotion
{
    /// <summary>
    /// 促销活动：活动及其规则（满额打折、批发打折）一并保存
    /// </summary>
    public partial class Activity
    {
        /// <summary>
        /// These static gateways are shared by every instance and by the front-end part of the
        /// class.
        /// </summary>
        private static readonly TableGateway<ActivityInfo> activities = new TableGateway<ActivityInfo>("Shop_Activities", "Activity_ID");
        private static readonly TableGateway<ActivityMEDZRuleInfo> medzRules = new TableGateway<ActivityMEDZRuleInfo>("Shop_Activity_MEDZRules", "RID");
        private static readonly TableGateway<ActivityPFDZRuleInfo> pfdzRules = new TableGateway<ActivityPFDZRuleInfo>("Shop_Activity_PFDZRules", "RID");

        public bool Add(ActivityInfo info, out int activityID, out string errorInfo)
        {
            // This overload hands the new key back as an out value. The key is copied from info
            // after the inner Add, so on failure it is whatever Activity_ID then holds.
            bool ok = Add(info, out errorInfo);
            activityID = info.Activity_ID;
            return ok;
        }

        public bool Add(ActivityInfo info, out string errorInfo)
        {
            errorInfo = null;
            // The type must be one of the values ActivityType.GetList returns. Update does not
            // repeat this check.
            if (!ActivityType.GetList().Contains(info.Activity_Type))
            {
                errorInfo = "活动类型“" + info.Activity_Type + "”无效！";
                return false;
            }
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    // The new key must be in info before SaveRules runs, because SaveRules stamps
                    // it on each rule.
                    info.Activity_ID = activities.Insert(info, trans.Transaction);
                    SaveRules(info, trans);
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    errorInfo = "保存活动失败：" + e.Message;
                    return false;
                }
            }
        }

        public bool Update(ActivityInfo info, out string errorInfo)
        {
            errorInfo = null;
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    if (!activities.Update(info, trans.Transaction))
                    {
                        // An update that changes no row is rolled back and reported as missing,
                        // before any rule is touched.
                        trans.Rollback();
                        errorInfo = "活动不存在或已经删除！";
                        return false;
                    }
                    // Rules are replaced as a whole, so info must carry the full lists. Empty
                    // lists leave the activity with no rules.
                    DeleteRules(info.Activity_ID, trans);
                    SaveRules(info, trans);
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    errorInfo = "保存活动失败：" + e.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Both lists are iterated directly, so a null list throws. Inside Add and Update that
        /// exception rolls the transaction back.
        /// </summary>
        private static void SaveRules(ActivityInfo info, TransactionWrapper trans)
        {
            foreach (ActivityMEDZRuleInfo rule in info.MEDZRules) { rule.Activity_ID = info.Activity_ID; medzRules.Insert(rule, trans.Transaction); }
            foreach (ActivityPFDZRuleInfo rule in info.PFDZRules) { rule.Activity_ID = info.Activity_ID; pfdzRules.Insert(rule, trans.Transaction); }
        }

        private static void DeleteRules(int activityID, TransactionWrapper trans)
        {
            // Rules are deleted by Activity_ID, and the number of rows removed is not checked.
            medzRules.DeleteWhere("Activity_ID=@ID", trans.Transaction, TableGateway<ActivityInfo>.MakeParam("@ID", activityID));
            pfdzRules.DeleteWhere("Activity_ID=@ID", trans.Transaction, TableGateway<ActivityInfo>.MakeParam("@ID", activityID));
        }

        public bool Delete(int activityID, ref string errorInfo)
        {
            using (TransactionWrapper trans = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                try
                {
                    trans.BeginTrans();
                    // Rules are deleted first so that no rule rows outlive their activity. If the
                    // activity itself is missing, the rule deletions are rolled back with it.
                    DeleteRules(activityID, trans);
                    bool ok = activities.Delete(activityID, trans.Transaction);
                    if (!ok)
                    {
                        trans.Rollback();
                        errorInfo = "活动不存在或已经删除！";
                        return false;
                    }
                    trans.Complete();
                    return true;
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    errorInfo = "删除活动失败：" + e.Message;
                    return false;
                }
            }
        }

        public bool UpdateStatus(string activityID, string status)
        {
            // activityID is text parsed with int.Parse, as in the flash sale class. The update
            // runs outside any transaction.
            return activities.UpdateFields("Activity_Status=@Status", "Activity_ID=@ID", null,
                TableGateway<ActivityInfo>.MakeParam("@Status", status), TableGateway<ActivityInfo>.MakeParam("@ID", int.Parse(activityID))) > 0;
        }

        public ActivityInfo GetEntity(int activityID)
        {
            // With no flags given, both rule sets are loaded.
            return GetEntity(activityID, true, true);
        }

        /// <summary>
        /// 取活动；loadMEDZRules、loadPFDZRules 决定是否带出各类规则
        /// </summary>
        public ActivityInfo GetEntity(int activityID, bool loadMEDZRules, bool loadPFDZRules)
        {
            ActivityInfo info = activities.GetEntity(activityID);
            if (info.Activity_ID == 0) return info;
            // MEDZ rules are ordered by Order_Amount and PFDZ rules by Buy_Quantity, both
            // ascending, so the thresholds read from the smallest up.
            if (loadMEDZRules) info.MEDZRules = medzRules.GetList("Activity_ID=@ID", "Order_Amount ASC", TableGateway<ActivityInfo>.MakeParam("@ID", activityID));
            if (loadPFDZRules) info.PFDZRules = pfdzRules.GetList("Activity_ID=@ID", "Buy_Quantity ASC", TableGateway<ActivityInfo>.MakeParam("@ID", activityID));
            return info;
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return activities.GetDataList(sqlFilter, orderBy);
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return activities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return activities.GetDataListCnt(sqlFilter);
        }

        /// <summary>
        /// 当前进行中的活动（已启用且在活动时间内），带出全部规则
        /// </summary>
        public List<ActivityInfo> GetRunningList(DateTime now)
        {
            List<ActivityInfo> list = new List<ActivityInfo>();
            // Both bounds are inclusive and compare against the now passed in, so a caller can
            // test any moment. Each match is read again through GetEntity to bring its rules. For
            // example, 3 running activities cost 1 list query plus 3 × 3 reads, 10 queries in all.
            foreach (ActivityInfo a in activities.GetList("Activity_Status='1' AND Activity_Begin_Date<=@Now AND Activity_End_Date>=@Now", "Activity_ID ASC",
                TableGateway<ActivityInfo>.MakeParam("@Now", now)))
            {
                list.Add(GetEntity(a.Activity_ID, true, true));
            }
            return list;
        }
    }
}
