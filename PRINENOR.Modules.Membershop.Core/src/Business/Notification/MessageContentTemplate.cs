using System;

namespace PRINENOR.Modules.Membershop.Core.Business.Notification
{
    /// <summary>
    /// 短信消息内容模板
    /// </summary>
    public class MessageContentTemplate
    {
        //会员补卡通知短信内容
        public const string MEMBER_CHANGECARD_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您于{DateTime}在我店办理了补卡业务，新卡号为：{NewCardNo}，特此通知！-{Signature}";
        
        //会员升级、降级通知（等级变更）短信内容
        public const string MEMBER_CHANGELEVEL_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您的会员级别于{DateTime}由【{OldLevelName}】变更为【{NewLevelName}】，特此通知！-{Signature}";

        //会员升级、降级通知（等级消费升级）短信内容
        public const string MEMBER_LEVELUPGRADE_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您于{DateTime}升级为【{NewLevelName}】，特此通知！-{Signature}";

        //会员卡挂失通知短信内容
        public const string MEMBER_FREEZE_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您的会员卡于{DateTime}被挂失，特此通知！-{Signature}";

        //会员卡解除挂失通知短信内容
        public const string MEMBER_UNFREEZE_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您的会员卡于{DateTime}被取消挂失，特此通知！-{Signature}";

        //钱包充值通知短信内容
        public const string WALLETCHARGE_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您于{DateTime}在我店充值{PayAmount}元，赠送{DonateAmount}元，合计充值{ChargeAmount}元，当前账户余额为：{AccountBalance}，感谢您对本店的支持！-{Signature}";

        //钱包提现通知短信内容
        public const string WALLETWITHDRAW_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您于{DateTime}在我店提现{WithdrawAmount}元，当前账户余额为：{AccountBalance}，特此通知！-{Signature}";

        /// <summary>
        /// 消费通知短信内容
        /// </summary>
        public const string CONSUMECHARGE_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您于{DateTime}在我店消费{ConsumeAmount}元（付款方式：{PayTypeName}），赠送积分{DonatePoints}分，当前账户余额为：{AccountBalance}，当前积分为：{AccountPoints}，感谢您对本店的支持！-{Signature}";

        /// <summary>
        /// 消费划次（计次卡划次消费）通知短信
        /// </summary>
        public const string CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了划次消费（计次卡：{PointCardName}，划次数量：{PointCardConsumeQuantity}），赠送积分{DonatePoints}分，当前积分为：{AccountPoints}，感谢您对本店的支持！-{Signature}";

        /// <summary>
        /// 消费划次（现金余额折算划次消费）通知短信
        /// </summary>
        public const string CONSUME_POINT_CHARGE_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了划次消费，赠送积分{DonatePoints}分，当前账户余额为：{AccountBalance}，当前积分为：{AccountPoints}，感谢您对本店的支持！-{Signature}";

        /// <summary>
        /// 消费通知（简易消费模式）短信内容
        /// </summary>
        public const string CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您于{DateTime}在我店消费{ConsumeAmount}元（付款方式：{PayTypeName}），赠送积分{DonatePoints}分，当前积分为：{AccountPoints}，感谢您对本店的支持！-{Signature}";

        //赠送计费项目通知短信内容
        public const string DONATE_CHARGEITEM_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您：{DonateItemsDesc}，期待您的再次光临！-{Signature}";

        //赠送礼品通知短信内容
        public const string DONATE_GIFT_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您礼品：{DonateItemsDesc}，期待您的再次光临！-{Signature}";

        //赠送积分通知短信内容
        public const string DONATE_POINT_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您{DonatePoints}个积分，当前积分为：{AccountPoints}，期待您的再次光临！-{Signature}";

        //赠送代金券通知短信内容
        public const string DONATE_VOUCHER_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您1张面值为{VoucherFaceValue}元的代金券，有效期为：{VoucherExpireDate}，期待您的再次光临！-{Signature}";

        //积分礼品兑换通知短信内容
        public const string GIFTEXCHANGE_NOTIFICATION_MSG = @"尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了礼品兑换，兑换清单：{ExchangeItemsDesc}，共花费{CostPoints}个积分，当前剩余积分为：{AccountPoints}分，期待您的再次光临！-{Signature}";
    }
}
