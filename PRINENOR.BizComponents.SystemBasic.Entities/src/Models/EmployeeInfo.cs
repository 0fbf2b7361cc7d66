/*
 * Serializable employee record with no behaviour; codes, flags and status are plain strings and
 * the two dates are non-nullable DateTime values, so nothing here checks or converts what callers
 * store.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// EmployeeInfo
    /// </summary>
    [Serializable]
    public class EmployeeInfo
    {
        public string Employee_Code { get; set; }
        public string Employee_Name { get; set; }
        public string Sex { get; set; }
        /// <summary>
        /// Non-nullable, so an unknown birth date cannot be null; a value never assigned reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime BirthDate { get; set; }
        public string IDCardNo { get; set; }
        public string MobileNo { get; set; }
        public string Contact_Address { get; set; }
        public string Dept_Code { get; set; }
        public string Duty_Code { get; set; }
        public string Remark { get; set; }
        public string Shop_Code { get; set; }
        public string Status { get; set; }
        public DateTime Create_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        /// <summary>
        /// Is_SysDefine and Is_Show are strings rather than bool, so any value passes through
        /// unchanged and unchecked.
        /// </summary>
        public string Is_SysDefine { get; set; }
        public string Is_Show { get; set; }
        public string Input_Code { get; set; }
        public string Type_Code { get; set; }
    }
}
