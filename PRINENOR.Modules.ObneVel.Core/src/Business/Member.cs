/*
 * Business-layer member operations: registering, deleting and editing members, and reading members
 * and their related records. Before any write it checks the input and returns false with a message
 * in errorMsg. The writes themselves run inside a TransactionWrapper, where any failed step
 * throws, the transaction is rolled back and the error is rethrown. Each public method wraps a
 * caught exception in a new Exception whose message starts with CODE_PATH and the method label.
 * Members form a referral tree held in relation rows: each row stores a pipe-delimited Life_Line
 * of ancestor IDs, a Life_Level depth and a HasChildren flag, and adds, deletes and introducer
 * changes keep these consistent. Keyed changes such as card number, level, mobile, password,
 * status, introducer and salesman also write a MemberKeyInfoHistory row in the same transaction.
 */
using System;
using PRINENOR.FX.Core;
using System.Collections.Generic;
using System.Data;
using SqlClient = System.Data.SqlClient;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    /// <summary>
    /// 会员类
    /// </summary>
    public class Member
    {
        /// <summary>
        /// 编码路径
        /// </summary>
        private const string CODE_PATH = "Core.Member.";
        /// <summary>
        /// Data-access object for the member table. It is created once per Business.Member instance
        /// and shared by every method here, so one instance runs all of its calls against the same
        /// object.
        /// </summary>
        private DataAccess.Member memberObj;
        /// <summary>
        /// Data-access object for the referral-tree relation rows (MemberID, ParentID, Life_Line,
        /// Life_Level, HasChildren). Add, Delete and UpdateIntroducer read and write it to keep the
        /// tree consistent with the member table.
        /// </summary>
        private DataAccess.MemberRelationship memberRelationshipObj;
        /// <summary>
        /// 构造方法
        /// </summary>
        public Member()
        {
            // Both data-access objects are built here rather than per call, so methods such as Add
            // can use memberObj and memberRelationshipObj in validation and again inside the
            // transaction.
            this.memberObj = new DataAccess.Member();
            this.memberRelationshipObj = new DataAccess.MemberRelationship();
        }

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal. For
            // example O'Neil becomes O''Neil, so the filter MemberID='O''Neil' stays one literal.
            // A null input returns null, and concatenating null in C# yields an empty segment, so
            // "MemberID='" + null + "'" becomes MemberID=''.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 增删改

        /// <summary>
        /// 增加记录
        /// </summary>
        /// <param name="entity">会员实体</param>
        /// <param name="initialAccountBalance">账户初始余额</param>
        /// <param name="initialAccountPoints">账户初始积分</param>
        /// <param name="systemConfig">系统配置</param>
        /// <param name="memberID">会员ID</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(Model.MemberBasicInfo entity, decimal initialAccountBalance, int initialAccountPoints,
            Config.SystemConfig systemConfig, out string memberID, out string errorMsg, params object[] args)
        {
            // Both out values are set first, so every early return false leaves memberID null and
            // errorMsg holding the reason. On success errorMsg stays null.
            memberID = null;
            errorMsg = null;

            #region 验证

            #region 系统版本

            // Runs only when the license type is the trial value "1". The empty filter counts
            // every member, and the cap is inclusive. With LimitMaxMemberCount 50, 49 existing
            // members allow one more, and 50 existing members reject the add.
            int existsMemberCnt;

            // 试用版
            if (SystemInfo.SoftInfo.SoftLicenseType == "1")
            {
                existsMemberCnt = this.GetMemberDataListCnt("");
                if (existsMemberCnt >= SystemInfo.SoftInfo.LimitMaxMemberCount)
                {
                    errorMsg = "试用版软件最多只能创建 " + SystemInfo.SoftInfo.LimitMaxMemberCount.ToString() + " 个会员！";
                    return false;
                }
            }

            #endregion 系统版本

            // 判断该卡号是否已被使用
            if (this.memberObj.ExistsByCardNo(entity.CardNo))
            {
                // Card numbers must be unique among members. The check runs outside the
                // transaction, so it guards against ordinary duplicates before any write starts.
                errorMsg = "会员卡号[" + entity.CardNo + "]已经存在！";
                return false;
            }

            // Mobile number and ID card number are optional. Their uniqueness is checked only when
            // a value is given, so several members may each have an empty mobile or ID card
            // number.
            if (!string.IsNullOrEmpty(entity.MobileNo))
            {
                // 判断该手机号是否已被使用
                if (this.memberObj.ExistsByMobileNo(entity.MobileNo))
                {
                    errorMsg = "手机号[" + entity.MobileNo + "]已经存在！";
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(entity.IDCardNo))
            {
                // 判断该身份证已被使用
                if (this.memberObj.ExistsByIDCardNo(entity.IDCardNo))
                {
                    errorMsg = "身份证号[" + entity.IDCardNo + "]已经存在！";
                    return false;
                }
            }

            // A card number recorded in the cancelled-card table can never be issued again.
            // UpdateCardNo adds the replaced card to that table, and this check and the matching
            // one in UpdateCardNo both reject such numbers.
            DataAccess.CancelledCard cardObj = new DataAccess.CancelledCard();
            // 判断该卡号是否为废卡
            if (cardObj.ExistsByID(entity.CardNo))
            {
                errorMsg = "会员卡号[" + entity.CardNo + "]已经作废，不能再使用！";
                return false;
            }

            // 校验账户余额
            if (entity.Account_Balance != 0)
            {
                // The entity's own balance and points must arrive as zero. Starting amounts come
                // only through initialAccountBalance and initialAccountPoints, so they go into the
                // account and point ledgers below and are not written straight onto the member
                // row.
                errorMsg = "属性[memberInfo.Account_Balance]的值必须为0！";
                return false;
            }

            // 校验账户积分
            if (entity.Account_Points != 0)
            {
                errorMsg = "属性[memberInfo.Account_Points]的值必须为0！";
                return false;
            }

            // Negative starting values are rejected, but zero is allowed. A zero balance or zero
            // points simply skips the matching ledger insert further down.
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

            // These two lookups are filled only when an introducer is given, and they are read
            // again inside the transaction to build the new member's relation row. They stay null
            // for a member with no introducer, and that branch never touches them.
            Model.MemberRelationshipInfo parentInfo = null;
            Model.MemberBasicInfo introducerInfo = null;
            // 判断推荐人是否存在
            if (!string.IsNullOrEmpty(entity.Introducer_ID))
            {
                // The introducer must exist as a member and must also have its own relation row. A
                // member without a relation row cannot act as a parent, because its Life_Line and
                // Life_Level are needed to place the new member in the tree.
                introducerInfo = this.GetEntity(entity.Introducer_ID);
                if (introducerInfo == null || string.IsNullOrEmpty(introducerInfo.MemberID))
                {
                    errorMsg = "推荐人" + entity.Introducer_ID + "不存在！";
                    return false;
                }

                // 获取父的信息
                parentInfo = this.memberRelationshipObj.GetEntity(introducerInfo.MemberID);
                if (parentInfo == null || string.IsNullOrEmpty(parentInfo.MemberID))
                {
                    errorMsg = "推荐人的关系树不存在！";
                    return false;
                }
            }

            #endregion 验证

            // returnValue becomes true only after Complete. If any step throws, control leaves
            // through the catch blocks, so the return below is reached only on success.
            bool returnValue = false;
            try
            {
                // Every write below uses trans.Transaction, so the member row, relation row,
                // parent flag, verification codes and ledger entries commit or roll back together.
                // The inner catch rolls back and rethrows, and the outer catch then adds the
                // CODE_PATH prefix.
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        #region MyRegion
                        trans.BeginTrans();

                        // These are set to zero again, even though validation already required
                        // zero, because the verification codes below are computed from these very
                        // fields.
                        entity.Account_Balance = 0.0m;
                        entity.Account_Points = 0;

                        // 获取新的会员ID
                        memberID = this.memberObj.GetNewMemberID(trans.Transaction);

                        // 更新实体属性
                        entity.MemberID = memberID;

                        // 插入会员记录
                        bool memberInserted = this.memberObj.Insert(entity, trans.Transaction);
                        // A data-access call that returns false is turned into an exception here.
                        // That sends control to the inner catch, which rolls back the transaction,
                        // instead of leaving a half-written member.
                        if (!memberInserted)
                        {
                            throw new Exception("插入会员记录失败！");
                        }

                        // 关系树
                        Model.MemberRelationshipInfo relationInfo = new Model.MemberRelationshipInfo();

                        // The branch picks where the new member sits in the referral tree. With an
                        // introducer the member becomes a leaf under that introducer; without one
                        // it becomes a root node.
                        if (!string.IsNullOrEmpty(entity.Introducer_ID))
                        {
                            relationInfo.MemberID = entity.MemberID;
                            relationInfo.HasChildren = "0";
                            // Depth is the parent's depth plus one. For example, an introducer at
                            // Life_Level 2 places the new member at level 3, and a root introducer
                            // at level 0 places it at level 1.
                            relationInfo.Life_Level = parentInfo.Life_Level + 1;
                            // Life_Line is the path of ancestor IDs, each closed by a pipe. If the
                            // introducer B is a root with an empty Life_Line, the result is |B|.
                            // If B's Life_Line is |A|, the result is |A|B|. Delete and
                            // UpdateIntroducer search this string with LIKE '%|id|%' to find
                            // descendants.
                            relationInfo.Life_Line = string.IsNullOrEmpty(parentInfo.Life_Line) ? "|" + introducerInfo.MemberID + "|" : parentInfo.Life_Line + introducerInfo.MemberID + "|";
                            relationInfo.ParentID = introducerInfo.MemberID;

                            // 更新父节点的信息
                            if (!this.memberRelationshipObj.UpdateParentInfo(relationInfo.ParentID, "1", trans.Transaction))
                            {
                                // The parent's HasChildren is set to "1" before the child's
                                // relation row is inserted, in the same transaction.
                                // UpdateIntroducer relies on this flag to refuse re-parenting a
                                // member that already has children.
                                throw new Exception("更新推荐人关系树失败！");
                            }
                        }
                        else
                        {
                            // A root member has level 0, an empty Life_Line and an empty ParentID.
                            // Its own children then get Life_Line |rootID| through the
                            // empty-Life_Line case above.
                            relationInfo.MemberID = entity.MemberID;
                            relationInfo.HasChildren = "0";
                            relationInfo.Life_Level = 0;
                            relationInfo.Life_Line = "";
                            relationInfo.ParentID = "";
                        }

                        // 插入“会员关系”记录
                        if (!this.memberRelationshipObj.Insert(relationInfo, trans.Transaction))
                        {
                            throw new Exception("添加会员关系树记录失败！");
                        }

                        // 添加校验码
                        MemberAccountGuard authObj = new MemberAccountGuard();

                        // 账户余额校验码
                        string verifyCode_balance = authObj.CreateAccountBalanceVerificationCode(memberID, entity.Account_Balance, systemConfig);
                        // Balance and points verification codes are created from memberID, the
                        // zero balance or points set above and systemConfig. They are stored in
                        // the same transaction, so the member row never commits without both
                        // codes.
                        if (!authObj.UpdateAccountBalanceVerificationCode(memberID, verifyCode_balance, trans.Transaction))
                        {
                            throw new Exception("更新账户余额校验码失败！");
                        }

                        // 账户积分校验码
                        string verifyCode_points = authObj.CreateAccountPointsVerificationCode(memberID, entity.Account_Points, systemConfig);
                        if (!authObj.UpdateAccountPointsVerificationCode(memberID, verifyCode_points, trans.Transaction))
                        {
                            throw new Exception("更新账户积分校验码失败！");
                        }

                        // 插入账户余额流水账
                        if (initialAccountBalance > 0)
                        {
                            // Any starting balance is posted as a ledger entry labelled with the
                            // initial-balance remark. It uses the entity's operator, shop and
                            // date, joins the open transaction, and passes systemConfig along with
                            // it.
                            MemberAccountBook amountBookObj = new MemberAccountBook();
                            if (!amountBookObj.Add(entity.MemberID, initialAccountBalance, entity.Operate_Date,
                                 entity.Operator_Code, entity.Operator_Name, entity.Shop_Code,
                                 entity.Shop_Name, "初始余额", systemConfig, trans.Transaction))
                            {
                                throw new Exception("插入账户流水账记录失败！");
                            }
                        }

                        // 插入账户积分流水账
                        if (initialAccountPoints > 0)
                        {
                            // Starting points follow the same path through the point ledger, and a
                            // failed insert throws so the whole registration rolls back.
                            MemberPointBook pointBookObj = new MemberPointBook();
                            if (!pointBookObj.Add(entity.MemberID, initialAccountPoints, entity.Operate_Date,
                                 entity.Operator_Code, entity.Operator_Name, entity.Shop_Code,
                                 entity.Shop_Name, "初始积分", systemConfig, trans.Transaction))
                            {
                                throw new Exception("插入积分流水账记录失败！");
                            }
                        }

                        // Complete is reached only after every step above has succeeded without
                        // throwing.
                        trans.Complete();
                        returnValue = true;

                        #endregion
                    }
                    catch (Exception)
                    {
                        // The rollback runs before the rethrow, so the outer catch only reformats
                        // the message; no partial member is left behind.
                        trans.Rollback();
                        throw;
                    }
                }

                // memberID keeps the generated ID set inside the transaction, so the caller can
                // read it only when this returns true.
                return returnValue;
            }
            catch (Exception err)
            {
                // Only the inner message is carried into the new exception. For an inner message M
                // the caller sees Core.Member.Member.Add(...):M.
                throw new Exception(CODE_PATH + "Member.Add(...):" + err.Message);
            }
        }
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Delete(string memberID, out string errorMsg, params object[] args)
        {
            // Deletion is refused once the member has any wallet charge or point-card charge
            // record. The empty filter passed below means each count is narrowed only by MemberID.
            errorMsg = null;
            try
            {
                // Both counts are taken before the transaction starts, and each returns false with
                // the same message as soon as it is above zero.
                int hasRecordCnt;

                // 判断是否发生业务
                hasRecordCnt = this.GetWalletChargeDataListCnt("", memberID);
                if (hasRecordCnt > 0)
                {
                    errorMsg = "该会员已经发生业务，不能删除！";
                    return false;
                }

                hasRecordCnt = this.GetPointCardChargeDataListCnt("", memberID);
                if (hasRecordCnt > 0)
                {
                    errorMsg = "该会员已经发生业务，不能删除！";
                    return false;
                }

                // 关系树信息
                Model.MemberRelationshipInfo relationInfo = this.memberRelationshipObj.GetEntity(memberID);
                // The member's relation row is read now, because its ParentID is needed after the
                // row has been deleted, to decide whether the parent still has descendants.
                if (relationInfo == null || string.IsNullOrEmpty(relationInfo.MemberID))
                {
                    errorMsg = "该会员的关系树不存在！";
                    return false;
                }

                #region 开始删除

                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        // The order matters: the member row and the relation row are deleted
                        // first, and only then are the rows whose Life_Line still contains
                        // |ParentID| counted. Because the member's own row is already gone, a
                        // count of zero means the parent has no remaining descendants, so its
                        // HasChildren flag is reset to "0". For example, if P had children X and Y
                        // and X is deleted, Y's Life_Line still holds |P| and the flag stays "1".
                        trans.BeginTrans();

                        // 删除会员
                        if (!this.memberObj.Delete(memberID, trans.Transaction))
                        {
                            throw new Exception("删除会员失败！");
                        }

                        // 删除“会员关系树”
                        if (!this.memberRelationshipObj.Delete(memberID, trans.Transaction))
                        {
                            throw new Exception("删除会员关系树失败！");
                        }

                        // 查询该父节点是否还有孩子
                        hasRecordCnt = this.memberRelationshipObj.GetDataListCnt("Life_Line LIKE  '%|" + EscapeSqlValue(relationInfo.ParentID) + "|%'", trans.Transaction);
                        // 更新父信息
                        if (hasRecordCnt == 0 && !this.memberRelationshipObj.UpdateParentInfo(relationInfo.ParentID, "0", trans.Transaction))
                        {
                            // Reached only when no descendants remain and resetting the parent
                            // flag fails. The exception rolls back both deletes.
                            throw new Exception("更新父及会员关系树失败！");
                        }

                        trans.Complete();
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                }

                // Reached only after Complete; any failure inside the transaction has already been
                // rethrown and wrapped below.
                return true;
                #endregion 开始删除
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.Delete(...):" + err.Message);
            }
        }
        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="oldMobileNo">原手机号</param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool Update(Model.MemberBasicInfo entity, string oldMobileNo, string oldIDCardNo, out string errorMsg, params object[] args)
        {
            // Update checks only the mobile and ID card numbers for collisions with other members,
            // then writes the entity through memberObj.Update without a transaction. It does not
            // touch the referral tree or the history table.
            errorMsg = null;
            try
            {
                #region 验证

                // The lookup runs only when the mobile number has changed, so keeping a member's
                // own number does not count as a duplicate. entity.MobileNo must be non-null
                // because Equals is called on it.
                if (!entity.MobileNo.Equals(oldMobileNo) && this.memberObj.ExistsByMobileNo(entity.MobileNo))
                {
                    errorMsg = "手机号[" + entity.MobileNo + "]已经存在！";
                    return false;
                }

                // An empty ID card number skips the check entirely. A non-empty one is checked
                // only when it differs from oldIDCardNo.
                if (!string.IsNullOrEmpty(entity.IDCardNo) && !entity.IDCardNo.Equals(oldIDCardNo) && this.memberObj.ExistsByIDCardNo(entity.IDCardNo))
                {
                    errorMsg = "身份证号[" + entity.IDCardNo + "]已经存在！";
                    return false;
                }
                #endregion 验证

                #region 更新

                // The boolean from the data-access update is returned as is, so false here carries
                // no errorMsg.
                return this.memberObj.Update(entity);


                #endregion 更新
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.Update(...):" + err.Message);
            }
        }
        /// <summary>
        /// 更新会员卡号
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="oldCardNo"></param>
        /// <param name="newCardNo"></param>
        /// <param name="operatorCode"></param>
        /// <param name="operatorName"></param>
        /// <param name="operateDate"></param>
        /// <param name="shopCode"></param>
        /// <param name="shopName"></param>
        /// <param name="LogID"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool UpdateCardNo(string memberID, string oldCardNo, string newCardNo,
            string operatorCode, string operatorName, DateTime operateDate, string shopCode,
            string shopName, out int LogID, out string errorMsg)
        {
            // LogID receives the ID of the history row from MemberKeyInfoHistory.Insert. It stays
            // 0 when validation fails.
            LogID = 0;
            errorMsg = "";

            try
            {
                #region 验证

                // 判断该卡号是否已被使用
                if (this.ExistsByCardNo(newCardNo))
                {
                    errorMsg = "新卡号“" + newCardNo + "”已经存在！";
                    return false;
                }

                // The new card must be neither in use by a member nor already cancelled. The old
                // card is not checked here, and it is written to the cancelled-card table below.
                DataAccess.CancelledCard cardObj = new DataAccess.CancelledCard();
                // 判断该卡号是否为废卡
                if (cardObj.ExistsByID(newCardNo))
                {
                    errorMsg = "新卡号“" + newCardNo + "”为废卡，不能再次使用！";
                    return false;
                }

                #endregion 验证

                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        // The three writes each report a boolean instead of throwing. Complete is
                        // called only when all three are true; otherwise control falls through to
                        // return false below without Complete.
                        bool memberUpdated = false;
                        bool historyInserted = false;
                        bool cancelledCardInserted = false;

                        trans.BeginTrans();

                        // 更新会员主表
                        memberUpdated = this.memberObj.UpdateCardNo(memberID, newCardNo, trans.Transaction);

                        // 插入会员关键信息变更历史记录
                        Model.MemberKeyInfoHistoryInfo entity = new Model.MemberKeyInfoHistoryInfo();
                        // ToString("d") stores the enum's underlying integer as a decimal string
                        // rather than its name, so Info_Type holds a number that tells which key
                        // field changed.
                        entity.Info_Type = Enums.MemberKeyInfoType.CardNo.ToString("d");
                        entity.MemberID = memberID;
                        entity.Old_Value = oldCardNo;
                        entity.New_Value = newCardNo;
                        entity.Operate_Date = operateDate;
                        entity.Operator_Code = operatorCode;
                        entity.Operator_Name = operatorName;
                        entity.Shop_Code = shopCode;
                        entity.Shop_Name = shopName;
                        entity.Remark = "";
                        // The history row records the old and new card numbers together with the
                        // operator and shop. The out LogID is passed straight to the caller's out
                        // parameter.
                        historyInserted = (new DataAccess.MemberKeyInfoHistory()).Insert(entity, trans.Transaction, out LogID);

                        // 插入废卡表
                        Model.CancelledCardInfo cardInfo = new Model.CancelledCardInfo();
                        // The old card number goes into the cancelled-card table in the same
                        // transaction, so it cannot be given to another member later. Add and this
                        // method both reject cancelled numbers.
                        cardInfo.CardNo = oldCardNo;
                        cardInfo.Operate_Date = operateDate;
                        cardInfo.Operator_Code = operatorCode;
                        cardInfo.Operator_Name = operatorName;
                        cardInfo.Shop_Code = shopCode;
                        cardInfo.Shop_Name = shopName;
                        cancelledCardInserted = cardObj.Insert(cardInfo, trans.Transaction);

                        // All three writes must succeed for the change to commit.
                        if (memberUpdated && historyInserted && cancelledCardInserted)
                        {
                            trans.Complete();
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                }

                // Reached when one of the writes returned false without throwing, so no error
                // message is set.
                return false;
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateCardNo(...):" + err.Message);
            }
        }
        /// <summary>
        /// Changes a member's level and records the change in the history table. The history row
        /// stores the level names looked up from the level dictionary, not the codes, as its old
        /// and new values.
        /// </summary>
        public bool UpdateMemberLevel(string memberID, string oldLevelCode, string newLevelCode,
            string operatorCode, string operatorName, DateTime operateDate, string shopCode,
            string shopName, out int logID, out string errorMsg)
        {
            logID = 0;
            errorMsg = "";
            try
            {
                Business.Basic.MemberLevelDict dictObj = new Basic.MemberLevelDict();
                // Both names are looked up before the transaction starts. A code with no
                // dictionary entry is expected to give an empty Level_Name, which makes this
                // method throw instead of returning false.
                string oldLevelName = dictObj.GetEntity(oldLevelCode).Level_Name;
                string newLevelName = dictObj.GetEntity(newLevelCode).Level_Name;

                if (string.IsNullOrEmpty(oldLevelName))
                {
                    throw new Exception("级别代码“" + oldLevelCode + "”不存在！");
                }

                if (string.IsNullOrEmpty(oldLevelName))
                {
                    throw new Exception("级别代码“" + newLevelCode + "”不存在！");
                }

                // The member-row update and the history insert share one transaction. Complete
                // runs only when both report true.
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        bool memberUpdated = false;
                        bool historyInserted = false;

                        // 更新会员主表
                        memberUpdated = this.memberObj.UpdateMemberLevel(memberID, newLevelCode, trans.Transaction);

                        // 插入会员关键信息变更历史记录
                        Model.MemberKeyInfoHistoryInfo entity = new Model.MemberKeyInfoHistoryInfo();
                        // Info_Type is the numeric string of the member-level enum value, and
                        // Old_Value and New_Value hold the display names resolved above.
                        entity.Info_Type = Enums.MemberKeyInfoType.MemberLevel.ToString("d");
                        entity.MemberID = memberID;
                        entity.Old_Value = oldLevelName;
                        entity.New_Value = newLevelName;
                        entity.Operate_Date = operateDate;
                        entity.Operator_Code = operatorCode;
                        entity.Operator_Name = operatorName;
                        entity.Shop_Code = shopCode;
                        entity.Shop_Name = shopName;
                        entity.Remark = "";
                        historyInserted = (new DataAccess.MemberKeyInfoHistory()).Insert(entity, trans.Transaction, out logID);

                        if (memberUpdated && historyInserted)
                        {
                            trans.Complete();
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                }

                return false;
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateMemberLevel(...):" + err.Message);
            }
        }
        /// <summary>
        /// Changes the mobile number and logs it. Only the new number is checked for use by another
        /// member; the old number is passed in by the caller and recorded as given.
        /// </summary>
        public bool UpdateMobileNo(string memberID, string oldMobileNo, string newMobileNo,
            string operatorCode, string operatorName, DateTime operateDate, string shopCode,
            string shopName, out string errorMsg)
        {
            // If the new number equals the member's current number, the existence check finds the
            // member itself and the change is refused as a duplicate.
            errorMsg = "";

            try
            {
                #region 验证

                // 判断该手机号是否已被使用
                if (this.ExistsByMobileNo(newMobileNo))
                {
                    errorMsg = "手机号“" + newMobileNo + "”已经存在！";
                    return false;
                }

                #endregion 验证

                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        bool memberUpdated = false;
                        bool historyInserted = false;

                        trans.BeginTrans();

                        // 更新会员主表
                        memberUpdated = this.memberObj.UpdateMobileNo(memberID, newMobileNo, trans.Transaction);

                        // 插入会员关键信息变更历史记录
                        Model.MemberKeyInfoHistoryInfo entity = new Model.MemberKeyInfoHistoryInfo();
                        // The history row keeps the caller-supplied old and new numbers. The
                        // caller never sees the log ID, because it is discarded in the local
                        // LogID.
                        entity.Info_Type = Enums.MemberKeyInfoType.MobileNo.ToString("d");
                        entity.MemberID = memberID;
                        entity.Old_Value = oldMobileNo;
                        entity.New_Value = newMobileNo;
                        entity.Operate_Date = operateDate;
                        entity.Operator_Code = operatorCode;
                        entity.Operator_Name = operatorName;
                        entity.Shop_Code = shopCode;
                        entity.Shop_Name = shopName;
                        entity.Remark = "";
                        // A local variable receives the history ID only because Insert requires an
                        // out argument; this method does not return it.
                        int LogID = 0;
                        historyInserted = (new DataAccess.MemberKeyInfoHistory()).Insert(entity, trans.Transaction, out LogID);

                        if (memberUpdated && historyInserted)
                        {
                            trans.Complete();
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                }

                return false;
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateMobileNo(...):" + err.Message);
            }
        }
        /// <summary>
        /// Sets a new password for a member on an operator's behalf, without checking the old
        /// password. The change is recorded in the history table with operator and shop details.
        /// </summary>
        public bool UpdatePasswordByOperator(string memberID, string newPassword,
            string operatorCode, string operatorName, DateTime operateDate, string shopCode,
            string shopName, out string errorMsg)
        {
            errorMsg = "";

            try
            {
                #region 判断会员是否已经存在

                // The member is loaded first, both to confirm the member exists and to capture the
                // stored password for the history row's Old_Value.
                Model.MemberBasicInfo entity = this.GetEntity(memberID);
                if (string.IsNullOrEmpty(entity.MemberID))
                {
                    errorMsg = "该会员不存在或已经被删除!";
                    return false;
                }

                #endregion

                // The new password passes through SecurityHelper.Encrypt with the MD5 provider
                // before storage. The same call is used in UpdatePasswordBySelf, so stored values
                // and comparisons stay in one form.
                string encryptedNewPassword = PRINENOR.Utils.SecurityHelper.Encrypt(newPassword, PRINENOR.Utils.CryptProvider.MD5);

                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        bool memberUpdated = false;
                        bool historyInserted = false;

                        trans.BeginTrans();

                        // 更新会员主表
                        memberUpdated = this.UpdatePassword(memberID, encryptedNewPassword, trans.Transaction);

                        // 插入会员关键信息变更历史记录
                        Model.MemberKeyInfoHistoryInfo historyInfo = new Model.MemberKeyInfoHistoryInfo();
                        historyInfo.Info_Type = Enums.MemberKeyInfoType.Password.ToString("d");
                        historyInfo.MemberID = memberID;
                        // Both the old and the new values in the history row are the stored,
                        // already-encrypted forms, never the plain text typed by the operator.
                        historyInfo.Old_Value = entity.Password;
                        historyInfo.New_Value = encryptedNewPassword;
                        historyInfo.Operate_Date = operateDate;
                        historyInfo.Operator_Code = operatorCode;
                        historyInfo.Operator_Name = operatorName;
                        historyInfo.Shop_Code = shopCode;
                        historyInfo.Shop_Name = shopName;
                        historyInfo.Remark = "";
                        int LogID = 0;
                        historyInserted = (new DataAccess.MemberKeyInfoHistory()).Insert(historyInfo, trans.Transaction, out LogID);

                        if (memberUpdated && historyInserted)
                        {
                            trans.Complete();
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                }

                return false;
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdatePassword(...):" + err.Message);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="oldPassword"></param>
        /// <param name="newPassword"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool UpdatePasswordBySelf(string memberID, string oldPassword, string newPassword, out string errorMsg)
        {
            // Lets a member change their own password. When a password is already stored, the old
            // password must match it and the new one must differ. No history row is written here,
            // unlike the operator path.
            errorMsg = "";

            try
            {
                #region 判断会员是否已经存在且密码的合法性

                Model.MemberBasicInfo entity = this.GetEntity(memberID);

                if (string.IsNullOrEmpty(entity.MemberID))
                {
                    errorMsg = "该会员不存在或已经被删除!";
                    return false;
                }

                // Both passwords are encrypted the same way before being compared, because the
                // stored value is in encrypted form. Equal plain texts give equal encrypted
                // strings, so the same-password check can be done on the encrypted values.
                string oldEncryptedPassword = PRINENOR.Utils.SecurityHelper.Encrypt(oldPassword, PRINENOR.Utils.CryptProvider.MD5);
                string newEncryptedPassword = PRINENOR.Utils.SecurityHelper.Encrypt(newPassword, PRINENOR.Utils.CryptProvider.MD5);

                // When no password is stored yet, both the old-password check and the
                // same-password check are skipped, so any oldPassword is accepted and the new one
                // is simply set.
                if (!string.IsNullOrEmpty(entity.Password))
                {
                    if (oldEncryptedPassword != entity.Password)
                    {
                        errorMsg = "旧密码错误!";
                        return false;
                    }

                    if (oldEncryptedPassword == newEncryptedPassword)
                    {
                        errorMsg = "新密码与旧密码不能相同!";
                        return false;
                    }
                }
                #endregion

                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        bool passwordUpdated = false;

                        trans.BeginTrans();

                        // 更新会员主表
                        passwordUpdated = this.UpdatePassword(memberID, newEncryptedPassword, trans.Transaction);

                        // Complete runs only if the data-access update reports success; otherwise
                        // control falls to return false below.
                        if (passwordUpdated)
                        {
                            trans.Complete();
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                }

                return false;
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdatePasswordBySelf(...):" + err.Message);
            }
        }
        /// <summary>
        /// This private helper is shared by both password methods. It always joins the caller's
        /// transaction and adds its own CODE_PATH label to any error.
        /// </summary>
        private bool UpdatePassword(string memberID, string encryptedNewPassword, SqlClient.SqlTransaction trans)
        {
            try
            {
                return this.memberObj.UpdatePassword(memberID, encryptedNewPassword, trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdatePassword(...):" + err.Message);
            }
        }


        /// <summary>
        /// Changes a member's status and records the change. The status codes are turned into
        /// display text for the history row, while the member row stores the raw newStatus code.
        /// </summary>
        public bool UpdateStatus(string memberID, string oldStatus, string newStatus,
            string operatorCode, string operatorName, DateTime operateDate, string shopCode,
            string shopName, out int logID, out string errorMsg)
        {
            logID = 0;
            errorMsg = "";

            try
            {
                // The conversion runs before the transaction, so an error from the converter
                // happens before any write begins.
                string oldStatusText = Enums.MemberStatusConverter.Convert_Value_ToText(oldStatus);
                string newStatusText = Enums.MemberStatusConverter.Convert_Value_ToText(newStatus);

                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        bool memberUpdated = false;
                        bool historyInserted = false;

                        // 更新会员主表
                        memberUpdated = this.memberObj.UpdateStatus(memberID, newStatus, trans.Transaction);

                        // 插入会员关键信息变更历史记录
                        Model.MemberKeyInfoHistoryInfo entity = new Model.MemberKeyInfoHistoryInfo();
                        entity.Info_Type = Enums.MemberKeyInfoType.MemberStatus.ToString("d");
                        entity.MemberID = memberID;
                        entity.Old_Value = oldStatusText;
                        entity.New_Value = newStatusText;
                        entity.Operate_Date = operateDate;
                        entity.Operator_Code = operatorCode;
                        entity.Operator_Name = operatorName;
                        entity.Shop_Code = shopCode;
                        entity.Shop_Name = shopName;
                        entity.Remark = "";
                        historyInserted = (new DataAccess.MemberKeyInfoHistory()).Insert(entity, trans.Transaction, out logID);

                        if (memberUpdated && historyInserted)
                        {
                            trans.Complete();
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                }

                return false;
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateStatus(...):" + err.Message);
            }
        }

        /// <summary>
        /// Moves a member under a different introducer, or to the root when newIntroducerID is
        /// empty. It rewrites the member's relation row, sets the new parent's HasChildren flag,
        /// resets the old parent's flag when no descendants remain, and writes a history row.
        /// </summary>
        public bool UpdateIntroducer(string memberID, string oldIntroducerID, string newIntroducerID, string newIntroducerName,
            string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName, out string errorMsg)
        {
            errorMsg = "";

            try
            {
                #region 判断当前会员是否已经存在下级会员

                // oldIntroducerID must be non-null, because Equals is called on it. Passing the
                // same ID for old and new is refused.
                if (oldIntroducerID.Equals(newIntroducerID))
                {
                    errorMsg = "新推荐人不能与原推荐人相同！";
                    return false;
                }

                // A member with children cannot be moved, because only this member's own relation
                // row is rewritten below. The Life_Line values of its descendants would still
                // contain the old ancestry.
                Model.MemberRelationshipInfo myRelationInfo = this.memberRelationshipObj.GetEntity(memberID);
                if (myRelationInfo.HasChildren == "1")
                {
                    errorMsg = "该会员已经存在下级会员，不能再更改其推荐人！";
                    return false;
                }

                // 新的推荐人信息
                Model.MemberRelationshipInfo newParentInfo = null;
                // The new introducer must already have a relation row, since its Life_Level and
                // Life_Line are the source for the moved member's position.
                if (!string.IsNullOrEmpty(newIntroducerID))
                {
                    //判断新的推荐人是否存在
                    newParentInfo = this.memberRelationshipObj.GetEntity(newIntroducerID);
                    if (newParentInfo == null || string.IsNullOrEmpty(newParentInfo.MemberID))
                    {
                        errorMsg = "新推荐人的关系树不存在！";
                        return false;
                    }
                }
                #endregion

                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        bool memberUpdated = false;
                        bool historyInserted = false;

                        // 更新会员主表
                        memberUpdated = this.memberObj.UpdateIntroducer(memberID, newIntroducerID, newIntroducerName, trans.Transaction);

                        #region 设置关系树

                        Model.MemberRelationshipInfo relationInfo = new Model.MemberRelationshipInfo();
                        // The relation row is rebuilt exactly as in Add: a leaf under the new
                        // parent, or a root with level 0, an empty Life_Line and an empty
                        // ParentID.
                        if (!string.IsNullOrEmpty(newIntroducerID))
                        {
                            relationInfo.MemberID = memberID;
                            relationInfo.HasChildren = "0";
                            relationInfo.Life_Level = newParentInfo.Life_Level + 1;
                            // For example, if the new parent C has Life_Line |A| and level 1, the
                            // member gets Life_Line |A|C| and level 2. If C is a root with an
                            // empty Life_Line, the result is |C|.
                            relationInfo.Life_Line = string.IsNullOrEmpty(newParentInfo.Life_Line) ? "|" + newParentInfo.MemberID + "|" : newParentInfo.Life_Line + newParentInfo.MemberID + "|";
                            relationInfo.ParentID = newParentInfo.MemberID;

                            // 更新父节点的信息
                            if (!this.memberRelationshipObj.UpdateParentInfo(relationInfo.ParentID, "1", trans.Transaction))
                            {
                                throw new Exception("更新推荐人关系树失败！");
                            }
                        }
                        else
                        {
                            relationInfo.MemberID = memberID;
                            relationInfo.HasChildren = "0";
                            relationInfo.Life_Level = 0;
                            relationInfo.Life_Line = "";
                            relationInfo.ParentID = "";
                        }

                        // The relation row is updated in place, not inserted, so it must already
                        // exist for this member.
                        if (!this.memberRelationshipObj.Update(relationInfo, trans.Transaction))
                        {
                            throw new Exception("更新会员关系树失败！");
                        }

                        #endregion

                        #region 更新原父会员的关系树

                        // This runs after the member's own row has been rewritten, so that row no
                        // longer holds the old introducer in its Life_Line. A count of zero then
                        // means the old introducer has no descendants left, and its HasChildren
                        // flag becomes "0".
                        if (!string.IsNullOrEmpty(oldIntroducerID))
                        {

                            // 查询该父节点是否还有孩子
                            int hasRecordCnt = this.memberRelationshipObj.GetDataListCnt("Life_Line LIKE  '%|" + EscapeSqlValue(oldIntroducerID) + "|%'", trans.Transaction);
                            // 更新父信息
                            if (hasRecordCnt == 0 && !this.memberRelationshipObj.UpdateParentInfo(oldIntroducerID, "0", trans.Transaction))
                            {
                                throw new Exception("更新原会员关系树失败！");
                            }
                        }
                        #endregion

                        // 插入会员关键信息变更历史记录
                        Model.MemberKeyInfoHistoryInfo entity = new Model.MemberKeyInfoHistoryInfo();
                        // The history row stores the introducer IDs, while the new introducer's
                        // name goes only to the member row through UpdateIntroducer above.
                        entity.Info_Type = Enums.MemberKeyInfoType.IntroducerID.ToString("d");
                        entity.MemberID = memberID;
                        entity.Old_Value = oldIntroducerID;
                        entity.New_Value = newIntroducerID;
                        entity.Operate_Date = operateDate;
                        entity.Operator_Code = operatorCode;
                        entity.Operator_Name = operatorName;
                        entity.Shop_Code = shopCode;
                        entity.Shop_Name = shopName;
                        entity.Remark = "";
                        int LogID = 0;
                        historyInserted = (new DataAccess.MemberKeyInfoHistory()).Insert(entity, trans.Transaction, out LogID);

                        // Only the member-row update and the history insert are checked here.
                        // Failures in the relation-tree steps have already thrown and rolled back
                        // the transaction.
                        if (memberUpdated && historyInserted)
                        {
                            trans.Complete();
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                }

                return false;
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateIntroducer(...):" + err.Message);
            }
        }
        /// <summary>
        /// Changes the member's salesman code and name, and records the change in the history
        /// table. Unlike the mobile and card changes, the new code is not checked against any other
        /// table.
        /// </summary>
        public bool UpdateSalesman(string memberID, string oldSalesmanCode, string newSalesmanCode, string newSalesmanName,
            string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName, out string errorMsg)
        {
            errorMsg = "";
            try
            {
                // oldSalesmanCode must be non-null, because Equals is called on it. An unchanged
                // code is refused before any transaction starts.
                if (oldSalesmanCode.Equals(newSalesmanCode))
                {
                    errorMsg = "新客户经理不能与原客户经理相同！";
                    return false;
                }

                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        bool memberUpdated = false;
                        bool historyInserted = false;

                        // 更新会员主表
                        memberUpdated = this.memberObj.UpdateSalesman(memberID, newSalesmanCode, newSalesmanName, trans.Transaction);

                        // 插入会员关键信息变更历史记录
                        Model.MemberKeyInfoHistoryInfo entity = new Model.MemberKeyInfoHistoryInfo();
                        entity.Info_Type = Enums.MemberKeyInfoType.SalesmanCode.ToString("d");
                        entity.MemberID = memberID;
                        entity.Old_Value = oldSalesmanCode;
                        entity.New_Value = newSalesmanCode;
                        entity.Operate_Date = operateDate;
                        entity.Operator_Code = operatorCode;
                        entity.Operator_Name = operatorName;
                        entity.Shop_Code = shopCode;
                        entity.Shop_Name = shopName;
                        entity.Remark = "";
                        int LogID = 0;
                        historyInserted = (new DataAccess.MemberKeyInfoHistory()).Insert(entity, trans.Transaction, out LogID);

                        if (memberUpdated && historyInserted)
                        {
                            trans.Complete();
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                }

                return false;
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateSalesman(...):" + err.Message);
            }
        }

        #endregion 增删改

        #region 统计更新

        /// <summary>
        /// The statistics updates below forward to the data-access layer using the caller's
        /// transaction. They never begin or complete one, so they commit or roll back with the
        /// caller's unit of work, for example a charge or a consume operation.
        /// </summary>
        public bool UpdateTotalChargeAmount(string memberID, decimal chargeAmount, SqlClient.SqlTransaction trans)
        {
            try
            {
                return this.memberObj.UpdateTotalChargeAmount(memberID, chargeAmount, trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalChargeAmount(...):" + err.Message);
            }
        }
        public bool UpdateTotalConsumeAmount(string memberID, decimal consumeAmount, SqlClient.SqlTransaction trans)
        {
            try
            {
                return this.memberObj.UpdateTotalConsumeAmount(memberID, consumeAmount, trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalConsumeAmount(...):" + err.Message);
            }
        }
        public bool UpdateTotalWithdrawAmount(string memberID, decimal amount, SqlClient.SqlTransaction trans)
        {
            try
            {
                return this.memberObj.UpdateTotalWithdrawAmount(memberID, amount, trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalWithdrawAmount(...):" + err.Message);
            }
        }
        public bool UpdateTotalPointCardChargeAmount(string memberID, decimal amount, SqlClient.SqlTransaction trans)
        {
            try
            {
                return this.memberObj.UpdateTotalPointCardChargeAmount(memberID, amount, trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalPointCardChargeAmount(...):" + err.Message);
            }
        }
        public bool UpdateTotalPointCardConsumeAmount(string memberID, decimal amount, SqlClient.SqlTransaction trans)
        {
            try
            {
                return this.memberObj.UpdateTotalPointCardConsumeAmount(memberID, amount, trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalPointCardConsumeAmount(...):" + err.Message);
            }
        }
        public bool UpdateTotalBeDonatedAmount(string memberID, decimal amount, SqlClient.SqlTransaction trans)
        {
            try
            {
                return this.memberObj.UpdateTotalBeDonatedAmount(memberID, amount, trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalBeDonatedAmount(...):" + err.Message);
            }
        }
        public bool UpdateTotalDonatedConsumeAmount(string memberID, decimal amount, SqlClient.SqlTransaction trans)
        {
            try
            {
                return this.memberObj.UpdateTotalDonatedConsumeAmount(memberID, amount, trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.UpdateTotalDonatedConsumeAmount(...):" + err.Message);
            }
        }

        #endregion 统计更新

        #region 验证

        /// <summary>
        /// These existence checks forward to the data-access layer outside any transaction. The
        /// add, card-change and mobile-change paths use them to keep card and mobile numbers unique
        /// before writing.
        /// </summary>
        public bool ExistsByCardNo(string cardNo)
        {
            try
            {
                return this.memberObj.ExistsByCardNo(cardNo);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.ExistsByCardNo(...):" + err.Message);
            }
        }
        public bool ExistsByMobileNo(string mobileNo)
        {
            try
            {
                return this.memberObj.ExistsByMobileNo(mobileNo);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.ExistsByMobileNo(...):" + err.Message);
            }
        }
        public bool ExistsByIDCardNo(string IDCardNo)
        {
            try
            {
                return this.memberObj.ExistsByIDCardNo(IDCardNo);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.ExistsByIDCardNo(...):" + err.Message);
            }
        }

        #endregion 验证

        #region 查询

        /// <summary>
        /// The balance is read inside its own transaction, which is begun, read and completed. A
        /// failure rolls back and is rethrown with this method's label.
        /// </summary>
        public decimal GetWalletAccountBalance(string memberID)
        {
            decimal returnValue = 0.00m;
            try
            {
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        // The read is tied to trans.Transaction so the data-access call gets a
                        // transaction object, which its signature requires.
                        trans.BeginTrans();
                        returnValue = this.memberObj.GetWalletAccountBalance(memberID, trans.Transaction);
                        trans.Complete();
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                }
                return returnValue;
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetWalletAccountBalance(...):" + err.Message);
            }
        }
        /// <summary>
        /// Returns whatever the data-access layer gives for the ID. Callers such as GetStatus and
        /// Add test both for null and for an empty MemberID to detect a missing member.
        /// </summary>
        public Model.MemberBasicInfo GetEntity(string memberID)
        {
            try
            {
                return this.memberObj.GetEntity(memberID);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetEntity(...):" + err.Message);
            }
        }
        /// <summary>
        /// The same lookup as above, but enlisted in the caller's transaction, so it can see rows
        /// the caller has written and not yet committed.
        /// </summary>
        public Model.MemberBasicInfo GetEntity(string memberID, SqlClient.SqlTransaction trans)
        {
            try
            {
                return this.memberObj.GetEntity(memberID, trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetEntity(...):" + err.Message);
            }
        }
        /// <summary>
        /// The lookup is keyed by card number instead of member ID. Any error message carries the
        /// GetEntity label.
        /// </summary>
        public Model.MemberBasicInfo GetEntityByCardNo(string cardNo)
        {
            try
            {
                return this.memberObj.GetEntityByCardNo(cardNo);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetEntity(...):" + err.Message);
            }
        }
        public Model.MemberBasicInfo GetEntityByMobileNo(string mobileNo)
        {
            try
            {
                return this.memberObj.GetEntityByMobileNo(mobileNo);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetEntityByMobileNo(...):" + err.Message);
            }
        }
        /// <summary>
        /// An unknown member, whether null or with an empty MemberID, becomes an exception rather
        /// than a null status, and that exception is then wrapped with this method's label.
        /// </summary>
        public string GetStatus(string memberID)
        {
            try
            {
                Model.MemberBasicInfo entity = this.GetEntity(memberID);
                if (entity == null || string.IsNullOrEmpty(entity.MemberID))
                {
                    throw new Exception("会员不存在！");
                }
                return entity.Status;
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetStatus(...):" + err.Message);
            }
        }
        /// <summary>
        /// The three overloads pass sqlFilter and orderBy through unchanged: all rows, the first
        /// topNum rows, or one page of pageSize rows.
        /// </summary>
        public DataTable GetMemberDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return this.memberObj.GetMemberDataList(sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetMemberDataList(...):" + err.Message);
            }
        }
        public DataTable GetMemberDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                return this.memberObj.GetMemberDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetMemberDataList(...):" + err.Message);
            }
        }
        public DataTable GetMemberDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return this.memberObj.GetMemberDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetMemberDataList(...):" + err.Message);
            }
        }
        /// <summary>
        /// Counts members matching sqlFilter. Add calls it with an empty filter to count all
        /// members for the trial-license cap.
        /// </summary>
        public int GetMemberDataListCnt(string sqlFilter)
        {
            try
            {
                return this.memberObj.GetMemberDataListCnt(sqlFilter);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetDataListCnt(...):" + err.Message);
            }
        }
        /// <summary>
        /// 获取会员总账户余额
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="totalAccountBalance"></param>
        public void GetTotalAccountBalance(string sqlFilter, out decimal totalAccountBalance)
        {
            // The total is returned through the out parameter filled by the data-access call, for
            // members matching sqlFilter.
            try
            {
                this.memberObj.GetTotalAccountBalance(sqlFilter, out totalAccountBalance);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetTotalAccountBalance(...):" + err.Message);
            }
        }

        #endregion 查询

        #region List

        /// <summary>
        /// Fetches rows with the caller's filter and order, then maps each row to a model through
        /// ConvertDataTableToEntityList.
        /// </summary>
        public List<Model.MemberBasicInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = this.memberObj.GetMemberDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetList(...):" + err.Message);
            }
        }
        /// <summary>
        /// The paged variant maps only the rows of the requested page.
        /// </summary>
        public List<Model.MemberBasicInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.memberObj.GetMemberDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetList(...):" + err.Message);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        public List<Model.MemberBasicInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one model per row, in row order. An empty table gives an empty list. Each
            // listed column must exist in the table, because the DataRow indexer throws when a
            // column name is missing.
            List<Model.MemberBasicInfo> list = new List<Model.MemberBasicInfo>();
            Model.MemberBasicInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new Model.MemberBasicInfo();
                DataRow dr = dtb.Rows[i];

                // Each column is copied only when it is not DBNull. A NULL database value leaves
                // that property at whatever the new model sets by default.
                if (dr["MemberID"] != DBNull.Value)
                {
                    entity.MemberID = dr["MemberID"].ToString();
                }

                if (dr["Member_Name"] != DBNull.Value)
                {
                    entity.MemberName = dr["Member_Name"].ToString();
                }

                if (dr["Sex"] != DBNull.Value)
                {
                    entity.Sex = dr["Sex"].ToString();
                }

                // Date columns go through Convert.ToDateTime, so they must hold a date value or a
                // string that can be parsed as one.
                if (dr["BirthDate"] != DBNull.Value)
                {
                    entity.BirthDate = Convert.ToDateTime(dr["BirthDate"]);
                }

                if (dr["IDCardNo"] != DBNull.Value)
                {
                    entity.IDCardNo = dr["IDCardNo"].ToString();
                }

                if (dr["Photo"] != DBNull.Value)
                {
                    entity.Photo = dr["Photo"].ToString();
                }

                if (dr["MobileNo"] != DBNull.Value)
                {
                    entity.MobileNo = dr["MobileNo"].ToString();
                }

                if (dr["WeixinNo"] != DBNull.Value)
                {
                    entity.WeixinNo = dr["WeixinNo"].ToString();
                }

                if (dr["Email"] != DBNull.Value)
                {
                    entity.Email = dr["Email"].ToString();
                }

                if (dr["Province_Code"] != DBNull.Value)
                {
                    entity.Province_Code = dr["Province_Code"].ToString();
                }

                if (dr["Province_Name"] != DBNull.Value)
                {
                    entity.Province_Name = dr["Province_Name"].ToString();
                }

                if (dr["City_Code"] != DBNull.Value)
                {
                    entity.City_Code = dr["City_Code"].ToString();
                }

                if (dr["City_Name"] != DBNull.Value)
                {
                    entity.City_Name = dr["City_Name"].ToString();
                }

                if (dr["District_Code"] != DBNull.Value)
                {
                    entity.District_Code = dr["District_Code"].ToString();
                }

                if (dr["District_Name"] != DBNull.Value)
                {
                    entity.District_Name = dr["District_Name"].ToString();
                }

                if (dr["Contact_Address"] != DBNull.Value)
                {
                    entity.Contact_Address = dr["Contact_Address"].ToString();
                }

                if (dr["Postal_Code"] != DBNull.Value)
                {
                    entity.Postal_Code = dr["Postal_Code"].ToString();
                }

                if (dr["Level_Code"] != DBNull.Value)
                {
                    entity.Level_Code = dr["Level_Code"].ToString();
                }

                if (dr["CardNo"] != DBNull.Value)
                {
                    entity.CardNo = dr["CardNo"].ToString();
                }

                if (dr["Password"] != DBNull.Value)
                {
                    entity.Password = dr["Password"].ToString();
                }

                // Balance and total amounts are read as decimal, and points as Int32. A points
                // value outside the Int32 range makes Convert throw.
                if (dr["Account_Balance"] != DBNull.Value)
                {
                    entity.Account_Balance = Convert.ToDecimal(dr["Account_Balance"]);
                }

                if (dr["Account_Points"] != DBNull.Value)
                {
                    entity.Account_Points = Convert.ToInt32(dr["Account_Points"]);
                }

                if (dr["Introducer_ID"] != DBNull.Value)
                {
                    entity.Introducer_ID = dr["Introducer_ID"].ToString();
                }

                if (dr["Introducer_Name"] != DBNull.Value)
                {
                    entity.Introducer_Name = dr["Introducer_Name"].ToString();
                }

                if (dr["Create_Date"] != DBNull.Value)
                {
                    entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                }

                if (dr["Operate_Date"] != DBNull.Value)
                {
                    entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                }

                if (dr["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }

                if (dr["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }

                if (dr["Salesman_Code"] != DBNull.Value)
                {
                    entity.Salesman_Code = dr["Salesman_Code"].ToString();
                }

                if (dr["Salesman_Name"] != DBNull.Value)
                {
                    entity.Salesman_Name = dr["Salesman_Name"].ToString();
                }

                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }

                if (dr["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }

                if (dr["Last_Charge_Date"] != DBNull.Value)
                {
                    entity.Last_Charge_Date = Convert.ToDateTime(dr["Last_Charge_Date"]);
                }

                if (dr["Last_Consume_Date"] != DBNull.Value)
                {
                    entity.Last_Consume_Date = Convert.ToDateTime(dr["Last_Consume_Date"]);
                }

                if (dr["Last_Cosume_ShopID"] != DBNull.Value)
                {
                    entity.Last_Cosume_ShopID = dr["Last_Cosume_ShopID"].ToString();
                }

                if (dr["Remark"] != DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }

                // Both verification codes are loaded as stored, so a caller holding the model has
                // the values that Add computed from the zero balance and points.
                if (dr["AccountBalance_Verification_Code"] != DBNull.Value)
                {
                    entity.AccountBalance_Verification_Code = dr["AccountBalance_Verification_Code"].ToString();
                }

                if (dr["AccountPoints_Verification_Code"] != DBNull.Value)
                {
                    entity.AccountPoints_Verification_Code = dr["AccountPoints_Verification_Code"].ToString();
                }

                if (dr["Status"] != DBNull.Value)
                {
                    entity.Status = dr["Status"].ToString();
                }

                if (dr["Total_Charge_Amount"] != DBNull.Value)
                {
                    entity.Total_Charge_Amount = Convert.ToDecimal(dr["Total_Charge_Amount"]);
                }

                if (dr["Total_Withdraw_Amount"] != DBNull.Value)
                {
                    entity.Total_Withdraw_Amount = Convert.ToDecimal(dr["Total_Withdraw_Amount"]);
                }

                if (dr["Total_Consume_Amount"] != DBNull.Value)
                {
                    entity.Total_Consume_Amount = Convert.ToDecimal(dr["Total_Consume_Amount"]);
                }

                if (dr["Total_PointCardCharge_Amount"] != DBNull.Value)
                {
                    entity.Total_PointCardCharge_Amount = Convert.ToDecimal(dr["Total_PointCardCharge_Amount"]);
                }

                if (dr["Total_PointCardConsume_Amount"] != DBNull.Value)
                {
                    entity.Total_PointCardConsume_Amount = Convert.ToDecimal(dr["Total_PointCardConsume_Amount"]);
                }

                if (dr["Total_BeDonated_Amount"] != DBNull.Value)
                {
                    entity.Total_BeDonated_Amount = Convert.ToDecimal(dr["Total_BeDonated_Amount"]);
                }

                if (dr["Total_DonatedConsume_Amount"] != DBNull.Value)
                {
                    entity.Total_DonatedConsume_Amount = Convert.ToDecimal(dr["Total_DonatedConsume_Amount"]);
                }

                // A new model is created for each row, so the list never holds the same object
                // twice.
                list.Add(entity);
            }

            return list;
        }

        #region 储值卡相关

        /// <summary>
        /// The filter builders below AND a MemberID condition onto any caller filter. For example,
        /// filter Amount&gt;0 with member M001 becomes Amount&gt;0 AND MemberID='M001', and an
        /// empty filter becomes MemberID='M001' alone. The caller's filter is used as given; only
        /// the member ID is escaped.
        /// </summary>
        public DataTable GetWalletChargeDataList(int currPage, int pageSize, string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }

                return new Charge.WalletCharge().GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetWalletChargeDataList(...):" + err.Message);
            }
        }
        /// <summary>
        /// Delete calls this with an empty filter, so the count covers every wallet charge of the
        /// member.
        /// </summary>
        public int GetWalletChargeDataListCnt(string sqlFilter, string memberID)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }

                return new Charge.WalletCharge().GetDataListCnt(sqlFilter);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetWalletChargeDataListCnt(...):" + err.Message);
            }
        }

        #endregion 储值卡相关

        #region 消费卡相关

        /// <summary>
        /// This variant pages the point-card charge records, built the same way as the wallet
        /// filter.
        /// </summary>
        public DataTable GetPointCardChargeDataList(int currPage, int pageSize, string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }

                return new Business.PointCard.PointCardCharge().GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetPointCardChargeDataList(...):" + err.Message);
            }
        }
        /// <summary>
        /// Delete refuses to remove a member when this count is above zero.
        /// </summary>
        public int GetPointCardChargeDataListCnt(string sqlFilter, string memberID)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }

                return new Business.PointCard.PointCardCharge().GetDataListCnt(sqlFilter);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetPointCardChargeDataListCnt(...):" + err.Message);
            }
        }

        #endregion 消费卡相关

        #region 致富卡相关
        /// <summary>
        /// Unlike the other point-card queries, this one adds no MemberID condition. It returns the
        /// first topX rows across all members that match sqlFilter.
        /// </summary>
        public DataTable GetTopXPointCardDataList(int topX, string sqlFilter, string orderBy)
        {
            try
            {
                return new MemberPointCard().GetTopXDataList(topX, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetTopXPointCardDataList(...):" + err.Message);
            }
        }
        /// <summary>
        /// Returns all matching point cards of the member, with no paging.
        /// </summary>
        public DataTable GetPointCardDataList(string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }

                return new MemberPointCard().GetDataList(sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetPointCardDataList(...):" + err.Message);
            }
        }
        /// <summary>
        /// The paged form uses the same member-scoped filter as the unpaged form.
        /// </summary>
        public DataTable GetPointCardDataList(int currPage, int pageSize, string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }

                return new MemberPointCard().GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetPointCardDataList(...):" + err.Message);
            }
        }
        /// <summary>
        /// Counts the member's point cards, for example to pair with the paged list above.
        /// </summary>
        public int GetPointCardDataListCnt(string sqlFilter, string memberID)
        {
            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MemberID='" + EscapeSqlValue(memberID) + "'";
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }

                return new MemberPointCard().GetDataListCnt(sqlFilter);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetPointCardDataListCnt(...):" + err.Message);
            }
        }
        /// <summary>
        /// The total comes back through the out parameter and covers all point cards matching
        /// sqlFilter. No member condition is added.
        /// </summary>
        public void GetTotalPointCardChargeAmount(string sqlFilter, out decimal totalCharges)
        {
            try
            {
                new MemberPointCard().GetTotalCharges(sqlFilter, out totalCharges);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetTotalPointCardChargeAmount(...):" + err.Message);
            }
        }
        #endregion

        #region 会员账户余额变更记录

        /// <summary>
        /// Lists the member's balance ledger entries. These include the initial-balance entry that
        /// Add writes when a starting balance is given.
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
                    sqlFilter = sqlFilter + " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }

                return new MemberAccountBook().GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetAccountBookDataList(...):" + err.Message);
            }
        }

        /// <summary>
        /// The count uses the same member-scoped filter as the ledger list, so the two agree when
        /// paging.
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
                    sqlFilter = sqlFilter + " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }

                return new MemberAccountBook().GetDataListCnt(sqlFilter);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetAccountBookDataListCnt(...):" + err.Message);
            }
        }

        #endregion

        #region 会员积分余额变更记录

        /// <summary>
        /// Lists the member's points ledger entries. These include the initial-points entry that
        /// Add writes when starting points are given.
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
                    sqlFilter = sqlFilter + " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }

                return new MemberPointBook().GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetPointBookDataList(...):" + err.Message);
            }
        }

        /// <summary>
        /// The count uses the same member-scoped filter as the points ledger list.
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
                    sqlFilter = sqlFilter + " AND MemberID='" + EscapeSqlValue(memberID) + "'";
                }

                return new MemberPointBook().GetDataListCnt(sqlFilter);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Member.GetPointBookDataListCnt(...):" + err.Message);
            }
        }

        #endregion

        #endregion List
    }
}
