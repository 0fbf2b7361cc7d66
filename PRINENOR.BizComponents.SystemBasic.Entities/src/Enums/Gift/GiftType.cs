/*
 * Gift kinds 1 and 2, the same numbers that ServiceItem and Product carry in ItemType; an unset
 * field reads 0.
 */
namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift
{
	/// <summary>
	/// 礼品类型
	/// </summary>
	public enum GiftType
	{
		ServiceItem = 1,
		Product = 2,
	}
}
