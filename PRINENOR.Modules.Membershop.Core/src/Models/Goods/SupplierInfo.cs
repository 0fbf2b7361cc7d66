/*
 * Holds a supplier's code, name, input code, status and shop code as serializable string
 * properties. Each getter returns "" when its field is null, so no property ever reads as null.
 * The class has no numeric key, and nothing here checks any value. Clone copies every property
 * into a new instance through the public getters and setters.
 */
using System;
using PRINENOR.FX;
/// <summary>
///供应商基本信息
/// </summary>
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    ///供应商基本信息
    /// </summary>
    [Serializable]
    public class SupplierInfo
    {
        /// <summary>
        /// 供应商编码
        /// </summary>
        private String _Supplier_Code;
        /// <summary>
        /// 供应商编码
        /// </summary>
        public String Supplier_Code
        {
            get
            {
                // The supplier code is the only identifier in this class; nothing here checks that
                // it is unique or non-empty.
                if (this._Supplier_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Supplier_Code;
                }
            }
            set
            {
                this._Supplier_Code = value;
            }
        }
        /// <summary>
        /// 供应商名称
        /// </summary>
        private String _Supplier_Name;
        /// <summary>
        /// 供应商名称
        /// </summary>
        public String Supplier_Name
        {
            get
            {
                if (this._Supplier_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Supplier_Name;
                }
            }
            set
            {
                this._Supplier_Name = value;
            }
        }
        /// <summary>
        /// 助记码
        /// </summary>
        private String _Input_Code;
        /// <summary>
        /// 助记码
        /// </summary>
        public String Input_Code
        {
            get
            {
                // Stored as given, with no derivation from Supplier_Name.
                if (this._Input_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Input_Code;
                }
            }
            set
            {
                this._Input_Code = value;
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        private String _Status;
        /// <summary>
        /// 状态
        /// </summary>
        public String Status
        {
            get
            {
                // Free text with no values defined here; an unset status reads as "".
                if (this._Status == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Status;
                }
            }
            set
            {
                this._Status = value;
            }
        }
        /// <summary>
        /// 店铺编码
        /// </summary>
        private String _Shop_Code;
        /// <summary>
        /// 店铺编码
        /// </summary>
        public String Shop_Code
        {
            get
            {
                // Free text; nothing links it to the shop fields held by other records.
                if (this._Shop_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Shop_Code;
                }
            }
            set
            {
                this._Shop_Code = value;
            }
        }

        /// <summary>
        /// Returns a new, separate supplier with every property copied; because the getters map
        /// null to "", the copy's fields hold "" where the source's held null.
        /// </summary>
        public SupplierInfo Clone()
        {
            SupplierInfo result = new SupplierInfo();

            result.Supplier_Code = this.Supplier_Code;
            result.Supplier_Name = this.Supplier_Name;
            result.Input_Code = this.Input_Code;
            result.Status = this.Status;
            result.Shop_Code = this.Shop_Code;

            return result;
        }
    }
}
