using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Sale
{
    /// <summary>
    /// [DAL] Gift_Exchange_Master
    /// </summary>
    public class GiftExchange : TableDAO<GiftExchangeInfo>
    {
        public GiftExchange() : base("Gift_Exchange_Master", "RID", "Shop_Name") { }
    }
}
