/*
 * Serializable record of one voucher held by a shop, with counts of vouchers received, distributed
 * and used; the setters accept any value and nothing checks the counts against each other.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Voucher
{
    /// <summary>
    /// 商铺优惠卷
    /// </summary>
    [Serializable]
    public class ShopVoucherInfo
    {
        private int _RID;
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        private string _Voucher_Code;
        public string Voucher_Code
        {
            // A null is stored as given but read back as an empty string, so callers never get
            // null from this getter; Shop_Code works the same way.
            get { if (_Voucher_Code == null)return string.Empty; return _Voucher_Code; }
            set { _Voucher_Code = value; }
        }

        private int _Got_Quantity;
        /// <summary>
        /// 获得数量
        /// </summary>
        public int Got_Quantity
        {
            get { return _Got_Quantity; }
            set { _Got_Quantity = value; }
        }

        private int _Distributed_Quantity;
        /// <summary>
        /// 分配数量
        /// </summary>
        public int Distributed_Quantity
        {
            get { return _Distributed_Quantity; }
            set { _Distributed_Quantity = value; }
        }

        private int _Used_Quantity;
        /// <summary>
        /// 已核销数量
        /// </summary>
        public int Used_Quantity
        {
            get { return _Used_Quantity; }
            set { _Used_Quantity = value; }
        }

        private string _Shop_Code;
        public string Shop_Code
        {
            get { if (_Shop_Code == null)return string.Empty; return _Shop_Code; }
            set { _Shop_Code = value; }
        }

        /// <summary>
        /// Copies values through the getters, so a null Voucher_Code or Shop_Code becomes an empty
        /// string in the clone; every member is an int or a string, so the copy shares nothing
        /// mutable with the original.
        /// </summary>
        public ShopVoucherInfo Clone()
        {
            return new ShopVoucherInfo()
            {
                RID = this.RID,
                Voucher_Code = this.Voucher_Code,
                Got_Quantity = this.Got_Quantity,
                Distributed_Quantity = this.Distributed_Quantity,
                Used_Quantity = this.Used_Quantity,
                Shop_Code = this.Shop_Code
            };
        }

    }
}
