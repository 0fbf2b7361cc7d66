/*
 * Serializable audit entry for one action on a product service: who performed it, from which IP
 * address and shop, when, and a text description. ProductServiceInfo holds these in its OprLogs
 * list and deep-copies them by calling Clone on each one.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.MemberService
{
    [Serializable]
    public class ProductServiceOprLogInfo
    {
        /// <summary>
        /// Record key. Clone keeps it, so a cloned entry carries the same RID.
        /// </summary>
        private int _RID;
        /// <summary>
        /// 对应的服务产品ID
        /// </summary>
        private int _ProductService_ID;
        /// <summary>
        /// 操作者编码
        /// </summary>
        private string _Operator_Code;
        /// <summary>
        /// 操作者姓名
        /// </summary>
        private string _Operator_Name;
        /// <summary>
        /// 具体操作描述
        /// </summary>
        private string _Opr_Desc;
        /// <summary>
        /// 操作者由什么IP产生的
        /// </summary>
        private string _Opr_IP;
        /// <summary>
        /// 操作时间
        /// </summary>
        private DateTime _Opr_Date;
        /// <summary>
        /// 操作者当时所属的门店
        /// </summary>
        private string _Operator_Shop_Code;
        /// <summary>
        /// 操作员当时所属门店
        /// </summary>
        private string _Operator_Shop_Name;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>
        /// Int link back to the owning service. This type does not check it against the service
        /// whose OprLogs list holds the entry.
        /// </summary>
        public int ProductService_ID
        {
            get { return _ProductService_ID; }
            set { _ProductService_ID = value; }
        }

        public string Operator_Code
        {
            get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
            set { _Operator_Code = value; }
        }

        public string Operator_Name
        {
            get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
            set { _Operator_Name = value; }
        }

        public string Opr_Desc
        {
            get { return _Opr_Desc == null ? string.Empty : _Opr_Desc; }
            set { _Opr_Desc = value; }
        }

        /// <summary>
        /// Stored as plain text. No address format is parsed or checked.
        /// </summary>
        public string Opr_IP
        {
            get { return _Opr_IP == null ? string.Empty : _Opr_IP; }
            set { _Opr_IP = value; }
        }

        /// <summary>
        /// Holds DateTime.MinValue until assigned.
        /// </summary>
        public DateTime Opr_Date
        {
            get { return _Opr_Date; }
            set { _Opr_Date = value; }
        }

        public string Operator_Shop_Code
        {
            get { return _Operator_Shop_Code == null ? string.Empty : _Operator_Shop_Code; }
            set { _Operator_Shop_Code = value; }
        }

        public string Operator_Shop_Name
        {
            get { return _Operator_Shop_Name == null ? string.Empty : _Operator_Shop_Name; }
            set { _Operator_Shop_Name = value; }
        }

        /// <summary>
        /// Copies all nine values, with strings going through their getters, so a null Opr_IP
        /// yields "" in the clone. ProductServiceInfo.Clone calls it once for each entry.
        /// </summary>
        public ProductServiceOprLogInfo Clone() {
            ProductServiceOprLogInfo clone = new ProductServiceOprLogInfo();
            clone.RID = this.RID;
            clone.ProductService_ID = this.ProductService_ID;
            clone.Operator_Code = this.Operator_Code;
            clone.Operator_Name = this.Operator_Name;
            clone.Opr_Desc = this.Opr_Desc;
            clone.Opr_IP = this.Opr_IP;
            clone.Opr_Date = this.Opr_Date;
            clone.Operator_Shop_Code = this.Operator_Shop_Code;
            clone.Operator_Shop_Name = this.Operator_Shop_Name;

            return clone;
        }

    }
}
