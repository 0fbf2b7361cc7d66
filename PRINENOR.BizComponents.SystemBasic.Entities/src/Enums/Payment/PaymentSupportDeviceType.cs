namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment
{
	/// <summary>
	/// 支付方式支持的设备类型（商城支付方式的 Support_Device_Type）
	/// </summary>
	public enum PaymentSupportDeviceType
	{
		/// <summary>仅PC</summary>
		OnlyPC = 1,
		/// <summary>仅触屏（手机）</summary>
		OnlyTouchScreen = 2,
		/// <summary>两者都支持</summary>
		Both = 3,
	}
}
