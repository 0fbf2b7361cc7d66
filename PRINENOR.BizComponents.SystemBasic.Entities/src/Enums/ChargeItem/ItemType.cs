/*
 * Charge item kinds numbered from 1; a default-initialised field holds 0, which matches no member.
 */
namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem
{
	/// <summary>
	/// 收费项目类型
	/// </summary>
	public enum ItemType
	{
		ServiceItem = 1,
		Product = 2,
		Meterials = 3,
	}
}
