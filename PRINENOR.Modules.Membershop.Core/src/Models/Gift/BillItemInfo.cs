/*
 * Holds one item line of a gift bill as a serializable data object whose string properties read
 * back as empty instead of null. Clone makes the per-line copies that InBillInfo.Clone collects
 * when it is asked for a deep clone.
 */
using System;
using PRINENOR.FX.Core;

namespace PRINENOR.Modules.Membershop.Core.Models.Gift
{
    [Serializable]
    public class BillItemInfo
    {
        private int _RID;        
        public int RID                  { get { return _RID; }                  set { _RID = value; }}
        
        private int _MasterID;        
        public int MasterID                  { get { return _MasterID; }                  set { _MasterID = value; }}
        
        private string _Item_Code;        
        public string Item_Code                  { get { if (_Item_Code == null) {return string.Empty;} return _Item_Code; }                  set { _Item_Code = value; }}
        
        private string _Item_Name;        
        public string Item_Name                  { get { if (_Item_Name == null) {return string.Empty;} return _Item_Name; }                  set { _Item_Name = value; }}
        
        private string _Input_Code;        
        public string Input_Code                  { get { if (_Input_Code == null) {return string.Empty;} return _Input_Code; }                  set { _Input_Code = value; }}
        
        private string _Unit;        
        public string Unit                  { get { if (_Unit == null) {return string.Empty;} return _Unit; }                  set { _Unit = value; }}
        
        private decimal _Price;        
        public decimal Price                  { get { return _Price; }                  set { _Price = value; }}
        
        private decimal _Quantity;        
        public decimal Quantity                  { get { return _Quantity; }                  set { _Quantity = value; }}
        
        private decimal _Amount;        
        /// <summary>
        /// Amount is stored separately and is not computed from Price and Quantity here, so Price 3
        /// and Quantity 4 leave Amount at 0 until a caller sets it.
        /// </summary>
        public decimal Amount                  { get { return _Amount; }                  set { _Amount = value; }}

        /// <summary>
        /// 克隆
        /// </summary>
        public BillItemInfo Clone()
        {
            // Values are read through the getters, so if the source's Input_Code was never set,
            // the copy's Input_Code field holds string.Empty rather than null; the copy shares no
            // mutable state with the source.
            return new BillItemInfo
            {
                RID = this.RID,
                MasterID = this.MasterID,
                Item_Code = this.Item_Code,
                Item_Name = this.Item_Name,
                Input_Code = this.Input_Code,
                Unit = this.Unit,
                Price = this.Price,
                Quantity = this.Quantity,
                Amount = this.Amount
            };
        }
    }
}
