/*
 * Holds one consumed line of a MemberConsumeTransactionInfo, with decimal amounts, text
 * descriptors and a list of MemberConsumeItemDeviceIDInfo records. The string getters turn a
 * stored null into string.Empty, and the DeviceIDs getter builds an empty list on first read, so
 * callers can read every member without null checks. Clone makes a deep copy: it copies the scalar
 * values and clones each device record into a fresh list, so editing the copy's list or its
 * records leaves the source untouched.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    [Serializable]
    public class MemberConsumeItemInfo
    {
        /// <summary>
        /// RID and MasterID default to 0 until set, and nothing here links MasterID to any other
        /// object.
        /// </summary>
        private int _RID;
        private int _MasterID;
        private string _Item_Type;
        private string _Item_Code;
        private string _Item_Name;
        private string _Item_SpecCode;
        private string _Item_Spec;
        private string _Unit;
        /// <summary>
        /// The five decimal amounts default to 0 and are stored exactly as set; none is derived
        /// from or checked against another.
        /// </summary>
        private decimal _Price;
        private decimal _Quantity;
        private decimal _Costs;
        private decimal _Charges;
        private decimal _Discounts;
        private string _Discount_Desc;
        private string _Waiter_Code;
        private string _Waiter_Name;
        /// <summary>
        /// This field stays null until DeviceIDs is first read or set.
        /// </summary>
        private List<MemberConsumeItemDeviceIDInfo> _DeviceIDs;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        public int MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }
        public string Item_Type
        {
            // A null is stored as given but read back as string.Empty, so the field can hold null
            // while every read sees an empty string.
            get { return _Item_Type == null ? string.Empty : _Item_Type; }
            set { _Item_Type = value; }
        }
        public string Item_Code
        {
            get { return _Item_Code == null ? string.Empty : _Item_Code; }
            set { _Item_Code = value; }
        }
        public string Item_Name
        {
            get { return _Item_Name == null ? string.Empty : _Item_Name; }
            set { _Item_Name = value; }
        }
        public string Item_SpecCode
        {
            get { return _Item_SpecCode == null ? string.Empty : _Item_SpecCode; }
            set { _Item_SpecCode = value; }
        }
        public string Item_Spec
        {
            get { return _Item_Spec == null ? string.Empty : _Item_Spec; }
            set { _Item_Spec = value; }
        }
        public string Unit
        {
            get { return _Unit == null ? string.Empty : _Unit; }
            set { _Unit = value; }
        }
        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        public decimal Costs
        {
            get { return _Costs; }
            set { _Costs = value; }
        }
        public decimal Charges
        {
            get { return _Charges; }
            set { _Charges = value; }
        }
        public decimal Discounts
        {
            get { return _Discounts; }
            set { _Discounts = value; }
        }
        public string Discount_Desc
        {
            get { return _Discount_Desc == null ? string.Empty : _Discount_Desc; }
            set { _Discount_Desc = value; }
        }
        public string Waiter_Code
        {
            get { return _Waiter_Code == null ? string.Empty : _Waiter_Code; }
            set { _Waiter_Code = value; }
        }
        public string Waiter_Name
        {
            get { return _Waiter_Name == null ? string.Empty : _Waiter_Name; }
            set { _Waiter_Name = value; }
        }
        public List<MemberConsumeItemDeviceIDInfo> DeviceIDs
        {
            get
            {
                // Reading has a side effect: the first read stores a new empty list, and after
                // DeviceIDs is set to null the next read stores another one, so callers can add to
                // the returned list directly.
                if (_DeviceIDs == null)
                    _DeviceIDs = new List<MemberConsumeItemDeviceIDInfo>();
                return _DeviceIDs;
            }
            set { _DeviceIDs = value; }
        }

        public MemberConsumeItemInfo Clone()
        {
            MemberConsumeItemInfo info = new MemberConsumeItemInfo();
            info.RID = this.RID;
            info.MasterID = this.MasterID;
            // String values pass through the getters, so any null field in the source becomes
            // string.Empty in the copy; when nulls are present, the copy does not match the source
            // field for field.
            info.Item_Type = this.Item_Type;
            info.Item_Code = this.Item_Code;
            info.Item_Name = this.Item_Name;
            info.Item_SpecCode = this.Item_SpecCode;
            info.Item_Spec = this.Item_Spec;
            info.Unit = this.Unit;
            info.Price = this.Price;
            info.Quantity = this.Quantity;
            info.Costs = this.Costs;
            info.Charges = this.Charges;
            info.Discounts = this.Discounts;
            info.Discount_Desc = this.Discount_Desc;
            info.Waiter_Code = this.Waiter_Code;
            info.Waiter_Name = this.Waiter_Name;
            List<MemberConsumeItemDeviceIDInfo> list = new List<MemberConsumeItemDeviceIDInfo>();
            // Reading this.DeviceIDs here creates an empty list on the source if none existed, and
            // a null entry inside the list makes item.Clone() throw NullReferenceException.
            foreach (MemberConsumeItemDeviceIDInfo item in this.DeviceIDs)
            {
                list.Add(item.Clone());
            }
            // Assigning a new list, rather than the source list, keeps the two objects from
            // sharing device records.
            info.DeviceIDs = list;
            return info;
        }
    }
}
