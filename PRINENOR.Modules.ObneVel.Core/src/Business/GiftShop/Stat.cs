/*
 * Business-layer pass-through for gift order statistics. The raw SQL filter goes unchanged to the
 * data-access Stat class and its DataTable comes back as is, while any exception is rethrown with
 * CODE_PATH and the method name prefixed to its message.
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;
using PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop;

namespace PRINENOR.Modules.ObneVel.Core.Business.GiftShop
{
    public class Stat
    {
        private const string CODE_PATH = "Core.Stat.";
        private PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop.Stat statObj;

        public Stat()
        {
            statObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop.Stat();
        }

        public DataTable GetGiftOrderStatDataList(string sqlFilter)
        {
            try
            {
                return statObj.GetGiftOrderStatDataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetGiftOrderStatDataList(...):" + ex.Message);
            }
        }
    }
}
