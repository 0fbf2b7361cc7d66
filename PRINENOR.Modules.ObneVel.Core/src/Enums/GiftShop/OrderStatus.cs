/*
 * Defines gift order status codes as string constants and turns them into Chinese labels.
 * OrderStatusConverter compares the raw string directly with the OrderStatus codes instead of
 * parsing an enum, so only an exact code matches. Its colour overload tags only the forward-flow
 * and closed statuses. OrderStatus also returns fixed subsets of the codes as new lists.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.ObneVel.Core.Enums.GiftShop
{
    public class OrderStatusConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // A C# switch on string constants compares exactly, so " 107" or "107 " matches no
            // case.
            string state = value;
            switch (state)
            {
                case OrderStatus.Daiqueren:
                    return "待确认";
                case OrderStatus.Peihuozhong:
                    return "配货中";
                case OrderStatus.Shangjia_yifahuo:
                    return "已发货";
                case OrderStatus.Guke_yishouhuo:
                    return "已收货";
                case OrderStatus.Tuihuoshenqingzhong:
                    return "退货申请中";
                case OrderStatus.Tuihuozhong:
                    return "退货中";
                case OrderStatus.Guke_yifahuo:
                    return "顾客已发货";
                case OrderStatus.Shangjia_yishouhuo:
                    return "商家已收货";

                case OrderStatus.Yiguanbi:
                    return "已关闭";
            }
            // Unknown codes such as "999" are returned unchanged.
            return value.ToString();
        }

        public static string Convert_Value_ToText(string value, bool showColor)
        {
            string state = value;
            switch (state)
            {
                case OrderStatus.Daiqueren:
                    return "<font color='#000000'>待确认</font>";
                case OrderStatus.Peihuozhong:
                    return "<font color='orange'>配货中</font>";
                case OrderStatus.Shangjia_yifahuo:
                    return "<font color='blue'>已发货</font>";
                case OrderStatus.Guke_yishouhuo:
                    return "<font color='green'>已收货</font>";
                case OrderStatus.Tuihuoshenqingzhong:
                    // The four return-flow statuses come back as bare text with no font tag, so
                    // they render in the page's default colour.
                    return "退货申请中";
                case OrderStatus.Tuihuozhong:
                    return "退货中";
                case OrderStatus.Guke_yifahuo:
                    return "顾客已发货";
                case OrderStatus.Shangjia_yishouhuo:
                    return "商家已收货";

                case OrderStatus.Yiguanbi:
                    return "<font color='#aaaaaa'>已关闭</font>";
            }
            return value.ToString();
        }
    }

    public class OrderStatus
    {
        public const string Daiqueren = "107";
        public const string Peihuozhong = "100";
        public const string Shangjia_yifahuo = "113";
        public const string Guke_yishouhuo = "116";
        public const string Tuihuoshenqingzhong = "201";
        public const string Tuihuozhong = "204";
        public const string Guke_yifahuo = "207";
        public const string Shangjia_yishouhuo = "210";
        public const string Yiguanbi = "902";

        /// <summary>
        /// Builds a new list on each call, so a caller can add or remove entries without affecting
        /// later calls. It holds five codes and leaves out the four return statuses 201, 204, 207
        /// and 210. It keeps "107" ahead of "100" as written, so the order follows the list literal
        /// and not numeric value.
        /// </summary>
        public static List<string> GetItems()
        {
            List<string> list = new List<string>() 
            {
                Daiqueren,
                Peihuozhong,
                Shangjia_yifahuo,
                Guke_yishouhuo,
                Yiguanbi
            };
            return list;
        }

        /// <summary>
        /// Same as GetItems without the closed code "902", giving four codes in the same order.
        /// </summary>
        public static List<string> GetItemsForGiftOrderStat()
        {
            List<string> list = new List<string>() 
            {
                Daiqueren,
                Peihuozhong,
                Shangjia_yifahuo,
                Guke_yishouhuo
            };
            return list;
        }
    }
}
