/*
 * Holds one donated item line as a serializable data object whose string properties read back as
 * empty instead of null. Clone produces the per-line copies that GiftDonateInfo.Clone puts into
 * its new DonateItems list.
 */
using System;
using PRINENOR.FX.Core;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale
{
    [Serializable]
    public class GiftDonateItemInfo
    {
        private int _RID;        
        public int RID                  { get { return _RID; }                  set { _RID = value; }}
        
        private int _MasterID;        
        /// <summary>
        /// Clone copies MasterID unchanged, so cloned lines keep the same master value as their
        /// source.
        /// </summary>
        public int MasterID                  { get { return _MasterID; }                  set { _MasterID = value; }}
        
        private string _Item_Type;        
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
        
        private decimal _Amount;        
        /// <summary>
        /// Amount is stored as given and is not computed from Price and Quantity in this class, so
        /// Price 5 and Quantity 2 leave Amount at 0 unless it is set.
        /// </summary>
        public decimal Amount                  { get { return _Amount; }                  set { _Amount = value; }}

        /// <summary>
        /// 克隆此实体
        /// </summary>
        public GiftDonateItemInfo Clone()
        {
            // Reads through the getters, so null strings become string.Empty in the copy; all
            // members are values or strings, which leaves no mutable state shared with the source.
            return new GiftDonateItemInfo
            {
                RID = this.RID,
                MasterID = this.MasterID,
                Item_Type = this.Item_Type,
                Item_Code = this.Item_Code,
                Item_Name = this.Item_Name,
                Unit = this.Unit,
                Price = this.Price,
                Quantity = this.Quantity,
                Amount = this.Amount
            };
        }
    }
}
