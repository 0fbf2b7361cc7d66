/*
 * Builds one flat JSON object by hand from a day's settlement figures. Net amounts are receipts
 * minus refunds. Per-payment-type breakdowns come from the Get_*_MX helpers, keyed by the pay
 * type's integer text. Member counts and online-business figures are copied from the arguments.
 * Every value is written as a JSON string, and category sales are appended last as the
 * fenleixiaoshou array.
 */
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Models.DayAccount;
using PayType = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType;

namespace PRINENOR.Modules.Membershop.consume
{
	public partial class master_dayreport_getstatdata
	{
		/// <summary>
		/// 营业日报的数据（JSON），如 017 的同名页：日结的各项合计与各支付方式明细，会员账户余额合计 hyzhye、
		/// 本店新增会员数 xzhy、各店新增会员数 hbxzhy，线上业务（线上新增会员 xs_xzhy、线上充值 xs_czhj、商城订单收款 xs_ddsk、
		/// 退单中 xs_tdz、已退款 xs_ytk、提现申请 xs_txsq、提现成功 xs_txcg），以及分类销售 fenleixiaoshou（[{"name":分类,"value":金额}]）
		/// </summary>
		private string BuildResult(DayAccountInfo dayAccountInfo, decimal totalAccountBalance, int newMemberCount, int mergedNewMemberCount,
			SaleInfoOnline saleOnlineInfo, Dictionary<string, decimal> itemAnalysisDict)
		{
			// Each key is added exactly once, because Dictionary.Add throws on a repeated key.
			Dictionary<string, string> resultDic = new Dictionary<string, string>();
			// Net amounts are rounded to two decimals: 500 received and 120.5 refunded gives
			// "379.50". The matching count key holds only the receipt count.
			resultDic.Add("czhj", (dayAccountInfo.Czsk_Amount - dayAccountInfo.Cztk_Amount).ToString("F2"));
			resultDic.Add("czskbs", dayAccountInfo.Czsk_Count.ToString());
			resultDic.Add("xfhj", (dayAccountInfo.Xfsk_Amount - dayAccountInfo.Xftk_Amount).ToString("F2"));
			resultDic.Add("xfskbs", dayAccountInfo.Xfsk_Count.ToString());
			resultDic.Add("jckhj", (dayAccountInfo.Jckxssk_Amount - dayAccountInfo.Jckxstk_Amount).ToString("F2"));
			resultDic.Add("jckskbs", dayAccountInfo.Jckxssk_Count.ToString());
			resultDic.Add("txhj", dayAccountInfo.Tx_Amount.ToString("F2"));
			resultDic.Add("txbs", dayAccountInfo.Tx_Count.ToString());
			resultDic.Add("czzshj", dayAccountInfo.Donate_Amount.ToString("F2"));
			resultDic.Add("xfyhhj", dayAccountInfo.Discount_Amount.ToString("F2"));
			// payTypes and codes are parallel arrays, so index i pairs a JSON suffix with its
			// PayType, and both must keep the same length and order. Each of the 7 pairs adds four
			// keys: index 0, for example, yields cz_cash, xf_cash, jck_cash and tx_cash.
			string[] payTypes = { "cash", "mastercard", "debitcard", "zhifubao", "weixin", "jck", "voucher" };
			PayType[] codes = { PayType.Cash, PayType.MasterCard, PayType.DebitCard, PayType.Zhifubao_Offline, PayType.Weixin_Offline, PayType.PointCard, PayType.Voucher };
			for (int i = 0; i < payTypes.Length; i++)
			{
				string code = ((int)codes[i]).ToString("d");
				resultDic.Add("cz_" + payTypes[i], Get_Cz_MX(code, dayAccountInfo));
				resultDic.Add("xf_" + payTypes[i], Get_Xf_MX(code, dayAccountInfo));
				resultDic.Add("jck_" + payTypes[i], Get_Jck_MX(code, dayAccountInfo));
				resultDic.Add("tx_" + payTypes[i], Get_Tx_MX(code, dayAccountInfo));
			}
			// Points appear only as a consume payment, so they get a single key outside the loop.
			resultDic.Add("xf_point", Get_Xf_MX(((int)PayType.Point).ToString("d"), dayAccountInfo));
			resultDic.Add("hyzhye", totalAccountBalance.ToString("F2"));
			resultDic.Add("xzhy", newMemberCount.ToString());
			resultDic.Add("hbxzhy", mergedNewMemberCount.ToString());
			resultDic.Add("xs_xzhy", saleOnlineInfo.NewMemberCount.ToString());
			resultDic.Add("xs_czhj", saleOnlineInfo.WalletChargeAmount.ToString("F2"));
			resultDic.Add("xs_ddsk", saleOnlineInfo.ShopOrderAmount.ToString("F2"));
			resultDic.Add("xs_tdz", saleOnlineInfo.ShopRefundOrderAmount.ToString("F2"));
			resultDic.Add("xs_ytk", saleOnlineInfo.ShopRefundedAmount.ToString("F2"));
			resultDic.Add("xs_txsq", saleOnlineInfo.RequestWithdrawAmount.ToString("F2"));
			resultDic.Add("xs_txcg", saleOnlineInfo.WithdrawAmount.ToString("F2"));

			List<string> items = new List<string>();
			// Keys are fixed names and values are numeric text, so they are quoted without
			// escaping.
			foreach (KeyValuePair<string, string> pair in resultDic)
			{
				items.Add("\"" + pair.Key + "\":\"" + pair.Value + "\"");
			}
			List<string> categories = new List<string>();
			foreach (KeyValuePair<string, decimal> pair in itemAnalysisDict)
			{
				// Category names are free text, so backslashes are escaped before quotes, and a
				// name a"b becomes a\"b. The order matters: escaping quotes first would have the
				// backslash pass double the backslash just added for the quote.
				categories.Add("{\"name\":\"" + pair.Key.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\",\"value\":\"" + pair.Value.ToString("F2") + "\"}");
			}
			// An empty dictionary still yields "fenleixiaoshou":[], so the field is always
			// present.
			items.Add("\"fenleixiaoshou\":[" + string.Join(",", categories.ToArray()) + "]");
			return "{" + string.Join(",", items.ToArray()) + "}";
		}
	}
}
