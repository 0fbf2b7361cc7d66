namespace PRINENOR.Modules.ObneVel.Core.Enums {
	/// <summary>
    /// 字典数据是否为系统预置数据
	/// </summary>
    public enum DictDataIsSysDefine {
		/// <summary>
		/// 是
		/// </summary>
		Yes = 1,
		/// <summary>
		/// 否
		/// </summary>
		No = 0
	}
}
