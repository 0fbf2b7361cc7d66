/*
 * Records a business number against an order in the successful online payment orders table, using
 * a parameterised UPDATE that runs inside the caller's transaction. Table and procedure names are
 * built from a configured table prefix; the update method fills the shared parameter field,
 * executes, and reports whether any row matched.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess
{
    /// <summary>
    /// 在线支付
    /// </summary>
    public class Payonline : DAOBase
    {
        //异常时的固定路径前缀
        private const string CODE_PATH = "DAL.Payonline.";

        /// <summary>
        /// Read once from DBConfig when the class is first initialised.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private string SQL_UPDATE_LOCALSYSTEMORDERINFO = "UPDATE " + Payonline.Tb_Prefix + "Payonline_Suc_Orders SET Biz_No=@Biz_No WHERE Order_No=@Order_No";

        //定义当前对象操作的数据表映射的SQL格式化字符串:调用存储过程[数据分页]
        private string PRO_GETLIST = Payonline.Tb_Prefix + "Pager201301";

        #region 其他变量

        /// <summary>
        /// Holds the parameters of the latest call; each call replaces it.
        /// </summary>
        private SqlParameter[] parms;

        #endregion


        /// <summary>
        /// 更新本地系统订单信息
        /// </summary>
        /// <param name="orderNo">系统订单编号</param>
        /// <returns></returns>
        public bool UpdateLocalSystemOrderInfo(string orderNo, string bizNo,SqlTransaction trans)
        {
            try
            {
                //创建要执行的参数
                parms = new SqlParameter[]{
                                              SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar,orderNo),
                                              SQLHelper.MakeInParam("@Biz_No",SqlDbType.VarChar,bizNo)};

                //执行SQL语句
                int iRet = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_LOCALSYSTEMORDERINFO, parms);

                // A count of 0 means no order had that Order_No, so false.
                return iRet > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message is kept, e.g. "DAL.Payonline.UpdateLocalSystemOrderInfo(...):"
                // followed by the original text; the inner exception is not attached.
                throw new Exception(CODE_PATH + "UpdateLocalSystemOrderInfo(...):" + ex.Message);
            }
        }

    }
}
