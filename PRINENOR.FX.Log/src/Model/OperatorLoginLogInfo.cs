/*
 * Plain data holder for one operator login log record, pairing the operator, time, IP, system and
 * shop of a login; properties only read and write their private fields, with no validation and no
 * defaults beyond the type's own.
 */
using System;

namespace PRINENOR.FX.Log.Model
{
    public class OperatorLoginLogInfo
    {
        private long _rID;

        /// <summary>
        /// Number
        /// </summary>
        public long RID
        {
            set { _rID = value; }
            get { return _rID; }
        }

        /// <summary>
        /// An int, narrower than the long RID; 0 until set.
        /// </summary>
        private int _operator_ID;

        /// <summary>
        /// 操作员ID
        /// </summary>
        public int Operator_ID
        {
            set { _operator_ID = value; }
            get { return _operator_ID; }
        }

        private string _operator_Code;

        /// <summary>
        /// 操作员编号
        /// </summary>
        public string Operator_Code
        {
            set { _operator_Code = value; }
            get { return _operator_Code; }
        }

        private string _operator_Name;

        /// <summary>
        /// 操作员名称
        /// </summary>
        public string Operator_Name
        {
            set { _operator_Name = value; }
            get { return _operator_Name; }
        }

        /// <summary>
        /// Nullable, so a record may lack a login time; it stays null until assigned.
        /// </summary>
        private DateTime? _login_DateTime;

        /// <summary>
        /// 登录日期
        /// </summary>
        public DateTime? Login_DateTime
        {
            set { _login_DateTime = value; }
            get { return _login_DateTime; }
        }

        /// <summary>
        /// Stored as given; its format is not checked.
        /// </summary>
        private string _login_IP;

        /// <summary>
        /// 登录IP
        /// </summary>
        public string Login_IP
        {
            set { _login_IP = value; }
            get { return _login_IP; }
        }

        /// <summary>
        /// Free text; nothing here checks it against known system names.
        /// </summary>
        private string _login_System;

        /// <summary>
        /// 登录的系统名称
        /// </summary>
        public string Login_System
        {
            set { _login_System = value; }
            get { return _login_System; }
        }

        /// <summary>
        /// Shop code and name are set independently, so a record can hold a code whose name is
        /// missing or does not match.
        /// </summary>
        private string _login_Shop_Code;

        /// <summary>
        /// 登录的门店编号
        /// </summary>
        public string Login_Shop_Code
        {
            set { _login_Shop_Code = value; }
            get { return _login_Shop_Code; }
        }

        private string _login_Shop_Name;

        /// <summary>
        /// 登录的门店名称
        /// </summary>
        public string Login_Shop_Name
        {
            set { _login_Shop_Name = value; }
            get { return _login_Shop_Name; }
        }
    }
}
