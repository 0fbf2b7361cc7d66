/*
 * Holds one adjusted-bill record as plain settable properties: two int keys and two strings whose
 * getters return an empty string when the stored value is null. Clone builds a new instance and
 * copies each property across, reading through those getters.
 */
using System;
namespace PRINENOR.Modules.Membershop.Core.Models.Gift
{
    [Serializable] 
    public class StocktakingAdjustedBillInfo
    {  
        #region Model
        private int _RID;
        private int _MasterID;
        private string _Bill_No;
        private string _Bill_Type;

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

        public string Bill_No
        {
            set{ _Bill_No = value;}
            get{return _Bill_No==null?string.Empty:_Bill_No;}
        }

        public string Bill_Type
        {
            set{ _Bill_Type = value;}
            get{return _Bill_Type==null?string.Empty:_Bill_Type;}
        }
        #region ICloneable 成员

        /// <summary>
        /// Values are read through the getters, so a null Bill_No or Bill_Type comes out as an
        /// empty string in the copy rather than null.
        /// </summary>
        public StocktakingAdjustedBillInfo Clone()
        {
            StocktakingAdjustedBillInfo mByObject = new StocktakingAdjustedBillInfo();

            mByObject.RID = RID;

            mByObject.MasterID = MasterID;

            mByObject.Bill_No = Bill_No;

            mByObject.Bill_Type = Bill_Type;

            return mByObject;
        }

        #endregion ICloneable 成员

        #endregion Model
    }
}
