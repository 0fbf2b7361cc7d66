/*
 * Records one card cancellation with card number, date, operator and shop; with no int property,
 * TableDAO inserts every column and returns no new ID.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model
{
    /// <summary>
    /// CancelledCardInfo
    /// </summary>
    [Serializable]
    public class CancelledCardInfo
    {
        public string CardNo { get; set; }
        public DateTime Operate_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
    }
}
