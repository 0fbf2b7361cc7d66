/*
 * Holds one member login record with the member ID and name, the login time, a login system text
 * and an IP text. Clone copies every field into a new instance.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    [Serializable]
    public class MemberLoginLogInfo
    {
        private int _RID;
        private string _MemberID;
        private string _Member_Name;
        /// <summary>
        /// Login_DateTime defaults to DateTime.MinValue until set.
        /// </summary>
        private DateTime _Login_DateTime;
        private string _Login_System;
        /// <summary>
        /// Login_IP is stored as plain text with no format check.
        /// </summary>
        private string _Login_IP;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        public string MemberID
        {
            // A null member ID reads back as string.Empty, as do the other string properties.
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }
        public string Member_Name
        {
            get { return _Member_Name == null ? string.Empty : _Member_Name; }
            set { _Member_Name = value; }
        }
        public DateTime Login_DateTime
        {
            get { return _Login_DateTime; }
            set { _Login_DateTime = value; }
        }
        public string Login_System
        {
            get { return _Login_System == null ? string.Empty : _Login_System; }
            set { _Login_System = value; }
        }
        public string Login_IP
        {
            get { return _Login_IP == null ? string.Empty : _Login_IP; }
            set { _Login_IP = value; }
        }

        public MemberLoginLogInfo Clone()
        {
            // Copying goes through the getters, so null strings on the source become string.Empty
            // on the copy.
            MemberLoginLogInfo info = new MemberLoginLogInfo();
            info.RID = this.RID;
            info.MemberID = this.MemberID;
            info.Member_Name = this.Member_Name;
            info.Login_DateTime = this.Login_DateTime;
            info.Login_System = this.Login_System;
            info.Login_IP = this.Login_IP;
            return info;
        }
    }
}
