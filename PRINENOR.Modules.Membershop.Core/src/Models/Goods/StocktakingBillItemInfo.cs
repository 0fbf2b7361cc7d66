/*
 * Holds one counted line of a goods stocktaking bill: item code and name, a spec code and spec
 * text, a unit, and decimal account and real quantities that default to 0. String getters never
 * return null. Clone copies all nine values, and StocktakingBillInfo.Clone calls it for each line.
 */
using System;
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    /// 盘点单明细
    /// </summary>
    [Serializable] 
    public class StocktakingBillItemInfo
    { 
        #region Model
        private int _RID;
        private int _MasterID;
        private string _Item_Code;
        private string _Item_Name;
        /// <summary>
        /// Item_SpecCode and Item_Spec sit alongside Item_Code. Nothing here requires them to be
        /// filled, and an unset spec reads as an empty string.
        /// </summary>
        private string _Item_SpecCode;
        private string _Item_Spec;
        private string _Unit;
        /// <summary>
        /// The two quantities are independent. With Account_Quantity 12 and Real_Quantity 9, the
        /// object holds both values, and the difference of -3 is neither stored nor computed here.
        /// </summary>
        private decimal _Account_Quantity;
        private decimal _Real_Quantity;

        public int RID
        {
            set{ _RID = value;}
            get{return _RID;}
        }
        public int MasterID
        {
            set{ _MasterID = value;}
            get{return _MasterID;}
        }

        public string Item_Code
        {
            set{ _Item_Code = value;}
            get{return _Item_Code==null?string.Empty:_Item_Code;}
        }

        public string Item_Name
        {
            set{ _Item_Name = value;}
            get{return _Item_Name==null?string.Empty:_Item_Name;}
        }

        public string Item_SpecCode
        {
            set{ _Item_SpecCode = value;}
            get{return _Item_SpecCode==null?string.Empty:_Item_SpecCode;}
        }

        public string Item_Spec
        {
            set{ _Item_Spec = value;}
            get{return _Item_Spec==null?string.Empty:_Item_Spec;}
        }

        public string Unit
        {
            set{ _Unit = value;}
            get{return _Unit==null?string.Empty:_Unit;}
        }

        public decimal Account_Quantity
        {
            set{ _Account_Quantity = value;}
            get{return _Account_Quantity;}
        }

        public decimal Real_Quantity
        {
            set{ _Real_Quantity = value;}
            get{return _Real_Quantity;}
        }
        #region ICloneable 成员

        /// <summary>
        /// Every field is a value type or an immutable string, so this field copy gives a fully
        /// separate line.
        /// </summary>
        public StocktakingBillItemInfo Clone()
        {
            StocktakingBillItemInfo mByObject = new StocktakingBillItemInfo();

            mByObject.RID = RID;

            mByObject.MasterID = MasterID;

            mByObject.Item_Code = Item_Code;

            mByObject.Item_Name = Item_Name;

            mByObject.Item_SpecCode = Item_SpecCode;

            mByObject.Item_Spec = Item_Spec;

            mByObject.Unit = Unit;

            mByObject.Account_Quantity = Account_Quantity;

            mByObject.Real_Quantity = Real_Quantity;

            return mByObject;
        }

        #endregion ICloneable 成员

        #endregion Model
    }
}
