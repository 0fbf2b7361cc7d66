/*
 * Holds fixed item and category identities for system-reserved charge items. The quick consume,
 * whole-order discount and service renewal items share item type "1" and category "9999" and
 * differ only by item code, and FreeDiscountItemCategoryInfo describes that same category "9999".
 */
namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem
{
	/// <summary>
	/// 收费项目常量
	/// </summary>
	public class Const
	{
		/// <summary>
		/// 快速消费专用项目信息
		/// </summary>
		public class SimpleConsumeCharge
		{
			public const string ITEM_TYPE = "1";
			/// <summary>
			/// These values are const, so they are copied into calling assemblies at compile time
			/// and callers must be rebuilt after a change. Keeping this equal to CATEGORY_CODE
			/// below keeps the item inside that category.
			/// </summary>
			public const string ITEM_CATEGORY = "9999";
			public const string ITEM_CODE = "00000";
			public const string ITEM_NAME = "快速消费专用项目";
			public const string ITEM_UNIT = "次";
		}

		/// <summary>
		/// 整单优惠项目信息
		/// </summary>
		public class FreeDiscountItemInfo
		{
			public const string ITEM_TYPE = "1";
			public const string ITEM_CATEGORY = "9999";
			public const string ITEM_CODE = "00001";
			public const string ITEM_NAME = "整体优惠项目";
			public const string ITEM_UNIT = "次";
		}

		/// <summary>
		/// 消费时候续延长服务期的项目信息
		/// </summary>
		public class ServiceRenewItemInfo
		{
			public const string ITEM_TYPE = "1";
			public const string ITEM_CATEGORY = "9999";
			public const string ITEM_CODE = "00002";
			public const string ITEM_NAME = "服务续期";
			public const string ITEM_UNIT = "次";
		}

		/// <summary>
		/// 整单优惠项所属的项目类别
		/// </summary>
		public class FreeDiscountItemCategoryInfo
		{
			public const string ITEM_TYPE = "1";
			public const string CATEGORY_CODE = "9999";
			public const string CATEGORY_NAME = "其它";
		}
	}
}
