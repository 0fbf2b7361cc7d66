/*
 * Inherits all data access from TableDAO for the Charge_Payments table, passing RID and
 * PayType_Name to the base constructor.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// [DAL] Charge_Payments
    /// </summary>
    public class ChargePayment : TableDAO<ChargePaymentInfo>
    {
        public ChargePayment() : base("Charge_Payments", "RID", "PayType_Name") { }
    }
}
