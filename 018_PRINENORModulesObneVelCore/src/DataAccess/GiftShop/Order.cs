using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop
{
    /// <summary>
    /// [DAL] GiftShop_Orders
    /// </summary>
    public class Order : TableDAO<OrderInfo>
    {
        public Order() : base("GiftShop_Orders", "RID", "Order_No") { }
    }
}
