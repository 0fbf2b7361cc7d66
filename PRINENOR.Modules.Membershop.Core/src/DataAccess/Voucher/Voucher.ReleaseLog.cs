/*
 * Inserts one voucher release log row inside the caller's transaction and hands back the new row's
 * key through keyValue. Every entity field becomes a named parameter in the partial class's shared
 * parms field, and the insert statement's scalar result becomes the key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Voucher
{
    public partial class Voucher
    {
        /// <summary>
        /// 插入代金券发行日志（SQL_INSERT_VOUCHER_RELEASELOG），keyValue 返回新日志的 RID
        /// </summary>
        public bool InsertVoucherReleaseLog(VoucherReleaseLog entity, SqlTransaction trans, out int keyValue)
        {
            // Set before the try so keyValue has a value even when the insert throws.
            keyValue = 0;
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,entity.Voucher_Code),
                    SQLHelper.MakeInParam("@Release_Quantity",SqlDbType.Int,entity.Release_Quantity),
                    SQLHelper.MakeInParam("@Voucher_TakeEffect_Date",SqlDbType.DateTime,entity.Voucher_TakeEffect_Date),
                    SQLHelper.MakeInParam("@Voucher_Expire_Date",SqlDbType.DateTime,entity.Voucher_Expire_Date),
                    SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                    SQLHelper.MakeInParam("@Operator_Shop_Code",SqlDbType.VarChar,entity.Operator_Shop_Code),
                    SQLHelper.MakeInParam("@Operator_Shop_Name",SqlDbType.VarChar,entity.Operator_Shop_Name),
                    SQLHelper.MakeInParam("@Release_Date",SqlDbType.DateTime,entity.Release_Date)};
                object appResult = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT_VOUCHER_RELEASELOG, parms);
                // keyValue stays 0 when the scalar is null, DBNull or not positive, yet the method
                // still returns true; callers must test keyValue for a usable key. For example, a
                // scalar of 57 gives keyValue 57.
                if (appResult != null && appResult != DBNull.Value && Convert.ToInt32(appResult) > 0)
                {
                    keyValue = Convert.ToInt32(appResult);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message is the class path,
                // the method name and the original message; the inner exception object is not
                // attached.
                throw new Exception(CODE_PATH + "InsertVoucherReleaseLog(...):" + ex.Message);
            }
        }
    }
}
