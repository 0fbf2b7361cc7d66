/*
 * Holds one line of a charge book as a serializable data object. Each string property reads back
 * as empty instead of null, and Clone gives the independent copy that ChargeBookMasterInfo.Clone
 * makes for each entry of its ChargeItems list.
 */
using System;
using PRINENOR.FX.Core;

namespace PRINENOR.Modules.Membershop.Core.Models.Consume
{
    /// <summary>
    /// [Serializable] lets the runtime serializer write the private backing fields, so a string
    /// that was never set travels as null and only becomes empty when it is read through its
    /// property.
    /// </summary>
    [Serializable]
    public class ChargeBookItemInfo
    {
        private int _RID;        
        public int RID                  { get { return _RID; }                  set { _RID = value; }}
        
        private int _MasterID;        
        public int MasterID                  { get { return _MasterID; }                  set { _MasterID = value; }}
        
        private string _Item_Type;        
        /// <summary>
        /// A field left null, or set to null, reads back as string.Empty, so callers can compare or
        /// concatenate without a null check; every string property here follows this pattern.
        /// </summary>
        public string Item_Type                  { get { if (_Item_Type == null) {return string.Empty;} return _Item_Type; }                  set { _Item_Type = value; }}
        
        private string _Item_Code;        
        public string Item_Code                  { get { if (_Item_Code == null) {return string.Empty;} return _Item_Code; }                  set { _Item_Code = value; }}
        
        private string _Item_Name;        
        public string Item_Name                  { get { if (_Item_Name == null) {return string.Empty;} return _Item_Name; }                  set { _Item_Name = value; }}
        
        private string _Unit;        
        public string Unit                  { get { if (_Unit == null) {return string.Empty;} return _Unit; }                  set { _Unit = value; }}
        
        private decimal _Price;        
        public decimal Price                  { get { return _Price; }                  set { _Price = value; }}
        
        private decimal _Quantity;        
        public decimal Quantity                  { get { return _Quantity; }                  set { _Quantity = value; }}
        
        /// <summary>
        /// Charges is stored as given and is not derived from Price and Quantity in this class, so
        /// Price 12.5 and Quantity 2 leave Charges at 0 until a caller sets it.
        /// </summary>
        private decimal _Charges;        
        public decimal Charges                  { get { return _Charges; }                  set { _Charges = value; }}
        
        private string _Remark;        
        public string Remark                  { get { if (_Remark == null) {return string.Empty;} return _Remark; }                  set { _Remark = value; }}
        
        private string _Waiter_Code;        
        public string Waiter_Code                  { get { if (_Waiter_Code == null) {return string.Empty;} return _Waiter_Code; }                  set { _Waiter_Code = value; }}
        
        private string _Waiter_Name;        
        public string Waiter_Name                  { get { if (_Waiter_Name == null) {return string.Empty;} return _Waiter_Name; }                  set { _Waiter_Name = value; }}

        /// <summary>
        /// 克隆
        /// </summary>
        public ChargeBookItemInfo Clone()
        {
            // Copies through the getters, so a null string field in the source becomes
            // string.Empty in the copy; every member is a value type or a string, so the copy
            // shares no mutable state with the source.
            return new ChargeBookItemInfo
            {
                RID = this.RID,
                MasterID = this.MasterID,
                Item_Type = this.Item_Type,
                Item_Code = this.Item_Code,
                Item_Name = this.Item_Name,
                Unit = this.Unit,
                Price = this.Price,
                Quantity = this.Quantity,
                Charges = this.Charges,
                Remark = this.Remark,
                Waiter_Code = this.Waiter_Code,
                Waiter_Name = this.Waiter_Name
            };
        }
    }
}
