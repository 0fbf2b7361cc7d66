/*
 * Stores the stock count for one specification under a master stock record: an int reference to
 * that record, a decimal count, and a spec code and description. String getters turn null into an
 * empty string. Clone returns a separate copy with identical values.
 */
using System;
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    /// 库存规格明细数量表
    /// </summary>
    [Serializable] 
    public class StockDetailInfo
    {  
        #region Model
        private int _RID;
        private int _Master_StockID;
        /// <summary>
        /// Stock_Count is a decimal with no range check, so negative counts and fractional amounts
        /// such as 2.5 are stored as given; it is 0 until set.
        /// </summary>
        private decimal _Stock_Count;
        private string _Item_SpecCode;
        private string _Item_Spec;

        public int RID
        {
            set{ _RID = value;}
            get{return _RID;}
        }

        public int Master_StockID
        {
            set{ _Master_StockID = value;}
            get{return _Master_StockID;}
        }

        public decimal Stock_Count
        {
            set{ _Stock_Count = value;}
            get{return _Stock_Count;}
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
        #region ICloneable 成员

        public StockDetailInfo Clone()
        {
            StockDetailInfo mByObject = new StockDetailInfo();

            mByObject.RID = RID;

            mByObject.Master_StockID = Master_StockID;

            mByObject.Stock_Count = Stock_Count;

            mByObject.Item_SpecCode = Item_SpecCode;

            mByObject.Item_Spec = Item_Spec;

            return mByObject;
        }

        #endregion ICloneable 成员

        #endregion Model
    }
}
