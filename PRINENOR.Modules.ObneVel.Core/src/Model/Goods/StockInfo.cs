/*
 * Holds the stock count of one item in one shop. The properties from GetTopXDataList to
 * FinishStockInit are plain string properties with no behavior of their own, and nothing in this
 * class reads them.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Goods
{
    /// <summary>
    /// StockInfo
    /// </summary>
    [Serializable]
    public class StockInfo
    {
        public int RID { get; set; }
        public string Shop_Code { get; set; }
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public decimal Stock_Count { get; set; }
        public string GetTopXDataList { get; set; }
        public string GetDataList { get; set; }
        public string GetDataListCnt { get; set; }
        public string CheckStockInitStatus { get; set; }
        public string FinishStockInit { get; set; }
    }
}
