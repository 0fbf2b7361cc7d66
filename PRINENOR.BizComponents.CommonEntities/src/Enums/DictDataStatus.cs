/*
 * Holds the status values of dictionary data. Normal is another name for Enabled.
 */
namespace PRINENOR.BizComponents.CommonEntities.Enums
{
	/// <summary>
	/// 字典数据状态
	/// </summary>
	public enum DictDataStatus
	{
		Enabled = 1,
		/// <summary>
		/// Normal has the same value, 1, so a switch on this enum treats it as Enabled.
		/// </summary>
		Normal = Enabled,
		Disabled = 2,
	}
}
