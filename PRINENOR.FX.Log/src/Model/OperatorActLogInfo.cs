/*
 * Plain data holder for one operator action log record: every property only reads or writes its
 * private field, with no validation, so values, including null strings, pass through unchanged.
 */
using System;

namespace PRINENOR.FX.Log.Model
{
    public class OperatorActLogInfo
    {
        /// <summary>
        /// Defaults to 0 until set, like _login_ID.
        /// </summary>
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
        /// Kept as long, the same type as OperatorLoginLogInfo.RID.
        /// </summary>
        private long _login_ID;

        /// <summary>
        /// 登录系统日志ID
        /// </summary>
        public long Login_ID
        {
            set { _login_ID = value; }
            get { return _login_ID; }
        }

        private string _systemName;

        /// <summary>
        /// 功能模块
        /// </summary>
        public string SystemName
        {
            set { _systemName = value; }
            get { return _systemName; }
        }

        private string _act_Summary;

        /// <summary>
        /// 操作摘要
        /// </summary>
        public string Act_Summary
        {
            set { _act_Summary = value; }
            get { return _act_Summary; }
        }

        private string _act_Detail;

        /// <summary>
        /// 详细操作
        /// </summary>
        public string Act_Detail
        {
            set { _act_Detail = value; }
            get { return _act_Detail; }
        }

        /// <summary>
        /// Nullable, so an entry can carry no time; it stays null until set, unlike the long
        /// fields, which default to 0.
        /// </summary>
        private DateTime? _act_DateTime;

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime? Act_DateTime
        {
            set { _act_DateTime = value; }
            get { return _act_DateTime; }
        }

        /// <summary>
        /// Held as free text; the setter does not check the address format.
        /// </summary>
        private string _act_IP;

        /// <summary>
        /// 终端IP
        /// </summary>
        public string Act_IP
        {
            set { _act_IP = value; }
            get { return _act_IP; }
        }

        /// <summary>
        /// Any string is accepted; no set of allowed categories is enforced here.
        /// </summary>
        private string _act_Type;

        /// <summary>
        /// 操作类别
        /// </summary>
        public string Act_Type
        {
            set { _act_Type = value; }
            get { return _act_Type; }
        }

        /// <summary>
        /// Operator code and name are stored separately, and nothing keeps them consistent with
        /// each other.
        /// </summary>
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
    }
}
