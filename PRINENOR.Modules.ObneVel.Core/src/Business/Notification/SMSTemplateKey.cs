/*
 * Defines the string keys for SMS notification templates. Each constant's value is exactly its own
 * name, such as "MEMBER_FREEZE_NOTIFICATION_MSG". The keys cover member card and level changes,
 * freeze and unfreeze, wallet charge and withdraw, consume charges, donations of items, gifts,
 * points and vouchers, and gift exchange.
 */
namespace PRINENOR.Modules.ObneVel.Core.Business.Notification {
    /// <summary>
    /// These are const fields, so their values are copied into calling assemblies at compile time,
    /// and a renamed value needs those callers rebuilt.
    /// </summary>
    public class SMSTemplateKey {
        public const string MEMBER_CHANGECARD_NOTIFICATION_MSG = "MEMBER_CHANGECARD_NOTIFICATION_MSG";
        public const string MEMBER_CHANGELEVEL_NOTIFICATION_MSG = "MEMBER_CHANGELEVEL_NOTIFICATION_MSG";
        public const string MEMBER_FREEZE_NOTIFICATION_MSG = "MEMBER_FREEZE_NOTIFICATION_MSG";
        public const string MEMBER_UNFREEZE_NOTIFICATION_MSG = "MEMBER_UNFREEZE_NOTIFICATION_MSG";
        public const string WALLETCHARGE_NOTIFICATION_MSG = "WALLETCHARGE_NOTIFICATION_MSG";
        public const string WALLETWITHDRAW_NOTIFICATION_MSG = "WALLETWITHDRAW_NOTIFICATION_MSG";
        public const string CONSUMECHARGE_NOTIFICATION_MSG = "CONSUMECHARGE_NOTIFICATION_MSG";
        public const string CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = "CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG";
        public const string CONSUME_POINT_CHARGE_NOTIFICATION_MSG = "CONSUME_POINT_CHARGE_NOTIFICATION_MSG";
        public const string CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = "CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG";
        public const string DONATE_CHARGEITEM_NOTIFICATION_MSG = "DONATE_CHARGEITEM_NOTIFICATION_MSG";
        public const string DONATE_GIFT_NOTIFICATION_MSG = "DONATE_GIFT_NOTIFICATION_MSG";
        public const string DONATE_POINT_NOTIFICATION_MSG = "DONATE_POINT_NOTIFICATION_MSG";
        public const string DONATE_VOUCHER_NOTIFICATION_MSG = "DONATE_VOUCHER_NOTIFICATION_MSG";
        public const string GIFTEXCHANGE_NOTIFICATION_MSG = "GIFTEXCHANGE_NOTIFICATION_MSG";
    }
}
