/*
 * Serializable monthly commission total for one member, keyed by a month string, with a Clone that
 * copies its four values.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models
{
    [Serializable]
    public class MemberCommissionMonthReportInfo
    {
        private int _RID;
        /// <summary>
        /// 会员
        /// </summary>
        private string _MemberID;
        /// <summary>
        /// 月份,如：2012年10月则为"2012-10"
        /// </summary>
        private string _MonthStr;
        /// <summary>
        /// 本月份佣金合计
        /// </summary>
        private decimal _Commissions;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        public string MemberID
        {
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }

        /// <summary>
        /// Stored exactly as given. The format shown on its field comment is not enforced, and a
        /// null value reads back as an empty string.
        /// </summary>
        public string MonthStr
        {
            get { return _MonthStr == null ? string.Empty : _MonthStr; }
            set { _MonthStr = value; }
        }

        public decimal Commissions
        {
            get { return _Commissions; }
            set { _Commissions = value; }
        }

        /// <summary>
        /// The clone keeps the source's RID. Because each value is copied through its getter, a
        /// null MemberID or MonthStr becomes an empty string in the copy.
        /// </summary>
        public MemberCommissionMonthReportInfo Clone()
        {
            MemberCommissionMonthReportInfo clone = new MemberCommissionMonthReportInfo();
            clone.RID = this.RID;
            clone.MemberID = this.MemberID;
            clone.MonthStr = this.MonthStr;
            clone.Commissions = this.Commissions;

            return clone;
        }
    }
}
