/*
 * Holds shared string constants for shop codes, business ranges and item specs, plus a helper that
 * builds an item's default spec code.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    public class GlobalVariables
    {
        /// <summary>
        /// 默认的门店 ― 001
        /// </summary>
        public const string DEFAULT_SHOP_CODE = "001";
        /// <summary>
        /// 基础数据全局共享的门店代码 ― 000
        /// </summary>
        public const string GLOBAL_SHOP_CODE = "000";

        public const string BIZ_RANGE_LOCAL = "1";
        public const string BIZ_RANGE_GLOBAL = "2";

        /// <summary>
        /// This has the same value as DEFAULT_SHOP_CODE, and ONLINE_SHOP_CODE equals
        /// GLOBAL_SHOP_CODE, so comparing on the code alone cannot tell either pair apart.
        /// </summary>
        public const string ZONGDIAN_CODE = "001";
        public const string ZONGDIAN_NAME = "总店";

        /// <summary>
        /// 网上的虚拟总店代码
        /// </summary>
        public const string ONLINE_SHOP_CODE = "000";
        /// <summary>
        /// 网上的虚拟总店的名称
        /// </summary>
        public const string ONLINE_SHOP_NAME = "";

        /// <summary>
        /// This is literal spec text, distinct from the code built by GetDefaultItemSpecCode.
        /// </summary>
        public const string DEFAULT_ITEM_SPEC = "---";

        /// <summary>
        /// 返回商品编码为itemCode的商品的默认规格代码，规则为 itemCode + "_0"
        /// </summary>
        /// <param name="itemCode">商品编码</param>
        /// <returns>商品编码为itemCode的商品的默认规格代码，规则为 itemCode + "_0"</returns>
        public static string GetDefaultItemSpecCode(string itemCode)
        {
            // For example, "A100" gives "A100_0", and a null itemCode concatenates as empty and
            // gives "_0".
            return itemCode + "_0";
        }
    }
}
