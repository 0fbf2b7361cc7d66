/*
 * Holds one day-account line, keyed by a payment-type code and name, as a serializable data object
 * whose string properties read back as empty instead of null; Clone returns an independent copy.
 */
using System;
using PRINENOR.FX.Core;

namespace PRINENOR.Modules.Membershop.Core.Models.DayAccount
{
    [Serializable]
    public class DayAccountItemInfo
    {
        private int _RID;        
        public int RID                  { get { return _RID; }                  set { _RID = value; }}
        
        private int _MasterID;        
        /// <summary>
        /// MasterID is copied as it is by Clone, so a cloned line keeps the same master value as
        /// its source.
        /// </summary>
        public int MasterID                  { get { return _MasterID; }                  set { _MasterID = value; }}
        
        private string _PayType_Code;        
        public string PayType_Code                  { get { if (_PayType_Code == null) {return string.Empty;} return _PayType_Code; }                  set { _PayType_Code = value; }}
        
        private string _PayType_Name;        
        public string PayType_Name                  { get { if (_PayType_Name == null) {return string.Empty;} return _PayType_Name; }                  set { _PayType_Name = value; }}
        
        /// <summary>
        /// Yj_Amount is stored exactly as given; nothing in this class derives or rounds it.
        /// </summary>
        private decimal _Yj_Amount;        
        public decimal Yj_Amount                  { get { return _Yj_Amount; }                  set { _Yj_Amount = value; }}
        
        private string _Biz_Type;        
        public string Biz_Type                  { get { if (_Biz_Type == null) {return string.Empty;} return _Biz_Type; }                  set { _Biz_Type = value; }}

        /// <summary>
        /// 克隆自己
        /// </summary>
        public DayAccountItemInfo Clone()
        {
            // Copies through the getters, so null strings become string.Empty in the copy; all
            // members are values or strings, so no state is shared.
            return new DayAccountItemInfo
            {
                RID = this.RID,
                MasterID = this.MasterID,
                PayType_Code = this.PayType_Code,
                PayType_Name = this.PayType_Name,
                Yj_Amount = this.Yj_Amount,
                Biz_Type = this.Biz_Type
            };
        }
    }
}
