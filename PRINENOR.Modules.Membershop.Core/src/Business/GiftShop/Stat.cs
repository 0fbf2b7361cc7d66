/*
 * Business-layer wrapper for gift order statistics: it forwards a raw filter to the data-access
 * Stat object and returns its DataTable, rethrowing any failure with the CODE_PATH prefix.
 */
using System;
using PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using System.Data;

namespace PRINENOR.Modules.Membershop.Core.Business.GiftShop
{
    /// <summary>
    /// 统计管理
    /// </summary>
    public class Stat
    {
        private const string CODE_PATH = "Core.Stat.";

        /// <summary>
        /// Created in the constructor and used by the one query method.
        /// </summary>
        private DataAccess.GiftShop.Stat statObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Stat()
        {
            statObj = new DataAccess.GiftShop.Stat();
        }
        /// <summary>
        /// 礼品订购统计
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable GetGiftOrderStatDataList(string sqlFilter)
        {
            try
            {
                // sqlFilter is passed through unchanged as SQL text, so the caller is responsible
                // for quoting any values in it.
                return statObj.GetGiftOrderStatDataList(sqlFilter);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}Stat.GetGiftOrderStatDataList(...):{1}", CODE_PATH, exp.Message));
            }
        }
    }
}
