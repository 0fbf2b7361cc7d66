/*
 * Payment method codes as an enum with explicit, non-contiguous integer values, so each member
 * keeps its number wherever it is listed.
 */
namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment
{
	/// <summary>
	/// 支付方式
	/// </summary>
	public enum PayType
	{
		PointCard = 1,
		Wallet = 2,
		Cash = 3,
		MasterCard = 5,
		DebitCard = 6,
		Zhifubao_Offline = 7,
		Weixin_Offline = 8,
		Voucher = 10,
		Point = 20,
		/// <summary>在线支付（不限支付接口；商城的支付方式可选它）</summary>
		OnlinePayment = 29,
		/// <summary>
		/// Members sharing a name prefix take consecutive values: 30 to 32, 40 to 42 and 50 to 54.
		/// </summary>
		Zhifubao_Online = 30,
		Zhifubao_Online_WAP = 31,
		Zhifubao_F2FTM = 32,
		Weixin_H5 = 40,
		Weixin_NATIVE = 41,
		Weixin_MICROPAY = 42,
		JDPay_Offline = 50,
		JDPay_JDPay = 51,
		JDPay_Gateway = 52,
		JDPay_SM = 53,
		JDPay_TM = 54,
		NormalPoint = 90,
		Qianfeijizhang = 98,
		Huodaofukuan = 99,
	}
}
