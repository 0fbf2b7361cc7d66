/*
 * Commission methods with fixed numeric values; None is 0, so an unset field of this type reads as
 * None.
 */
namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem
{
	/// <summary>
	/// 提成方式
	/// </summary>
	public enum CommisionType
	{
		None = 0,
		ByRate = 1,
		ByAmount = 2,
	}
}
