/*
 * Holds a contact category as five string properties covering its code, name, system-defined
 * marker, shop code and status. Reads turn null into string.Empty and writes keep what is given.
 * Clone makes an independent copy by reading through those properties, so null fields become empty
 * strings in the copy.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.SMS
{
    /// <summary>
    /// Because the class is serializable, field-based serializers can write it out, and they see
    /// the raw null in an unset field rather than the string.Empty its property reports.
    /// </summary>
    [Serializable]
    public  class SMSTelBookContactCategoryInfo
    {
        /// <summary>
        /// 表SMSTelBookContactCategory主键Category_Code 对应实体属性
        /// </summary>
        private string _Category_Code;
        
        /// <summary>
        /// 表SMSTelBookContactCategory字段Category_Name 对应实体属性
        /// </summary>
        private string _Category_Name;

        /// <summary>
        /// 表SMSTelBookContactCategory字段Is_SysDefine 对应实体属性
        /// </summary>
        private string _Is_SysDefine;

        /// <summary>
        /// 表SMSTelBookContactCategory字段Shop_Code 对应实体属性
        /// </summary>
        private string _Shop_Code;

        /// <summary>
        /// 表SMSTelBookContactCategory字段Status 对应实体属性
        /// </summary>
        private string _Status;

        /// <summary>
        /// 表SMSTelBookContactCategory对应SMSTelBookContactCategoryInfo实体操作
        /// </summary>
        public SMSTelBookContactCategoryInfo()
        {
        }

        /// <summary>
        /// 表SMSTelBookContactCategory对应SMSTelBookContactCategoryInfo的Category_Code
        /// </summary>
        public string Category_Code
        {
            // An unassigned code reads as string.Empty, so a comparison such as Category_Code ==
            // other.Category_Code treats two unset codes as equal.
            get
            {
                if (_Category_Code == null)
                {
                    return string.Empty;
                }
                return _Category_Code;
            }
            set
            {
               _Category_Code = value;
            }
        }

        /// <summary>
        /// 表SMSTelBookContactCategory对应SMSTelBookContactCategoryInfo的Category_Name
        /// </summary>
        public string Category_Name
        {
            get
            {
                if (_Category_Name == null)
                {
                    return string.Empty;
                }
                return _Category_Name;
            }
            set
            {
               _Category_Name = value;
            }
        }

        /// <summary>
        /// 表SMSTelBookContactCategory对应SMSTelBookContactCategoryInfo的Is_SysDefine
        /// </summary>
        public string Is_SysDefine
        {
            // This is a string, not a bool, and the code does no parsing, so any text is accepted
            // and an unset value reads as string.Empty.
            get
            {
                if (_Is_SysDefine == null)
                {
                    return string.Empty;
                }
                return _Is_SysDefine;
            }
            set
            {
               _Is_SysDefine = value;
            }
        }

        /// <summary>
        /// 表SMSTelBookContactCategory对应SMSTelBookContactCategoryInfo的Shop_Code
        /// </summary>
        public string Shop_Code
        {
            // The shop code is held independently of Is_SysDefine; the class neither ties a
            // category to a shop nor checks the two together.
            get
            {
                if (_Shop_Code == null)
                {
                    return string.Empty;
                }
                return _Shop_Code;
            }
            set
            {
               _Shop_Code = value;
            }
        }

        /// <summary>
        /// 表SMSTelBookContactCategory对应SMSTelBookContactCategoryInfo的Status
        /// </summary>
        public string Status
        {
            get
            {
                if (_Status == null)
                {
                    return string.Empty;
                }
                return _Status;
            }
            set
            {
               _Status = value;
            }
        }

        /// <summary>
        /// 克隆表SMSTelBookContactCategory的实体SMSTelBookContactCategoryInfo对象
        /// </summary>
        public SMSTelBookContactCategoryInfo Clone()
        {
            // Builds a new instance from the five current property values; since all of them are
            // strings, the copy can be changed without touching the source. A source with _Status
            // null produces a copy whose _Status is "".
            return new SMSTelBookContactCategoryInfo {Category_Code = Category_Code, Category_Name = Category_Name, Is_SysDefine = Is_SysDefine, Shop_Code = Shop_Code, Status = Status};
        }
    }
}
