/*
 * Records, per shop and voucher type, how many vouchers the shop has received, handed out and seen
 * used. The three counts are plain ints with no checks between them, so keeping used within handed
 * out, and handed out within received, is up to whoever sets them. Clone copies all six properties
 * into a new instance.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Voucher
{
    /// <summary>
    /// 门店电子券汇总表
    /// </summary>
    [Serializable()]
    public class ShopVoucherInfo
    {
        private int _RID;
        /// <summary>
        /// 流水号
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        private string _Voucher_Code;
        /// <summary>
        /// 电子券类型编码
        /// </summary>
        public string Voucher_Code
        {
            get { return _Voucher_Code == null ? string.Empty : _Voucher_Code; }
            set { _Voucher_Code = value; }
        }

        /// <summary>
        /// Any int can be set, including a negative one; a new row starts at 0.
        /// </summary>
        private int _Got_Quantity;
        /// <summary>
        /// 领取（下拨）数量
        /// </summary>
        public int Got_Quantity
        {
            get { return _Got_Quantity; }
            set { _Got_Quantity = value; }
        }

        private int _Distributed_Quantity;
        /// <summary>
        /// 已分发数量（已经分发出去的数量）
        /// </summary>
        public int Distributed_Quantity
        {
            get { return _Distributed_Quantity; }
            set { _Distributed_Quantity = value; }
        }

        private int _Used_Quantity;
        /// <summary>
        /// 已使用数量
        /// </summary>
        public int Used_Quantity
        {
            get { return _Used_Quantity; }
            set { _Used_Quantity = value; }
        }

        private string _Shop_Code;
        /// <summary>
        /// 门店编码
        /// </summary>
        public string Shop_Code
        {
            get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
            set { _Shop_Code = value; }
        }

        /// <summary>
        /// 复制门店电子券汇总实体
        /// </summary>
        public ShopVoucherInfo Clone()
        {
            ShopVoucherInfo item = new ShopVoucherInfo();
            // Shop_Code is copied through its getter, so a null source code becomes an empty
            // string in the clone, while the three counts copy unchanged.
            item.RID = this.RID;
            item.Voucher_Code = this.Voucher_Code;
            item.Got_Quantity = this.Got_Quantity;
            item.Distributed_Quantity = this.Distributed_Quantity;
            item.Used_Quantity = this.Used_Quantity;
            item.Shop_Code = this.Shop_Code;
            return item;
        }
    }
}
