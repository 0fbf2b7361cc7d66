/*
 * Business layer for members: it validates requests, then coordinates the member data-access
 * object, the relationship-tree data-access object and several log and ledger objects. Multi-table
 * writes follow one pattern: create a TransactionWrapper, call BeginTrans, pass
 * transWrapper.Transaction to every write, then call Complete, or call Rollback and rethrow. The
 * outer catch rewraps the error with CODE_PATH and the method name. Validation failures usually
 * return false and set errorMsg, while failures during a write surface as exceptions. Add and
 * UpdateIntroducer keep a pipe-delimited ancestor path (Life_Line) and a HasChildren flag in the
 * tree. ConsumePrepare must run on a transaction object before Consume, because it fills in
 * Cost_Points. Upgrade relies on UpgradeTest to pick the target level.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using PRINENOR.BizComponents.Member.Core.DataAccess;
using PRINENOR.BizComponents.Member.Entities.Models;
using MemberEntityEnum = PRINENOR.BizComponents.Member.Entities.Enums.Member;
using ConsumeTransactionEnum = PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction;
using MemberDataAccess = PRINENOR.BizComponents.Member.Core.DataAccess.Member;
using MemberRelationshipDataAccess = PRINENOR.BizComponents.Member.Core.DataAccess.MemberRelationship;
using MemberConsumeTransaction = PRINENOR.BizComponents.Member.Core.DataAccess.MemberConsumeTransaction;
using OperatorType = PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType;
using PayType = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType;
using ChargeItemType = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.CommonEntities.Models;

namespace PRINENOR.BizComponents.Member.Core.Business
{
    /// <summary>
    /// Holds one instance of each of the two data-access objects and uses them in every method; the
    /// other collaborators (ledgers, history, cancelled cards, level logs) are created fresh for
    /// each call. Instances can be built directly through the public constructor or shared through
    /// CreateInstance.
    /// </summary>
    public class Member
    {
        /// <summary>
        /// Prefix for wrapped exception messages. For example, a failure inside Add surfaces as
        /// "Core.Member.Member.Add(...):" followed by the inner message, and nested calls stack
        /// their prefixes one after another.
        /// </summary>
        private const string CODE_PATH = "Core.Member.";
        /// <summary>
        /// Data access for the member basic-info table, used for existence checks, the entity read,
        /// the insert and every field-level update.
        /// </summary>
        private MemberDataAccess memberObj;
        /// <summary>
        /// Data access for the relationship tree, which holds one row per member with MemberID,
        /// ParentID, Life_Level, Life_Line and the HasChildren flag.
        /// </summary>
        private MemberRelationshipDataAccess memberRelationshipObj;

        /// <summary>
        /// Each instance owns its own pair of data-access objects, and no other state is kept per
        /// instance.
        /// </summary>
        public Member() 
        {
            memberObj = new MemberDataAccess();
            memberRelationshipObj = new MemberRelationshipDataAccess();
        }

        /// <summary>
        /// The field is volatile, so a thread that sees a non-null value from the unlocked first
        /// check also sees a fully constructed object.
        /// </summary>
        private static volatile Member _instance = null;
        private static readonly object lockHelper = new object();

        /// <summary>
        /// Double-checked lazy singleton. The outer check avoids taking the lock once the instance
        /// exists, and the inner check stops two threads that both passed the outer check from
        /// creating two instances. Because the constructor is public, other instances can still
        /// exist alongside this one.
        /// </summary>
        public static Member CreateInstance()
        {
            if (_instance == null)
            {
                // Only the first callers that race before initialization wait on this lock.
                lock (lockHelper)
                {
                    if (_instance == null)
                        _instance = new Member();
                }
            }

            // Every caller gets the same shared instance, and with it the same two data-access
            // objects.
            return _instance;
        }

        /// <summary>
        /// Prepares a value to sit inside single quotes in hand-built SQL by doubling each quote;
        /// null becomes an empty string. For example, O'Neil becomes O''Neil, giving
        /// MemberID='O''Neil'. Only quotes are handled, so this suits values that are placed
        /// between quotes and does not suit column names or unquoted numbers.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// 添加会员
        /// </summary>
        public bool Add(MemberBasicInfo entity, bool autoCreateMemberID, decimal initialAccountBalance, int initialAccountPoints,
                        SystemConfig systemConfig, SystemTicket systemTicket, Dictionary<string,string> extendColAndValues, 
                        List<BizEntityExtendColumnInfo> extendColumnMetas, out string memberID, out string errorMsg, params object[] args)
        {
            // Flow: an optional license limit, card number defaulting, uniqueness and
            // cancelled-card checks, zero-balance rules and an introducer lookup all run outside
            // any transaction and return false with errorMsg. The insert, extension columns, tree
            // row, verification codes and initial ledger entries then run in one transaction.
            // memberID carries the generated or supplied ID.
            memberID = null;
            errorMsg = null;

            //——————授权验证
            if (systemTicket != null && !systemTicket.IsAuthorized)
            {
                // This runs only when a ticket is given and is not authorized. An empty filter
                // counts every member, and creation is refused once the count reaches the limit.
                // With MaxMemberCount 50, 49 existing members allow one more and 50 existing
                // members are refused. A null ticket skips the check entirely.
                int existsMembersCnt = this.GetMemberDataListCnt("");
                int maxMembersCnt = systemTicket.MaxMemberCount;
                if (existsMembersCnt >= maxMembersCnt)
                {
                    errorMsg = "未授权版本最多只能创建 " + maxMembersCnt.ToString() + " 个会员！";
                    return false;
                }
            }

            //——————检查卡号、手机号、身份证号不能重复
            if (entity.Create_Type == MemberEntityEnum.CreateType.CreateOnPortal.ToString("d")
                || entity.Create_Type == MemberEntityEnum.CreateType.CreateBySelf.ToString("d"))
            {
                // Members created on the portal or by self-registration always get an electronic
                // card whose number is their mobile number, replacing any card number the caller
                // supplied. The card uniqueness check below therefore compares the mobile number.
                entity.CardType = MemberEntityEnum.CardType.ElectronicCard.ToString("d");  //APP注册会员时，卡号就是手机号
                entity.CardNo = entity.MobileNo;
            }
            else
            {
                // For other creation types a supplied card number is kept as it is. Only an empty
                // one falls back to an electronic card numbered with the mobile number.
                if (string.IsNullOrEmpty(entity.CardNo))
                {
                    entity.CardType = MemberEntityEnum.CardType.ElectronicCard.ToString("d");  
                    entity.CardNo = entity.MobileNo;    //当会员卡号为空时，卡号就是手机号
                }
            }
            // The duplicate checks run in this order: card, then mobile, then ID card. Each one is
            // skipped when its value is empty, and the first hit returns false with a message
            // naming the value. They run before the transaction starts.
            if (!string.IsNullOrEmpty(entity.CardNo) && memberObj.ExistsByCardNo(entity.CardNo))
            {
                errorMsg = "会员卡号[" + entity.CardNo + "]已经存在！";
                return false;
            }
            if (!string.IsNullOrEmpty(entity.MobileNo) && memberObj.ExistsByMobileNo(entity.MobileNo))
            {
                errorMsg = "手机号[" + entity.MobileNo + "]已经存在！";
                return false;
            }
            if (!string.IsNullOrEmpty(entity.IDCardNo) && memberObj.ExistsByIDCardNo(entity.IDCardNo))
            {
                errorMsg = "身份证号[" + entity.IDCardNo + "]已经存在！";
                return false;
            }
            // A card number recorded as cancelled, for example an old card replaced in
            // UpdateCardNo, can never be issued again. This check runs with whatever CardNo holds
            // at this point.
            CancelledCard cancelledCardObj = new CancelledCard();
            if (cancelledCardObj.ExistsByID(entity.CardNo))
            {
                errorMsg = "会员卡号[" + entity.CardNo + "]已经作废，不能再使用！";
                return false;
            }

            //——————账户余额和账户积分必须初始化为0
            if (entity.Account_Balance != 0)
            {
                // The entity itself must arrive with zero balance and zero points. Starting
                // amounts come in separately as initialAccountBalance and initialAccountPoints and
                // are recorded through the ledger objects after the insert.
                errorMsg = "属性[memberInfo.Account_Balance]的值必须为0！";
                return false;
            }
            if (entity.Account_Points != 0)
            {
                errorMsg = "属性[memberInfo.Account_Points]的值必须为0！";
                return false;
            }
            // Negative starting amounts are rejected. Zero is allowed and simply means no ledger
            // entry is written.
            if (initialAccountBalance < 0)
            {
                errorMsg = "初始账户余额不能为小于0的数！";
                return false;
            }
            if (initialAccountPoints < 0)
            {
                errorMsg = "初始账户积分不能为小于0的数！";
                return false;
            }

            //——————如果有推荐人，则推荐人必须存在
            MemberRelationshipInfo introducerTreeInfo = null;
            // Both introducer objects are kept for later. Inside the transaction they supply the
            // parent ID, level and ancestor path for the new tree row.
            MemberBasicInfo introducerMemberInfo = null;
            if (!string.IsNullOrEmpty(entity.Introducer_ID))
            {
                // Introducer_ID is looked up as a member ID. A null result and a result with an
                // empty MemberID are both treated as not found.
                introducerMemberInfo = GetEntity(entity.Introducer_ID);
                if (introducerMemberInfo == null || string.IsNullOrEmpty(introducerMemberInfo.MemberID))
                {
                    errorMsg = "推荐人" + entity.Introducer_ID + "不存在！";
                    return false;
                }

                // The introducer also needs its own tree row, because the new member's Life_Level
                // and Life_Line are derived from it.
                introducerTreeInfo = memberRelationshipObj.GetEntity(introducerMemberInfo.MemberID);
                if (introducerTreeInfo == null || string.IsNullOrEmpty(introducerTreeInfo.MemberID))
                {
                    errorMsg = "推荐人的关系树不存在！";
                    return false;
                }
            }

            //——————执行添加
            bool result = false;
            // Two try layers: the inner one rolls back the open transaction before rethrowing, and
            // the outer one adds the CODE_PATH prefix. Callers therefore see write failures as a
            // single wrapped exception, not as a false return.
            try
            {
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        // The transaction starts before the first write. Every write below passes
                        // transWrapper.Transaction, so they commit together at Complete or are all
                        // undone together.
                        transWrapper.BeginTrans();


                        // The entity is pinned at zero, so the inserted row and the verification
                        // codes computed later from these same fields agree.
                        entity.Account_Balance = 0.0M;
                        entity.Account_Points = 0;
                        //密码加密
                        if (!string.IsNullOrEmpty(entity.Password))
                        {
                            // A non-empty password is stored as its MD5 value from SecurityHelper.
                            // An empty password is stored as it is, and CheckPassword then treats
                            // the member as logging in with the last six characters of the mobile
                            // number.
                            string encryptedPassword = SecurityHelper.Encrypt(entity.Password, CryptProvider.MD5);
                            entity.Password = encryptedPassword;
                        }

                        //插入会员记录
                        if (autoCreateMemberID)
                        {
                            // When asked, the data layer generates the new ID inside the same
                            // transaction. Otherwise the caller's entity.MemberID is used
                            // unchanged.
                            memberID = memberObj.GetNewMemberID(transWrapper.Transaction);
                            entity.MemberID = memberID;
                        }
                        else
                        {
                            // In this branch the caller is responsible for entity.MemberID. It is
                            // also used as the key for the extension-column update and the
                            // verification codes.
                            memberID = entity.MemberID;
                        }
                        // A false result is turned into an exception, so the catch below rolls
                        // back everything.
                        if (!memberObj.Insert(entity, transWrapper.Transaction))
                            throw new Exception("插入会员记录失败！");

                        //更新会员扩展信息
                        if (extendColAndValues != null && extendColAndValues.Keys.Count > 0)
                        {
                            // The extension values go into one UPDATE on the row that was just
                            // inserted. The column names come straight from the dictionary keys
                            // and are not escaped; only the values are formatted by type.
                            string updateScript = "UPDATE " + PRINENOR.BizComponents.Member.Core.Config.DBConfig.Tb_Prefix + "Member_BasicInfo SET {0} WHERE MemberID='" + EscapeSqlValue(memberID) + "'";
                            List<string> fieldAndValueList = new List<string>();
                            foreach (string columnName in extendColAndValues.Keys)
                            {
                                StringBuilder fieldAndValue = new StringBuilder();
                                fieldAndValue.Append(columnName + "=");

                                string valueStr = "";
                                if (extendColAndValues.TryGetValue(columnName, out valueStr))
                                {
                                    string colDataType = "";
                                    // Each key must match a metadata entry by name, ignoring case
                                    // through ToLower; an unknown column aborts the whole add.
                                    // extendColumnMetas is therefore required whenever the
                                    // dictionary has entries. Col_DataType then selects the
                                    // formatting: 1, 4 and 5 are quoted text, 2 is an integer, 3
                                    // is a decimal, and any other code is quoted like text.
                                    BizEntityExtendColumnInfo ee = extendColumnMetas.Find(p => p.Col_Name.ToLower() == columnName.ToLower());
                                    if (ee != null)
                                    {
                                        colDataType = ee.Col_DataType;
                                    }
                                    else
                                    {
                                        throw new Exception("无效的扩展字段：" + columnName);
                                    }

                                    //数据类型（1文本型,2整数型,3小数型,4日期型,5日期时间型）
                                    if (colDataType == "1" || colDataType == "4" || colDataType == "5")  //文本型、日期型、日期时间型
                                    {
                                        valueStr = "'" + EscapeSqlValue(valueStr) + "'";
                                    }
                                    else if (colDataType == "2") //整数型
                                    {
                                        // Integer values are parsed and printed again with the
                                        // invariant culture, so only digits and a sign end up
                                        // unquoted in the SQL. For example, " 42" becomes 42,
                                        // while "4.2" or "abc" throws FormatException and rolls
                                        // back the add.
                                        valueStr = long.Parse(valueStr, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    else if (colDataType == "3") //小数型
                                    {
                                        // Decimals are parsed with the invariant culture, so a
                                        // period is the decimal point and a comma is a group
                                        // separator. "1,000.50" becomes 1000.50, and "3.50" keeps
                                        // its scale as 3.50.
                                        valueStr = decimal.Parse(valueStr, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        // Unknown type codes fall back to the quoted-text form.
                                        valueStr = "'" + EscapeSqlValue(valueStr) + "'";
                                    }
                                }

                                fieldAndValue.Append(valueStr);

                                fieldAndValueList.Add(fieldAndValue.ToString());
                            }
                            // With keys Col_A="x" and Col_B="5" (type 2), the statement becomes
                            // UPDATE <prefix>Member_BasicInfo SET Col_A='x',Col_B=5 WHERE
                            // MemberID='<id>'.
                            updateScript = string.Format(updateScript, string.Join(",", fieldAndValueList.ToArray()));
                            // Zero affected rows means the freshly inserted row was not matched,
                            // and this is treated as a failure of the whole add.
                            if (DBUtils.ExecuteNonQuery(updateScript, transWrapper.Transaction) == 0)
                                throw new Exception("更新会员扩展信息失败！");
                        }


                        //插入会员关系树
                        MemberRelationshipInfo memberTreeInfo = new MemberRelationshipInfo();
                        // The configured depth limit caps how many ancestor IDs are kept in
                        // Life_Line for a member with an introducer.
                        int maxLevel = systemConfig.BizConfigInfo.Member_Commission_MaxLevel;

                        //对于有推荐人的情况，需要更新delegateETreeInfo，异常值解决问题思路在推荐人关系树上向上找到第N级查看父ID的关系，将N个节点生成一个关系树
                        if (!string.IsNullOrEmpty(entity.Introducer_ID))   //有推荐人的情况
                        {
                            // The tree row for a member with an introducer. Life_Level is the
                            // introducer's level plus one, and Life_Line is the introducer's line
                            // followed by the introducer's ID. For example, if introducer B has
                            // line "|A|" at level 1, the new member gets "|A|B|", level 2 and
                            // parent B. If introducer A has an empty line, the new member gets
                            // "|A|".
                            memberTreeInfo.MemberID = entity.MemberID;
                            memberTreeInfo.HasChildren = "0";  //默认为没有下级（即不是推荐人）
                            memberTreeInfo.Life_Level = introducerTreeInfo.Life_Level + 1;
                            memberTreeInfo.Life_Line = string.IsNullOrEmpty(introducerTreeInfo.Life_Line) ? "|" + introducerMemberInfo.MemberID + "|" : introducerTreeInfo.Life_Line + introducerMemberInfo.MemberID + "|";
                            memberTreeInfo.ParentID = introducerMemberInfo.MemberID;


                            List<string> idList = new List<string>();
                            // Splitting on pipes leaves empty entries at both ends, and these are
                            // dropped. For example, "|A|B|" yields the ancestor list [A, B].
                            string[] idArray = memberTreeInfo.Life_Line.Split('|');
                            foreach (string id in idArray)
                            {
                                if (!string.IsNullOrEmpty(id))
                                {
                                    idList.Add(id);
                                }
                            }
                            // Only the nearest maxLevel ancestors are kept. For example, with
                            // maxLevel 2 and ancestors [A, B, C], start is 1, so the line becomes
                            // "|B|C|". Life_Level then goes down by exactly one, however many IDs
                            // were trimmed. With maxLevel 0 the loop adds nothing and the line
                            // becomes "|".
                            if (idList.Count > maxLevel)    //重新设置关系级的生命线
                            {
                                string lifeLine = string.Empty;
                                int start = idList.Count - maxLevel;
                                for (int i = start; i < idList.Count; i++)
                                {
                                    lifeLine += idList[i] + "|";
                                }
                                lifeLine = "|" + lifeLine;

                                memberTreeInfo.Life_Line = lifeLine;
                                memberTreeInfo.Life_Level -= 1;
                            }

                            //设置推荐人N级关系级别上级会员，表示该会员有下级会员
                            if (!memberRelationshipObj.UpdateParentInfo(memberTreeInfo.ParentID, "1", transWrapper.Transaction))
                                throw new Exception("更新推荐人关系树失败！");
                        }
                        else   //对于没有推荐人的情况，不需要更新delegateETreeInfoList
                        {
                            // A member without an introducer becomes a root: level 0, empty line
                            // and empty parent.
                            memberTreeInfo.MemberID = entity.MemberID;
                            memberTreeInfo.HasChildren = "0";  //默认为没有下级（即不是推荐人）
                            memberTreeInfo.Life_Level = 0;
                            memberTreeInfo.Life_Line = "";
                            memberTreeInfo.ParentID = "";
                        }

                        // The tree row is inserted even for root members. Delete and
                        // UpdateIntroducer later rely on this row existing.
                        if (!memberRelationshipObj.Insert(memberTreeInfo, transWrapper.Transaction))
                            throw new Exception("添加会员关系树记录失败！");

                        //更新账户余额、账户积分的校验码
                        MemberAccountGuard memberAccountGuardObj = new MemberAccountGuard();

                        // The verification codes are computed from the zero balance and points
                        // pinned on the entity and written inside the same transaction.
                        // ConsumePrepare later checks the stored values against these codes.
                        string accountBalanceVerificationCode = memberAccountGuardObj.CreateAccountBalanceVerificationCode(memberID, entity.Account_Balance, systemConfig);
                        if (!memberAccountGuardObj.UpdateAccountBalanceVerificationCode(memberID, accountBalanceVerificationCode, transWrapper.Transaction))
                            throw new Exception("更新账户余额校验码失败！");

                        // The points code is built and stored in the same way as the balance code.
                        string accountPointsVerificationCode = memberAccountGuardObj.CreateAccountPointsVerificationCode(memberID, entity.Account_Points, systemConfig);
                        if (!memberAccountGuardObj.UpdateAccountPointsVerificationCode(memberID, accountPointsVerificationCode, transWrapper.Transaction))
                            throw new Exception("更新账户积分校验码失败！");

                        //初始账户余额流水账，若初始账户余额大于0
                        if (initialAccountBalance > 0)
                        {
                            // A positive starting balance is recorded as an account-book entry.
                            // The operator, shop and date come from the entity, and the remark
                            // marks it as the initial balance.
                            MemberAccountBook accountBookObj = new MemberAccountBook();
                            if (!accountBookObj.Add(entity.MemberID, initialAccountBalance, entity.Operate_Date, entity.Operator_Code, entity.Operator_Name,
                                                    entity.Shop_Code, entity.Shop_Name, "初始余额", systemConfig,transWrapper.Transaction))
                                throw new Exception("插入账户流水账记录失败！");
                        }

                        //初始账户积分流水账，若初始账户积分大于0
                        if (initialAccountPoints > 0)
                        {
                            // A positive starting point total is recorded through the point book
                            // in the same way.
                            MemberPointBook memberPointBook = new MemberPointBook();
                            if (!memberPointBook.Add(entity.MemberID, initialAccountPoints, entity.Operate_Date, entity.Operator_Code, entity.Operator_Name,
                                                    entity.Shop_Code, entity.Shop_Name, "初始积分", systemConfig , transWrapper.Transaction))
                                throw new Exception("插入积分流水账记录失败！");
                        }
                        // The commit happens only after every step above has succeeded, and result
                        // becomes true only after the commit.
                        transWrapper.Complete();
                        result = true;

                    }
                    catch (Exception ex)
                    {
                        // Any exception from the steps above undoes the whole add before it is
                        // rethrown to the outer wrapper.
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
                // Reached only after a commit, so in practice this returns true. The false paths
                // all return earlier, during validation.
                return result;
            }
            catch (Exception ex)
            {
                // The caller receives only the message text, prefixed with the class path.
                throw new Exception(CODE_PATH + "Member.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测密码是否正确
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="password">待验证的（明文）密码</param>
        /// <returns>验证结果</returns>
        public bool CheckPassword(string memberID, string password)
        {
            // Two login modes, depending on the stored password. When it is empty, the expected
            // plaintext is the last six characters of the mobile number, compared directly.
            // Otherwise the supplied plaintext is hashed with MD5 and compared with the stored
            // hash. Exceptions are rewrapped with the class prefix.
            try
            {
                // The member is read without a transaction, so this sees only committed data.
                MemberBasicInfo memberInfo = GetEntity(memberID);
                if (string.IsNullOrEmpty(memberInfo.Password))
                {
                    string mobileNo = memberInfo.MobileNo;
                    string pwd = string.Empty;
                    // Remove keeps the trailing six characters. For example, "12345678901" has
                    // length 11, Remove(0, 5) leaves "678901", and that is the expected password.
                    // A mobile number of six characters or fewer leaves the expected value empty.
                    if (mobileNo.Length > 6)
                        pwd = mobileNo.Remove(0, mobileNo.Length - 6);
                    if (pwd != password)
                        return false;
                }
                else
                {
                    // Both sides come from the same SecurityHelper call, so an exact string match
                    // is enough. The comparison is ordinal and case-sensitive.
                    string encyrptedPassword = SecurityHelper.Encrypt(password, CryptProvider.MD5);
                    if (encyrptedPassword != memberInfo.Password)
                        return false;
                }
                // True means the password matched under whichever mode applied.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.CheckPassword(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测通过OpenAPI登录的密码是否正确
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="MD5EncyrptedPassword">待验证的MD5加密后的密码</param>
        /// <returns>验证结果</returns>
        public bool CheckPasswordByOpenAPI(string memberID, string MD5EncyrptedPassword)
        {
            // Same two modes as CheckPassword, but the caller sends a value already hashed with
            // MD5. For a member without a stored password, the last six characters of the mobile
            // number are hashed here and compared. Otherwise the supplied value is compared with
            // the stored hash as it is, so it must match SecurityHelper's output exactly,
            // including letter case.
            try
            {
                MemberBasicInfo memberInfo = GetEntity(memberID);
                if (string.IsNullOrEmpty(memberInfo.Password))  //密码为null表示前三后三登录
                {
                    string mobileNo = memberInfo.MobileNo;
                    string pwd = string.Empty;
                    if (mobileNo.Length > 6)
                        pwd = mobileNo.Remove(0, mobileNo.Length - 6);
                    // An empty expected value, from a mobile number of six characters or fewer, is
                    // still hashed, so the caller would have to send the MD5 of an empty string.
                    string encyrptedPassword = SecurityHelper.Encrypt(pwd, CryptProvider.MD5);
                    if (encyrptedPassword != MD5EncyrptedPassword)
                        return false;
                }
                else   //不为null，表示使用设置的密码登录
                {
                    // No hashing happens on this path; the incoming value is compared with the
                    // stored hash directly.
                    if (MD5EncyrptedPassword != memberInfo.Password)
                        return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.CheckPasswordByOpenAPI(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除会员
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="args"></param>
        /// <returns>删除结果</returns>
        public bool Delete(string memberID, out string errorMsg, params object[] args)
        {
            // The member's tree row must already exist. The basic-info row and the tree row are
            // deleted in one transaction, and then the parent's HasChildren flag is recomputed.
            // The member's own HasChildren flag is not consulted before deleting.
            errorMsg = null;

            try
            {
                //先要判断该会员是否存在客户关系树上，只有存在才能删除
                MemberRelationshipInfo treeInfo = memberRelationshipObj.GetEntity(memberID);
                // A missing tree row is reported through errorMsg, and nothing is deleted.
                if (treeInfo == null || string.IsNullOrEmpty(treeInfo.MemberID))
                {
                    errorMsg = "该会员的关系树不存在！";
                    return false;
                }

                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transWrapper.BeginTrans();

                        // The basic-info row is deleted first and the tree row second, both on the
                        // same transaction, so a failure in either undoes both.
                        if (!memberObj.Delete(memberID, transWrapper.Transaction))
                            throw new Exception("删除会员失败！");

                        if (!memberRelationshipObj.Delete(memberID,transWrapper.Transaction))
                            throw new Exception("删除会员关系树失败！");

                        //由于已经删除了会员m，故在关系级中所有带有m推荐人的其它会员，则整个树结构要跟随改变，且相应的父结点的级别关系表要重新设置
                        //判断有无后续的会员，如果有，则父ID的级别关系表保持不变；如果没有，则需要更新父ID的级别引关系表
                        int recordCnt = memberRelationshipObj.GetDataListCnt("Life_Line LIKE  '%|" + EscapeSqlValue(treeInfo.ParentID) + "|%'",transWrapper.Transaction);
                        // The flag is cleared only when no row references the parent any more.
                        // Because the member's own tree row was deleted just above, it is no
                        // longer counted.
                        if (recordCnt == 0)
                        {
                            //如果没有下级，就要更新层次关系表，将层次关系的标志位置0
                            if (!memberRelationshipObj.UpdateParentInfo(treeInfo.ParentID, "0", transWrapper.Transaction))
                                throw new Exception("更新父及会员关系树失败！");
                        }

                        // The commit happens only after both deletes and the optional flag update.
                        transWrapper.Complete();
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
                // True is returned only after a successful commit; write failures throw instead.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员信息
        /// </summary>
        public bool Update(MemberBasicInfo entity, MemberBasicInfo oldInfo, Dictionary<string,string> extendColAndValues, 
                            List<BizEntityExtendColumnInfo> extendColumnMetas, string operatorType, 
                            string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName,
                            out string errorMsg, params object[] args)
        {
            // oldInfo is supplied by the caller and is not reloaded here. It drives the change
            // checks and the before and after text in the history remark. entity.MobileNo must be
            // non-null, because Equals is called on it. Card number, level, status, introducer and
            // salesman have their own update methods.
            errorMsg = null;

            try
            {
                string oldMobileNo = oldInfo.MobileNo;
                string oldIDCardNo = oldInfo.IDCardNo;

                //——————检查手机号、身份证不能重复（编辑时，只有发生了新改变的、且新值不为空时，才需要检查）
                if (!entity.MobileNo.Equals(oldMobileNo))   //如果有改变
                {
                    // A changed mobile number that already belongs to any member is rejected. An
                    // unchanged one skips the lookup, so a member's own number never counts as a
                    // duplicate.
                    if (memberObj.ExistsByMobileNo(entity.MobileNo))
                    {
                        errorMsg = "手机号[" + entity.MobileNo + "]已经存在！";
                        return false;
                    }
                }
                // An empty ID card number skips the check, and so does an unchanged one.
                if (!string.IsNullOrEmpty(entity.IDCardNo))
                {
                    if (!entity.IDCardNo.Equals(oldIDCardNo))   //如果有改变
                    {
                        if (memberObj.ExistsByIDCardNo(entity.IDCardNo))
                        {
                            errorMsg = "身份证号[" + entity.IDCardNo + "]已经存在！";
                            return false;
                        }
                    }
                }

                //——————执行更新
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        // All writes below share this transaction: the basic update, the extension
                        // columns and the history row.
                        transWrapper.BeginTrans();

                        // A false result becomes an exception, so nothing is half-updated.
                        if (!memberObj.Update(entity, transWrapper.Transaction))
                            throw new Exception("更新会员基本信息失败！");

                        //更新会员扩展信息
                        if (extendColAndValues != null && extendColAndValues.Keys.Count > 0)
                        {
                            // The extension columns are handled the same way as in Add: metadata
                            // lookup ignoring case, an unknown column aborting the update, typed
                            // formatting, and zero affected rows treated as failure.
                            string updateScript = "UPDATE " + PRINENOR.BizComponents.Member.Core.Config.DBConfig.Tb_Prefix + "Member_BasicInfo SET {0} WHERE MemberID='" + EscapeSqlValue(entity.MemberID) + "'";
                            List<string> fieldAndValueList = new List<string>();
                            foreach (string columnName in extendColAndValues.Keys)
                            {
                                StringBuilder fieldAndValue = new StringBuilder();
                                fieldAndValue.Append(columnName + "=");

                                string valueStr = "";
                                if (extendColAndValues.TryGetValue(columnName,out valueStr))
                                {
                                    string colDataType = "";
                                    BizEntityExtendColumnInfo ee = extendColumnMetas.Find(p => p.Col_Name.ToLower() == columnName.ToLower());
                                    if (ee != null)
                                    {
                                        colDataType = ee.Col_DataType;
                                    }
                                    else
                                    {
                                        throw new Exception("无效的扩展字段：" + columnName);
                                    }

                                    //数据类型（1文本型,2整数型,3小数型,4日期型,5日期时间型）
                                    if (colDataType == "1" || colDataType == "4" || colDataType == "5")  //文本型、日期型、日期时间型
                                    {
                                        valueStr = "'" + EscapeSqlValue(valueStr) + "'";
                                    }
                                    else if (colDataType == "2") //整数型
                                    {
                                        valueStr = long.Parse(valueStr, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    else if (colDataType == "3") //小数型
                                    {
                                        valueStr = decimal.Parse(valueStr, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        valueStr = "'" + EscapeSqlValue(valueStr) + "'";
                                    }
                                }

                                fieldAndValue.Append(valueStr);

                                fieldAndValueList.Add(fieldAndValue.ToString());
                            }
                            updateScript = string.Format(updateScript, string.Join(",", fieldAndValueList.ToArray()));
                            if (DBUtils.ExecuteNonQuery(updateScript, transWrapper.Transaction) == 0)
                                throw new Exception("更新会员扩展信息失败！");
                        }

                        // The history row logs the event with empty old and new values. The actual
                        // before and after values are carried in the remark text built below.
                        MemberKeyInfoHistoryInfo keyInfoHistory = new MemberKeyInfoHistoryInfo();
                        keyInfoHistory.Info_Type = ((int)MemberKeyInfoType.BasicInfo).ToString("d");
                        keyInfoHistory.MemberID = entity.MemberID;
                        keyInfoHistory.Member_Name = entity.MemberName;
                        keyInfoHistory.Old_Value = "";
                        keyInfoHistory.New_Value = "";
                        keyInfoHistory.Operate_Date = operateDate;
                        keyInfoHistory.Operator_Type = operatorType;
                        keyInfoHistory.Operator_Code = operatorCode;
                        keyInfoHistory.Operator_Name = operatorName;
                        keyInfoHistory.Shop_Code = shopCode;
                        keyInfoHistory.Shop_Name = shopName;
                        // Only the wording of the remark differs between a member editing their
                        // own data and a staff operator; the fields listed are the same. Birth
                        // dates are printed as yyyy-MM-dd with the invariant culture.
                        if (operatorType == ((int)OperatorType.Member).ToString("d"))
                        {
                            keyInfoHistory.Remark = "修改了个人基本信息：(姓名：" + oldInfo.MemberName + "->" + entity.MemberName +
                                                    "，手机号：" + oldInfo.MobileNo + "->" + entity.MobileNo +
                                                    "，身份证号：" + oldInfo.IDCardNo + "->" + entity.IDCardNo +
                                                    "，Email：" + oldInfo.Email + "->" + entity.Email +
                                                    "，出生日期：" + oldInfo.BirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "->" + entity.BirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + ")";
                        }
                        else
                        {
                            keyInfoHistory.Remark = "修改了会员基本信息：(姓名：" + oldInfo.MemberName + "->" + entity.MemberName +
                                                    "，手机号：" + oldInfo.MobileNo + "->" + entity.MobileNo +
                                                    "，身份证号：" + oldInfo.IDCardNo + "->" + entity.IDCardNo +
                                                    "，Email：" + oldInfo.Email + "->" + entity.Email +
                                                    "，出生日期：" + oldInfo.BirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "->" + entity.BirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + ")";
                        }

                        int logID = 0;
                        // The new log ID is not passed back to the caller.
                        if (!new MemberKeyInfoHistory().Insert(keyInfoHistory, transWrapper.Transaction, out logID))
                            throw new Exception("记录会员信息变更日志失败！");

                        // The commit happens only after the basic update, the extension update and
                        // the history insert have all succeeded.
                        transWrapper.Complete();
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定会员的会员卡号
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="oldCardNo">原卡号</param>
        /// <param name="newCardNo">新卡号</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="shopCode">操作所在店铺代码</param>
        /// <param name="shopName">操作所在店铺名称</param>
        /// <param name="LogID">返回日志ID</param>
        /// <param name="errorMsg">返回错误消息</param>
        /// <returns></returns>
        public bool UpdateCardNo(string memberID, string oldCardNo, string newCardNo, 
                                string operatorCode,string operatorName,DateTime operateDate,string shopCode,string shopName,
                                out int LogID,out string errorMsg)
        {
            // Order of checks: the new card is not in use, the new card is not cancelled, the
            // member exists, and the member currently has a card. oldCardNo comes from the caller
            // and goes into the history and cancelled-card rows; it is not compared with
            // memberInfo.CardNo.
            LogID = 0;
            errorMsg = "";
            try
            {
                //——————基础验证
                if (ExistsByCardNo(newCardNo))
                {
                    // The existence check goes through this class's ExistsByCardNo, so a
                    // data-layer failure is wrapped here first.
                    errorMsg = "新卡号“" + newCardNo + "”已经存在！";
                    return false;
                }
                // Cards recorded as cancelled cannot be issued again. The old card is added to
                // that same list further down.
                CancelledCard cancelledCardObj = new CancelledCard();
                if (cancelledCardObj.ExistsByID(newCardNo))
                {
                    errorMsg = "新卡号“" + newCardNo + "”为废卡，不能再次使用！";
                    return false;
                }

                //——————验证会员必须已经在会员基本信息中
                MemberBasicInfo memberInfo = this.GetEntity(memberID);
                // Null and an empty MemberID both mean the member was not found.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除！";
                    return false;
                }

                // There is nothing to replace when the current card number is empty. The message
                // tells apart a member who has not collected a card, judged by
                // Got_MemberCard_Flag, from one whose stored number is simply blank.
                if (string.IsNullOrEmpty(memberInfo.CardNo))
                {
                    if (memberInfo.Got_MemberCard_Flag == MemberEntityEnum.GotCardFlag.No.ToString("d"))
                    {
                        errorMsg = "该会员尚未领取会员卡，请先领卡！";
                    }
                    else
                    {
                        errorMsg = "该会员的原会员卡号为空！";
                    }
                    return false;
                }

                //——————执行更新
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        // The three writes below run one after another without stopping early;
                        // each result is only collected into a flag.
                        transWrapper.BeginTrans();
                        bool basicInfoUpdated = false;
                        bool historyInserted = false;
                        bool cancelledCardInserted = false;

                        // All three writes execute even if an earlier one returned false. Complete
                        // is called only when all three report success.
                        basicInfoUpdated = memberObj.UpdateCardNo(memberID, newCardNo,transWrapper.Transaction);  //更新到“va_Member_BasicInfo”表

                        MemberKeyInfoHistoryInfo keyInfoHistory = new MemberKeyInfoHistoryInfo();
                        keyInfoHistory.Info_Type = ((int)MemberKeyInfoType.CardNo).ToString("d");
                        keyInfoHistory.MemberID = memberID;
                        keyInfoHistory.Member_Name = memberInfo.MemberName;
                        keyInfoHistory.Old_Value = oldCardNo;
                        keyInfoHistory.New_Value = newCardNo;
                        keyInfoHistory.Operate_Date = operateDate;
                        // The operator type is always recorded as a shop operator here, whoever
                        // calls the method.
                        keyInfoHistory.Operator_Type = ((int)OperatorType.Shop).ToString("d");  //修改会员卡号只能由店铺操作员进行
                        keyInfoHistory.Operator_Code = operatorCode;
                        keyInfoHistory.Operator_Name = operatorName;
                        keyInfoHistory.Shop_Code = shopCode;
                        keyInfoHistory.Shop_Name = shopName;
                        keyInfoHistory.Remark = "修改了会员卡号：" + oldCardNo + " ->" + newCardNo;

                        // LogID receives the history row's ID, which is handed back to the caller.
                        historyInserted = new MemberKeyInfoHistory().Insert(keyInfoHistory, transWrapper.Transaction, out LogID);   //更新到“为va_Member_KeyInfo_HistoryItem”表

                        // The old number is added to the cancelled-card list. From then on, Add,
                        // UpdateCardNo and GotMemberCard all refuse to issue it.
                        CancelledCardInfo cancelledCardInfo = new CancelledCardInfo();  //添加废卡记录表
                        cancelledCardInfo.CardNo = oldCardNo;
                        cancelledCardInfo.Operate_Date = operateDate;
                        cancelledCardInfo.Operator_Code = operatorCode;
                        cancelledCardInfo.Operator_Name = operatorName;
                        cancelledCardInfo.Shop_Code = shopCode;
                        cancelledCardInfo.Shop_Name = shopName;
                        cancelledCardInserted = new CancelledCard().Insert(cancelledCardInfo,transWrapper.Transaction);

                        // Commit only when all three writes succeeded.
                        if (basicInfoUpdated && historyInserted && cancelledCardInserted)
                        {
                            transWrapper.Complete();
                            return true;
                        }
                        // On this path neither Complete nor Rollback is called here, so what
                        // happens to the open transaction is left to TransactionWrapper's
                        // disposal.
                        return false;
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateCardNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定会员的等级
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="oldLevelCode">原级别代码</param>
        /// <param name="newLevelCode">新级别代码</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="shopCode">操作所在店铺代码</param>
        /// <param name="shopName">操作所在店铺名称</param>
        /// <param name="logID">返回日志ID</param>
        /// <param name="errorMsg">返回错误消息</param>
        /// <returns></returns>
        public bool UpdateMemberLevel(string memberID, string oldLevelCode, string newLevelCode,
                                        string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName,
                                        out int logID, out string errorMsg)
        {
            // Both level codes are resolved through the level dictionary. An unknown code,
            // detected by an empty Level_Name, throws, so it reaches the caller as a wrapped
            // exception rather than false. The level change is written together with a history
            // row, plus an upgrade log when the new Level_Value is higher.
            logID = 0;
            errorMsg = "";
            try
            {
                //——————获取级别乃得记录
                MemberLevelDictInfo oldLevelDictInfo = MemberLevelDict.GetEntity(oldLevelCode);
                // Names are used for logging and values for deciding whether this counts as an
                // upgrade.
                MemberLevelDictInfo newLevelDictInfo = MemberLevelDict.GetEntity(newLevelCode);

                string oldLevelName = oldLevelDictInfo.Level_Name;
                string newLevelName = newLevelDictInfo.Level_Name;
                byte oldLevelValue = oldLevelDictInfo.Level_Value;
                byte newLevelValue = newLevelDictInfo.Level_Value;

                // An unknown code is detected by an empty name, not by a null object.
                if (string.IsNullOrEmpty(oldLevelName))
                {
                    throw new Exception("级别代码“" + oldLevelCode + "”不存在！");
                }
                if (string.IsNullOrEmpty(newLevelName))
                {
                    throw new Exception("级别代码“" + newLevelCode + "”不存在！");
                }

                //——————验证会员必须已经在会员基本信息中
                MemberBasicInfo memberInfo = this.GetEntity(memberID);
                // The member must exist before anything is written.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除！";
                    return false;
                }

                //——————执行更新
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transWrapper.BeginTrans();
                        bool basicInfoUpdated = false;
                        bool historyInserted = false;

                        // Writes to the basic-info table inside the transaction.
                        basicInfoUpdated = memberObj.UpdateMemberLevel(memberID, newLevelCode, transWrapper.Transaction);  //更新到“va_Member_BasicInfo”表

                        MemberKeyInfoHistoryInfo keyInfoHistory = new MemberKeyInfoHistoryInfo();
                        keyInfoHistory.Info_Type = ((int)MemberKeyInfoType.MemberLevel).ToString("d");
                        keyInfoHistory.MemberID = memberID;
                        keyInfoHistory.Member_Name = memberInfo.MemberName;
                        keyInfoHistory.Old_Value = oldLevelName;
                        keyInfoHistory.New_Value = newLevelName;
                        keyInfoHistory.Operate_Date = operateDate;
                        keyInfoHistory.Operator_Type = ((int)OperatorType.Shop).ToString("d");  //修改会员等级只能由店铺操作员进行
                        keyInfoHistory.Operator_Code = operatorCode;
                        keyInfoHistory.Operator_Name = operatorName;
                        keyInfoHistory.Shop_Code = shopCode;
                        keyInfoHistory.Shop_Name = shopName;
                        keyInfoHistory.Remark = "修改了会员级别：" + oldLevelName + " ->" + newLevelName;

                        // logID first receives the history row's ID.
                        historyInserted = new MemberKeyInfoHistory().Insert(keyInfoHistory,transWrapper.Transaction, out logID);   //更新到“为va_Member_KeyInfo_HistoryItem”表

                        //记录会员升级日志
                        if (newLevelValue > oldLevelValue)   //升级
                        {
                            // Runs only when the new Level_Value is higher. Downgrades and moves
                            // between levels of equal value write only the history row. On an
                            // upgrade, this Add overwrites logID with the upgrade-log ID and may
                            // also set errorMsg.
                            MemberLevelChangeLog levelChangeLogObj = new MemberLevelChangeLog();
                            MemberLevelChangeLogInfo levelChangeLogInfo = new MemberLevelChangeLogInfo();
                            levelChangeLogInfo.MemberID = memberID;
                            levelChangeLogInfo.Member_Name = memberInfo.MemberName;
                            levelChangeLogInfo.Old_Level_Name = oldLevelName;
                            levelChangeLogInfo.New_Level_Name = newLevelName;
                            levelChangeLogInfo.Operator_Type = OperatorType.Shop.ToString("d");
                            levelChangeLogInfo.Operator_Code = operatorCode;
                            levelChangeLogInfo.Operator_Name = operatorName;
                            levelChangeLogInfo.Shop_Code = shopCode;
                            levelChangeLogInfo.Shop_Name = shopName;
                            levelChangeLogInfo.Opr_Desc = string.Empty;
                            // The client IP comes from the utility helper for the current request
                            // context.
                            levelChangeLogInfo.Opr_IP = PRINENOR.Utils.Net.GetClientIP();
                            levelChangeLogInfo.Change_Date = operateDate;
                            if (!levelChangeLogObj.Add(levelChangeLogInfo, transWrapper.Transaction,out logID, out errorMsg))
                                throw new Exception("记录会员升级日志失败！");
                        }

                        // The upgrade-log result is not part of this check, because its failure
                        // has already thrown. Here only the level update and the history insert
                        // decide whether to commit.
                        if (basicInfoUpdated && historyInserted)
                        {
                            transWrapper.Complete();
                            return true;
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateMemberLevel(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定会员的手机号（同时更新会员卡号）
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="oldMobileNo">原手机号</param>
        /// <param name="newMobileNo">新手机号</param>
        /// <param name="operatorType">操作者类型</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="shopCode">操作所在店铺代码</param>
        /// <param name="shopName">操作所在店铺名称</param>
        /// <param name="errorMsg">返回错误消息</param>
        /// <returns></returns>
        public bool UpdateMobileNo(string memberID, string oldMobileNo, string newMobileNo, 
                                    string operatorType, string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName,
                                    out string errorMsg)
        {
            // The new mobile number must be unused and the member must exist. oldMobileNo comes
            // from the caller and is used only for the history row and remark. The operator type
            // is taken from the caller, so both members and staff can use this method.
            errorMsg = "";

            try
            {
                //——————基础验证
                if (ExistsByMobileNo(newMobileNo))
                {
                    // A number already held by any member is rejected, including the same member's
                    // current number.
                    errorMsg = "手机号“" + newMobileNo + "”已经存在！";
                    return false;
                }

                //——————验证会员必须已经在会员基本信息中
                MemberBasicInfo memberInfo = this.GetEntity(memberID);
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除！";
                    return false;
                }

                //——————执行更新
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transWrapper.BeginTrans();
                        bool basicInfoUpdated = false;
                        bool historyInserted = false;

                        // The basic-info update runs on the shared transaction. Which columns it
                        // changes is decided by the data layer.
                        basicInfoUpdated = memberObj.UpdateMobileNo(memberID, newMobileNo,transWrapper.Transaction);  //更新到“va_Member_BasicInfo”表

                        MemberKeyInfoHistoryInfo keyInfoHistory = new MemberKeyInfoHistoryInfo();
                        keyInfoHistory.Info_Type = ((int)MemberKeyInfoType.MobileNo).ToString("d");
                        keyInfoHistory.MemberID = memberID;
                        keyInfoHistory.Member_Name = memberInfo.MemberName;
                        keyInfoHistory.Old_Value = oldMobileNo;
                        keyInfoHistory.New_Value = newMobileNo;
                        keyInfoHistory.Operate_Date = operateDate;
                        // Unlike the card, level and status updates, the operator type here is
                        // whatever the caller passes in.
                        keyInfoHistory.Operator_Type = operatorType;
                        keyInfoHistory.Operator_Code = operatorCode;
                        keyInfoHistory.Operator_Name = operatorName;
                        keyInfoHistory.Shop_Code = shopCode;
                        keyInfoHistory.Shop_Name = shopName;

                        // The operator type is compared with the member code as a string; the
                        // result only selects the remark wording.
                        if (operatorType == ((int)OperatorType.Member).ToString("d"))
                        {
                            keyInfoHistory.Remark = "修改了手机号：" + oldMobileNo + " ->" + newMobileNo;
                        }
                        else
                        {
                            keyInfoHistory.Remark = "修改了会员手机号：" + oldMobileNo + " ->" + newMobileNo;
                        }

                        int logID = 0;
                        historyInserted = new MemberKeyInfoHistory().Insert(keyInfoHistory, transWrapper.Transaction, out logID);   //更新到“为va_Member_KeyInfo_HistoryItem”表

                        // Both the update and the history insert must report true before the
                        // commit. Otherwise false is returned without Complete.
                        if (basicInfoUpdated && historyInserted)
                        {
                            transWrapper.Complete();
                            return true;
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateMobileNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// [会员经理]更新指定会员的密码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="newPassword">新密码</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="shopCode">操作所在店铺代码</param>
        /// <param name="shopName">操作所在店铺名称</param>
        /// <param name="errorMsg">返回错误消息</param>
        /// <returns></returns>
        public bool UpdatePasswordByOperator(string memberID, string newPassword,
                                    string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName,
                                    out string errorMsg)
        {
            // Staff reset: the old password is not checked. The new password is hashed with MD5
            // and stored, and a history row records the old and new stored values while the remark
            // stays masked.
            errorMsg = "";
            try
            {
                //——————验证会员必须已经在会员基本信息中
                MemberBasicInfo memberInfo = this.GetEntity(memberID);
                // An empty MemberID is treated as a missing member.
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经被删除!";
                    return false;
                }

                //——————加密
                string encryptedNewPassword = SecurityHelper.Encrypt(newPassword, CryptProvider.MD5);

                //——————更新
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transWrapper.BeginTrans();
                        bool basicInfoUpdated = false;
                        bool historyInserted = false;

                        // The private wrapper forwards the hash to the data layer on this
                        // transaction.
                        basicInfoUpdated = UpdatePassword(memberID, encryptedNewPassword,transWrapper.Transaction);  //更新到“va_Member_BasicInfo”表

                        MemberKeyInfoHistoryInfo keyInfoHistory = new MemberKeyInfoHistoryInfo();
                        keyInfoHistory.Info_Type = ((int)MemberKeyInfoType.Password).ToString("d");
                        keyInfoHistory.MemberID = memberID;
                        keyInfoHistory.Member_Name = memberInfo.MemberName;
                        // Old_Value and New_Value hold stored hashes, not plaintext. Old_Value is
                        // empty for a member who had no password set.
                        keyInfoHistory.Old_Value = memberInfo.Password;
                        keyInfoHistory.New_Value = encryptedNewPassword;
                        keyInfoHistory.Operate_Date = operateDate;
                        keyInfoHistory.Operator_Type = ((int)OperatorType.Shop).ToString("d");  //由店铺操作员修改会员密码
                        keyInfoHistory.Operator_Code = operatorCode;
                        keyInfoHistory.Operator_Name = operatorName;
                        keyInfoHistory.Shop_Code = shopCode;
                        keyInfoHistory.Shop_Name = shopName;
                        // The remark is masked, so the plaintext never appears in the log text.
                        keyInfoHistory.Remark = "修改了会员密码：*** -> ***";

                        int logID = 0;
                        historyInserted = new MemberKeyInfoHistory().Insert(keyInfoHistory,transWrapper.Transaction, out logID);   //更新到“为va_Member_KeyInfo_HistoryItem”表

                        // Commit only when both writes succeed.
                        if (basicInfoUpdated && historyInserted)
                        {
                            transWrapper.Complete();
                            return true;
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdatePassword(...):" + ex.Message);
            }
        }

        /// <summary>
        /// [会员自主]更新指定会员的密码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="oldPassword">旧密码</param>
        /// <param name="newPassword">新密码</param>
        /// <param name="errorMsg">返回错误消息</param>
        /// <returns></returns>
        public bool UpdatePasswordBySelf(string memberID, string oldPassword,string newPassword, out string errorMsg)
        {
            // Self-service change: the old plaintext must pass CheckPassword, which also accepts
            // the mobile-number fallback. The new password must differ from the old one, hashed,
            // only when a password was stored before. The change is written with a history row in
            // which the operator is the member.
            errorMsg = "";
            try
            {
                //——————验证会员必须已经在会员基本信息中
                MemberBasicInfo memberInfo = this.GetEntity(memberID);
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经被删除!";
                    return false;
                }

                //——————旧密码校验
                if (!this.CheckPassword(memberID, oldPassword))
                {
                    // CheckPassword loads the member again and applies whichever login mode fits
                    // the stored password.
                    errorMsg = "旧密码错误！";
                    return false;
                }

                //——————加密
                string encryptedOldPassword = SecurityHelper.Encrypt(oldPassword, CryptProvider.MD5);
                // Both passwords are hashed so they can be compared without keeping the plaintext.
                string encryptedNewPassword = SecurityHelper.Encrypt(newPassword, CryptProvider.MD5);

                // The same-value rule is skipped for members without a stored password. For
                // example, a member whose mobile number ends in 678901 can confirm with "678901"
                // and set the new password to "678901".
                if (!string.IsNullOrEmpty(memberInfo.Password))     //如果密码不为空（有些会员没有没存密码，所以也没有不能校验）
                {
                    if (encryptedOldPassword == encryptedNewPassword)
                    {
                        errorMsg = "新密码与旧密码不能相同!";
                        return false;
                    }
                }


                //——————更新
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transWrapper.BeginTrans();
                        bool basicInfoUpdated = false;
                        bool historyInserted = false;

                        // Only the hash is written.
                        basicInfoUpdated = UpdatePassword(memberID, encryptedNewPassword,transWrapper.Transaction);  //更新到“va_Member_BasicInfo”表

                        MemberKeyInfoHistoryInfo keyInfoHistory = new MemberKeyInfoHistoryInfo();
                        keyInfoHistory.Info_Type = ((int)MemberKeyInfoType.Password).ToString("d");
                        keyInfoHistory.MemberID = memberID;
                        keyInfoHistory.Member_Name = memberInfo.MemberName;
                        // Records the previous stored hash, which may be empty.
                        keyInfoHistory.Old_Value = memberInfo.Password;
                        keyInfoHistory.New_Value = encryptedNewPassword;
                        // The timestamp is the server's current time, because there is no
                        // operateDate parameter on this path.
                        keyInfoHistory.Operate_Date = DateTime.Now;
                        // The member acts as their own operator, so the operator code is the
                        // member ID and the shop fields are empty.
                        keyInfoHistory.Operator_Type = ((int)OperatorType.Member).ToString("d");
                        keyInfoHistory.Operator_Code = memberID;
                        keyInfoHistory.Operator_Name = memberInfo.MemberName;
                        keyInfoHistory.Shop_Code = string.Empty;
                        keyInfoHistory.Shop_Name = string.Empty;
                        keyInfoHistory.Remark = "修改了密码：*** -> ***";

                        int logID = 0;
                        historyInserted = new MemberKeyInfoHistory().Insert(keyInfoHistory, transWrapper.Transaction,out logID);   //更新到“为va_Member_KeyInfo_HistoryItem”表

                        if (basicInfoUpdated && historyInserted)
                        {
                            transWrapper.Complete();
                            return true;
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdatePasswordBySelf(...):" + ex.Message);
            }
        }

        /// <summary>
        /// [会员自主]更新指定会员的密码-不校验旧密码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="newPassword">新密码</param>
        /// <param name="errorMsg">返回错误消息</param>
        /// <returns></returns>
        public bool UpdatePasswordBySelf(string memberID, string newPassword, out string errorMsg)
        {
            // Overload that sets a new password without checking the old one; the remark records
            // it as a reset. Any identity check has to happen before this call. Otherwise the
            // steps are the same as the checked version.
            errorMsg = "";
            try
            {
                //——————验证会员必须已经在会员基本信息中
                MemberBasicInfo memberInfo = this.GetEntity(memberID);
                // An empty MemberID is treated as a missing member.
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经被删除!";
                    return false;
                }

                //——————加密
                string encryptedNewPassword = SecurityHelper.Encrypt(newPassword, CryptProvider.MD5);

                //——————更新
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transWrapper.BeginTrans();
                        bool basicInfoUpdated = false;
                        bool historyInserted = false;

                        // Writes the new hash within this method's transaction.
                        basicInfoUpdated = UpdatePassword(memberID, encryptedNewPassword, transWrapper.Transaction);  //更新到“va_Member_BasicInfo”表

                        MemberKeyInfoHistoryInfo keyInfoHistory = new MemberKeyInfoHistoryInfo();
                        keyInfoHistory.Info_Type = ((int)MemberKeyInfoType.Password).ToString("d");
                        keyInfoHistory.MemberID = memberID;
                        keyInfoHistory.Member_Name = memberInfo.MemberName;
                        // Records the previous stored hash, which may be empty.
                        keyInfoHistory.Old_Value = memberInfo.Password;
                        keyInfoHistory.New_Value = encryptedNewPassword;
                        keyInfoHistory.Operate_Date = DateTime.Now;
                        keyInfoHistory.Operator_Type = ((int)OperatorType.Member).ToString("d");
                        keyInfoHistory.Operator_Code = memberID;
                        keyInfoHistory.Operator_Name = memberInfo.MemberName;
                        keyInfoHistory.Shop_Code = string.Empty;
                        keyInfoHistory.Shop_Name = string.Empty;
                        // The wording distinguishes a reset from the checked change in the other
                        // overload.
                        keyInfoHistory.Remark = "重置了密码：*** -> ***";

                        int logID = 0;
                        historyInserted = new MemberKeyInfoHistory().Insert(keyInfoHistory, transWrapper.Transaction, out logID);   //更新到“为va_Member_KeyInfo_HistoryItem”表

                        if (basicInfoUpdated && historyInserted)
                        {
                            transWrapper.Complete();
                            return true;
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdatePasswordBySelf(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定会员的密码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="encryptedNewPassword">加密后的新密码</param>
        /// <returns></returns>
        private bool UpdatePassword(string memberID, string encryptedNewPassword, SqlTransaction trans)
        {
            // Internal helper: it expects a value that is already hashed and always runs on the
            // caller's transaction.
            try
            {
                // Exceptions are rewrapped here and then again by the calling method, so the
                // prefixes stack.
                return memberObj.UpdatePassword(memberID, encryptedNewPassword, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdatePassword(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定会员的状态
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="oldStatus">原状态</param>
        /// <param name="newStatus">新状态</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="shopCode">操作所在店铺代码</param>
        /// <param name="shopName">操作所在店铺名称</param>
        /// <param name="logID">返回日志ID</param>
        /// <param name="errorMsg">返回错误消息</param>
        /// <returns></returns>
        public bool UpdateStatus(string memberID, string oldStatus, string newStatus,
                                        string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName,
                                        out int logID, out string errorMsg)
        {
            // The member must exist. Status codes are converted to display text for the history
            // row, and the new code is written to the basic-info table. oldStatus comes from the
            // caller and is not compared with the stored status.
            logID = 0;
            errorMsg = "";
            try
            {
                //——————验证会员必须已经在会员基本信息中
                MemberBasicInfo memberInfo = this.GetEntity(memberID);
                // Null and an empty MemberID both mean the member was not found.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除！";
                    return false;
                }

                //——————执行更新
                string oldStatusName = MemberStatusConverter.Convert_Value_ToText(oldStatus);
                // MemberStatusConverter maps the code to a display name. The names appear only in
                // the history row, while the raw newStatus code is what gets stored.
                string newStatusName = MemberStatusConverter.Convert_Value_ToText(newStatus);
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transWrapper.BeginTrans();
                        bool basicInfoUpdated = false;
                        bool historyInserted = false;

                        // Stores the raw status code.
                        basicInfoUpdated = memberObj.UpdateStatus(memberID, newStatus,transWrapper.Transaction);  //更新到“va_Member_BasicInfo”表

                        MemberKeyInfoHistoryInfo keyInfoHistory = new MemberKeyInfoHistoryInfo();
                        keyInfoHistory.Info_Type = ((int)MemberKeyInfoType.MemberStatus).ToString("d");
                        keyInfoHistory.MemberID = memberID;
                        keyInfoHistory.Member_Name = memberInfo.MemberName;
                        // The history row keeps the readable names rather than the codes.
                        keyInfoHistory.Old_Value = oldStatusName;
                        keyInfoHistory.New_Value = newStatusName;
                        keyInfoHistory.Operate_Date = operateDate;
                        keyInfoHistory.Operator_Type = ((int)OperatorType.Shop).ToString("d");  //修改会员状态只能由店铺操作员进行
                        keyInfoHistory.Operator_Code = operatorCode;
                        keyInfoHistory.Operator_Name = operatorName;
                        keyInfoHistory.Shop_Code = shopCode;
                        keyInfoHistory.Shop_Name = shopName;
                        keyInfoHistory.Remark = "修改了会员状态：" + oldStatusName + " -> " + newStatusName;

                        historyInserted = new MemberKeyInfoHistory().Insert(keyInfoHistory,transWrapper.Transaction, out logID);   //更新到“为va_Member_KeyInfo_HistoryItem”表

                        // Commit only when both writes succeed.
                        if (basicInfoUpdated && historyInserted)
                        {
                            transWrapper.Complete();
                            return true;
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定会员的推荐人（更新关系树、更新推荐人为NULL时）
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="oldIntroducerID">原推荐人会员ID</param>
        /// <param name="newIntroducerID">新推荐人会员ID</param>
        /// <param name="newIntroducerName">新推荐人名称</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="shopCode">操作所在店铺代码</param>
        /// <param name="shopName">操作所在店铺名称</param>
        /// <param name="errorMsg">返回错误消息</param>
        public bool UpdateIntroducer(string memberID, string oldIntroducerID, string newIntroducerID, string newIntroducerName,
                                        string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName,
                                        out string errorMsg)
        {
            // Moves a member who has no children under a new introducer, or makes the member a
            // root when the new ID is empty. In one transaction it updates the basic-info
            // introducer, rewrites the member's tree row, sets the new parent's flag and
            // recomputes the old parent's flag. oldIntroducerID must be non-null, because Equals
            // is called on it.
            errorMsg = "";
            try
            {
                //——————验证会员必须已经在会员基本信息中
                MemberBasicInfo memberInfo = this.GetEntity(memberID);
                // The member must exist before anything else is checked.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除！";
                    return false;
                }

                //——————验证
                if (oldIntroducerID.Equals(newIntroducerID))
                {
                    // Identical IDs are rejected, and so are two empty IDs, which would mean
                    // making a root member a root again.
                    errorMsg = "新推荐人不能与原推荐人相同！";
                    return false;
                }

                // Only a leaf can be moved. A member flagged with children is refused, so no
                // descendant's Life_Line would need rewriting.
                MemberRelationshipInfo actionMemberTreeInfo = memberRelationshipObj.GetEntity(memberID);
                // The HasChildren flag is the string "1" set by Add and UpdateIntroducer.
                if (actionMemberTreeInfo.HasChildren == "1")
                {
                    errorMsg = "该会员已经存在下级会员，不能再更改其推荐人！";
                    return false;  //我们假定被操作的结点必须要没有下级（后续扩展支持嫁接整棵树）
                }

                // The new introducer's tree row is checked here rather than its basic-info row. It
                // supplies the level and the path for the rewritten row.
                MemberRelationshipInfo introducerTreeInfo = null;
                if (!string.IsNullOrEmpty(newIntroducerID))
                {
                    introducerTreeInfo = memberRelationshipObj.GetEntity(newIntroducerID);
                    if (introducerTreeInfo == null || string.IsNullOrEmpty(introducerTreeInfo.MemberID))  //判断该会员是树状结构中是否存在
                    {
                        errorMsg = "新推荐人的关系树不存在！";
                        return false;
                    }
                }

                //——————更新
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transWrapper.BeginTrans();
                        bool basicInfoUpdated = false;
                        bool historyInserted = false;
                        // The basic-info row stores both the new ID and the new name.
                        basicInfoUpdated = memberObj.UpdateIntroducer(memberID, newIntroducerID,newIntroducerName, transWrapper.Transaction);  //更新到“va_Member_BasicInfo”表
                        //——————关系树生命线更新
                        MemberRelationshipInfo newMemberTreeInfo = new MemberRelationshipInfo();

                        // With an introducer, the row is built like Add's, from the introducer's
                        // level and line.
                        if (!string.IsNullOrEmpty(newIntroducerID))
                        {
                            newMemberTreeInfo.MemberID = memberID;
                            newMemberTreeInfo.HasChildren = "0";
                            // Unlike Add, no maxLevel trimming is applied here. For example, if
                            // introducer C has line "|A|B|" at level 2, the member gets "|A|B|C|"
                            // at level 3 with parent C.
                            newMemberTreeInfo.Life_Level = introducerTreeInfo.Life_Level + 1;
                            // An empty introducer line produces "|<introducerID>|".
                            newMemberTreeInfo.Life_Line = string.IsNullOrEmpty(introducerTreeInfo.Life_Line) ? "|" + introducerTreeInfo.MemberID + "|" : introducerTreeInfo.Life_Line + introducerTreeInfo.MemberID + "|";
                            newMemberTreeInfo.ParentID = introducerTreeInfo.MemberID;

                            if (!memberRelationshipObj.UpdateParentInfo(newMemberTreeInfo.ParentID, "1", transWrapper.Transaction))
                                throw new Exception("更新推荐人关系树失败！");
                        }
                        else
                        {
                            // An empty new introducer turns the member into a root, as in Add.
                            newMemberTreeInfo.MemberID = memberID;
                            newMemberTreeInfo.HasChildren = "0";
                            newMemberTreeInfo.Life_Level = 0;
                            newMemberTreeInfo.Life_Line = "";
                            newMemberTreeInfo.ParentID = "";
                        }
                        // The tree row is rewritten before the old parent is recounted, so the
                        // count below no longer sees this member's old line. Reversing the order
                        // would always find the member itself, and the old parent's flag would
                        // never be cleared.
                        if (!memberRelationshipObj.Update(newMemberTreeInfo, transWrapper.Transaction))
                            throw new Exception("更新会员关系树失败！");
                        
                        //更新原推荐人的信息（外键约束，后改）
                        if (!string.IsNullOrEmpty(oldIntroducerID))
                        {
                            // This counts rows whose line still contains |old|. For example, if
                            // old introducer B has another child with line "|A|B|", the count is 1
                            // and B keeps HasChildren "1".
                            int recordCnt = memberRelationshipObj.GetDataListCnt("Life_Line LIKE  '%|" + EscapeSqlValue(oldIntroducerID) + "|%'", transWrapper.Transaction);
                            // With no rows left referencing the old introducer, its flag goes back
                            // to "0".
                            if (recordCnt == 0)
                            {
                                if (!memberRelationshipObj.UpdateParentInfo(oldIntroducerID, "0", transWrapper.Transaction))
                                    throw new Exception("更新原会员关系树失败！");
                            }
                        }

                        // Old and new values are stored as raw IDs. The operator type is fixed to
                        // shop.
                        MemberKeyInfoHistoryInfo keyInfoHistory = new MemberKeyInfoHistoryInfo();
                        keyInfoHistory.Info_Type = ((int)MemberKeyInfoType.IntroducerID).ToString("d");
                        keyInfoHistory.MemberID = memberID;
                        keyInfoHistory.Member_Name = memberInfo.MemberName;
                        keyInfoHistory.Old_Value = oldIntroducerID;
                        keyInfoHistory.New_Value = newIntroducerID;
                        keyInfoHistory.Operate_Date = operateDate;
                        keyInfoHistory.Operator_Type = ((int)OperatorType.Shop).ToString("d");  //修改会员推荐人只能由店铺操作员进行
                        keyInfoHistory.Operator_Code = operatorCode;
                        keyInfoHistory.Operator_Name = operatorName;
                        keyInfoHistory.Shop_Code = shopCode;
                        keyInfoHistory.Shop_Name = shopName;
                        keyInfoHistory.Remark = "修改了推荐人：" + oldIntroducerID + " -> " + newIntroducerID;

                        int logID = 0;
                        historyInserted = new MemberKeyInfoHistory().Insert(keyInfoHistory, transWrapper.Transaction, out logID);   //更新到“为va_Member_KeyInfo_HistoryItem”表

                        // Commit only when the basic update and the history insert both succeed.
                        // The tree updates have already thrown on failure.
                        if (basicInfoUpdated && historyInserted)
                        {
                            transWrapper.Complete();
                            return true;
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateIntroducer(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定会员的客户经理（仅更新记录，不任何关系树调整）
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="oldSalesmanCode">原客户经理编码</param>
        /// <param name="newSalesmanCode">新客户经理编码</param>
        /// <param name="newSalesmanName">新客户经名称</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="shopCode">操作所在店铺代码</param>
        /// <param name="shopName">操作所在店铺名称</param>
        /// <param name="errorMsg">返回错误消息</param>
        /// <returns></returns>
        public bool UpdateSalesman(string memberID, string oldSalesmanCode, string newSalesmanCode, string newSalesmanName,
                                        string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName,
                                        out string errorMsg)
        {
            // Changes only the salesman fields on the basic-info row and records a history row;
            // the relationship tree is untouched. oldSalesmanCode must be non-null, because Equals
            // is called on it.
            errorMsg = "";
            try
            {
                //——————验证会员必须已经在会员基本信息中
                MemberBasicInfo memberInfo = this.GetEntity(memberID);
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除！";
                    return false;
                }

                //——————必须满足新值不等与旧值
                if (oldSalesmanCode.Equals(newSalesmanCode))
                {
                    // An unchanged code is rejected before any write.
                    errorMsg = "新客户经理不能与原客户经理相同！";
                    return false;
                }

                //——————执行更新
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transWrapper.BeginTrans();
                        bool basicInfoUpdated = false;
                        bool historyInserted = false;

                        // Stores the new code and name together.
                        basicInfoUpdated = memberObj.UpdateSalesman(memberID, newSalesmanCode, newSalesmanName, transWrapper.Transaction);  //更新到“va_Member_BasicInfo”表

                        MemberKeyInfoHistoryInfo keyInfoHistory = new MemberKeyInfoHistoryInfo();
                        keyInfoHistory.Info_Type = ((int)MemberKeyInfoType.SalesmanCode).ToString("d");
                        keyInfoHistory.MemberID = memberID;
                        keyInfoHistory.Member_Name = memberInfo.MemberName;
                        keyInfoHistory.Old_Value = oldSalesmanCode;
                        keyInfoHistory.New_Value = newSalesmanCode;
                        // The operator type is fixed to shop.
                        keyInfoHistory.Operator_Type = ((int)OperatorType.Shop).ToString("d");  //修改会员客户经理只能由店铺操作员进行
                        keyInfoHistory.Operate_Date = operateDate;
                        keyInfoHistory.Operator_Code = operatorCode;
                        keyInfoHistory.Operator_Name = operatorName;
                        keyInfoHistory.Shop_Code = shopCode;
                        keyInfoHistory.Shop_Name = shopName;
                        keyInfoHistory.Remark = "修改了客户经理：" + oldSalesmanCode + " -> " + newSalesmanCode;

                        int logID = 0;
                        historyInserted = new MemberKeyInfoHistory().Insert(keyInfoHistory,transWrapper.Transaction, out logID);   //更新到“为va_Member_KeyInfo_HistoryItem”表

                        if (basicInfoUpdated && historyInserted)
                        {
                            transWrapper.Complete();
                            return true;
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateSalesman(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员消费前的检查
        /// </summary>
        /// <param name="consumeInfo"></param>
        /// <param name="systemConfig"></param>
        /// <param name="memberInfo">出参，要消费的会员信息</param>
        /// <param name="errorMsg">出参，错误提示消息</param>
        /// <returns></returns>
        public bool ConsumePrepare(MemberConsumeTransactionInfo consumeInfo, SystemConfig systemConfig, out MemberBasicInfo memberInfo, out string errorMsg)
        {
            // Read-only checks run before Consume. With one exception, nothing is written to the
            // database here: for point payments the required points are stored on
            // consumeInfo.Cost_Points, and Consume then uses that field.
            memberInfo = null;
            errorMsg = null;

            // All failures return false with errorMsg. Only unexpected errors are wrapped and
            // thrown.
            try
            {
                //——————会员的有效性
                if (consumeInfo == null)
                {
                    // A null transaction object is reported as a failure rather than thrown.
                    errorMsg = "消费交易实体为null!";
                    return false;
                }

                string memberID = consumeInfo.MemberID;
                // The member is read outside any transaction. The out parameter returns it to the
                // caller even when a later check fails.
                memberInfo = GetEntity(memberID);//会员基本信息
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除!";
                    return false;
                }

                string status = memberInfo.Status;
                // Only the frozen status blocks consumption; any other status passes this check.
                if (status == ((int)MemberStatus.Freezed).ToString("d"))
                {
                    errorMsg = "该会员账户已经挂失，不能消费！";
                    return false;
                }

                MemberAccountGuard memberAccountGuardObj = new MemberAccountGuard();
                // Find returns the first wallet payment in the list. The balance checks below look
                // only at that entry.
                MemberConsumePaymentInfo prepayment = consumeInfo.Payments.Find(payment => payment.PayType_Code == ((int)PayType.Wallet).ToString("d"));
                // The balance checks apply only when a wallet payment is present.
                if (prepayment != null)   //会员消费包含余额消费时
                {
                    //——————余额是否正常
                    if (!memberAccountGuardObj.CheckAccountBalance(memberID,memberInfo.Account_Balance, memberInfo.AccountBalance_Verification_Code, systemConfig))
                    {
                        errorMsg = "该会员账户余额异常，暂时不能使用账户余额进行消费！";
                        return false;
                    }

                    //——————余额是否充足
                    if (memberInfo.Account_Balance < prepayment.PayAmount)
                    {
                        // The balance must cover the wallet amount. It is printed with two
                        // decimals, for example 12.50.
                        errorMsg = "会员账户余额（" + memberInfo.Account_Balance.ToString("F2") + "）不足！";
                        return false;
                    }
                }

                //——————积分是否正常
                if (!memberAccountGuardObj.CheckAccountPoints(memberID, memberInfo.Account_Points, memberInfo.AccountPoints_Verification_Code, systemConfig))
                {
                    // The points verification code is checked on every consumption, even when no
                    // point payment is present.
                    errorMsg = "该会员账户积分异常，暂时不能进行消费！";
                    return false;
                }

                //——————积分是否充足
                MemberConsumePaymentInfo pointPay = consumeInfo.Payments.Find(payment => payment.PayType_Code == ((int)PayType.Point).ToString("d"));
                // Required points are computed only when a point payment is present.
                if (pointPay != null)    //会员消费包含积分消费行为
                {
                    // Points = amount × configured points per unit of money, rounded by
                    // Convert.ToInt32, which rounds halves to even. For example, with a rate of
                    // 10, 12.50 gives 125 and 0.25 gives 2.5, which rounds to 2.
                    int costPoints = Convert.ToInt32(pointPay.PayAmount * systemConfig.BizConfigInfo.Point_XS_Equal_Money);

                    // The member must hold at least the required points.
                    if (memberInfo.Account_Points < costPoints)
                    {
                        errorMsg = "会员剩余积分（" + memberInfo.Account_Points + "）不足，共需积分：" + costPoints + "！";
                        return false;
                    }

                    // This value is what Consume later deducts, so Consume must be given the same
                    // object after this method has run.
                    consumeInfo.Cost_Points = costPoints;
                }
                // True means every applicable check passed.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.ConsumePrepare(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员消费
        /// </summary>
        /// <param name="consumeInfo"></param>
        /// <param name="systemConfig"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool Consume(MemberConsumeTransactionInfo consumeInfo, SystemConfig systemConfig, SqlTransaction trans, out string errorMsg)
        {
            // Records a consumption on the caller's transaction. Begin, commit and rollback belong
            // to the caller. It writes the master row, items with device IDs and payments, adjusts
            // the running totals by the sign of Pay_Amount, and writes negative ledger entries for
            // wallet and point payments. Every failure is thrown, so the caller can roll back.
            errorMsg = null;

            try
            {
                // The member ID comes from the transaction object, as in ConsumePrepare.
                string memberID = consumeInfo.MemberID;

                MemberConsumeTransaction consumeObj = new MemberConsumeTransaction();
                MemberConsumeItem consumeItemObj = new MemberConsumeItem();
                MemberConsumePayment paymentObj = new MemberConsumePayment();
                MemberConsumeItemDeviceID deviceIDObj = new MemberConsumeItemDeviceID();

                //——————添加会员消费交易记录
                string cast_BizNo = memberID + "_" + DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                // BizNo is always replaced with memberID_yyyyMMddHHmmss, using server time and the
                // invariant culture, so two consumptions by the same member within the same second
                // get the same BizNo.
                consumeInfo.BizNo = cast_BizNo;

                // masterID becomes the foreign key for every item and payment row below.
                int masterID = 0;
                // The master row is inserted first so that its new ID exists for the child rows.
                if (!consumeObj.Insert(consumeInfo,trans, out masterID))
                    throw new Exception("添加会员消费交易记录失败！");

                //——————添加会员消费交易项目记录
                foreach (MemberConsumeItemInfo itemInfo in consumeInfo.Items)
                {
                    // Each item is linked to the master row before it is inserted.
                    itemInfo.MasterID = masterID;
                    int itemID = 0;  //会员交易明细记录的ID
                    // Its own new ID is needed to link any device IDs.
                    if (!consumeItemObj.Insert(itemInfo ,trans, out itemID))
                        throw new Exception("添加会员消费交易项目(" + itemInfo.Item_Name + ")失败！");
                    //设备ID
                    if (itemInfo.Item_Type == ((int)ChargeItemType.ServiceItem).ToString("d")
                        || itemInfo.Item_Type == ((int)ChargeItemType.Product).ToString("d"))
                    {
                        //设备ID
                        if (itemInfo.DeviceIDs != null && itemInfo.DeviceIDs.Count>0)
                        {
                            // Device IDs are recorded only for service items and products that
                            // carry a non-empty list.
                            foreach (var deviceID in itemInfo.DeviceIDs)
                            {
                                // Each device record points at the item row just inserted.
                                deviceID.ItemID = itemID;

                                if (!deviceIDObj.Insert(deviceID, trans))
                                    throw new Exception("添加会员消费交易项目设备ID(" + deviceID.DeviceID + ")失败！");
                            }
                        }
                    }
                }

                //——————添加会员消费交易支付方式记录
                foreach (MemberConsumePaymentInfo paymentInfo in consumeInfo.Payments)
                {
                    // Payments are linked to the master row in the same way.
                    paymentInfo.MasterID = masterID;
                    if (!paymentObj.Insert(paymentInfo, trans))
                        throw new Exception("添加会员消费交易支付方式(" + paymentInfo.PayType_Name + ")失败！");
                }

                //——————更新会员表
                //更新累计消费次数
                int multuply = 1;
                // A negative Pay_Amount is treated as a reversal. The counters then move by -1
                // instead of +1. For example, Pay_Amount -30 gives multuply -1.
                if (consumeInfo.Pay_Amount < 0)   //退单
                {
                    // The same sign is reused for the online order count below.
                    multuply = -1;
                }
                // The consume count changes for every consume type.
                if (!memberObj.UpdateTotalConsumeCount(memberID, multuply,trans))
                    throw new Exception("更新会员最后消费日期失败！");

                //更新累计消费金额、累计点次金额、累计赠品划次金额
                if (consumeInfo.Consume_Type == ((int)ConsumeTransactionEnum.ConsumeType.ConsumeInMemberShop).ToString("d"))
                {
                    // In-store consumption updates one of three totals, chosen by settle type.
                    string settleType = consumeInfo.Settle_Type;
                    // Charge-item and simple settlement both add Pay_Amount to the consume total.
                    // Since the amount is signed, a reversal lowers it. Any other settle type
                    // updates no total.
                    if (settleType == ((int)ConsumeTransactionEnum.SettleType.ByChargeItem).ToString("d") ||
                        settleType == ((int)ConsumeTransactionEnum.SettleType.BySimple).ToString("d"))  //现消费或实物购物结账
                    {
                        // Uses the signed Pay_Amount.
                        if (!memberObj.UpdateTotalConsumeAmount(memberID, consumeInfo.Pay_Amount, trans))
                            throw new Exception("更新会员累计消费金额失败!");
                    }
                    else if (settleType == ((int)ConsumeTransactionEnum.SettleType.ByPointCard).ToString("d"))  //划次结账
                    {
                        // Point-card settlement goes to its own total.
                        if (!memberObj.UpdateTotalPointCardConsumeAmount(memberID, consumeInfo.Pay_Amount, trans))
                            throw new Exception("更新会员累计划次金额失败！");
                    }
                    else if (settleType == ((int)ConsumeTransactionEnum.SettleType.ByMemberChargeItem).ToString("d"))   //赠品划次
                    {
                        // Settlement from gifted items goes to the donated-consume total.
                        if (!memberObj.UpdateTotalDonatedConsumeAmount(memberID, consumeInfo.Pay_Amount, trans))
                            throw new Exception("更新会员累计赠品划次金额失败！");
                    }
                }
                else if (consumeInfo.Consume_Type == ((int)ConsumeTransactionEnum.ConsumeType.ConsumeOnShop).ToString("d"))
                {
                    // Online orders adjust the order total and the order count instead. Consume
                    // types other than these two adjust neither.
                    if (!memberObj.UpdateTotalOrderAmount(consumeInfo.MemberID, consumeInfo.Pay_Amount, trans))
                        throw new Exception("更新会员累计下单金额失败！");
                    // The count moves by the sign computed above.
                    if (!memberObj.UpdateTotalOrderCount(consumeInfo.MemberID, multuply, trans))
                        throw new Exception("更新会员累计下单次数失败！");
                }

                //更新最后消费时间
                DateTime lastConsumeDate = consumeInfo.Consume_Date;
                // The last-consume date is taken from the transaction's Consume_Date, even for a
                // reversal.
                if (!memberObj.UpdateLastConsumeDate(memberID, lastConsumeDate, trans))
                    throw new Exception("更新会员最后消费日期失败！");

                //——————流水账（账户余额、积分余额）
                DateTime operateDate = DateTime.Now;
                // Ledger entries carry the operator and shop from the transaction and the server's
                // current time, not Consume_Date.
                string operatorCode = consumeInfo.Operator_Code;
                string operatorName = consumeInfo.Operator_Name;
                string shopCode = consumeInfo.Shop_Code;
                string shopName = consumeInfo.Shop_Name;
                string merchant_BizNo = consumeInfo.Merchant_BizNo;
                string remark = "";
                // The remark prefix depends on the consume type and always ends with
                // Merchant_BizNo.
                if (consumeInfo.Consume_Type == ((int)ConsumeTransactionEnum.ConsumeType.ConsumeInMemberShop).ToString("d"))
                {
                    remark = "店内消费，交易号：" + merchant_BizNo;
                }
                else if (consumeInfo.Consume_Type == ((int)ConsumeTransactionEnum.ConsumeType.ConsumeOnShop).ToString("d"))
                {
                    remark = "商城消费，订单号：" + merchant_BizNo;
                }
                else
                {
                    remark = "消费，交易号：" + merchant_BizNo;
                }

                //——账户余额流水账（如果包含了余额支付）
                MemberConsumePaymentInfo prePayInfo = consumeInfo.Payments.Find(payment => payment.PayType_Code == ((int)PayType.Wallet).ToString("d"));
                // A wallet payment is booked as a negative account-book amount. For example,
                // PayAmount 50 becomes -50, and a reversal with PayAmount -50 becomes +50.
                if (prePayInfo != null)
                {
                    // This negation is what turns a payment into a deduction.
                    decimal preAmount = prePayInfo.PayAmount * -1;
                    MemberAccountBook accountBookObj = new MemberAccountBook();     //账户余额流水账
                    // A failure throws, so the caller's transaction can roll back.
                    if (!accountBookObj.Add(memberID, preAmount, operateDate, operatorCode, operatorName, shopCode, shopName, remark, systemConfig,trans))
                        throw new Exception("添加会员账户流水账记录失败！");
                }

                //——积分余额流水账（如果包含了积分支付）
                MemberConsumePaymentInfo pointPayInfo = consumeInfo.Payments.Find(payment => payment.PayType_Code == ((int)PayType.Point).ToString("d"));//会员支付流水
                // The points deduction uses Cost_Points set by ConsumePrepare, not PayAmount, so
                // it stays equal to the amount that was checked.
                if (pointPayInfo != null)
                {
                    //添加积分记录
                    int costPoints = consumeInfo.Cost_Points * -1;
                    // The point book records the negated points. For example, Cost_Points 125
                    // becomes -125.
                    MemberPointBook memberPointBook = new MemberPointBook();
                    // The return value of this Add is not checked here.
                    memberPointBook.Add(memberID, costPoints, operateDate, operatorCode, operatorName, shopCode, shopName, remark, systemConfig, trans);
                }
                // Any failure before this point has thrown.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.Consume(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计充值金额（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="chargeAmount"></param>
        /// <returns></returns>
        public bool UpdateTotalChargeAmount(string memberID, decimal chargeAmount, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction with no checks. Only the exception message
            // gains this class's prefix.
            try
            {
                return memberObj.UpdateTotalChargeAmount(memberID, chargeAmount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalChargeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计消费金额（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="consumeAmount"></param>
        /// <returns></returns>
        public bool UpdateTotalConsumeAmount(string memberID, decimal consumeAmount, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction. Consume calls the data layer directly with
            // the signed Pay_Amount for the same column.
            try
            {
                return memberObj.UpdateTotalConsumeAmount(memberID, consumeAmount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalConsumeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计提现金额（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public bool UpdateTotalWithdrawAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction with no checks.
            try
            {
                return memberObj.UpdateTotalWithdrawAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalWithdrawAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计点次充值金额（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public bool UpdateTotalPointCardChargeAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction with no checks.
            try
            {
                return memberObj.UpdateTotalPointCardChargeAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalPointCardChargeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计点次消费金额（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public bool UpdateTotalPointCardConsumeAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction. Consume uses the same data-layer call for
            // point-card settlement.
            try
            {
                return memberObj.UpdateTotalPointCardConsumeAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalPointCardConsumeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计被赠送金额（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public bool UpdateTotalBeDonatedAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction with no checks.
            try
            {
                return memberObj.UpdateTotalBeDonatedAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalBeDonatedAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计赠品划次消费金额（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public bool UpdateTotalDonatedConsumeAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction. Consume uses the same data-layer call for
            // settlement from gifted items.
            try
            {
                return memberObj.UpdateTotalDonatedConsumeAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalDonatedConsumeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计网上下单金额（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public bool UpdateTotalOrderAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction. Consume passes the signed Pay_Amount for
            // online orders.
            try
            {
                return memberObj.UpdateTotalOrderAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalOrderAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计充值次数（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public bool UpdateTotalChargeCount(string memberID, int count, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction; count is handed to the data layer as it
            // is.
            try
            {
                return memberObj.UpdateTotalChargeCount(memberID, count, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalChargeCount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计消费次数（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public bool UpdateTotalConsumeCount(string memberID, int count, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction. Consume passes +1 or -1 here through the
            // data layer.
            try
            {
                return memberObj.UpdateTotalConsumeCount(memberID, count, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalConsumeCount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计点次充值次数（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public bool UpdateTotalPointCardChargeCount(string memberID, int count, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction with no checks.
            try
            {
                return memberObj.UpdateTotalPointCardChargeCount(memberID, count, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalPointCardChargeCount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的累计网上下单次数（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public bool UpdateTotalOrderCount(string memberID, int count, SqlTransaction trans)
        {
            // Pass-through on the caller's transaction. Consume passes the same ±1 used for the
            // consume count.
            try
            {
                return memberObj.UpdateTotalOrderCount(memberID, count, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalOrderCount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的最后登录时间（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="lastLoginDate"></param>
        /// <returns></returns>
        public bool UpdateLastLoginDate(string memberID, DateTime lastLoginDate)
        {
            try
            {
                // This is the only update here without a transaction parameter, so it runs on its
                // own outside any caller's transaction.
                return memberObj.UpdateLastLoginDate(memberID, lastLoginDate);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateLastLoginDate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的最后充值日期（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="lastChargeDate"></param>
        /// <returns></returns>
        public bool UpdateLastChargeDate(string memberID, DateTime lastChargeDate, SqlTransaction trans)
        {
            try
            {
                // Pass-through on the caller's transaction with no checks.
                return memberObj.UpdateLastChargeDate(memberID, lastChargeDate,trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateLastChargeDate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员的最后消费日期（仅更新记录，不做任何校验）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="lastConsumeDate"></param>
        /// <returns></returns>
        public bool UpdateLastConsumeDate(string memberID, DateTime lastConsumeDate, SqlTransaction trans)
        {
            try
            {
                // Pass-through on the caller's transaction. Consume writes Consume_Date through
                // the same data-layer call.
                return memberObj.UpdateLastConsumeDate(memberID, lastConsumeDate, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateLastConsumeDate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测当前会员是否具备升级到更高级会员条件
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="canUpgrdeToLevelCode">出参，如果可以升级，返回的升级后的级别代码，否则为null</param>
        /// <param name="canUpgrdeToLevelName">出参，如果可以升级，返回的升级后的级别名称，否则为null</param>
        /// <param name="errorMsg">出参，错误提示消息</param>
        /// <returns>True表示可以升级，false表示暂时不可以升级</returns>
        public bool UpgradeTest(string memberID,out string canUpgrdeToLevelCode,out string canUpgrdeToLevelName, out string errorMsg)
        {
            // Read-only check that reports the target level. Active rules are scanned from the
            // highest Level_Value down. The first rule above the member's current level whose
            // thresholds are met wins, so a member can skip intermediate levels. False comes with
            // a message that says why no rule applies.
            canUpgrdeToLevelCode = null;
            canUpgrdeToLevelName = null;
            errorMsg = null;

            try
            {
                //— — — — 获取会员记录
                MemberBasicInfo memberInfo = GetEntity(memberID);//会员基本信息
                // Null and an empty MemberID both mean the member was not found.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除！";
                    return false;
                }

                //— — — — 获取会员当前级别的等级数值
                string curLevelCode = memberInfo.Level_Code;//当前级别
                // The current level's numeric value is the bar that every candidate rule must
                // exceed.
                MemberLevelDictInfo curLevelInfo = MemberLevelDict.GetEntity(curLevelCode);//当前级别级别字典信息
                byte curLevelValue = curLevelInfo.Level_Value;//当前级别值

                //— — — — 获取升级规则
                DataTable ruleObjs = MemberLevelUpgradeRule.GetDataList("Status='" + ((int)DictDataStatus.Normal).ToString("d") + "'", "Level_Value DESC");
                // A null table means there are no rules at all. An empty table passes this check,
                // finds no higher level, and ends with the "already highest" message.
                if (ruleObjs != null)
                {
                    // This flag records whether any rule above the current level exists. It
                    // separates "conditions not met" from "already at the top".
                    bool haveWholetherPermit = false;//是否存在灵活许可升级级别（这样的级别逐渐大于当前级别）
                    // Rows arrive in descending Level_Value order, so the first match is the
                    // highest reachable level.
                    foreach (DataRow dr in ruleObjs.Rows)
                    {
                        string upToLevelCode = dr["Level_Code"].ToString();
                        string upToLevelName = dr["Level_Name"].ToString();
                        // The threshold columns are converted directly. A null database value in
                        // any of them would fail the conversion and end up as a wrapped exception.
                        byte upToLevelValue = Convert.ToByte(dr["Level_Value"]);
                        decimal ruleMinChargeAmount = Convert.ToDecimal(dr["Rule_Min_Charge_Amount"]);
                        decimal ruleMinConsumeAmount = Convert.ToDecimal(dr["Rule_Min_Consume_Amount"]);
                        decimal ruleMinPointCardChargeAmount = Convert.ToDecimal(dr["Rule_Min_PointCardCharge_Amount"]);
                        // The relationship code is read as text and compared with "1" and "2"
                        // below.
                        string ruleLogicalRelationShip = dr["Rules_LogicalRelationShip"].ToString();

                        // Rules at or below the current level are skipped without being examined,
                        // including their relationship code.
                        if (upToLevelValue > curLevelValue) //相对于当前级别而言，只测试尝试性升级
                        {
                            // A higher level exists even if its conditions fail.
                            haveWholetherPermit = true;
                            //——————相交
                            if (ruleLogicalRelationShip == "1")
                            {
                                // Code "1" requires all three totals to reach their minimums. For
                                // example, with minimums charge 1000, consume 500 and point card
                                // 0, a member with charge 600 fails, because 600 is less than
                                // 1000.
                                if (memberInfo.Total_Charge_Amount >= ruleMinChargeAmount && memberInfo.Total_Consume_Amount >= ruleMinConsumeAmount
                                    && memberInfo.Total_PointCardCharge_Amount >= ruleMinPointCardChargeAmount)
                                {
                                    //升级成功
                                    canUpgrdeToLevelCode = upToLevelCode;
                                    canUpgrdeToLevelName = upToLevelName;
                                    return true;
                                }
                                // A failed rule moves on to the next lower level.
                                continue;
                            }
                            //——————相并
                            else if (ruleLogicalRelationShip == "2")
                            {
                                // Code "2" needs only one of the three totals to reach its
                                // minimum. For example, with a charge minimum of 500, a member
                                // with charge 600 qualifies whatever the other totals are.
                                if (memberInfo.Total_Charge_Amount >= ruleMinChargeAmount || memberInfo.Total_Consume_Amount >= ruleMinConsumeAmount
                                    || memberInfo.Total_PointCardCharge_Amount >= ruleMinPointCardChargeAmount)
                                {
                                    //升级成功
                                    canUpgrdeToLevelCode = upToLevelCode;
                                    canUpgrdeToLevelName = upToLevelName;
                                    return true;
                                }
                                // A failed rule moves on to the next lower level.
                                continue;
                            }
                            else
                            {
                                // An unknown relationship code on any rule above the current level
                                // aborts the whole test, even when a lower rule would have
                                // matched.
                                throw new Exception("无效的Rules_RelationShip值：" + ruleLogicalRelationShip);
                            }
                        }//——表示比当前等级大
                    }

                    // No rule matched. The message depends on whether any higher level existed.
                    if (haveWholetherPermit)
                    {
                        errorMsg = "暂不具备升级到更高级别的条件！";
                    }
                    else
                    {
                        errorMsg = "已是最高级别的会员，无须再升级！";
                    }
                }//——表示存在升级规则，否则一定不能升级
                else
                {
                    // The table was null.
                    errorMsg = "没有可供升级的会员级别！";
                }
                // Every path without a match ends here.
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpgradeTest(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员升级到更高的级别（内部方法call）
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="operatorType">操作员类型（会员本人、店铺操作员）</param>
        /// <param name="operatorCode">操作员代码（如果操作员类型为会员了，则留空）</param>
        /// <param name="operatorName">操作员姓名（如果操作员类型为会员了，则留空）</param>
        /// <param name="shopCode">操作所属门店代码（如果操作员类型为会员了，则留空）</param>
        /// <param name="shopName">操作所属门店名称（如果操作员类型为会员了，则留空）</param>
        /// <param name="upgradeToLevelCode">出参，升级后的会员级别</param>
        /// <param name="upgradeToLevelName">出参，升级后的会员级别名称</param>
        /// <param name="logID">出参，返回操作成功的日志ID</param>
        /// <param name="errorMsg">出参，错误提示消息</param>
        /// <returns>True表示升级成功，false表示暂时不能升级</returns>
        public bool Upgrade(string memberID, string operatorType, string operatorCode, string operatorName,string shopCode,string shopName,
                            out string upgradeToLevelCode, out string upgradeToLevelName, out int logID,out string errorMsg)
        {
            // UpgradeTest chooses the target level, and its false result and errorMsg are passed
            // straight through. In one transaction, the level is updated, an upgrade log is added
            // and a history row is added. logID ends up holding the history row's ID.
            upgradeToLevelCode = null;
            upgradeToLevelName = null;
            errorMsg = null;
            logID = 0;

            try
            {
                //——————检测可以升级到的级别
                string canUpgrdeToLevelCode = null;
                string canUpgrdeToLevelName = null;
                // The target code and name come only from the rule scan; the caller cannot choose
                // a level.
                if (!UpgradeTest(memberID, out canUpgrdeToLevelCode, out canUpgrdeToLevelName, out errorMsg))
                    return false;

                //——————获取会员被升级前的级别信息
                MemberBasicInfo memberInfo = GetEntity(memberID);//会员基本信息
                // The member is read again here, outside any transaction. Its current level name
                // feeds both logs.
                string oldLevelName = MemberLevelDict.GetEntity(memberInfo.Level_Code).Level_Name;
                string newLevelName = canUpgrdeToLevelName;

                // An unknown current or target code throws rather than returning false.
                if (string.IsNullOrEmpty(oldLevelName))
                {
                    throw new Exception("级别代码“" + memberInfo.Level_Code + "”不存在！");
                }
                if (string.IsNullOrEmpty(newLevelName))
                {
                    throw new Exception("级别代码“" + canUpgrdeToLevelCode + "”不存在！");
                }

                //——————执行升级操作
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        // All three writes share this transaction.
                        transWrapper.BeginTrans();

                        // The chosen code is written to the member row.
                        bool result = memberObj.UpdateMemberLevel(memberID, canUpgrdeToLevelCode, transWrapper.Transaction);  //更新到“va_Member_BasicInfo”表
                        if (!result)
                        {
                            // On this early return neither Complete nor Rollback is called here,
                            // so the open transaction is left to TransactionWrapper's disposal.
                            errorMsg = "更新会员级别失败！";
                            return false;
                        }

                        // 记录会员升级日志
                        MemberLevelChangeLog levelChangeLogObj = new MemberLevelChangeLog();
                        // The upgrade log records names, the operator type and details passed in,
                        // the request's client IP and the current time.
                        MemberLevelChangeLogInfo levelChangeLogInfo = new MemberLevelChangeLogInfo();
                        levelChangeLogInfo.MemberID = memberID;
                        levelChangeLogInfo.Member_Name = memberInfo.MemberName;
                        levelChangeLogInfo.Old_Level_Name = oldLevelName;
                        levelChangeLogInfo.New_Level_Name = newLevelName;
                        // UpgradeBySelf passes the member code and UpgradeByShopOperator passes
                        // the shop code.
                        levelChangeLogInfo.Operator_Type = operatorType;
                        levelChangeLogInfo.Operator_Code = operatorCode;
                        levelChangeLogInfo.Operator_Name = operatorName;
                        levelChangeLogInfo.Shop_Code = shopCode;
                        levelChangeLogInfo.Shop_Name = shopName;
                        levelChangeLogInfo.Opr_Desc = string.Empty;
                        levelChangeLogInfo.Opr_IP = PRINENOR.Utils.Net.GetClientIP();
                        levelChangeLogInfo.Change_Date = DateTime.Now;
                        // This may set errorMsg, and logID temporarily holds the upgrade-log ID.
                        if (!levelChangeLogObj.Add(levelChangeLogInfo, transWrapper.Transaction, out logID, out errorMsg))
                            throw new Exception("记录会员升级日志失败！");

                        //记录会员信息变更日志
                        upgradeToLevelCode = canUpgrdeToLevelCode;
                        // The out values are set only once the level update and the upgrade log
                        // have succeeded.
                        upgradeToLevelName = canUpgrdeToLevelName;

                        MemberKeyInfoHistoryInfo keyInfoHistory = new MemberKeyInfoHistoryInfo();
                        keyInfoHistory.Info_Type = ((int)MemberKeyInfoType.MemberLevel).ToString("d");
                        keyInfoHistory.MemberID = memberID;
                        keyInfoHistory.Member_Name = memberInfo.MemberName;
                        keyInfoHistory.Old_Value = oldLevelName;
                        keyInfoHistory.New_Value = newLevelName;
                        keyInfoHistory.Operate_Date = DateTime.Now;
                        keyInfoHistory.Operator_Type = operatorType;
                        keyInfoHistory.Operator_Code = operatorCode;
                        keyInfoHistory.Operator_Name = operatorName;
                        keyInfoHistory.Shop_Code = shopCode;
                        keyInfoHistory.Shop_Name = shopName;
                        keyInfoHistory.Remark = "会员升级：" + oldLevelName + " -> " + newLevelName;

                        // Reset, then overwritten by the history insert, so the logID returned to
                        // the caller is the history row's ID.
                        logID = 0;
                        // A failure here throws and rolls back the level change and the upgrade
                        // log too.
                        if (!new MemberKeyInfoHistory().Insert(keyInfoHistory,transWrapper.Transaction, out logID))   //更新到“为va_Member_KeyInfo_HistoryItem”表
                            throw new Exception("记录会员信息变更日志失败！");

                        // Commit and report success.
                        transWrapper.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.Upgrade(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员自主升级到更高的级别
        /// （方法内部call:this.Upgrade(...)）
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="upgradeToLevelCode">出参，升级后的会员级别</param>
        /// <param name="upgradeToLevelName">出参，升级后的会员级别名称</param>
        /// <param name="logID">出参，返回操作成功的日志ID</param>
        /// <param name="errorMsg">出参，错误提示消息</param>
        /// <returns>True表示升级成功，false表示暂时不能升级</returns>
        public bool UpgradeBySelf(string memberID,out string upgradeToLevelCode,out string upgradeToLevelName,out int logID,out string errorMsg)
        {
            // Upgrade with the member as operator and empty operator and shop fields. An error is
            // wrapped twice, for example
            // "Core.Member.Member.UpgradeBySelf(...):Core.Member.Member.Upgrade(...):" followed by
            // the original message.
            upgradeToLevelCode = null;
            upgradeToLevelName = null;
            errorMsg = null;
            logID = 0;
            try
            {
                // The out values are filled by Upgrade.
                return Upgrade(memberID, ((int)OperatorType.Member).ToString("d"), string.Empty, string.Empty, string.Empty, string.Empty, out upgradeToLevelCode, out upgradeToLevelName, out logID, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpgradeBySelf(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员升级到更高的级别
        /// （方法内部call:this.Upgrade(...)）
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="upgradeToLevelCode">出参，升级后的会员级别</param>
        /// <param name="upgradeToLevelName">出参，升级后的会员级别名称</param>
        /// <param name="logID">出参，返回操作成功的日志ID</param>
        /// <param name="errorMsg">出参，错误提示消息</param>
        /// <returns>True表示升级成功，false表示暂时不能升级</returns>
        public bool UpgradeByShopOperator(string memberID, string operatorCode, string operatorName, string shopCode, string shopName, 
                                            out string upgradeToLevelCode, out string upgradeToLevelName, out int logID, out string errorMsg)
        {
            // Upgrade with a shop operator and the operator and shop details given by the caller.
            upgradeToLevelCode = null;
            upgradeToLevelName = null;
            logID = 0;
            errorMsg = null;

            try
            {
                // The operator type is fixed to the shop code.
                return Upgrade(memberID, ((int)OperatorType.Shop).ToString("d"), operatorCode, operatorName, shopCode, shopName, out upgradeToLevelCode, out upgradeToLevelName, out logID, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpgradeByShopOperator(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测指定卡号是否存在
        /// </summary>
        /// <param name="cardNo">卡号</param>
        /// <returns>True表示存在，否则表示不存在</returns>
        public bool ExistsByCardNo(string cardNo)
        {
            // Pass-through used by UpdateCardNo and GotMemberCard; Add calls the data layer
            // directly.
            try
            {
                return memberObj.ExistsByCardNo(cardNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.ExistsByCardNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测指定手机号是否存在
        /// </summary>
        /// <param name="mobileNo">手机号</param>
        /// <returns>True表示存在，否则表示不存在</returns>
        public bool ExistsByMobileNo(string mobileNo)
        {
            // Pass-through used by UpdateMobileNo.
            try
            {
                return memberObj.ExistsByMobileNo(mobileNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.ExistsByMobileNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测指定身份证号是否存在
        /// </summary>
        /// <param name="IDCardNo">身份证号</param>
        /// <returns>True表示存在，否则表示不存在</returns>
        public bool ExistsByIDCardNo(string IDCardNo)
        {
            // Pass-through to the data layer for ID card numbers.
            try
            {
                return memberObj.ExistsByIDCardNo(IDCardNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.ExistsByIDCardNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定会员的账户余额-不做任何验证-此方法供Core层的其它的基础方法内部使用
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <returns>会员账户余额</returns>
        public decimal GetWalletAccountBalance(string memberID)
        {
            // Reads the stored wallet balance without comparing it with its verification code,
            // unlike ConsumePrepare. The read runs in its own short transaction that is begun,
            // used once and completed.
            decimal walletAccaountBalance = 0.00M;

            try
            {
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        // The data-layer read takes a transaction, so one is opened only to carry
                        // this single read.
                        transWrapper.BeginTrans();
                        
                        //——————获取会员钱包账户余额
                        walletAccaountBalance = memberObj.GetWalletAccountBalance(memberID, transWrapper.Transaction);

                        // Completed straight after the read.
                        transWrapper.Complete();
                    }
                    catch (Exception ex)
                    {
                        transWrapper.Rollback();
                        throw ex;
                    }
                }
                // Returns the value read. The initial 0.00 is only a placeholder until the read
                // runs.
                return walletAccaountBalance;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetWalletAccountBalance(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据会员ID，获取会员基本信息实体
        /// </summary>
        /// <param name="memberID">会员基本信息ID</param>
        /// <returns>会员基本信息实体</returns>
        public MemberBasicInfo GetEntity(string memberID)
        {
            // Returns whatever the data layer gives. Callers in this class treat null and an empty
            // MemberID alike as not found.
            try
            {
                return memberObj.GetEntity(memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据会员ID，获取会员基本信息实体
        /// </summary>
        /// <param name="memberID">会员基本信息ID</param>
        /// <returns>会员基本信息实体</returns>
        public MemberBasicInfo GetEntity(string memberID,SqlTransaction trans)
        {
            // Overload for callers that need the read to share their open transaction.
            try
            {
                return memberObj.GetEntity(memberID, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据卡号，获取会员基本信息实体
        /// </summary>
        /// <param name="cardNo">卡号</param>
        /// <returns>会员基本信息实体</returns>
        public MemberBasicInfo GetEntityByCardNo(string cardNo)
        {
            // Lookup by card number. For self-registered members this is their mobile number,
            // because Add copies it in.
            try
            {
                return memberObj.GetEntityByCardNo(cardNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据手机，获取会员基本信息实体
        /// </summary>
        /// <param name="mobileNo">手机号</param>
        /// <returns>会员基本信息实体</returns>
        public MemberBasicInfo GetEntityByMobileNo(string mobileNo)
        {
            // Lookup by mobile number through the data layer.
            try
            {
                return memberObj.GetEntityByMobileNo(mobileNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetEntityByMobileNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据会员ID，获取会员状态标志位
        /// </summary>
        /// <param name="memberID">会员基本信息ID</param>
        /// <returns>会员基本信息实体</returns>
        public string GetStatus(string memberID)
        {
            // Unlike GetEntity, a missing member throws instead of returning null.
            try
            {
                var memberInfo = GetEntity(memberID);
                // Null and an empty MemberID both count as missing.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    throw new Exception("会员不存在！");
                }
                return memberInfo.Status;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定的过滤条件和排序条件获取会员信息列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件（不包含WHERE关键字，留空表示不过滤）</param>
        /// <param name="orderBy">排序条件（留空表示按RID动排序）</param>
        /// <returns>会员信息列表</returns>
        public DataTable GetMemberDataList(string sqlFilter, string orderBy)
        {
            // The filter and order text go to the data layer as raw SQL fragments. This class does
            // not escape them.
            try
            {
                return memberObj.GetMemberDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetMemberDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定的过滤条件和排序条件获取会员信息表中的前topNum条信息的列表
        /// </summary>
        /// <param name="topNum">排行数量</param>
        /// <param name="sqlFilter">过滤条件（不包含WHERE关键字，留空表示不过滤）</param>
        /// <param name="orderBy">排序条件（留空表示按RID动排序）</param>
        /// <returns>会员信息列表</returns>
        public DataTable GetMemberDataList(int topNum, string sqlFilter, string orderBy)
        {
            // Same as above, limited to the first topNum rows.
            try
            {
                return memberObj.GetMemberDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetMemberDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定的过滤条件、排序条件获取指定页面的会员信息列表
        /// </summary>
        /// <param name="currPage">页号（从1开始）</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">过滤条件（不包含WHERE关键字，留空表示不过滤）</param>
        /// <param name="orderBy">排序条件（留空表示按RID动排序）</param>
        /// <returns>会员信息列表</returns>
        public DataTable GetMemberDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Paged variant; currPage starts at 1.
            try
            {
                return memberObj.GetMemberDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetMemberDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定的过滤条件统计会员的总行数
        /// </summary>
        /// <param name="sqlFilter">过滤条件（不包含WHERE关键字，留空表示不过滤）</param>
        /// <returns></returns>
        public int GetMemberDataListCnt(string sqlFilter)
        {
            // Add calls this with an empty filter to count every member for the license limit.
            try
            {
                return memberObj.GetMemberDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Total balance over the filtered members; the out value is set by the data layer.
        /// </summary>
        public void GetTotalAccountBalance(string sqlFilter, out decimal totalAccountBalance)
        {
            try
            {
                // The raw filter is passed on unescaped.
                memberObj.GetTotalAccountBalance(sqlFilter, out totalAccountBalance);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetTotalAccountBalance(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定的过滤条件和排序条件获取会员信息列表
        /// </summary>
        /// <param name="sqlCondition">过滤条件（不包含WHERE关键字，留空表示不过滤）</param>
        /// <param name="orderBy">排序条件（留空表示按RID动排序）</param>
        /// <returns>会员信息列表</returns>
        public List<MemberBasicInfo> GetList(string sqlCondition, string orderBy)
        {
            // Builds on the filtered table and converts each row into an entity.
            try
            {
                // Same data query as GetMemberDataList.
                DataTable dtb = memberObj.GetMemberDataList(sqlCondition, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定的过滤条件、排序条件、和显示记录范围获取会员信息列表
        /// </summary>
        /// <param name="currPage">起始行数（页号-从1开始）</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员信息列表</returns>
        public List<MemberBasicInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Paged variant of GetList; currPage starts at 1.
            try
            {
                DataTable dtb = memberObj.GetMemberDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable对象的记录装换为实体对象列表
        /// </summary>
        /// <param name="dtb">待转换的DataTable对象</param>
        /// <returns>实体对象列表</returns>
        public List<MemberBasicInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Converts row by row through the data layer's converter and keeps the table's order.
            // An empty table gives an empty list.
            try
            {
                List<MemberBasicInfo> entityList = new List<MemberBasicInfo>();

                MemberBasicInfo entity = null;
                // Each row becomes exactly one entity.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new MemberBasicInfo();
                    DataRow row = dtb.Rows[i];
                    // The converter's result replaces the object created on the previous line.
                    entity = memberObj.ConvertDataRowToEntity(row);
                    entityList.Add(entity);
                }
                return entityList;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataRow对象的记录装换为MemberBasicInfo实体对象
        /// </summary>
        /// <param name="row">待转换的DataRow对象</param>
        /// <returns>MemberBasicInfo实体对象</returns>
        public MemberBasicInfo ConvertDataRowToEntity(DataRow row)
        {
            // Single-row conversion through the data-layer converter.
            try
            {
                return memberObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Limits any filter to one member by appending the escaped MemberID. For example,
        /// "Pay_Amount&gt;0" becomes "Pay_Amount&gt;0 AND MemberID='M''1'" for the ID M'1. Since
        /// AND binds tighter than OR, a filter such as "A OR B" ends up as "A OR (B AND
        /// MemberID=...)".
        /// </summary>
        public DataTable GetConsumeDataList(int currPage, int pageSize, string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                // With an empty filter the member condition becomes the whole filter.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    // The member condition is appended to the caller's text without parentheses.
                    sqlFilter += " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                // Paged query on the consume transaction table.
                return new MemberConsumeTransaction().GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetConsumeDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Same member scoping as GetConsumeDataList, for the count.
        /// </summary>
        public int GetConsumeDataListCnt(string sqlFilter, string memberID)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter += " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                return new MemberConsumeTransaction().GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetConsumeDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// The three totals start at zero and are then filled by the data layer for the
        /// member-scoped filter.
        /// </summary>
        public void GetTotalConsumeAmount(string sqlFilter,string memberID,out decimal totalConsumeAmount, out decimal totalPayAmount,out decimal totalDiscountAmount)
        {
            // The out values are assigned before the try block, as C# requires.
            totalConsumeAmount = 0.0M;
            totalPayAmount = 0.0M;
            totalDiscountAmount = 0.0M;
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter += " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                // The totals come back through the out parameters.
                new MemberConsumeTransaction().GetTotalConsumeAmount(sqlFilter,out totalConsumeAmount,out totalPayAmount, out totalDiscountAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTotalConsumeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Loads a transaction by BizNo. With loadItems set, it also loads every item row for that
        /// master ID, ordered by RID, into Items. A null master would fail when its RID is read.
        /// </summary>
        public MemberConsumeTransactionInfo GetConsumeTransactionInfo(string bizNo,bool loadItems)
        {
            try
            {
                MemberConsumeTransaction consumeTransaction = new MemberConsumeTransaction();
                MemberConsumeItem consumeItemObj = new MemberConsumeItem();
                // The master row is looked up by its business number.
                MemberConsumeTransactionInfo masterInfo = consumeTransaction.GetEntity(bizNo);

                // Without loadItems, Items keeps whatever the data layer set.
                if (loadItems)//是否加载详情
                {
                    // RID is a number, so it is placed in the filter without quotes.
                    DataTable dt = consumeItemObj.GetDataList("MasterID=" + masterInfo.RID, "RID ASC");
                    List<MemberConsumeItemInfo> itemList = new List<MemberConsumeItemInfo>();
                    MemberConsumeItemInfo itemInfo = null;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];
                        itemInfo = consumeItemObj.ConvertDataRowToEntity(row);
                        itemList.Add(itemInfo);
                    }
                    // The loaded list replaces Items.
                    masterInfo.Items = itemList;
                }

                return masterInfo;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetConsumeTransactionInfo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Member-scoped paged query on consume items, using the same AND-appending as the
        /// transaction queries.
        /// </summary>
        public DataTable GetConsumeItemDataList(int currPage, int pageSize, string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter += " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                return new MemberConsumeItem().GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetConsumeItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Member-scoped count of consume items.
        /// </summary>
        public int GetConsumeItemDataListCnt(string sqlFilter, string memberID)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter += " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                return new MemberConsumeItem().GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetConsumeItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Item charge and discount totals for the member-scoped filter; both start at zero.
        /// </summary>
        public void GetConsumeItemTotalCharges(string sqlFilter, string memberID, out decimal totalCharges, out decimal totalDiscountAmount)
        {
            totalCharges = 0.0M;
            totalDiscountAmount = 0.0M;
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter += " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                new MemberConsumeItem().GetTotalCharges(sqlFilter, out totalCharges, out totalDiscountAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetConsumeItemTotalCharges(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Member-scoped paged query on the account book, which holds the balance entries written
        /// by Add and Consume.
        /// </summary>
        public DataTable GetAccountBookDataList(int currPage, int pageSize, string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter += " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                return new MemberAccountBook().GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetAccountBookDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Member-scoped count of account-book entries.
        /// </summary>
        public int GetAccountBookDataListCnt(string sqlFilter, string memberID)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter += " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                return new MemberAccountBook().GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetAccountBookDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Member-scoped paged query on the point book, which holds the point entries written by
        /// Add and Consume.
        /// </summary>
        public DataTable GetPointBookDataList(int currPage, int pageSize, string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter += " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                return new MemberPointBook().GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetPointBookDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Member-scoped count of point-book entries.
        /// </summary>
        public int GetPointBookDataListCnt(string sqlFilter, string memberID)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter += " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                return new MemberPointBook().GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetPointBookDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员扩展字段的元信息
        /// </summary>
        /// <returns></returns>
        public List<BizEntityExtendColumnInfo> GetExtendColumns()
        {
            // Metadata for the member table's extension columns, ordered by RID. This is the list
            // Add and Update expect as extendColumnMetas.
            try
            {
                // The filter is fixed text, so nothing needs escaping here.
                return PRINENOR.BizComponents.SystemBasic.DataInterface.BizEntityExtendColumn.GetList("Entity_Table_Name='va_Member_BasicInfo'", "RID ASC");
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetExtendColumns(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定会员的上次登录信息
        /// </summary>
        /// <returns></returns>
        public MemberLoginLogInfo GetLastLoginInfo(string memberID)
        {
            try
            {
                // Fetches the two most recent logins, newest first.
                List<MemberLoginLogInfo> logList = MemberLoginLog.GetTopXList(2,"MemberID='" + EscapeSqlValue(memberID) + "'", "RID DESC");
                if (logList != null && logList.Count > 0)
                {
                    // The last element is returned. With two rows that is the login before the
                    // newest one; with a single row it is that row.
                    return logList[logList.Count - 1];
                }
                // No login history gives null.
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GetLastLoginInfo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// (店铺线下操作)店铺操作员发会员卡
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="cardNo">会员卡号</param>
        /// <param name="gotCardDate">领卡时间</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="shopCode">所在店铺代码</param>
        /// <param name="shopName">所在店铺名称</param>
        /// <param name="errorMsg">返回出错消息</param>
        /// <returns>更新操作是否成功</returns>
        public bool GotMemberCard(string memberID,string cardNo,DateTime gotCardDate,string operatorCode,string operatorName,string shopCode, string shopName, out string errorMsg)
        {
            // Checks run in this order: the card is unused, the card is not cancelled, the member
            // exists, the member has a name, and no card has been collected yet. Then, in one
            // transaction, the card number and date are written and a collection log is added.
            // errorMsg may be set by the log's Add.
            errorMsg = "";
            try
            {
                //——————基础验证
                if (ExistsByCardNo(cardNo))
                {
                    // The existence check goes through this class's own method.
                    errorMsg = "卡号“" + cardNo + "”已经存在！";
                    return false;
                }
                // Cancelled numbers, including cards replaced in UpdateCardNo, are refused.
                CancelledCard cancelledCardObj = new CancelledCard();
                if (cancelledCardObj.ExistsByID(cardNo))
                {
                    errorMsg = "卡号“" + cardNo + "”为废卡，不能再次使用！";
                    return false;
                }

                //——————获取会员记录
                MemberBasicInfo memberInfo = this.GetEntity(memberID);
                // Null and an empty MemberID both mean the member was not found.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除！";
                    return false;
                }

                // A name is required because the collection log copies it.
                if (string.IsNullOrEmpty(memberInfo.MemberName))
                {
                    errorMsg = "会员姓名为空，请先完善会员信息！";
                    return false;
                }
                // A member already flagged as holding a card cannot collect another; replacing a
                // card goes through UpdateCardNo.
                if (memberInfo.Got_MemberCard_Flag == ((int)MemberEntityEnum.GotCardFlag.Yes).ToString("d"))
                {
                    // The message includes the earlier collection date and time.
                    errorMsg = "该会员已经领取过会员卡（领卡日期：" + memberInfo.Got_MemberCard_Date.ToString("yyyy-MM-dd HH:mm") + "），不能再次领取！";
                    return false;
                }

                //——————执行发卡
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        // Both writes share this transaction.
                        transWrapper.BeginTrans();

                        //——————更新会员基本信息记录
                        if(!memberObj.GotMemberCard(memberID,cardNo,gotCardDate,transWrapper.Transaction))
                            throw new Exception("更新会员卡号失败！");

                        //——————记录会员领取会员卡日志
                        MemberGotCardLogInfo memberGotCardLogInfo = new MemberGotCardLogInfo();
                        // The log copies the member's name, sex and mobile number as they are at
                        // the time of collection.
                        memberGotCardLogInfo.MemberID = memberID;
                        memberGotCardLogInfo.Name = memberInfo.MemberName;
                        memberGotCardLogInfo.Sex = memberInfo.Sex;
                        memberGotCardLogInfo.MobileNo = memberInfo.MobileNo;
                        memberGotCardLogInfo.CardNo = cardNo;
                        memberGotCardLogInfo.Got_Date = gotCardDate;
                        
                        memberGotCardLogInfo.Operator_Code = operatorCode;
                        memberGotCardLogInfo.Operator_Name = operatorName;
                        memberGotCardLogInfo.Shop_Code = shopCode;
                        memberGotCardLogInfo.Shop_Name = shopName;

                        // A failed log insert undoes the card update too.
                        if (!new MemberGotCardLog().Add(memberGotCardLogInfo, transWrapper.Transaction,out errorMsg))
                            throw new Exception("记录会员领卡日志失败！");

                        // Commit, then report success.
                        transWrapper.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {

                        transWrapper.Rollback();
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.GotMemberCard(...):" + ex.Message);
            }
        }
    }
}
