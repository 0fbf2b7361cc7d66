/*
 * Describes one gift item offered for points: its item code, points cost, stock, released flag,
 * date added and running order totals. Clone copies every property into a new object, turning a
 * null Item_Code into string.Empty.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.GiftShop
{
    [Serializable]
    public class GiftInfo
    {
        private int _RID;
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        private string _Item_Code;
        public string Item_Code
        {
            get { if (_Item_Code == null) return string.Empty; return _Item_Code; }
            set { _Item_Code = value; }
        }
        
        /// <summary>
        /// Points are whole numbers, while stock and ordered amounts are decimals, so a fractional
        /// value such as 2.5 can be stored for stock but not for points.
        /// </summary>
        private int _Cost_Points;
        public int Cost_Points
        {
            get { return _Cost_Points; }
            set { _Cost_Points = value; }
        }
        
        private decimal _Stock_Count;
        public decimal Stock_Count
        {
            get { return _Stock_Count; }
            set { _Stock_Count = value; }
        }
        
        private string _Is_Released;
        public string Is_Released
        {
            get { if (_Is_Released == null) return string.Empty; return _Is_Released; }
            set { _Is_Released = value; }
        }
        
        private DateTime _Add_Date;
        public DateTime Add_Date
        {
            get { return _Add_Date; }
            set { _Add_Date = value; }
        }
        
        /// <summary>
        /// Total_Order_Times counts orders as an int, while Total_Order_Count sums quantities as a
        /// decimal; the class updates neither and does not check them against Stock_Count.
        /// </summary>
        private int _Total_Order_Times;
        public int Total_Order_Times
        {
            get { return _Total_Order_Times; }
            set { _Total_Order_Times = value; }
        }
        
        private decimal _Total_Order_Count;
        public decimal Total_Order_Count
        {
            get { return _Total_Order_Count; }
            set { _Total_Order_Count = value; }
        }

        public GiftInfo Clone()
        {
            GiftInfo cloneObj = new GiftInfo();
            cloneObj.RID = this.RID;
            cloneObj.Item_Code = this.Item_Code;
            cloneObj.Cost_Points = this.Cost_Points;
            cloneObj.Stock_Count = this.Stock_Count;
            cloneObj.Is_Released = this.Is_Released;
            cloneObj.Add_Date = this.Add_Date;
            cloneObj.Total_Order_Times = this.Total_Order_Times;
            cloneObj.Total_Order_Count = this.Total_Order_Count;

            return cloneObj;
        }
    }
}
