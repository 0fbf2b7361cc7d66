/*
 * Builds a one-recipient SMS send order from a member notification and passes it to SMSSend.Add.
 * BizTransactionNotify copies shop, operator, time and content from a MessageInfo into an
 * SMSSendInfo header, then attaches one SMSSendItemInfo for the member. Empty content ends the
 * call with nothing sent. Any failure, including Add reporting false, reaches one catch, which
 * rethrows unless ignoreError is true. MessageInfo.CreateMessage fills all ten message fields in
 * one call.
 */
using System;
using System.Collections.Generic;

using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.SMS;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using SMSSendReason = PRINENOR.Modules.Membershop.Core.Enums.SMS.SMSSendReason;
namespace PRINENOR.Modules.Membershop.Core.Business.Notification
{
    /// <summary>
    /// 会员消费通知
    /// </summary>
    public class MemberNotify
    {
        /// <summary>
        /// 会员业务交易通知短信
        /// </summary>
        /// <param name="message">短信参数消息实体</param>
        /// <param name="SMSInterfaceID">调用短信接口编号</param>
        /// <param name="SMSInterfaceName">调用短信接口名称</param>
        /// <param name="SendStatus">SMS_Send_Item 发送状态</param>
        /// <param name="ignoreError">是否忽略异常</param>
        public static void BizTransactionNotify(MessageInfo message, string SMSInterfaceID, string SMSInterfaceName, string SendStatus, bool ignoreError)
        {
            try
            {
                // Null or empty content returns quietly without building a send record; a null
                // message throws here instead and goes through the catch below.
                if (string.IsNullOrEmpty(message.NotifyContent))
                    return;

                SMSSendInfo sendEntity = new SMSSendInfo();
                SMSSend smsSendObj = new SMSSend();

                //1.短信发送单信息
                sendEntity.SMS_Interface_ID = SMSInterfaceID;
                sendEntity.SMS_Interface_Name = SMSInterfaceName;
                sendEntity.Shop_Code = message.ShopCode;
                sendEntity.Shop_Name = message.ShopName;
                // The "d" format stores the enum's numeric value as text, not its member name.
                sendEntity.Send_Reason = SMSSendReason.BizNotify.ToString("d");
                // Kept at 1 because exactly one send item is attached below.
                sendEntity.Send_Count = 1;                 //短信条数

                // The planned send time and the operate time both come from NotifyDateTime.
                sendEntity.Planning_Send_Date = message.NotifyDateTime;
                sendEntity.SMS_Content = message.NotifyContent;
                sendEntity.Operator_Code = message.OperatorCode;
                sendEntity.Operator_Name = message.OperatorName;
                sendEntity.Operate_Date = message.NotifyDateTime;

                //2.短信发送明细信息
                sendEntity.SendItems = new List<SMSSendItemInfo>()
                {
                    //一个会员发送一条短信
                    new SMSSendItemInfo()
                    {
                        // The item copies the member's identity and content; Send_Status is passed
                        // through from the caller unchanged.
                        CardNo = message.MemberCardNo,
                        MemberID = message.MemberID,
                        MobileNo = message.MemberMobileNo,
                        Name = message.MemberName,
                        Planning_Send_Date = message.NotifyDateTime,
                        SMS_Content = message.NotifyContent,
                        Send_Status = SendStatus
                    }
                };

                //3.短信发送
                string errorMsg;
                // A false result from Add becomes an exception, so both failure paths meet the
                // same catch.
                if (!smsSendObj.Add(sendEntity, out errorMsg))
                {
                    throw new Exception("短信通知失败：" + errorMsg);
                }
            }
            catch (Exception ex)
            {
                // With ignoreError true, every failure is swallowed, including a null message and
                // the exception thrown above, and the caller gets no sign of it.
                if (!ignoreError)
                {
                    // Only the inner message is kept; the original exception type and stack trace
                    // are dropped.
                    throw new Exception("Business.Notification.MemberNotify.BizTransactionNotify() : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 会员通知消息实体
        /// </summary>
        public class MessageInfo
        {
            public string ShopCode { get; set; }
            public string ShopName { get; set; }
            public string OperatorCode { get; set; }
            public string OperatorName { get; set; }
            public DateTime NotifyDateTime { get; set; }
            public string NotifyContent { get; set; }

            //会员信息（尽量用来判定会员是谁，使用方便）
            public string MemberID { get; set; }
            public string MemberName { get; set; }
            public string MemberCardNo { get; set; }
            public string MemberMobileNo { get; set; }

            /// <summary>
            /// 创建会员通知消息实体
            /// </summary>
            public static MessageInfo CreateMessage(string shopCode, string shopName, string operatorCode, string operatorName,
                DateTime notifyDateTime, string notifyContent, string memberID, string memberName, string memberCardNo, string memberMobileNo)
            {
                // No value is checked, so nulls and empty strings are stored exactly as passed.
                MessageInfo message = new MessageInfo()
                {
                    ShopCode = shopCode,
                    ShopName = shopName,
                    OperatorCode = operatorCode,
                    OperatorName = operatorName,
                    NotifyDateTime = notifyDateTime,
                    NotifyContent = notifyContent,
                    MemberID = memberID,
                    MemberName = memberName,
                    MemberCardNo = memberCardNo,
                    MemberMobileNo = memberMobileNo
                };
                return message;
            }
        }
    }
}
