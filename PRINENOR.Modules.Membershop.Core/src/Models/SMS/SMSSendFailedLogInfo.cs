/*
 * Holds one record of a text message that failed to send: the interface that sent it, the numbers
 * it went to, its text, when it was sent and why it failed. Each string property returns an empty
 * string in place of null. Clone builds a new instance through those getters, so a copy never
 * holds null strings even where the source does. Every field is a value type or a string, so the
 * copy shares nothing mutable with the source.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.SMS
{
    /// <summary>
    /// 短信发送失败日志实体
    /// </summary>
    [Serializable()]
    public class SMSSendFailedLogInfo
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

        private string _Interface_ID;
        /// <summary>
        /// 接口号
        /// </summary>
        public string Interface_ID
        {
            // A null backing field reads as string.Empty, so callers can call Length or Split on
            // the result without a null check. Assigning null is still accepted and stored as
            // null.
            get { return _Interface_ID == null ? string.Empty : _Interface_ID; }
            set { _Interface_ID = value; }
        }

        private string _Interface_Name;
        /// <summary>
        /// 接口名称
        /// </summary>
        public string Interface_Name
        {
            get { return _Interface_Name == null ? string.Empty : _Interface_Name; }
            set { _Interface_Name = value; }
        }

        private string _MobileNos;
        /// <summary>
        /// 短信发送手机号码
        /// </summary>
        /// <remarks>多个号码以半角逗号分隔</remarks>
        public string MobileNos
        {
            get { return _MobileNos == null ? string.Empty : _MobileNos; }
            set { _MobileNos = value; }
        }

        private string _SMS_Content;
        /// <summary>
        /// 短信内容
        /// </summary>
        public string SMS_Content
        {
            get { return _SMS_Content == null ? string.Empty : _SMS_Content; }
            set { _SMS_Content = value; }
        }

        private DateTime _Send_Date;
        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime Send_Date
        {
            // If never assigned, this keeps the struct default, DateTime.MinValue.
            get { return _Send_Date; }
            set { _Send_Date = value; }
        }

        private string _Failed_Reason;
        /// <summary>
        /// 发送失败原因
        /// </summary>
        public string Failed_Reason
        {
            get { return _Failed_Reason == null ? string.Empty : _Failed_Reason; }
            set { _Failed_Reason = value; }
        }

        /// <summary>
        /// 复制实体
        /// </summary>
        public SMSSendFailedLogInfo Clone()
        {
            SMSSendFailedLogInfo item = new SMSSendFailedLogInfo();
            // Copies go through the getters. A source whose _Failed_Reason is null therefore gives
            // a clone whose _Failed_Reason holds an empty string, though both read the same.
            item.RID = this.RID;
            item.Interface_ID = this.Interface_ID;
            item.Interface_Name = this.Interface_Name;
            item.MobileNos = this.MobileNos;
            item.SMS_Content = this.SMS_Content;
            item.Send_Date = this.Send_Date;
            item.Failed_Reason = this.Failed_Reason;
            return item;
        }
    }
}
