/*
 * Reads and writes member rows in the prefixed Member_BasicInfo table through SQLHelper, using SQL
 * text held in instance fields built from DBConfig.Tb_Prefix. Inserts, updates, the new-ID
 * generator, the wallet balance read and one GetEntity overload run on the caller's
 * SqlTransaction, so commit and rollback stay with the caller. The other reads and
 * UpdateLastLoginDate open their own connection from a connection string. Row data reaches
 * entities in two ways: FillEntity copies a SqlDataReader row, and ConvertDataRowToEntity copies a
 * DataRow and skips NULL columns. List, count and sum queries wrap a LEFT JOIN of members to
 * Member_Level_Dict and append a caller-supplied filter and ordering as raw SQL text.
 */
namespace PRINENOR.BizComponents.Member.Core.DataAccess {

    using System;
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.FX.Core;
    using PRINENOR.BizComponents.Member.Entities.Models;
    using PRINENOR.Utils;
    using PRINENOR.BizComponents.Member.Core;
    using PRINENOR.BizComponents.Member.Core.Config;

    /// <summary>
    /// 会员
    /// </summary>
    public class Member : DAOBase {
        /// <summary>
        /// Prefix for wrapped exception messages. Each method appends "Member.&lt;method&gt;(...):"
        /// and the inner message, so a failed update reads "DAL.Member.Member.Update(...):"
        /// followed by the original error text.
        /// </summary>
        private const string CODE_PATH = "DAL.Member.";   

        public Member() {}
        
        
        /// <summary>
        /// Read from DBConfig once, when the type is initialized, and placed before each table name
        /// in the SQL strings below. Static fields are set before any instance field initializer
        /// runs, so every SQL string sees the prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;//数据表名前缀

        //插入操作

        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix 
                                    + "Member_BasicInfo(MemberID,Member_Name,Sex,BirthDate,IDCardNo,Photo,MobileNo,WeixinNo,Email,Province_Code,Province_Name,City_Code,City_Name,District_Code,District_Name,Contact_Address" 
                                    + ",Postal_Code,Level_Code,CardNo,CardType,Password,Account_Balance,Account_Points,Introducer_ID,Introducer_Name,Create_Date,Operate_Date,Operator_Code,Operator_Name,Salesman_Code" 
                                    + ",Salesman_Name,Shop_Code,Shop_Name,Create_Type,Got_MemberCard_Flag,Got_MemberCard_Date,ReleaseCard_Operator_Code,ReleaseCard_Operator_Name,Last_Charge_Date,Last_Consume_Date,Last_Login_Date" 
                                    + ",Membership_ExpirationDate,Last_Cosume_ShopID,Remark,AccountBalance_Verification_Code,AccountPoints_Verification_Code,Status)VALUES(" 
                                    + "@MemberID,@Member_Name,@Sex,@BirthDate,@IDCardNo,@Photo,@MobileNo,@WeixinNo,@Email,@Province_Code,@Province_Name,@City_Code,@City_Name,@District_Code,@District_Name,@Contact_Address" 
                                    + ",@Postal_Code,@Level_Code,@CardNo,@CardType,@Password,@Account_Balance,@Account_Points,@Introducer_ID,@Introducer_Name,@Create_Date,@Operate_Date,@Operator_Code,@Operator_Name,@Salesman_Code" 
                                    + ",@Salesman_Name,@Shop_Code,@Shop_Name,@Create_Type,@Got_MemberCard_Flag,@Got_MemberCard_Date,@ReleaseCard_Operator_Code,@ReleaseCard_Operator_Name,@Last_Charge_Date,@Last_Consume_Date,@Last_Login_Date" 
                                    + ",@Membership_ExpirationDate,@Last_Cosume_ShopID,@Remark,@AccountBalance_Verification_Code,@AccountPoints_Verification_Code,@Status)"; 

        

        //删除操作

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_BasicInfo WHERE MemberID=@MemberID"; 
        

        //修改

        private string SQL_UPDATE = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Member_Name=@Member_Name,Sex=@Sex,BirthDate=@BirthDate,IDCardNo=@IDCardNo,Photo=@Photo,MobileNo=@MobileNo,WeixinNo=@WeixinNo,Email=@Email,Province_Code=@Province_Code,Province_Name=@Province_Name,City_Code=@City_Code,City_Name=@City_Name,District_Code=@District_Code,District_Name=@District_Name,Contact_Address=@Contact_Address,Postal_Code=@Postal_Code,Remark=@Remark WHERE MemberID=@MemberID"; 
        /// <summary>
        /// Sets CardNo alone. Unlike SQL_GOT_CARD, it leaves CardType, the card flag and the card
        /// date untouched.
        /// </summary>
        private string SQL_UPDATE_CARDNO = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET CardNo=@CardNo WHERE MemberID=@MemberID"; 
        /// <summary>
        /// Sets only the level code. The list queries pick up the matching Level_Name through their
        /// join the next time they run.
        /// </summary>
        private string SQL_UPDATE_MEMBERLEVEL = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Level_Code=@Level_Code WHERE MemberID=@MemberID"; 
        /// <summary>
        /// Narrow updates such as this one change a single column for one MemberID, so the caller
        /// need not rewrite the profile columns that SQL_UPDATE covers.
        /// </summary>
        private string SQL_UPDATE_MOBILENO = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET MobileNo=@MobileNo WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_PASSWORD = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Password=@Password WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Status=@Status WHERE MemberID=@MemberID"; 
        /// <summary>
        /// Introducer ID and name change together in one statement, so the two stay in step when
        /// updated through this string.
        /// </summary>
        private string SQL_UPDATE_INTRODUCER = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Introducer_ID=@Introducer_ID,Introducer_Name=@Introducer_Name WHERE MemberID=@MemberID"; 
        /// <summary>
        /// Salesman code and name are also written as a pair, so the two cannot drift apart through
        /// this path.
        /// </summary>
        private string SQL_UPDATE_SALESMAN = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Salesman_Code=@Salesman_Code,Salesman_Name=@Salesman_Name WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_CHARGE_AMOUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_Charge_Amount=Total_Charge_Amount+@ChargeAmount WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_WITHDRAW_AMOUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_Withdraw_Amount=Total_Withdraw_Amount+@Amount WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_CONSUME_AMOUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_Consume_Amount=Total_Consume_Amount+@ConsumeAmount WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_POINTCARDCHARGE_AMOUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_PointCardCharge_Amount=Total_PointCardCharge_Amount+@Amount WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_POINTCARDCONSUME_AMOUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_PointCardConsume_Amount=Total_PointCardConsume_Amount+@Amount WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_BEDONATED_AMOUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_BeDonated_Amount=Total_BeDonated_Amount+@Amount WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_DONATEDCONSUME_AMOUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_DonatedConsume_Amount=Total_DonatedConsume_Amount+@Amount WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_ORDER_AMOUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_Order_Amount=Total_Order_Amount+@Amount WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_CHARGE_COUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_Charge_Count=Total_Charge_Count+@Count WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_CONSUME_COUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_Consume_Count=Total_Consume_Count+@Count WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_POINTCARDCHARGE_COUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_PointCardCharge_Count=Total_PointCardCharge_Count+@Count WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_TOTAL_ORDER_COUNT = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Total_Order_Count=Total_Order_Count+@Count WHERE MemberID=@MemberID"; 
        /// <summary>
        /// Date stamps overwrite the stored value with the one passed in. Nothing compares it with
        /// the previous date, so an older date can replace a newer one.
        /// </summary>
        private string SQL_UPDATE_LASTLOGINDATE = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Last_Login_Date=@Last_Login_Date WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_LASTCHARGEDATE = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Last_Charge_Date=@Last_Charge_Date WHERE MemberID=@MemberID"; 
        private string SQL_UPDATE_LASTCONSUMEDATE = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET Last_Consume_Date=@Last_Consume_Date WHERE MemberID=@MemberID"; 
        

        //查询返回对象的

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_BasicInfo WHERE MemberID=@MemberID"; 
        /// <summary>
        /// Lookups by card or mobile number. If several rows share the value, the readers below
        /// keep only the first row the server returns, and the query fixes no order for that
        /// choice.
        /// </summary>
        private string SQL_GETENTITY_BY_CARDNO = "SELECT * FROM " + Tb_Prefix + "Member_BasicInfo WHERE CardNo=@CardNo"; 
        private string SQL_GETENTITY_BY_MOBILENO = "SELECT * FROM " + Tb_Prefix + "Member_BasicInfo WHERE MobileNo=@MobileNo"; 
 
        
        //判断某记录是否存在

        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_BasicInfo WHERE MemberID=@MemberID"; 
        /// <summary>
        /// The existence queries select whole rows, but the callers only test whether a first row
        /// arrives, so any match counts, whatever its other columns hold.
        /// </summary>
        private string SQL_EXISTS_BY_CARDNO = "SELECT * FROM " + Tb_Prefix + "Member_BasicInfo WHERE CardNo=@CardNo"; 
        private string SQL_EXISTS_BY_MOBILENO = "SELECT * FROM " + Tb_Prefix + "Member_BasicInfo WHERE MobileNo=@MobileNo"; 
        private string SQL_EXISTS_BY_IDCARDNO = "SELECT * FROM " + Tb_Prefix + "Member_BasicInfo WHERE IDCardNo=@IDCardNo"; 
 

        //查询多条记录

        private string SQL_GETTOPLIST = "SELECT TOP {0} m.*,d.Level_Name FROM " + Tb_Prefix 
                                        + "Member_BasicInfo m INNER JOIN " + Tb_Prefix + "Member_Level_Dict d on m.Level_Code=d.Level_Code";
        /// <summary>
        /// Base member list used by the unpaged, paged, count and sum queries. The LEFT JOIN keeps
        /// members whose Level_Code has no row in Member_Level_Dict, and their Level_Name is NULL.
        /// The TOP query just above uses an INNER JOIN, so it leaves those members out.
        /// </summary>
        private string SQL_GETLIST = "SELECT m.*,d.Level_Name FROM " + Tb_Prefix 
                                        + "Member_BasicInfo m LEFT JOIN " + Tb_Prefix + "Member_Level_Dict d on m.Level_Code=d.Level_Code";

        //查询记录数

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";

        /// <summary>
        /// Both {0} templates, this one and the COUNT one above, are filled by their methods with
        /// the base list as a derived table aliased t. The filled text is then stored back into the
        /// field.
        /// </summary>
        private string SQL_GET_TOTALACCOUNTBALANCE = "SELECT SUM(Account_Balance) as TotalAccountBalance FROM {0}";

        //会员ID
        private string SQL_GETMEMBERID = "INSERT INTO " + Tb_Prefix + "Member_ID_CREATOR(INSERT_DATE)VALUES(getdate());SELECT SCOPE_IDENTITY() AS ID";

        /// <summary>
        /// Reads just the balance column for one member. GetWalletAccountBalance runs it inside the
        /// caller's transaction.
        /// </summary>
        private string SQL_GET_WALLET_ACCOUNTBALANCE = "SELECT Account_Balance FROM " + Tb_Prefix + "Member_BasicInfo WHERE MemberID=@MemberID";

        /// <summary>
        /// Issuing a card sets CardNo and the card date from parameters and sets CardType and
        /// Got_MemberCard_Flag to the literal '1', all in one statement.
        /// </summary>
        private string SQL_GOT_CARD = "UPDATE " + Tb_Prefix 
                                            + "Member_BasicInfo SET CardNo=@CardNo,CardType='1',Got_MemberCard_Flag='1',Got_MemberCard_Date=@Got_MemberCard_Date WHERE MemberID=@MemberID"; 

        /// <summary>
        /// 分页类型存储过程的名称
        /// </summary>
        private string PRO_GETLIST = "va_Pager201301";	
        

        /// <summary>
        /// Parameter array for the write methods. Each one assigns a fresh array here right before
        /// executing, so the field holds the parameters of the latest such call on this instance.
        /// </summary>
        private SqlParameter[] parms;
        

        /// <summary>
        /// 插入
        /// </summary>
        public bool Insert(MemberBasicInfo entity, SqlTransaction trans) {
            // Builds the full parameter set from the entity and inserts one row inside the
            // caller's transaction. The Total_* counters are not in the column list, so a new row
            // gets whatever values the table supplies for them.
            try {
                this.parms = this.GetParameters(entity); 

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_INSERT, this.parms);

                // True when at least one row was written. Commit or rollback after either outcome
                // stays with the caller.
                return (result > 0 ? true : false);
            } catch(Exception e) {
                // The rethrown Exception carries only the message text. The original exception's
                // type and stack trace are not attached as InnerException, so callers can only
                // inspect the combined message.
                throw new Exception(CODE_PATH + "Member.Insert(...):" + e.Message);
            }  
        }


        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(string memberID, SqlTransaction trans) {
            // Deletes each row whose MemberID equals the argument, within the caller's
            // transaction. The result is false when no row matched, for example for an ID that was
            // never inserted.
            try {
                SqlParameter[] keyParms = this.GetKeyParameter(memberID);

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_DELETE, keyParms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.Delete(...):" + e.Message);
            }  
        }
        
        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(MemberBasicInfo entity, SqlTransaction trans) {
            // Rewrites only the columns named in SQL_UPDATE: name, sex, birth date, ID card,
            // photo, contact, region and postal fields, and remark. Level, card, password,
            // balances, points, dates, status and counters keep their stored values, so changing
            // those needs the dedicated methods below.
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Member_Name",SqlDbType.VarChar,
                                entity.MemberName),
                            SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar,
                                entity.Sex),
                            SQLHelper.MakeInParam("@BirthDate",SqlDbType.DateTime,
                                entity.BirthDate),
                            SQLHelper.MakeInParam("@IDCardNo",SqlDbType.VarChar,
                                entity.IDCardNo),
                            SQLHelper.MakeInParam("@Photo",SqlDbType.VarChar,
                                entity.Photo),
                            SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,
                                entity.MobileNo),
                            SQLHelper.MakeInParam("@WeixinNo",SqlDbType.VarChar,
                                entity.WeixinNo),
                            SQLHelper.MakeInParam("@Email",SqlDbType.VarChar,
                                entity.Email),
                            SQLHelper.MakeInParam("@Province_Code",SqlDbType.VarChar,
                                entity.Province_Code),
                            SQLHelper.MakeInParam("@Province_Name",SqlDbType.VarChar,
                                entity.Province_Name),
                            SQLHelper.MakeInParam("@City_Code",SqlDbType.VarChar,
                                entity.City_Code),
                            SQLHelper.MakeInParam("@City_Name",SqlDbType.VarChar,
                                entity.City_Name),
                            SQLHelper.MakeInParam("@District_Code",SqlDbType.VarChar,
                                entity.District_Code),
                            SQLHelper.MakeInParam("@District_Name",SqlDbType.VarChar,
                                entity.District_Name),
                            SQLHelper.MakeInParam("@Contact_Address",SqlDbType.VarChar,
                                entity.Contact_Address),
                            SQLHelper.MakeInParam("@Postal_Code",SqlDbType.VarChar,
                                entity.Postal_Code),
                            SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,
                                entity.Remark),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                entity.MemberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE, this.parms);

                // Zero affected rows, as when MemberID matches nothing, gives false rather than an
                // exception.
                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.Update(...):" + e.Message);
            }  
        }


        /// <summary>
        /// Replaces the card number inside the caller's transaction. The issue flag and card date
        /// stay as they are; GotMemberCard sets those together with the number.
        /// </summary>
        public bool UpdateCardNo(string memberID, string newCardNo, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,
                                newCardNo),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_CARDNO, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateCardNo(...):" + e.Message);
            }  
        }


        /// <summary>
        /// Replaces Level_Code for one member. The method does not check the new code against
        /// Member_Level_Dict, so a code missing there gets a NULL Level_Name from the LEFT JOIN
        /// list queries and is dropped by the INNER JOIN TOP query.
        /// </summary>
        public bool UpdateMemberLevel(string memberID, string newLevelCode, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar,
                                newLevelCode),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_MEMBERLEVEL, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateMemberLevel(...):" + e.Message);
            }  
        }


        /// <summary>
        /// Writes the new mobile number as given. The method runs no duplicate check itself;
        /// ExistsByMobileNo is a separate read on its own connection.
        /// </summary>
        public bool UpdateMobileNo(string memberID, string newMobileNo, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,
                                newMobileNo),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_MOBILENO, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateMobileNo(...):" + e.Message);
            }  
        }


        /// <summary>
        /// Stores newPassword in the Password column exactly as passed. This method applies no
        /// transformation to the value.
        /// </summary>
        public bool UpdatePassword(string memberID, string newPassword, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Password",SqlDbType.VarChar,
                                newPassword),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_PASSWORD, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdatePassword(...):" + e.Message);
            }  
        }


        /// <summary>
        /// Writes the status text as given. The method accepts any string and does not look at the
        /// current status first.
        /// </summary>
        public bool UpdateStatus(string memberID, string newStatus, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,
                                newStatus),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_STATUS, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateStatus(...):" + e.Message);
            }  
        }


        /// <summary>
        /// Introducer ID and name are bound as separate parameters but written by one statement,
        /// within the caller's transaction.
        /// </summary>
        public bool UpdateIntroducer(string memberID, string introducerID, string introducerName, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Introducer_ID",SqlDbType.VarChar,
                                introducerID),
                            SQLHelper.MakeInParam("@Introducer_Name",SqlDbType.VarChar,
                                introducerName),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_INTRODUCER, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateIntroducer(...):" + e.Message);
            }  
        }


        /// <summary>
        /// Salesman code and name are written together for one member within the caller's
        /// transaction. The result is false if the member row does not exist.
        /// </summary>
        public bool UpdateSalesman(string memberID, string salesmanCode, string salesmanName, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Salesman_Code",SqlDbType.VarChar,
                                salesmanCode),
                            SQLHelper.MakeInParam("@Salesman_Name",SqlDbType.VarChar,
                                salesmanName),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_SALESMAN, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateSalesman(...):" + e.Message);
            }  
        }



        /// <summary>
        /// Adds chargeAmount to Total_Charge_Amount in the caller's transaction. Calling it twice
        /// with 50 adds 100, so each charge must be applied exactly once. A rollback of the
        /// transaction undoes the addition.
        /// </summary>
        public bool UpdateTotalChargeAmount(string memberID, decimal chargeAmount, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@ChargeAmount",SqlDbType.Decimal,
                                chargeAmount),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_CHARGE_AMOUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalChargeAmount(...):" + e.Message);
            }  
        }

        public bool UpdateTotalConsumeAmount(string memberID, decimal consumeAmount, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@ConsumeAmount",SqlDbType.Decimal,
                                consumeAmount),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_CONSUME_AMOUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalConsumeAmount(...):" + e.Message);
            }  
        }

        /// <summary>
        /// Adds amount to Total_Withdraw_Amount. A withdrawal raises this running total, which is
        /// separate from Account_Balance; the statement does not touch the balance.
        /// </summary>
        public bool UpdateTotalWithdrawAmount(string memberID, decimal amount, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,
                                amount),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_WITHDRAW_AMOUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalWithdrawAmount(...):" + e.Message);
            }  
        }

        
        /// <summary>
        /// Adds amount to Total_PointCardCharge_Amount in the caller's transaction. The result is
        /// false when memberID matches no row.
        /// </summary>
        public bool UpdateTotalPointCardChargeAmount(string memberID, decimal amount, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,
                                amount),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_POINTCARDCHARGE_AMOUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalPointCardChargeAmount(...):" + e.Message);
            }  
        }

        /// <summary>
        /// Adds amount to Total_PointCardConsume_Amount. The statement has no lower-bound check, so
        /// a negative amount can take the total below zero.
        /// </summary>
        public bool UpdateTotalPointCardConsumeAmount(string memberID, decimal amount, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,
                                amount),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_POINTCARDCONSUME_AMOUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalPointCardConsumeAmount(...):" + e.Message);
            }  
        }

        /// <summary>
        /// Adds amount to Total_BeDonated_Amount inside the caller's transaction, with the same
        /// add-in-place SQL as the other totals.
        /// </summary>
        public bool UpdateTotalBeDonatedAmount(string memberID, decimal amount, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,
                                amount),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_BEDONATED_AMOUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalBeDonatedAmount(...):" + e.Message);
            }  
        }

        /// <summary>
        /// Adds amount to Total_DonatedConsume_Amount. As with the other totals, the sum is
        /// computed by the server within the UPDATE.
        /// </summary>
        public bool UpdateTotalDonatedConsumeAmount(string memberID, decimal amount, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,
                                amount),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_DONATEDCONSUME_AMOUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalDonatedConsumeAmount(...):" + e.Message);
            }  
        }

        /// <summary>
        /// Adds amount to Total_Order_Amount inside the caller's transaction, where a later
        /// rollback removes it.
        /// </summary>
        public bool UpdateTotalOrderAmount(string memberID, decimal amount, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,
                                amount),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_ORDER_AMOUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalOrderAmount(...):" + e.Message);
            }  
        }


        
        /// <summary>
        /// Adds count to Total_Charge_Count. An order of 1 per charge keeps this count in step with
        /// the number of calls to UpdateTotalChargeAmount, but the two methods are independent and
        /// must both be called.
        /// </summary>
        public bool UpdateTotalChargeCount(string memberID, int count, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Count",SqlDbType.Int,
                                count),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_CHARGE_COUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalChargeCount(...):" + e.Message);
            }  
        }

        /// <summary>
        /// Adds count to Total_Consume_Count in the caller's transaction.
        /// </summary>
        public bool UpdateTotalConsumeCount(string memberID, int count, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Count",SqlDbType.Int,
                                count),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_CONSUME_COUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalConsumeCount(...):" + e.Message);
            }  
        }


        
        /// <summary>
        /// Adds count to Total_PointCardCharge_Count in the caller's transaction.
        /// </summary>
        public bool UpdateTotalPointCardChargeCount(string memberID, int count, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Count",SqlDbType.Int,
                                count),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_POINTCARDCHARGE_COUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalPointCardChargeCount(...):" + e.Message);
            }  
        }

        
        /// <summary>
        /// Adds count to Total_Order_Count, bound as an Int parameter.
        /// </summary>
        public bool UpdateTotalOrderCount(string memberID, int count, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Count",SqlDbType.Int,
                                count),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_TOTAL_ORDER_COUNT, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateTotalOrderCount(...):" + e.Message);
            }  
        }


        /// <summary>
        /// Unlike the other writes, this one takes no transaction and runs on its own connection
        /// from DBConfig.ConnectionString, so the new date persists even if a surrounding
        /// transaction rolls back. If a caller's open transaction has already updated this member's
        /// row, this statement can block until that transaction ends.
        /// </summary>
        public bool UpdateLastLoginDate(string memberID, DateTime lastLoginDate) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Last_Login_Date",SqlDbType.DateTime,
                                lastLoginDate),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(
						DBConfig.ConnectionString, CommandType.Text, 
						this.SQL_UPDATE_LASTLOGINDATE, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateLastLoginDate(...):" + e.Message);
            }  
        }


        /// <summary>
        /// Stamps the last charge date inside the caller's transaction, so a rollback restores the
        /// previous date.
        /// </summary>
        public bool UpdateLastChargeDate(string memberID, DateTime lastChargeDate, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Last_Charge_Date",SqlDbType.DateTime,
                                lastChargeDate),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(
						trans, CommandType.Text, 
						this.SQL_UPDATE_LASTCHARGEDATE, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateLastChargeDate(...):" + e.Message);
            }  
        }


        /// <summary>
        /// Stamps the last consume date inside the caller's transaction. The shop ID column is not
        /// changed by this statement.
        /// </summary>
        public bool UpdateLastConsumeDate(string memberID, DateTime lastConsumeDate, SqlTransaction trans) {
            try {
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@Last_Consume_Date",SqlDbType.DateTime,
                                lastConsumeDate),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(
						trans, CommandType.Text, 
						this.SQL_UPDATE_LASTCONSUMEDATE, this.parms);

                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.UpdateLastConsumeDate(...):" + e.Message);
            }  
        }


        /// <summary>
        /// 获取新会员ID
        /// </summary>
        public string GetNewMemberID(SqlTransaction trans) {
            // Inserts a row into the Member_ID_CREATOR table in the caller's transaction and reads
            // back SCOPE_IDENTITY. That is the identity value created by this insert in the same
            // scope, so inserts from other sessions do not affect it. The number becomes the
            // member ID as text.
            try {
                var newMemberID = "";
                object objVal = 
                    SQLHelper.ExecuteScalar(trans, CommandType.Text, this.SQL_GETMEMBERID, this.parms);

                if (objVal != null) {
                    // A null scalar or a value of zero or less leaves the ID empty. It is then
                    // padded to ten zeros, "0000000000".
                    if (Convert.ToInt32(objVal) > 0) {
                        newMemberID = objVal.ToString();
                    }                    
                }

                // Pads short IDs to ten digits with leading zeros: identity 123 gives
                // "0000000123". An identity of ten or more digits is returned as is, so IDs are
                // not fixed-length beyond that point.
                if (newMemberID.Length < 10) {
                    newMemberID = newMemberID.PadLeft(10, '0');
                }

                // If the caller rolls back, the generator row goes away, but SQL Server does not
                // reuse identity values that were already issued, so gaps in the sequence are
                // possible.
                return newMemberID;
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.Insert(...):" + e.Message);
            }  
        }


        /// <summary>
        /// Runs on a separate connection, outside any SqlTransaction the caller holds, and reports
        /// whether any row has this CardNo.
        /// </summary>
        public bool ExistsByCardNo(string cardNo) {
            bool exists = false;
            
            try {                
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@CardNo", SqlDbType.VarChar, cardNo)
                };
                
                SqlDataReader dr = 
                    SQLHelper.ExecuteReader(
						DBConfig.ConnectionString, 
						CommandType.Text, this.SQL_EXISTS_BY_CARDNO, parms);
                
                // One Read is enough: a first row means at least one match.
                if (dr.Read()) {
                    exists = true;                    
                }

                dr.Close();
                
                return exists;
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.ExistsByCardNo(...):" + e.Message);   
            }
        }



        /// <summary>
        /// Same pattern for the mobile number. A mobile number stored with different spacing or
        /// formatting counts as a different value.
        /// </summary>
        public bool ExistsByMobileNo(string mobileNo) {
            bool exists = false;
            
            try {                
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, mobileNo)
                };
                
                SqlDataReader dr = 
                    SQLHelper.ExecuteReader(
						DBConfig.ConnectionString, 
						CommandType.Text, this.SQL_EXISTS_BY_MOBILENO, parms);
                
                if (dr.Read()) {
                    exists = true;                    
                }

                dr.Close();
                
                return exists;
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.ExistsByMobileNo(...):" + e.Message);   
            }
        }



        /// <summary>
        /// Same pattern for IDCardNo. The comparison follows the column's collation on the server.
        /// </summary>
        public bool ExistsByIDCardNo(string IDCardNo) {
            bool exists = false;
            
            try {                
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@IDCardNo", SqlDbType.VarChar, IDCardNo)
                };
                
                SqlDataReader dr = 
                    SQLHelper.ExecuteReader(
						DBConfig.ConnectionString, 
						CommandType.Text, this.SQL_EXISTS_BY_IDCARDNO, parms);
                
                if (dr.Read()) {
                    exists = true;                    
                }

                dr.Close();
                
                return exists;
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.ExistsByIDCardNo(...):" + e.Message);   
            }
        }

        /// <summary>
        /// 获取一个
        /// </summary>
        public MemberBasicInfo GetEntity(string memberID) {
            // The entity is created before the query, so a MemberID with no row yields a
            // MemberBasicInfo that FillEntity never touched rather than null. Callers cannot use a
            // null check to detect a missing member.
            MemberBasicInfo member = new MemberBasicInfo();
              
            try {
                SqlParameter[] keyParms = GetKeyParameter(memberID);

                SqlDataReader dr = 
                    SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, keyParms);

                // Only the first row is copied. A NULL in any date or numeric column makes
                // FillEntity throw, and that exception is wrapped below.
                if (dr.Read()) {
                    this.FillEntity(member, dr);
                }

                dr.Close();

                return member;
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.GetEntity(...):" + e.Message);
            }
        }  


        /// <summary>
        /// Same lookup on the caller's transaction. It sees that transaction's own uncommitted
        /// changes, such as a member inserted earlier in the same unit of work.
        /// </summary>
        public MemberBasicInfo GetEntity(string memberID, SqlTransaction trans) {
            MemberBasicInfo member = new MemberBasicInfo();
              
            try {
                SqlParameter[] keyParms = GetKeyParameter(memberID);

                SqlDataReader dr = 
                    SQLHelper.ExecuteReader(trans, CommandType.Text, this.SQL_GETENTITY, keyParms);

                if (dr.Read()) {
                    this.FillEntity(member, dr);
                }

                dr.Close();

                return member;
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.GetEntity(...):" + e.Message);
            }
        }  


        /// <summary>
        /// Looks up by card number on its own connection. A miss returns an unfilled entity, and if
        /// two members share a card number only one is returned.
        /// </summary>
        public MemberBasicInfo GetEntityByCardNo(string cardNo) {
            MemberBasicInfo member = new MemberBasicInfo();
              
            try {
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@CardNo", SqlDbType.VarChar, cardNo)
                };

                SqlDataReader dr = 
                    SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY_BY_CARDNO, parms);

                if (dr.Read()) {
                    this.FillEntity(member, dr);
                }

                dr.Close();

                return member;
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.GetEntity(...):" + e.Message);
            }
        }


        /// <summary>
        /// Looks up by mobile number on its own connection, with the same unfilled-entity result on
        /// a miss.
        /// </summary>
        public MemberBasicInfo GetEntityByMobileNo(string mobileNo) {
            MemberBasicInfo member = new MemberBasicInfo();
              
            try {
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, mobileNo)
                };
                SqlDataReader dr = 
                    SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY_BY_MOBILENO, parms);

                if (dr.Read()) {
                    this.FillEntity(member, dr);
                }

                dr.Close();

                return member;
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.GetEntityByMobileNo(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取会员钱包余额
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="trans">使用事物</param>
        /// <returns>余额</returns>
        public decimal GetWalletAccountBalance(string memberID, SqlTransaction trans)
        {
            // Starts at zero, which is also the result when no row matches memberID.
            decimal accountBalance = 0.00M;

            try
            {

                SqlParameter[] keyParms = GetKeyParameter(memberID);

                // Read inside the caller's transaction, so the balance includes changes that
                // transaction has already made.
                SqlDataReader dr =
                    SQLHelper.ExecuteReader(trans, CommandType.Text, this.SQL_GET_WALLET_ACCOUNTBALANCE, keyParms);

                if (dr.Read())
                {
                    // The value goes through ToString and decimal.Parse. A NULL balance becomes an
                    // empty string, Parse throws a FormatException, and the exception is rewrapped
                    // below.
                    accountBalance = decimal.Parse(dr["Account_Balance"].ToString());                    
                }

                dr.Close();

                return accountBalance;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Member.GetWalletAccountBalance(...):" + e.Message);
            }
        }  



        /// <summary>
        /// 从DataReader读取数据
        /// </summary>
        private void FillEntity(MemberBasicInfo entity, SqlDataReader dr) {
            // Copies the listed columns from the reader's current row. String columns use
            // ToString, so NULL becomes an empty string. Date and numeric columns go through
            // Convert with no DBNull test, so a NULL there throws InvalidCastException, which the
            // calling method wraps. A column missing from the reader makes the indexer throw
            // IndexOutOfRangeException.
            entity.MemberID = dr["MemberID"].ToString();
            entity.MemberName = dr["Member_Name"].ToString();
            entity.Sex = dr["Sex"].ToString();
            entity.BirthDate = Convert.ToDateTime(dr["BirthDate"]);
            entity.IDCardNo = dr["IDCardNo"].ToString();
            entity.Photo = dr["Photo"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.WeixinNo = dr["WeixinNo"].ToString();
            entity.Email = dr["Email"].ToString();
            entity.Province_Code = dr["Province_Code"].ToString();
            entity.Province_Name = dr["Province_Name"].ToString();
            entity.City_Code = dr["City_Code"].ToString();
            entity.City_Name = dr["City_Name"].ToString();
            entity.District_Code = dr["District_Code"].ToString();
            entity.District_Name = dr["District_Name"].ToString();
            entity.Contact_Address = dr["Contact_Address"].ToString();
            entity.Postal_Code = dr["Postal_Code"].ToString();
            entity.Level_Code = dr["Level_Code"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.CardType = dr["CardType"].ToString();
            entity.Password = dr["Password"].ToString();
            entity.Account_Balance = Convert.ToDecimal(dr["Account_Balance"]);
            entity.Account_Points = Convert.ToInt32(dr["Account_Points"]);
            entity.Introducer_ID = dr["Introducer_ID"].ToString();
            entity.Introducer_Name = dr["Introducer_Name"].ToString();
            entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
            entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Salesman_Code = dr["Salesman_Code"].ToString();
            entity.Salesman_Name = dr["Salesman_Name"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.Create_Type = dr["Create_Type"].ToString();
            entity.Got_MemberCard_Flag = dr["Got_MemberCard_Flag"].ToString();
            // A member who has not received a card must still have a non-NULL Got_MemberCard_Date
            // here, or this conversion throws and the whole lookup fails.
            entity.Got_MemberCard_Date = Convert.ToDateTime(dr["Got_MemberCard_Date"]);
            entity.ReleaseCard_Operator_Code = dr["ReleaseCard_Operator_Code"].ToString();
            entity.ReleaseCard_Operator_Name = dr["ReleaseCard_Operator_Name"].ToString();
            entity.Last_Charge_Date = Convert.ToDateTime(dr["Last_Charge_Date"]);
            entity.Last_Consume_Date = Convert.ToDateTime(dr["Last_Consume_Date"]);

            entity.Last_Cosume_ShopID = dr["Last_Cosume_ShopID"].ToString();
            entity.Last_Login_Date = Convert.ToDateTime(dr["Last_Login_Date"]);
            entity.Membership_ExpirationDate = Convert.ToDateTime(dr["Membership_ExpirationDate"]);
            entity.Remark = dr["Remark"].ToString();
            entity.AccountBalance_Verification_Code = dr["AccountBalance_Verification_Code"].ToString();
            entity.AccountPoints_Verification_Code = dr["AccountPoints_Verification_Code"].ToString();
            entity.Status = dr["Status"].ToString();
            entity.Total_Charge_Amount = Convert.ToDecimal(dr["Total_Charge_Amount"]);
            entity.Total_Withdraw_Amount = Convert.ToDecimal(dr["Total_Withdraw_Amount"]);
            entity.Total_Consume_Amount = Convert.ToDecimal(dr["Total_Consume_Amount"]);
            entity.Total_PointCardCharge_Amount = Convert.ToDecimal(dr["Total_PointCardCharge_Amount"]);
            entity.Total_PointCardConsume_Amount = Convert.ToDecimal(dr["Total_PointCardConsume_Amount"]);
            entity.Total_BeDonated_Amount = Convert.ToDecimal(dr["Total_BeDonated_Amount"]);
            entity.Total_DonatedConsume_Amount = Convert.ToDecimal(dr["Total_DonatedConsume_Amount"]);
            entity.Total_Order_Amount = Convert.ToDecimal(dr["Total_Order_Amount"]);
            // Counts are read as Int32 and then widened to decimal. A stored value outside the
            // Int32 range overflows in ToInt32 before the widening.
            entity.Total_Charge_Count = Convert.ToDecimal(Convert.ToInt32(dr["Total_Charge_Count"]));
            entity.Total_Consume_Count = Convert.ToDecimal(Convert.ToInt32(dr["Total_Consume_Count"]));
            entity.Total_PointCardCharge_Count = Convert.ToDecimal(Convert.ToInt32(dr["Total_PointCardCharge_Count"]));
            entity.Total_Order_Count = Convert.ToDecimal(Convert.ToInt32(dr["Total_Order_Count"]));
             
        } 


        

        /// <summary>
        /// 根据指定查询条件返回多条记录（不分页）
        /// </summary>
        public DataTable GetMemberDataList(int topNum, string sqlFilter, string orderBy) {
            // A null filter becomes empty so that the prefix checks and the IsNullOrEmpty test
            // work on a string.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // Upper-cased and trimmed only for the checks. The original text is what gets appended
            // to the SQL.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            
            //验证SQL文安全性
            if(sqlFilterUpper.StartsWith("WHERE")) {
                // The method adds its own "WHERE 1=1 AND", so a filter already starting with WHERE
                // or AND would produce "WHERE 1=1 AND WHERE ...". The test is a plain prefix match
                // on the trimmed, upper-cased text. These throws come before the try block, so
                // their messages have no CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }	
            if(sqlFilterUpper.StartsWith("AND")) {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // topNum fills the TOP clause as text: 20 gives "SELECT TOP 20 m.*,d.Level_Name FROM
            // ...", and 0 returns no rows. The filter here applies to the joined tables m and d
            // directly, so a name found in both, such as Level_Code, needs its alias.
            string sql = string.Format(this.SQL_GETTOPLIST, topNum.ToString());

            if(!string.IsNullOrEmpty(sqlFilter)) {
                // The filter is appended as raw SQL. For sqlFilter "Status='1'" the statement ends
                // with " WHERE 1=1 AND Status='1'". Quoting of values inside the filter is left
                // entirely to the caller.
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if(!string.IsNullOrEmpty(orderBy)) {
                // orderBy is raw text as well, for example "Create_Date DESC". Combined with TOP,
                // it decides which rows are kept.
                sql = sql + " ORDER BY " + orderBy;
            }

            try {                
                // Runs on its own connection and returns the first table of the DataSet.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);

                return ds.Tables[0];
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.GetMemberDataList(...):" + e.Message);
            }
        }


        /// <summary>
        /// 根据指定查询条件返回多条记录（不分页）
        /// </summary>
        public DataTable GetMemberDataList(string sqlFilter, string orderBy) {
            // An empty filter and an empty orderBy return every member in the server's order.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            
            //验证SQL文安全性
            if(sqlFilterUpper.StartsWith("WHERE")) {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }	
            if(sqlFilterUpper.StartsWith("AND")) {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Wrapping the LEFT JOIN as derived table T lets the filter and ORDER BY use bare
            // column names, Level_Name included. Filter "Status='1'" with orderBy "Create_Date
            // DESC" gives "SELECT * FROM (SELECT m.*,d.Level_Name FROM ...) AS T WHERE 1=1 AND
            // Status='1' ORDER BY Create_Date DESC".
            string sql = "SELECT * FROM (" + this.SQL_GETLIST + ") AS T";

            if(!string.IsNullOrEmpty(sqlFilter)) {
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if(!string.IsNullOrEmpty(orderBy)) {
                sql = sql + " ORDER BY " + orderBy;
            }

            try {                
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);

                return ds.Tables[0];
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.GetMemberDataList(...):" + e.Message);
            }
        }  
        
        /// <summary>
        /// 根据指定查询条件返回多条记录（分页）
        /// </summary>
        public DataTable GetMemberDataList(
            int currPage, int pageSize, string sqlFilter, string orderBy) {
            // Same null handling and prefix checks as the unpaged overload, thrown before the try
            // and so without the CODE_PATH prefix.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            //验证SQL文安全性
            if(sqlFilterUpper.StartsWith("WHERE")) {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }	
            if(sqlFilterUpper.StartsWith("AND")) {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The whole base SELECT, in parentheses, is passed as the table name to the paging
            // procedure, along with the raw filter, MemberID as the key field, the order text, the
            // page index and the page size. How pages are numbered and how the filter is applied
            // depend on va_Pager201301.
            string tableName = "(" + this.SQL_GETLIST + ")";
            //分页
            SqlParameter[] parms = {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tableName),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"MemberID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};
            
            try {                
                // Uses this.ConnectionString, inherited from DAOBase, rather than
                // DBConfig.ConnectionString like the unpaged queries.
                DataSet ds = SQLHelper.ExecuteDataset(
                    this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parms);
                
                return ds.Tables[0];
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.GetMemberDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据指定查询条件返回记录数
        /// </summary>
        public int GetMemberDataListCnt(string sqlFilter) {
            // Counts the rows the unpaged list would return for the same filter, ignoring any
            // paging.
            try {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

                string sqlFilterUpper = sqlFilter.ToUpper().Trim();

                //验证SQL文安全性
                if(sqlFilterUpper.StartsWith("WHERE")) {
                    // Here the checks sit inside the try, so these messages come back with the
                    // CODE_PATH prefix, unlike those in GetMemberDataList.
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }	
                if(sqlFilterUpper.StartsWith("AND")) {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                //获取数量
                if(!string.IsNullOrEmpty(sqlFilter)) {
                    // Only "WHERE " is added, without "1=1 AND", so the filter serves as the
                    // complete condition: "Status='1'" gives "... as t WHERE Status='1'".
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // The formatted text is stored back into the field. After the first call it no
                // longer contains {0}, and the base SELECT contains no braces, so later Format
                // calls return it unchanged and each call on one instance builds the same
                // statement.
                this.SQL_GETLIST_CNT = string.Format(this.SQL_GETLIST_CNT, "(" + this.SQL_GETLIST + ") as t");

                string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int, which the direct cast unboxes.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.GetMemberDataListCnt(...):" + e.Message);
            }
        }


        /// <summary>
        /// 根据查询条件获取会员钱包余额
        /// </summary>
        public void GetTotalAccountBalance(string sqlFilter, out decimal totalAccountBalance)
        {
            // Set to zero first so the out value is defined when the sum is NULL or the query
            // fails before reading.
            totalAccountBalance = 0.0M;
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;

                string sqlFilterUpper = sqlFilter.ToUpper().Trim();

                //验证SQL文安全性
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Same store-back as in GetMemberDataListCnt: after the first call the field
                // already holds the expanded SELECT, and Format leaves it unchanged.
                this.SQL_GET_TOTALACCOUNTBALANCE = string.Format(this.SQL_GET_TOTALACCOUNTBALANCE, "(" + this.SQL_GETLIST + ") as t");

                // Filter "Status='1'" gives "SELECT SUM(Account_Balance) as TotalAccountBalance
                // FROM (SELECT m.*,d.Level_Name FROM ...) as t WHERE Status='1'".
                string sql = this.SQL_GET_TOTALACCOUNTBALANCE + " " + sqlFilter;

                SqlDataReader dr =
                SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql);
                if (dr.Read())
                {
                    // SUM over zero matching rows yields NULL, which arrives as DBNull.Value. The
                    // test keeps the default of zero in that case.
                    if (dr["TotalAccountBalance"] != null && dr["TotalAccountBalance"] != DBNull.Value)
                    {
                        // The lower-case name still resolves, because the reader's name lookup
                        // falls back to a case-insensitive match when no exact match exists.
                        totalAccountBalance = Convert.ToDecimal(dr["totalAccountBalance"]);
                    }
                    
                }

                dr.Close();
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Member.GetTotalAccountBalance(...):" + e.Message);
            }
        }




        public bool GotMemberCard(string memberID, string cardNo, DateTime gotCardDate,
            SqlTransaction trans) {
            
            try {
                // Only the card number, the date and the member come from the caller. CardType and
                // Got_MemberCard_Flag are fixed in SQL_GOT_CARD.
                this.parms = new SqlParameter[]{
                            SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,
                                cardNo),
                            SQLHelper.MakeInParam("@Got_MemberCard_Date",SqlDbType.DateTime,
                                gotCardDate),
                            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                                memberID)
                        };

                int result = 
                    SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_GOT_CARD, this.parms);

                // The result is false when memberID matches no row. The transaction is left for
                // the caller to commit or roll back.
                return (result > 0 ? true : false);
            } catch(Exception e) {
                throw new Exception(CODE_PATH + "Member.GotMemberCard(...):" + e.Message);
            }
        }




        /// <summary>
        /// 获取插入参数
        /// </summary>
        private SqlParameter[] GetParameters(MemberBasicInfo entity) {
            // Builds one named parameter per INSERT column from the entity. SqlClient binds by
            // name, so this order need not follow the column list, but each @name in SQL_INSERT
            // must appear once here. Adding a column means changing SQL_INSERT, this array,
            // FillEntity and ConvertDataRowToEntity together.
            SqlParameter[] parms1 = {
                SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,
                    entity.MemberID),
                SQLHelper.MakeInParam("@Member_Name",SqlDbType.VarChar,
                    entity.MemberName),
                SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar,
                    entity.Sex),
                SQLHelper.MakeInParam("@BirthDate",SqlDbType.DateTime,
                    entity.BirthDate),
                SQLHelper.MakeInParam("@IDCardNo",SqlDbType.VarChar,
                    entity.IDCardNo),
                SQLHelper.MakeInParam("@Photo",SqlDbType.VarChar,
                    entity.Photo),
                SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,
                    entity.MobileNo),
                SQLHelper.MakeInParam("@WeixinNo",SqlDbType.VarChar,
                    entity.WeixinNo),
                SQLHelper.MakeInParam("@Email",SqlDbType.VarChar,
                    entity.Email),
                SQLHelper.MakeInParam("@Province_Code",SqlDbType.VarChar,
                    entity.Province_Code),
                SQLHelper.MakeInParam("@Province_Name",SqlDbType.VarChar,
                    entity.Province_Name),
                SQLHelper.MakeInParam("@City_Code",SqlDbType.VarChar,
                    entity.City_Code),
                SQLHelper.MakeInParam("@City_Name",SqlDbType.VarChar,
                    entity.City_Name),
                SQLHelper.MakeInParam("@District_Code",SqlDbType.VarChar,
                    entity.District_Code),
                SQLHelper.MakeInParam("@District_Name",SqlDbType.VarChar,
                    entity.District_Name),
                SQLHelper.MakeInParam("@Contact_Address",SqlDbType.VarChar,
                    entity.Contact_Address),
                SQLHelper.MakeInParam("@Postal_Code",SqlDbType.VarChar,
                    entity.Postal_Code),
                SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar,
                    entity.Level_Code),
                SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,
                    entity.CardNo),
                SQLHelper.MakeInParam("@CardType",SqlDbType.VarChar,
                    entity.CardType),
                SQLHelper.MakeInParam("@Password",SqlDbType.VarChar,
                    entity.Password),
                SQLHelper.MakeInParam("@Account_Balance",SqlDbType.Decimal,
                    entity.Account_Balance),
                SQLHelper.MakeInParam("@Account_Points",SqlDbType.Int,
                    entity.Account_Points),
                SQLHelper.MakeInParam("@Introducer_ID",SqlDbType.VarChar,
                    entity.Introducer_ID),
                SQLHelper.MakeInParam("@Introducer_Name",SqlDbType.VarChar,
                    entity.Introducer_Name),
                SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime,
                    entity.Create_Date),
                SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,
                    entity.Operate_Date),
                SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,
                    entity.Operator_Code),
				SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,
					entity.Operator_Name),
                SQLHelper.MakeInParam("@Salesman_Code",SqlDbType.VarChar,
                    entity.Salesman_Code),
                SQLHelper.MakeInParam("@Salesman_Name",SqlDbType.VarChar,
                    entity.Salesman_Name),
                SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,
                    entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,
                    entity.Shop_Name),
                SQLHelper.MakeInParam("@Create_Type",SqlDbType.VarChar,
                    entity.Create_Type),
                SQLHelper.MakeInParam("@Got_MemberCard_Flag",SqlDbType.VarChar,
                    entity.Got_MemberCard_Flag),
                SQLHelper.MakeInParam("@Got_MemberCard_Date",SqlDbType.DateTime,
                    entity.Got_MemberCard_Date),
                SQLHelper.MakeInParam("@ReleaseCard_Operator_Code",SqlDbType.VarChar,
                    entity.ReleaseCard_Operator_Code),
                SQLHelper.MakeInParam("@ReleaseCard_Operator_Name",SqlDbType.VarChar,
                    entity.ReleaseCard_Operator_Name),
                SQLHelper.MakeInParam("@Last_Charge_Date",SqlDbType.DateTime,
                    entity.Last_Charge_Date),
                SQLHelper.MakeInParam("@Last_Consume_Date",SqlDbType.DateTime,
                    entity.Last_Consume_Date),
                SQLHelper.MakeInParam("@Last_Login_Date",SqlDbType.DateTime,
                    entity.Last_Login_Date),
                SQLHelper.MakeInParam("@Membership_ExpirationDate",SqlDbType.DateTime,
                    entity.Membership_ExpirationDate),
                SQLHelper.MakeInParam("@Last_Cosume_ShopID",SqlDbType.VarChar,
                    entity.Last_Cosume_ShopID),
                SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,
                    entity.Remark),
                   SQLHelper.MakeInParam("@AccountBalance_Verification_Code",SqlDbType.VarChar,
                    entity.AccountBalance_Verification_Code),
                SQLHelper.MakeInParam("@AccountPoints_Verification_Code",SqlDbType.VarChar,
                    entity.AccountPoints_Verification_Code),
                SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,
                    entity.Status)
            };
            return parms1;
        }   
        

        /// <summary>
        /// 获取会员ID参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(string memberID) {
            // Returns a new one-element array on each call, so commands that use the member key do
            // not share a parameter object.
            SqlParameter[] parms = {
                SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, memberID)
            };
            return parms;
        }   


        
        /// <summary>
        /// 将数据行转为实体
        /// </summary>
        public MemberBasicInfo ConvertDataRowToEntity(DataRow row) {
            // Unlike FillEntity, each column is copied only when it is not DBNull, so a NULL
            // leaves the property as a new MemberBasicInfo holds it. The row must still contain
            // every named column, or the DataRow indexer throws ArgumentException. Rows from
            // GetMemberDataList also carry Level_Name, which is not read.
            MemberBasicInfo entity = new MemberBasicInfo();
            if(row["MemberID"] != DBNull.Value)
                entity.MemberID = row["MemberID"].ToString();
            if(row["Member_Name"] != DBNull.Value)
                entity.MemberName = row["Member_Name"].ToString();
            if(row["Sex"] != DBNull.Value)
                entity.Sex = row["Sex"].ToString();
            if(row["BirthDate"] != DBNull.Value)
                entity.BirthDate = Convert.ToDateTime(row["BirthDate"]);
            if(row["IDCardNo"] != DBNull.Value)
                entity.IDCardNo = row["IDCardNo"].ToString();
            if(row["Photo"] != DBNull.Value)
                entity.Photo = row["Photo"].ToString();
            if(row["MobileNo"] != DBNull.Value)
                entity.MobileNo = row["MobileNo"].ToString();
            if(row["WeixinNo"] != DBNull.Value)
                entity.WeixinNo = row["WeixinNo"].ToString();
            if(row["Email"] != DBNull.Value)
                entity.Email = row["Email"].ToString();
            if(row["Province_Code"] != DBNull.Value)
                entity.Province_Code = row["Province_Code"].ToString();
            if(row["Province_Name"] != DBNull.Value)
                entity.Province_Name = row["Province_Name"].ToString();
            if(row["City_Code"] != DBNull.Value)
                entity.City_Code = row["City_Code"].ToString();
            if(row["City_Name"] != DBNull.Value)
                entity.City_Name = row["City_Name"].ToString();
            if(row["District_Code"] != DBNull.Value)
                entity.District_Code = row["District_Code"].ToString();
            if(row["District_Name"] != DBNull.Value)
                entity.District_Name = row["District_Name"].ToString();
            if(row["Contact_Address"] != DBNull.Value)
                entity.Contact_Address = row["Contact_Address"].ToString();
            if(row["Postal_Code"] != DBNull.Value)
                entity.Postal_Code = row["Postal_Code"].ToString();
            if(row["Level_Code"] != DBNull.Value)
                entity.Level_Code = row["Level_Code"].ToString();
            if(row["CardNo"] != DBNull.Value)
                entity.CardNo = row["CardNo"].ToString();
            if(row["CardType"] != DBNull.Value)
                entity.CardType = row["CardType"].ToString();
            if(row["Password"] != DBNull.Value)
                entity.Password = row["Password"].ToString();
            if(row["Account_Balance"] != DBNull.Value)
                entity.Account_Balance = Convert.ToDecimal(row["Account_Balance"]);
            if(row["Account_Points"] != DBNull.Value)
                entity.Account_Points = Convert.ToInt32(row["Account_Points"]);
            if(row["Introducer_ID"] != DBNull.Value)
                entity.Introducer_ID = row["Introducer_ID"].ToString();
            if(row["Introducer_Name"] != DBNull.Value)
                entity.Introducer_Name = row["Introducer_Name"].ToString();
            if(row["Create_Date"] != DBNull.Value)
                entity.Create_Date = Convert.ToDateTime(row["Create_Date"]);
            if(row["Operate_Date"] != DBNull.Value)
                entity.Operate_Date = Convert.ToDateTime(row["Operate_Date"]);
            if(row["Operator_Code"] != DBNull.Value)
                entity.Operator_Code = row["Operator_Code"].ToString();
            if(row["Operator_Name"] != DBNull.Value)
                entity.Operator_Name = row["Operator_Name"].ToString();
            if(row["Salesman_Code"] != DBNull.Value)
                entity.Salesman_Code = row["Salesman_Code"].ToString();
            if(row["Salesman_Name"] != DBNull.Value)
                entity.Salesman_Name = row["Salesman_Name"].ToString();
            if(row["Shop_Code"] != DBNull.Value)
                entity.Shop_Code = row["Shop_Code"].ToString();
            if(row["Shop_Name"] != DBNull.Value)
                entity.Shop_Name = row["Shop_Name"].ToString();
            if(row["Create_Type"] != DBNull.Value)
                entity.Create_Type = row["Create_Type"].ToString();
            if(row["Got_MemberCard_Flag"] != DBNull.Value)
                entity.Got_MemberCard_Flag = row["Got_MemberCard_Flag"].ToString();
            if(row["Got_MemberCard_Date"] != DBNull.Value)
                entity.Got_MemberCard_Date = Convert.ToDateTime(row["Got_MemberCard_Date"]);
            if(row["ReleaseCard_Operator_Code"] != DBNull.Value)
                entity.ReleaseCard_Operator_Code = row["ReleaseCard_Operator_Code"].ToString();
            if(row["ReleaseCard_Operator_Name"] != DBNull.Value)
                entity.ReleaseCard_Operator_Name = row["ReleaseCard_Operator_Name"].ToString();
            if(row["Last_Charge_Date"] != DBNull.Value)
                entity.Last_Charge_Date = Convert.ToDateTime(row["Last_Charge_Date"]);
            if(row["Last_Consume_Date"] != DBNull.Value)
                entity.Last_Consume_Date = Convert.ToDateTime(row["Last_Consume_Date"]);
            if(row["Last_Cosume_ShopID"] != DBNull.Value)
                entity.Last_Cosume_ShopID = row["Last_Cosume_ShopID"].ToString();
            if(row["Last_Login_Date"] != DBNull.Value)
                entity.Last_Login_Date = Convert.ToDateTime(row["Last_Login_Date"]);
            if(row["Membership_ExpirationDate"] != DBNull.Value)
                entity.Membership_ExpirationDate = Convert.ToDateTime(row["Membership_ExpirationDate"]);
            if(row["Remark"] != DBNull.Value)
                entity.Remark = row["Remark"].ToString();
            if(row["AccountBalance_Verification_Code"] != DBNull.Value)
                entity.AccountBalance_Verification_Code = row["AccountBalance_Verification_Code"].ToString();
            if(row["AccountPoints_Verification_Code"] != DBNull.Value)
                entity.AccountPoints_Verification_Code = row["AccountPoints_Verification_Code"].ToString();
            if(row["Status"] != DBNull.Value)
                entity.Status = row["Status"].ToString();
            if(row["Total_Charge_Amount"] != DBNull.Value)
                entity.Total_Charge_Amount = Convert.ToDecimal(row["Total_Charge_Amount"]);
            if(row["Total_Withdraw_Amount"] != DBNull.Value)
                entity.Total_Withdraw_Amount = Convert.ToDecimal(row["Total_Withdraw_Amount"]);
            if(row["Total_Consume_Amount"] != DBNull.Value)
                entity.Total_Consume_Amount = Convert.ToDecimal(row["Total_Consume_Amount"]);
            if(row["Total_PointCardCharge_Amount"] != DBNull.Value)
                entity.Total_PointCardCharge_Amount = Convert.ToDecimal(row["Total_PointCardCharge_Amount"]);
            if(row["Total_PointCardConsume_Amount"] != DBNull.Value)
                entity.Total_PointCardConsume_Amount = Convert.ToDecimal(row["Total_PointCardConsume_Amount"]);
            if(row["Total_BeDonated_Amount"] != DBNull.Value)
                entity.Total_BeDonated_Amount = Convert.ToDecimal(row["Total_BeDonated_Amount"]);
            if(row["Total_DonatedConsume_Amount"] != DBNull.Value)
                entity.Total_DonatedConsume_Amount = Convert.ToDecimal(row["Total_DonatedConsume_Amount"]);
            if(row["Total_Order_Amount"] != DBNull.Value)
                entity.Total_Order_Amount = Convert.ToDecimal(row["Total_Order_Amount"]);
            // Counts go through Convert.ToInt32, so the row value must fit in an Int32. A
            // fractional value is rounded by the conversion.
            if(row["Total_Charge_Count"] != DBNull.Value)
                entity.Total_Charge_Count = Convert.ToInt32(row["Total_Charge_Count"]);
            if(row["Total_Consume_Count"] != DBNull.Value)
                entity.Total_Consume_Count = Convert.ToInt32(row["Total_Consume_Count"]);
            if(row["Total_PointCardCharge_Count"] != DBNull.Value)
                entity.Total_PointCardCharge_Count = Convert.ToInt32(row["Total_PointCardCharge_Count"]);
            if(row["Total_Order_Count"] != DBNull.Value)
                entity.Total_Order_Count = Convert.ToInt32(row["Total_Order_Count"]);

            return entity;
        }
  


    }
}
