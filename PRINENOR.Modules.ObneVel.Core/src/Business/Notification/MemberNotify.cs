/*
 * Turns a member business event into one SMS send record. The caller fills a MessageInfo, directly
 * or through CreateMessage, and BizTransactionNotify copies it into an SMSSendInfo with a single
 * recipient and hands it to SMSSend.Add. An empty notice text sends nothing and a rejected send
 * becomes an exception. ignoreError decides whether any failure reaches the caller or is dropped.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;
using PRINENOR.Modules.ObneVel.Core.Business.SMS;
using SMSSendReason = PRINENOR.Modules.ObneVel.Core.Enums.SMSSendReason;

namespace PRINENOR.Modules.ObneVel.Core.Business.Notification
{
    public class MemberNotify
    {
        public static void BizTransactionNotify(MessageInfo message, bool ignoreError)
        {
            try
            {
                // Null or empty content returns before anything is built or sent, whatever
                // ignoreError is.
                if (string.IsNullOrEmpty(message.NotifyContent))
                {
                    return;
                }

                // The reason set below is BizNotify formatted with "d", which gives the enum's
                // numeric value as text rather than its name.
                var entity = new SMSSendInfo();
                var smsSendObj = new SMSSend();

                entity.Shop_Code = message.ShopCode;
                entity.Shop_Name = message.ShopName;

                //消息提示理由：业务通知类
                entity.Send_Reason = SMSSendReason.BizNotify.ToString("d");
                entity.Send_Count = 1; //发送条数: 短信条数
                // The notify time serves both as the planned send time and, below, as the operate
                // date.
                entity.Planning_Send_Date = message.NotifyDateTime;
                entity.SMS_Content = message.NotifyContent; //发送短信内容

                entity.Operator_Code = message.OperatorCode;
                entity.Operator_Name = message.OperatorName;
                entity.Operate_Date = message.NotifyDateTime;

                // Exactly one recipient, built from the member fields of the message.
                entity.SendItems = new List<SMSSendItemInfo>() { 
                    new SMSSendItemInfo() {
                        CardNo = message.MemberCardNo,
                        MemberID = message.MemberID,
                        MobileNo = message.MemberMobileNo,
                        Name = message.MemberName
                     } 
                };

                string errorMsg = null;
                //发送短信
                if (!smsSendObj.Add(entity, out errorMsg))
                {
                    // A false result from Add becomes an exception carrying its errorMsg, so it
                    // takes the same path through the catch as any other failure.
                    throw new Exception("短信通知失败：" + errorMsg);
                }
            }
            catch (Exception ex)
            {
                // With ignoreError true every failure is dropped, including one caused by a null
                // message; otherwise it is rethrown with the method path prefixed and only the
                // message kept.
                if (!ignoreError)
                {
                    throw new Exception("Business.Notification.MemberNotify.BizTransactionNotify() : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Plain data carrier for one notification; nothing here validates its values.
        /// </summary>
        public class MessageInfo
        {
            /// <summary>
            /// 商铺Code
            /// </summary>
            public string ShopCode { get; set; }
            /// <summary>
            /// 商铺名称
            /// </summary>
            public string ShopName { get; set; }
            /// <summary>
            /// 操作员编码
            /// </summary>
            public string OperatorCode { get; set; }
            /// <summary>
            /// 操作员名称
            /// </summary>
            public string OperatorName { get; set; }
            /// <summary>
            /// 通知操作时间
            /// </summary>
            public DateTime NotifyDateTime { get; set; }
            /// <summary>
            /// 通知内容
            /// </summary>
            public string NotifyContent { get; set; }

            public string MemberID { get; set; }
            public string MemberName { get; set; }
            public string MemberCardNo { get; set; }
            public string MemberMobileNo { get; set; }

            /// <summary>
            /// Positional factory that sets every property. Nine of its ten parameters are strings,
            /// so swapped arguments still compile.
            /// </summary>
            public static MessageInfo CreateMessage(string shopCode, string shopName,
                                                    string operatorCode, string operatorName,
                                                    DateTime notifyDateTime, string notifyContent,
                                                    string memberID, string memberName, 
                                                    string memberCardNo, string memberMobileNo)
            {
                var message = new MessageInfo()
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
