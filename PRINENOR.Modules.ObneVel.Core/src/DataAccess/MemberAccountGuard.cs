/*
 * Writes corrective values into one member's row of Member_BasicInfo: the whole account balance,
 * the whole points total, and the verification-code column kept beside each of them. Each method
 * runs one parameterised UPDATE keyed by MemberID through SQLHelper on the SqlTransaction the
 * caller passes in. A caller can therefore change a value and its verification code in the same
 * transaction and have both saved or undone together. None of these methods commits or rolls back;
 * that is left to whoever owns the transaction.
 */
namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.Modules.ObneVel.Core;
    using PRINENOR.Modules.ObneVel.Core.Config;
    using PRINENOR.Modules.ObneVel.Core.Model;
    using PRINENOR.Utils;

    /// <summary>
    /// [DAL] DAL of account guard
    /// </summary>
    public class MemberAccountGuard : DAOBase
    {
        /// <summary>
        /// Put in front of every rethrown error message so the message shows which data-access
        /// class and method failed.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberAccountBook.";

        /// <summary>
        /// Static, so it is read from DBConfig before any instance field initialiser below runs,
        /// and every SQL string is built with the configured table prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region SQLs

        // 精准全量的账户余额
        private string SQL_UPDATE_ACCOUNTBALANCE_TO_CORRECT = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET Account_Balance=@Account_Balance WHERE MemberID=@MemberID";

        // 精准全量的账户积分
        private string SQL_UPDATE_ACCOUNTPOINTS_TO_CORRECT = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET Account_Points=@Account_Points WHERE MemberID=@MemberID";

        // 账户余额新的验证码
        private string SQL_UPDATE_ACCOUNTBALANCE_VERIFICATIONCODE = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET AccountBalance_Verification_Code=@AccountBalance_Verification_Code WHERE MemberID=@MemberID";

        // 账户积分新的验证码
        private string SQL_UPDATE_ACCOUNTPOINTS_VERIFICATIONCODE = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET AccountPoints_Verification_Code=@AccountPoints_Verification_Code WHERE MemberID=@MemberID";

        #endregion SQLs

        #region Attributes

        /// <summary>
        /// Shared by all methods and overwritten on each call, so it only ever holds the parameters
        /// of the latest command.
        /// </summary>
        private SqlParameter[] parms;

        #endregion Attributes

        #region Methods Of Guard

        /// <summary>
        /// 精准地校正账户余额
        /// </summary>
        /// <param name="correctAccountBalance">校正到的账户余额数值</param>
        public bool UpdateAccountBalanceToCorrect(string memberID, decimal correctAccountBalance, SqlTransaction trans)
        {
            // Sets Account_Balance to the given value outright rather than adding to it: a stored
            // 95.00 and a correctAccountBalance of 100.00 leave 100.00, not 195.00.
            try
            {
                parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Account_Balance", SqlDbType.Decimal, correctAccountBalance ),
					SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, memberID )
				};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_ACCOUNTBALANCE_TO_CORRECT, parms);
                // True when at least one row has this MemberID; an unknown member gives false
                // rather than an exception.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is carried over, prefixed with
                // CODE_PATH and the method name; the original exception object is not attached.
                throw (new Exception(CODE_PATH + "Member.UpdateAccountBalanceToCorrect(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 精准的校正账户积分
        /// </summary>
        public bool UpdateAccountPointsToCorrect(string memberID, int correctAccountPoints, SqlTransaction trans)
        {
            // Same outright overwrite as the balance method, but for the integer Account_Points
            // column, so passing 0 sets the points total to zero.
            try
            {
                parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Account_Points", SqlDbType.Int, correctAccountPoints ),
					SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, memberID )
				};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_ACCOUNTPOINTS_TO_CORRECT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Member.UpdateAccountPointsToCorrect(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 更新账户余额验证码
        /// </summary>
        public bool UpdateAccountBalanceVerificationCode(string memberID, string newAccountVerificationCode, SqlTransaction trans)
        {
            try
            {
                // The code is stored exactly as given; this class neither computes nor checks it,
                // and it updates no balance, so callers pair the two updates inside trans.
                parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@AccountBalance_Verification_Code", SqlDbType.VarChar, newAccountVerificationCode ),
					SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, memberID )
				};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_ACCOUNTBALANCE_VERIFICATIONCODE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Member.UpdateAccountBalanceVerificationCode(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 更新账户积分验证码
        /// </summary>
        public bool UpdateAccountPointsVerificationCode(string memberID, string newVerificationCode, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@AccountPoints_Verification_Code", SqlDbType.VarChar, newVerificationCode ),
					SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, memberID )
				};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_ACCOUNTPOINTS_VERIFICATIONCODE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Member.UpdateAccountPointsVerificationCode(...):" + ex.Message));
            }
        }

        #endregion Methods Of Guard
    }
}
