/*
 * Serves SMS notification templates kept by the data-access SMSTemplate. Each static property
 * passes its SMSTemplateKey to GetTemplateContent, which reads the current text for that key.
 * Nothing is cached in this class, so every property read creates a fresh data-access object and
 * asks again. Text changed through UpdateTemplate is therefore never held stale here.
 * UpdateTemplate and GetAllTemplateDataList likewise build a new data-access object per call and
 * return its result unchanged. Errors from the data layer are rethrown as plain Exceptions
 * carrying a "Business.SMSTemplate." method prefix before the original message.
 */
using System;
using System.Data;
using System.Web;

using PRINENOR.Modules.Membershop.Core.DataAccess.Notification;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.Business.Notification
{
    /// <summary>
    /// 短信通知/提醒的模板业务实现
    /// </summary>
    public class SMSTemplate
    {
        private const string CODE_PATH = "Business.SMSTemplate.";

        #region 属性

        /// <summary>
        /// 会员补卡通知
        /// </summary>
        public static string MEMBER_CHANGECARD_NOTIFICATION_MSG
        {
            // Every property below follows this pattern: the getter supplies only its key, and a
            // failing lookup surfaces through GetTemplateContent's error handling rather than as
            // an empty string.
            get { return GetTemplateContent(SMSTemplateKey.MEMBER_CHANGECARD_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 会员升级、降级通知（等级变更）
        /// </summary>
        public static string MEMBER_CHANGELEVEL_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.MEMBER_CHANGELEVEL_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 会员升级、降级通知（等级消费升级）
        /// </summary>
        public static string MEMBER_LEVELUPGRADE_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.MEMBER_LEVELUPGRADE_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 会员卡挂失通知
        /// </summary>
        public static string MEMBER_FREEZE_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.MEMBER_FREEZE_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 会员卡解除挂失通知
        /// </summary>
        public static string MEMBER_UNFREEZE_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.MEMBER_UNFREEZE_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 钱包充值通知
        /// </summary>
        public static string WALLETCHARGE_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.WALLETCHARGE_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 钱包提现通知
        /// </summary>
        public static string WALLETWITHDRAW_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.WALLETWITHDRAW_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 消费通知
        /// </summary>
        public static string CONSUMECHARGE_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.CONSUMECHARGE_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 消费划次（计次卡划次消费）
        /// </summary>
        public static string CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 消费划次（现金余额折算划次消费）
        /// </summary>
        public static string CONSUME_POINT_CHARGE_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.CONSUME_POINT_CHARGE_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 消费通知（简易消费）
        /// </summary>
        public static string CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 赠送计费项目通知
        /// </summary>
        public static string DONATE_CHARGEITEM_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.DONATE_CHARGEITEM_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 赠送礼品通知
        /// </summary>
        public static string DONATE_GIFT_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.DONATE_GIFT_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 赠送积分通知
        /// </summary>
        public static string DONATE_POINT_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.DONATE_POINT_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 赠送代金券通知
        /// </summary>
        public static string DONATE_VOUCHER_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.DONATE_VOUCHER_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 积分礼品兑换通知
        /// </summary>
        public static string GIFTEXCHANGE_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.GIFTEXCHANGE_NOTIFICATION_MSG); }
        }

        /// <summary>
        /// 服务到期通知
        /// </summary>
        public static string SERVICEEXPIRE_NOTIFICATION_MSG
        {
            get { return GetTemplateContent(SMSTemplateKey.SERVICEEXPIRE_NOTIFICATION_MSG); }
        }
        #endregion

        /// <summary>
        /// 更新短信模板
        /// </summary>
        public static bool UpdateTemplate(string templateKey,string templateValue)
        {
            try
            {
                // A new data-access object per call means no state is kept between updates.
                PRINENOR.Modules.Membershop.Core.DataAccess.Notification.SMSTemplate smsTemplateObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Notification.SMSTemplate();
                // Returns the data layer's bool as is. This method does not itself check whether
                // the key exists or whether the value is empty, so an empty templateValue is
                // passed on.
                return smsTemplateObj.UpdateTemplate(templateKey, templateValue);

            }
            catch (Exception ex)
            {
                // Wrapping keeps only ex.Message, so callers see a plain Exception and lose the
                // original exception type and stack trace.
                throw new Exception("Business.SMSTemplate.UpdateTemplate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新短信模板
        /// </summary>
        public static bool UpdateTemplate(string templateKey, string templateValue,string templateID)
        {
            try
            {
                PRINENOR.Modules.Membershop.Core.DataAccess.Notification.SMSTemplate smsTemplateObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Notification.SMSTemplate();
                // Passes templateID through as well. How the key and the id are matched is decided
                // by the data layer.
                return smsTemplateObj.UpdateTemplate(templateKey, templateValue, templateID);
            }
            catch (Exception ex)
            {
                throw new Exception("Business.SMSTemplate.UpdateTemplate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取短信全部模板列表
        /// </summary>
        public static DataTable GetAllTemplateDataList()
        {
            try
            {
                PRINENOR.Modules.Membershop.Core.DataAccess.Notification.SMSTemplate smsTemplateObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Notification.SMSTemplate();
                // Returns the whole template table from the data layer, for listing all templates
                // rather than looking up one key.
                return smsTemplateObj.GetAllTemplateDataList();
            }
            catch (Exception ex)
            {
                throw new Exception("Business.SMSTemplate.GetAllTemplateDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据短信模板Key值，获取模板内容
        /// </summary>
        /// <param name="templateKey">模板Key</param>
        private static string GetTemplateContent(string templateKey)
        {
            try
            {
                // The empty initial value is always overwritten, because C# requires the called
                // method to assign its out argument before returning. The result is exactly what
                // the data layer wrote.
                string templateContent = string.Empty;
                PRINENOR.Modules.Membershop.Core.DataAccess.Notification.SMSTemplate smsTemplateObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Notification.SMSTemplate();
                smsTemplateObj.GetTemplateContent(templateKey, out templateContent);

                return templateContent;
            }
            catch (Exception ex)
            {
                // Failures in creating the data-access object and failures in the lookup both land
                // here, so a property getter can throw.
                throw new Exception("Business.SMSTemplate.GetTemplateContent(...):" + ex.Message);
            }
        }
    }
}
