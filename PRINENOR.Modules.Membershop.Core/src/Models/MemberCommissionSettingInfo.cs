/*
 * Serializable pair that maps a commission level number to a percentage, with a Clone that copies
 * both values.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models
{
    [Serializable]
    public class MemberCommissionSettingInfo
    {
        /// <summary>
        /// 层级号
        /// </summary>
        private int _Level;
        /// <summary>
        /// 百分比
        /// </summary>
        private decimal _Percentage;

        public int Level
        {
            get { return _Level; }
            set { _Level = value; }
        }

        /// <summary>
        /// Accepts any decimal. This type does not check its range or fix whether it holds a
        /// fraction or a whole-number percent.
        /// </summary>
        public decimal Percentage
        {
            get { return _Percentage; }
            set { _Percentage = value; }
        }

        public MemberCommissionSettingInfo Clone()
        {
            MemberCommissionSettingInfo clone = new MemberCommissionSettingInfo();
            clone.Level = this.Level;
            clone.Percentage = this.Percentage;

            return clone;
        }
    }
}
