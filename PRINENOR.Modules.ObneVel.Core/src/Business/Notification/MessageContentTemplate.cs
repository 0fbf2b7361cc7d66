/*
 * Fixed texts for the member SMS notices, one constant per business event: card replacement, level
 * change, loss report and its cancellation, top-up, withdrawal, the several kinds of consumption,
 * donations and gift exchange. Each text carries brace-delimited placeholders such as {MemberName}
 * and {DateTime}, and nothing here fills them, so callers must replace them. Every text ends with
 * the --{CompanyName}{ShopName} signature.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Business.Notification
{
    /// <summary>
    /// Because these are const fields, their text is copied into any assembly that references them
    /// at compile time, so an edit here reaches other assemblies only after they are rebuilt. The
    /// placeholder sets differ per template. The top-up text shows {PayAmount} plus {DonateAmount}
    /// as the total {ChargeAmount}, so 100 paid and 20 donated reads as 120. The voucher text
    /// always speaks of exactly one voucher. The point-card and quick-checkout texts carry no
    /// {AccountBalance}, and gift exchange uses {ExchangeItemsDesc} with {CostPoints}.
    /// </summary>
    public class MessageContentTemplate
    {
        /// <summary>
        /// 会员变更卡通知消息模板
        /// </summary>
        public const string MEMBER_CHANGECARD_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，您于{DateTime}在我店办理了补卡业务，新卡号为：{NewCardNo}，特此通知！--{CompanyName}{ShopName}";

        /// <summary>
        /// 会员等级升级通知消息模板
        /// </summary>
        public const string MEMBER_CHANGELEVEL_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，您于{DateTime}由【{OldLevelName}】变更为【{NewLevelName}】，特此通知！--{CompanyName}{ShopName}";

        /// <summary>
        /// 会员挂失通知消息模板
        /// </summary>
        public const string MEMBER_FREEZE_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，您的会员卡于{DateTime}被挂失，特此通知！--{CompanyName}{ShopName}";
        
        /// <summary>
        /// 会员取消挂失通知消息模板
        /// </summary>
        public const string MEMBER_UNFREEZE_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，您的会员卡于{DateTime}被取消挂失，特此通知！--{CompanyName}{ShopName}";

        /// <summary>
        /// 充值通知消息模板
        /// </summary>
        public const string WALLETCHARGE_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，您于{DateTime}在我店充值{PayAmount}元，赠送{DonateAmount}元，合计充值{ChargeAmount}元，当前账户余额为：{AccountBalance}，感谢您对本店的支持！--{CompanyName}{ShopName}";
        
        /// <summary>
        /// 提现通知消息模板
        /// </summary>
        public const string WALLETWITHDRAW_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，您于{DateTime}在我店提现{WithdrawAmount}元，当前账户余额为：{AccountBalance}，特此通知！--{CompanyName}{ShopName}";

        /// <summary>
        /// 消费通知消息模板
        /// </summary>
        public const string CONSUMECHARGE_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，您于{DateTime}在我店消费{ConsumeAmount}元（付款方式：{PayTypeName}），赠送积分{DonatePoints}分，当前账户余额为：{AccountBalance}，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";
        
        /// <summary>
        /// 划次消费通知消息模板
        /// </summary>
        public const string CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了划次消费（计次卡：{PointCardName}，划次数量：{PointCardConsumeQuantity}），赠送积分{DonatePoints}分，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";
        
        /// <summary>
        /// 积分划次消费通知消息模板
        /// </summary>
        public const string CONSUME_POINT_CHARGE_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了划次消费，赠送积分{DonatePoints}分，当前账户余额为：{AccountBalance}，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";
        
        /// <summary>
        /// 快速收银消费通知消息模板
        /// </summary>
        public const string CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，您于{DateTime}在我店消费{ConsumeAmount}元（付款方式：{PayTypeName}），赠送积分{DonatePoints}分，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";

        /// <summary>
        /// 项目赠送通知消息模板
        /// </summary>
        public const string DONATE_CHARGEITEM_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您：{DonateItemsDesc}，期待您的再次光临！--{CompanyName}{ShopName}";
        
        /// <summary>
        /// 礼品赠送通知消息模板
        /// </summary>
        public const string DONATE_GIFT_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您礼品：{DonateItemsDesc}，期待您的再次光临！--{CompanyName}{ShopName}";

        /// <summary>
        /// 积分赠送通知消息模板
        /// </summary>
        public const string DONATE_POINT_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您{DonatePoints}个积分，当前积分为：{AccountPoints}，期待您的再次光临！--{CompanyName}{ShopName}";
        
        /// <summary>
        /// 代金券赠送通知消息模板
        /// </summary>
        public const string DONATE_VOUCHER_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您1张面值为{VoucherFaceValue}元的代金券，有效期为：{VoucherExpireDate}，期待您的再次光临！--{CompanyName}{ShopName}";
        
        /// <summary>
        /// 礼品兑换通知消息模板
        /// </summary>
        public const string GIFTEXCHANGE_NOTIFICATION_MSG = "尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了礼品兑换，兑换清单：{ExchangeItemsDesc}，共花费{CostPoints}个积分，当前剩余积分为：{AccountPoints}分，期待您的再次光临！--{CompanyName}{ShopName}";
    }
}
