/*
 * Reads and edits message templates held in a data store, keyed by text names. Each static
 * property passes its own name as the key to GetTemplateContent, which builds a fresh data-access
 * SMSTemplate and reads the content through an out parameter, so every access is a new store
 * lookup and no value is cached. UpdateTemplate and GetAllTemplateDataList hand their work
 * straight to the same data-access class. Any exception from the store is rethrown as a plain
 * Exception that carries only a method prefix and the inner message.
 */
using System;
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.Business.Notification
{
    /// <summary>
    /// Stored, editable versions of the MessageContentTemplate texts, looked up by the same key
    /// names.
    /// </summary>
    public class SMSTemplate
    {
        private const string CODE_PATH = "Business.SMSTemplate.";

        #region custom props

        /// <summary>
        /// Each property below reads from the store every time it is accessed, so edits made
        /// through UpdateTemplate take effect on the next read. It does not fall back to the
        /// MessageContentTemplate constant.
        /// </summary>
        public static string MEMBER_CHANGECARD_NOTIFICATION_MSG
        {
            get
            {
                // The key literal must match the stored key exactly. Renaming the property leaves
                // the lookup unchanged, but editing this string points it at a different stored
                // entry.
                return GetTemplateContent("MEMBER_CHANGECARD_NOTIFICATION_MSG");
            }
        }


        public static string MEMBER_CHANGELEVEL_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("MEMBER_CHANGELEVEL_NOTIFICATION_MSG");
            }
        }


        public static string MEMBER_FREEZE_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("MEMBER_FREEZE_NOTIFICATION_MSG");
            }
        }


        public static string MEMBER_UNFREEZE_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("MEMBER_UNFREEZE_NOTIFICATION_MSG");
            }
        }


        public static string WALLETCHARGE_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("WALLETCHARGE_NOTIFICATION_MSG");
            }
        }


        public static string WALLETWITHDRAW_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("WALLETWITHDRAW_NOTIFICATION_MSG");
            }
        }


        public static string CONSUMECHARGE_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("CONSUMECHARGE_NOTIFICATION_MSG");
            }
        }


        public static string CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG");
            }
        }


        public static string CONSUME_POINT_CHARGE_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("CONSUME_POINT_CHARGE_NOTIFICATION_MSG");
            }
        }


        public static string CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG");
            }
        }


        public static string DONATE_CHARGEITEM_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("DONATE_CHARGEITEM_NOTIFICATION_MSG");
            }
        }


        public static string DONATE_GIFT_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("DONATE_GIFT_NOTIFICATION_MSG");
            }
        }


        public static string DONATE_POINT_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("DONATE_POINT_NOTIFICATION_MSG");
            }
        }


        public static string DONATE_VOUCHER_NOTIFICATION_MSG
        {
            get
            {
                return GetTemplateContent("DONATE_VOUCHER_NOTIFICATION_MSG");
            }
        }


        public static string GIFTEXCHANGE_NOTIFICATION_MSG
        {
            get
            {
                // Like each property above, this getter throws a wrapped exception when the store
                // lookup fails, and it has no fallback text.
                return GetTemplateContent("GIFTEXCHANGE_NOTIFICATION_MSG");
            }
        }

        #endregion

        /// <summary>
        /// 修改模板内容
        /// </summary>
        public static bool UpdateTemplate(string templateKey, string templateValue)
        {
            try
            {
                // A new data-access object is built per call, so nothing is held between calls.
                // The boolean is the data layer's own result, passed through unchanged.
                return new PRINENOR.Modules.ObneVel.Core.DataAccess.Notification.SMSTemplate().UpdateTemplate(templateKey, templateValue);
            }
            catch (Exception ex)
            {
                // Only the inner message survives the rethrow. The original exception type and
                // stack trace are lost, as in the other catch blocks here.
                throw new Exception("Business.SMSTemplate.UpdateTemplate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 列出所有模板
        /// </summary>
        public static DataTable GetAllTemplateDataList()
        {
            try
            {
                // The table's columns and row order come entirely from the data layer, and nothing
                // is filtered or sorted here.
                return new PRINENOR.Modules.ObneVel.Core.DataAccess.Notification.SMSTemplate().GetAllTemplateDataList();
            }
            catch (Exception ex)
            {
                throw new Exception("Business.SMSTemplate.GetAllTemplateDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据模板key获取对应的具体模板内容
        /// </summary>
        private static string GetTemplateContent(string templateKey)
        {
            try
            {
                string templateValue = string.Empty;

                // The data layer's return value is discarded, so nothing here checks whether the
                // key was found. The result is whatever the call writes to templateValue, which C#
                // requires it to assign before returning normally.
                new PRINENOR.Modules.ObneVel.Core.DataAccess.Notification.SMSTemplate().GetTemplateContent(templateKey, out templateValue);

                return templateValue;
            }
            catch (Exception ex)
            {
                // Because the getters call this method, a store failure while reading any template
                // property surfaces as this wrapped exception with the GetTemplateContent prefix.
                throw new Exception("Business.SMSTemplate.GetTemplateContent(...):" + ex.Message);
            }
        }
    }
}
