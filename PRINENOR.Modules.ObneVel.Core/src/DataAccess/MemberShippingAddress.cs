/*
 * Data access for the Member_ShippingAddress table; every operation is inherited from TableDAO,
 * set up with the RID key and Customer_Name column.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// [DAL] Member_ShippingAddress
    /// </summary>
    public class MemberShippingAddress : TableDAO<MemberShippingAddressInfo>
    {
        public MemberShippingAddress() : base("Member_ShippingAddress", "RID", "Customer_Name") { }
    }
}
