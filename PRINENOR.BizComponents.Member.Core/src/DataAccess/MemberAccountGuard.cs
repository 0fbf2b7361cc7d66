/*
 * Writes corrected values into one member's row of the prefixed Member_BasicInfo table: the
 * account balance, the account points, and a separate verification-code column for each. Every
 * method fills the parms field with two parameters and runs a single UPDATE keyed on MemberID
 * through SQLHelper.ExecuteNonQuery on the caller's SqlTransaction. It then turns the affected-row
 * count into a bool. Nothing here commits or rolls back, so the caller owns the transaction and
 * can put a value update and its matching code update into the same unit of work.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.Config;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    /// <summary>
    /// 数据访问类:Member  会员账户校验
    /// </summary>
    public class MemberAccountGuard : DAOBase
    {
        /// <summary>
        /// Prefix of every wrapped error message raised below; each catch appends the method name
        /// and the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberAccountBook.";

        /// <summary>
        /// Static, so it is set when the type initialises, before any instance field initializer
        /// below concatenates it into an UPDATE statement.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// 更新会员账户余额
        /// </summary>
        private string SQL_UPDATE_ACCOUNTBALANCE_TO_CORRECT = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET Account_Balance=@Account_Balance WHERE MemberID=@MemberID";

        /// <summary>
        /// 更新会员账户积分
        /// </summary>
        private string SQL_UPDATE_ACCOUNTPOINTS_TO_CORRECT = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET Account_Points=@Account_Points WHERE MemberID=@MemberID";

        /// <summary>
        /// 更新会员账户余额验证码
        /// </summary>
        private string SQL_UPDATE_ACCOUNTBALANCE_VERIFICATIONCODE = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET AccountBalance_Verification_Code=@AccountBalance_Verification_Code WHERE MemberID=@MemberID";

        /// <summary>
        /// 更新会员账户积分验证码
        /// </summary>
        private string SQL_UPDATE_ACCOUNTPOINTS_VERIFICATIONCODE = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET AccountPoints_Verification_Code=@AccountPoints_Verification_Code WHERE MemberID=@MemberID";

        /// <summary>
        /// Holds the parameters of the latest call; every method replaces it before executing, so
        /// one instance shares it across calls.
        /// </summary>
        private SqlParameter[] parms=null;


        /// <summary>
        /// 更新会员账户余额
        /// </summary>
        /// <returns></returns>
        public bool UpdateAccountBalanceToCorrect(string memberID, decimal correctAccountBalance, SqlTransaction trans)
        {

            try
            {

                // Balance is sent as Decimal so the stored amount keeps its fractional part;
                // MemberID is the only key in the WHERE clause.
                parms = new SqlParameter[] { 
                     SQLHelper.MakeInParam("@Account_Balance",SqlDbType.Decimal, correctAccountBalance),
                     SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar, memberID
                    )
                    ,
                  };

                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_ACCOUNTBALANCE_TO_CORRECT, parms);

                // Any affected row counts as success; for example a MemberID with no matching row
                // updates 0 rows and yields false rather than throwing.
                return rowsAffected > 0 ? true : false;

            }
            catch (Exception ex)
            {
                // Only the message text of the original exception is carried into the new one,
                // prefixed with CODE_PATH and the method name.
                throw new Exception(CODE_PATH + "Member.UpdateAccountBalanceToCorrect(...):" + ex.Message);
            }

        }


        /// <summary>
        /// 更新会员账户积分
        /// </summary>
        /// <returns></returns>
        public bool UpdateAccountPointsToCorrect(string memberID, int correctAccountPoints, SqlTransaction trans)
        {

            try
            {

                // Points travel as Int, so only whole numbers are written; otherwise the flow
                // matches the balance update.
                parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Account_Points",SqlDbType.Int, correctAccountPoints),
                    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar, memberID)
                  };

                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_ACCOUNTPOINTS_TO_CORRECT, parms);

                return rowsAffected > 0 ? true : false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateAccountPointsToCorrect(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 更新会员账户余额验证码
        /// </summary>
        /// <param name="memberID">会员编码</param>
        /// <returns></returns>
        public bool UpdateAccountBalanceVerificationCode(string memberID, string newAccountVerificationCode, SqlTransaction trans)
        {

            try
            {

                // The new code is passed as VarChar and written exactly as given; nothing here
                // computes it or compares it with the balance.
                parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@AccountBalance_Verification_Code",SqlDbType.VarChar, newAccountVerificationCode),
                    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar, memberID)
                  };

                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_ACCOUNTBALANCE_VERIFICATIONCODE, parms);

                return rowsAffected > 0 ? true : false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateAccountBalanceVerificationCode(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 更新会员积分验证码
        /// </summary>
        /// <param name="memberID">会员编码</param>
        /// <returns></returns>
        public bool UpdateAccountPointsVerificationCode(string memberID, string newVerificationCode, SqlTransaction trans)
        {

            try
            {

                // Same two-parameter pattern as the balance code update, but it targets the points
                // verification-code column.
                parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@AccountPoints_Verification_Code",SqlDbType.VarChar, newVerificationCode),
                    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar, memberID)
                  };

                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_ACCOUNTPOINTS_VERIFICATIONCODE, parms);

                return rowsAffected > 0 ? true : false;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdateAccountPointsVerificationCode(...):" + ex.Message);
            }

        }
    }
}
