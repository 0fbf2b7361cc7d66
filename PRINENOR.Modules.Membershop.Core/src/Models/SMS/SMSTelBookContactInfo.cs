/*
 * Holds a phone book contact as an integer row id plus six string properties for name, mobile
 * number, input code, remark, category code and shop code. String getters report null as
 * string.Empty while setters keep whatever is assigned, and Clone copies through the getters, so
 * the copy holds empty strings where the source held null. Category_Code is a plain string, and no
 * link to a category object is kept or checked.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.SMS
{
    /// <summary>
    /// Field-level serialization of this class carries the raw backing values, so an unset string
    /// goes out as null and an unset RID goes out as 0.
    /// </summary>
    [Serializable]
    public  class SMSTelBookContactInfo
    {
        /// <summary>
        /// 表SMSTelBookContact自增长字段RID 对应实体属性
        /// </summary>
        private int _RID;
        
        /// <summary>
        /// 表SMSTelBookContact字段Contact_Name 对应实体属性
        /// </summary>
        private string _Contact_Name;
        
        /// <summary>
        /// 表SMSTelBookContact字段MobileNo 对应实体属性
        /// </summary>
        private string _MobileNo;
        
        /// <summary>
        /// 表SMSTelBookContact字段Input_Code 对应实体属性
        /// </summary>
        private string _Input_Code;
        
        /// <summary>
        /// 表SMSTelBookContact字段Remark 对应实体属性
        /// </summary>
        private string _Remark;
        
        /// <summary>
        /// 表SMSTelBookContact字段Category_Code 对应实体属性
        /// </summary>
        private string _Category_Code;
        
        /// <summary>
        /// 表SMSTelBookContact字段Shop_Code 对应实体属性
        /// </summary>
        private string _Shop_Code;

        /// <summary>
        /// 表SMSTelBookContact对应SMSTelBookContactInfo实体操作
        /// </summary>
        public SMSTelBookContactInfo()
        {
        }

        /// <summary>
        /// 表SMSTelBookContact对应SMSTelBookContactInfo的RID
        /// </summary>
        public int RID
        {
            // An unset id reads 0, the int default, and at this level nothing tells "not yet
            // assigned" apart from a real id of 0.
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
        /// 表SMSTelBookContact对应SMSTelBookContactInfo的Contact_Name
        /// </summary>
        public string Contact_Name
        {
            get
            {
                if (_Contact_Name == null)
                {
                    return string.Empty;
                }
                return _Contact_Name;
            }
            set
            {
               _Contact_Name = value;
            }
        }

        /// <summary>
        /// 表SMSTelBookContact对应SMSTelBookContactInfo的MobileNo
        /// </summary>
        public string MobileNo
        {
            // The number is kept as text, so leading zeros or a plus sign survive; no format or
            // length check is made, and null reads as string.Empty.
            get
            {
                if (_MobileNo == null)
                {
                    return string.Empty;
                }
                return _MobileNo;
            }
            set
            {
               _MobileNo = value;
            }
        }

        /// <summary>
        /// 表SMSTelBookContact对应SMSTelBookContactInfo的Input_Code
        /// </summary>
        public string Input_Code
        {
            // Returned exactly as stored; this class does not derive it from Contact_Name or any
            // other property, so it is only ever what a caller assigned.
            get
            {
                if (_Input_Code == null)
                {
                    return string.Empty;
                }
                return _Input_Code;
            }
            set
            {
               _Input_Code = value;
            }
        }

        /// <summary>
        /// 表SMSTelBookContact对应SMSTelBookContactInfo的Remark
        /// </summary>
        public string Remark
        {
            get
            {
                if (_Remark == null)
                {
                    return string.Empty;
                }
                return _Remark;
            }
            set
            {
               _Remark = value;
            }
        }

        /// <summary>
        /// 表SMSTelBookContact对应SMSTelBookContactInfo的Category_Code
        /// </summary>
        public string Category_Code
        {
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
        /// 表SMSTelBookContact对应SMSTelBookContactInfo的Shop_Code
        /// </summary>
        public string Shop_Code
        {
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
        /// 克隆表SMSTelBookContact的实体SMSTelBookContactInfo对象
        /// </summary>
        public SMSTelBookContactInfo Clone()
        {
            // Copies all seven properties into a fresh object; because they are an int and
            // immutable strings, the two objects share nothing mutable afterwards. Trace: a source
            // with RID 7 and _Remark null yields a clone with RID 7 and _Remark "", which a field
            // serializer would show differently.
            return new SMSTelBookContactInfo {RID = RID, Contact_Name = Contact_Name, MobileNo = MobileNo, Input_Code = Input_Code, Remark = Remark, Category_Code = Category_Code, Shop_Code = Shop_Code};
        }
    }
}
