using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Enums.GiftShop
{
    /// <summary>
    /// 订单状态（OrderStatus）
    /// </summary>
    public class OrderStatus
    {
        /// <summary>
        /// 待确认
        /// </summary>
        public const string Daiqueren = "107";
        /// <summary>
        /// 配货中
        /// </summary>
        public const string Peihuozhong = "110";
        /// <summary>
        /// 商家已发货
        /// </summary>
        public const string Shangjia_yifahuo = "113";
        /// <summary>
        /// 顾客已收货
        /// </summary>
        public const string Guke_yishouhuo = "116";
        /// <summary>
        /// 退货申请中
        /// </summary>
        public const string Tuihuoshenqingzhong = "201";
        /// <summary>
        /// 退货中
        /// </summary>
        public const string Tuihuozhong = "204";
        /// <summary>
        /// 顾客已发货
        /// </summary>
        public const string Guke_yifahuo = "207";
        /// <summary>
        /// 商家已收货
        /// </summary>
        public const string Shangjia_yishouhuo = "210";
        /// <summary>
        /// 已关闭
        /// </summary>
        public const string Yiguanbi = "902";

        /// <summary>
        /// 获取订单状态列表
        /// </summary>
        public static List<string> GetItems()
        {
            // This list holds the forward flow plus the closed state. Return states 201 to 210 are
            // left out.
            return new List<string>
            {
                Daiqueren,
                Peihuozhong,
                Shangjia_yifahuo,
                Guke_yishouhuo,
                Yiguanbi

            };
        }

        /// <summary>
        /// 获取订单状态列表
        /// </summary>
        public static List<string> GetItemsForGiftOrderStat()
        {
            // This list holds only the forward states, so closed (902) and return orders are left
            // out of gift order statistics.
            return new List<string>
            {
                Daiqueren,
                Peihuozhong,
                Shangjia_yifahuo,
                Guke_yishouhuo
            };
        }
    }
}
