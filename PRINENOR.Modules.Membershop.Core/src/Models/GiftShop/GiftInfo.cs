/*
 * Describes one gift that can be exchanged for points: its code, the points it costs, the
 * remaining stock, whether it is released, when it was added, and running totals of exchanges.
 * Only Item_Code and Is_Released are strings, and they read string.Empty when null. Clone copies
 * every property into a new object, which is independent because no field is a mutable reference.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.GiftShop
{
    /// <summary>
    /// 赠品
    /// </summary>
    [Serializable]
    public class GiftInfo
    {
        private int _RID;
        private string _Item_Code;
        /// <summary>
        /// _Cost_Points is a whole number of points, while stock and exchanged count are decimals,
        /// so quantities can be fractional but point costs cannot.
        /// </summary>
        private int _Cost_Points;
        private decimal _Stock_Count;
        private string _Is_Released;
        private DateTime _Add_Date;
        /// <summary>
        /// _Total_Order_Times counts exchanges and _Total_Order_Count counts items exchanged. For
        /// example, two exchanges of 3 items each would give 2 and 6 if kept in step, but nothing
        /// here updates these totals or Stock_Count together.
        /// </summary>
        private int _Total_Order_Times;
        private decimal _Total_Order_Count;

        /// <summary>
        /// 业务编号
        /// </summary>
        public int RID
        {
            get
            {
                return _RID;
            }
            set
            {
                _RID = value;
            }
        }

        /// <summary>
        /// 赠品编码
        /// </summary>
        public string Item_Code
        {
            get
            {
                if (_Item_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Item_Code;
                }
            }
            set
            {
                _Item_Code = value;
            }
        }

        /// <summary>
        /// 兑换所需积分
        /// </summary>
        public int Cost_Points
        {
            get
            {
                return _Cost_Points;
            }
            set
            {
                _Cost_Points = value;
            }
        }

        /// <summary>
        /// 库存余量
        /// </summary>
        public decimal Stock_Count
        {
            get
            {
                return _Stock_Count;
            }
            set
            {
                _Stock_Count = value;
            }
        }

        /// <summary>
        /// 是否已投放 Y:已投放  N:未投放
        /// </summary>
        public string Is_Released
        {
            get
            {
                // An unset flag reads as "", which is neither of the two values in the summary, so
                // callers have to handle empty separately from Y and N.
                if (_Is_Released == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Is_Released;
                }
            }
            set
            {
                _Is_Released = value;
            }
        }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime Add_Date
        {
            get
            {
                return _Add_Date;
            }
            set
            {
                _Add_Date = value;
            }
        }

        /// <summary>
        /// 已兑换总次数
        /// </summary>
        public int Total_Order_Times
        {
            get
            {
                return _Total_Order_Times;
            }
            set
            {
                _Total_Order_Times = value;
            }
        }

        /// <summary>
        /// 已兑换总件数
        /// </summary>
        public decimal Total_Order_Count
        {
            get
            {
                return _Total_Order_Count;
            }
            set
            {
                _Total_Order_Count = value;
            }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public GiftInfo Clone()
        {
            return new GiftInfo()
            {
                RID = this.RID,
                Item_Code = this.Item_Code,
                Cost_Points = this.Cost_Points,
                Stock_Count = this.Stock_Count,
                Is_Released = this.Is_Released,
                Add_Date = this.Add_Date,
                Total_Order_Times = this.Total_Order_Times,
                Total_Order_Count = this.Total_Order_Count
            };
        }

    }
}
