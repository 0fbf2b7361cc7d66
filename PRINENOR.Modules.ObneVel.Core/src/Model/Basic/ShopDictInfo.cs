/*
 * Holds one shop entry of code, name, phone, address and status, all strings mapped to same-named
 * columns by TableDAO.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Basic
{
    /// <summary>
    /// ShopDictInfo
    /// </summary>
    [Serializable]
    public class ShopDictInfo
    {
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public string Shop_Phone { get; set; }
        public string Shop_Address { get; set; }
        public string Status { get; set; }
    }
}
