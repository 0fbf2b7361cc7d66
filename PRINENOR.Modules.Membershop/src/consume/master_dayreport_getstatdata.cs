/*
 * Builds one shop's daily business report over a date range and writes it to the response as a
 * single string. Page_Load reads and checks shopcode, begindate and enddate from the query string
 * into three fields, then calls LoadData, which queries member, wallet charge, consume charge,
 * point card and withdraw tables. LoadData adds store-side totals into dayAccountInfo, grouped per
 * pay type and business type in its Items list, then nets those items into per-pay-type totals. It
 * sums online figures, some across all shops, into saleOnlineInfo and collects category sales into
 * a dictionary. Any exception on the way is logged and answered with the text "error".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Modules.Membershop.Core.Business.Withdraw;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.Withdraw;
using PRINENOR.Modules.Membershop.Core.Models.DayAccount;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using System.Globalization;
using CreateType = PRINENOR.BizComponents.Member.Entities.Enums.Member.CreateType;
using BillType = PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType;
using ChargeType = PRINENOR.Modules.Membershop.Core.Enums.WalletCharge.ChargeType;
using ChargeBizType = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType;
using PayType = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType;

namespace PRINENOR.Modules.Membershop.consume
{
	/// <summary>
	/// 【统计】获取统计接口数据的页面
	/// </summary>
	public partial class master_dayreport_getstatdata : BasePage_Edit
	{
		/// <summary>
		/// Both report holders are replaced at the start of LoadData, so each load starts its
		/// totals from zero.
		/// </summary>
		protected DayAccountInfo dayAccountInfo = new DayAccountInfo();
		/// <summary>
		/// Online totals are filled without a Shop_Code condition, so they cover every shop, unlike
		/// most of dayAccountInfo.
		/// </summary>
		protected SaleInfoOnline saleOnlineInfo = new SaleInfoOnline();
		//本部多门店统计接口类

		public class SaleInfoOnline
		{
			/// <summary>
			///新增会员 
			/// </summary>
			public int NewMemberCount
			{
				// Filled with the count of members created with CreateType.CreateOnPortal in the
				// date range, across all shops.
				get;
				set;
			}
			/// <summary>
			///会员充值(充值收款)
			/// </summary>
			public decimal WalletChargeAmount
			{
                get;
                set;
            }
			/// <summary>
			///商城支付订单收款
			/// </summary>
			public decimal ShopOrderAmount
			{
				get;
				set;
            }
            /// <summary>
            ///商城退单中状态订单
            /// </summary>
            public decimal ShopRefundOrderAmount
            {
                get;
                set;
            }
            /// <summary>
            ///商城退单完成状态订单
            /// </summary>
            public decimal ShopRefundedAmount
            {
                get;
                set;
            }
            /// <summary>
            ///提交提现申请金额
            /// </summary>
			public decimal RequestWithdrawAmount
			{
				get;
				set;
			}
			/// <summary>
			///提现成功
			/// </summary>
			public decimal WithdrawAmount
			{
				get;
				set;
			}
		}
		#region 防注入 sqlBasic
		/// <summary>
		/// Set only by Page_Load and read by LoadData when it builds its query conditions, so
		/// Page_Load must fill them before LoadData runs; beginDate is inclusive and endDate
		/// exclusive.
		/// </summary>
		string beginDate;
		string endDate;
		string shopCode;
		#endregion

		protected void Page_Load(object sender, EventArgs e)
		{
			string outStr = string.Empty;
			try
			{
				// The raw value passes through SecurityHelper.FiltrateSqlInjectionCharacters
				// first; if the filtered result is null or empty, the exception goes to the catch
				// below and the reply is "error".
				shopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopcode"]);
				if (string.IsNullOrEmpty(shopCode))
				{
					throw new Exception("参数shopcode的值无效！");
				}
                string reqBeginDate = Request.QueryString["begindate"];
				if (!string.IsNullOrEmpty(reqBeginDate) && DataValidator.IsDateTime(reqBeginDate))
				{
					// Rewritten with InvariantCulture in a fixed "yyyy-MM-dd HH:mm:ss" form so the
					// text placed into the query conditions does not depend on server culture; the
					// time of day from the input is kept.
					beginDate = DateTime.Parse(reqBeginDate).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
                else
                {
					throw new Exception("参数begindate的值无效！");//参数传入的值
				}
                string reqEndDate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(reqEndDate) && DataValidator.IsDateTime(reqEndDate))
				{
					//文本的endDate+1天来计算
					string endDateStr = DateTime.Parse(reqEndDate).AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    endDate = endDateStr;
				}
				else
				{
					// Without an enddate the range runs to the end of today; begindate, by
					// contrast, is required and throws when it is missing or invalid.
					endDate = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				}

				// outStr stays empty until LoadData returns, so a failure anywhere in LoadData
				// leaves nothing but "error" to write.
				outStr = LoadData();
			}
			catch (Exception ex)
			{
				// Response.End ends the request here, so on failure the client only ever gets
				// "error" and never the empty outStr below.
				SystemLogHelper.Error(Request.Url.ToString(), "统计经营日报数据时候发生异常：" + ex.Message);
				Response.Write("error");
				Response.End();
			}
			Response.Write(outStr);
			Response.End();
		}

		/// <summary>
		/// 数据源
		/// </summary>
		/// <returns></returns>
		private string LoadData()
		{
			// Totals are accumulated with += throughout, so both holders are recreated before any
			// query runs.
			dayAccountInfo = new DayAccountInfo();
			saleOnlineInfo = new SaleInfoOnline();
			decimal totalBalance = 0;
			int resultNewMemberCount = 0;
			int resultMegerCount = 0;

			//充值业务类
			PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge dal_WalletCharge = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge();
			WalletWithdraw dal_WalletWithdraw = new WalletWithdraw();
			PointCardCharge dal_PointCardCharge = new PointCardCharge();
			ChargeMaster dal_ChargeMaster = new ChargeMaster();
			#region 数据查询

			//全量会员余额
			Member.GetTotalAccountBalance("Shop_Code='" + shopCode + "' AND Create_Type='1'", out totalBalance);

			//累计新增会员,扫码新增和线下新增
			resultNewMemberCount = Member.GetMemberDataListCnt("Shop_Code='" + shopCode + "' AND Create_Date>='" + beginDate + "' AND Create_Date<'" + endDate + "' AND Create_Type='" + ((int)CreateType.CreateInShop).ToString("d") + "'");
			// Same count as the line above but with no Shop_Code condition, so it counts
			// in-shop-created members of every shop in the range.
			resultMegerCount = Member.GetMemberDataListCnt("Create_Date>='" + beginDate + "' AND Create_Date<'" + endDate + "' AND Create_Type='" + ((int)CreateType.CreateInShop).ToString("d") + "'");

            // Only wallet charges made by an operator for this shop in the range are read here;
            // online wallet charges are summed later into saleOnlineInfo.
            DataTable dt_tab_chargeWallet = dal_WalletCharge.GetDataList("Shop_Code='" + shopCode + "' AND Charge_Date>='" + beginDate + "' AND Charge_Date<'" + endDate + "' AND Charge_Type='" + ((int)ChargeType.ChargeByOperator).ToString("d") + "' ", "RID ASC");
			foreach (DataRow dr in dt_tab_chargeWallet.Rows)
			{
				// Convert.ToDecimal throws on a DBNull value, and that exception ends the whole
				// report with "error".
				decimal payAmount = Convert.ToDecimal(dr["Pay_Amount"]);
				decimal donateAmount = Convert.ToDecimal(dr["Donate_Amount"]);
				string billType = dr["Bill_Type"].ToString();
				string billStatus = dr["Bill_Status"].ToString();
				string payTypeCode = dr["PayType_Code"].ToString();
				string payTypeName = dr["PayType_Name"].ToString();
				//充值收款
				if (billType == ((int)BillType.NormalBill).ToString("d"))
				{
					// A row counts as a receipt only when Bill_Type equals the NormalBill value
					// written as plain digits by ToString("d").
					dayAccountInfo.Czsk_Amount += payAmount;
					dayAccountInfo.Czsk_Count += 1;
				}
				//充值退款
				if (billType == ((int)BillType.CXBill).ToString("d"))
				{
					// The sign is flipped, so a reversal row holding -20 adds 20 to Cztk_Amount
					// and the refund total stays positive.
					dayAccountInfo.Cztk_Amount += (payAmount * -1);
					dayAccountInfo.Cztk_Count += 1;
				}
				//YJInfo
				DayAccountItemInfo czdayAccountItemInfo = dayAccountInfo.Items.Find(
					delegate(DayAccountItemInfo arg) { return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.CZSK).ToString("d"); }
					);
				// Items holds one entry per (PayType_Code, Biz_Type) pair: two cash rows of 100
				// and 50 give one CZSK cash entry of 150. Reversal rows go in unflipped, so the
				// entry sums amounts as stored.
				if (czdayAccountItemInfo == null)
				{//新增
					DayAccountItemInfo info_y = new DayAccountItemInfo();
					info_y.PayType_Code = payTypeCode;
					info_y.PayType_Name = payTypeName;
					info_y.Yj_Amount = payAmount;
					info_y.Biz_Type = ((int)DayAccountItemBizType.CZSK).ToString("d");
					dayAccountInfo.Items.Add(info_y);

				}
				else
				{//YJ金额相加
					czdayAccountItemInfo.Yj_Amount += payAmount;

				}

				// Donations are summed for every bill type, with no NormalBill or CXBill check.
				dayAccountInfo.Donate_Amount += donateAmount;
			}

			//charge
			string masterWhere = "Shop_Code='" + shopCode + "' AND Operate_Date>='" + beginDate + "' AND Operate_Date<'" + endDate + "'";
			// Payment rows give the consume amounts per pay type, and masterWhere is reused at the
			// next query so counts, discounts and points cover the same shop and date window.
			DataTable dt_tab_paymasterinfo = dal_ChargeMaster.GetPaymentDataList(masterWhere, "Charge_ID ASC");
			foreach (DataRow dr in dt_tab_paymasterinfo.Rows)
			{
				decimal payAmount = Convert.ToDecimal(dr["PayAmount"]);
				string billType = dr["Bill_Type"].ToString();
				string billStatus = dr["Bill_Status"].ToString();
				string payTypeCode = dr["PayType_Code"].ToString();
				//消费收款
				if (billType == ((int)BillType.NormalBill).ToString("d"))
				{
					dayAccountInfo.Xfsk_Amount += payAmount;
				}
				//消费退款
				if (billType == ((int)BillType.CXBill).ToString("d"))
				{
					// Same sign flip as the wallet refunds, so Xftk_Amount grows positive from
					// reversal rows stored as negative amounts.
					dayAccountInfo.Xftk_Amount += (payAmount * -1);
				}
				//YJInfo
				DayAccountItemInfo czdayAccountItemInfo = dayAccountInfo.Items.Find(
					delegate(DayAccountItemInfo arg) { return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.XFSK).ToString("d"); }
					);
				if (czdayAccountItemInfo == null)
				{//新增
					DayAccountItemInfo info_y = new DayAccountItemInfo();
					info_y.PayType_Code = payTypeCode;
					// The payment rows' pay type name is not read here, so consume items carry an
					// empty name.
					info_y.PayType_Name = "";
					info_y.Yj_Amount = payAmount;
					info_y.Biz_Type = ((int)DayAccountItemBizType.XFSK).ToString("d");
					dayAccountInfo.Items.Add(info_y);

				}
				else
				{//YJ金额相加
					czdayAccountItemInfo.Yj_Amount += payAmount;

				}
			}

			// Counts, discounts and points come from these rows, not from the payment rows above,
			// so each row of this table counts once however many payment rows match it.
			DataTable dt_tab_masterinfo = dal_ChargeMaster.GetDataList(masterWhere, "Charge_ID ASC");
			foreach (DataRow dr in dt_tab_masterinfo.Rows)
			{
				string billType = dr["Bill_Type"].ToString();
				string billStatus = dr["Bill_Status"].ToString();
				decimal discount_amount = Convert.ToDecimal(dr["Discounts"]);
				int cost_points = Convert.ToInt32(dr["Cost_Points"]);
				//消费收款
				if (billType == ((int)BillType.NormalBill).ToString("d"))
				{
					dayAccountInfo.Xfsk_Count += 1;
				}
				//消费退款
				if (billType == ((int)BillType.CXBill).ToString("d"))
				{
					dayAccountInfo.Xftk_Count += 1;
				}
				dayAccountInfo.Discount_Amount += discount_amount;
				dayAccountInfo.Cost_Points += cost_points;
			}


			//积分卡充值收款及退款
			string pcwhere = "Shop_Code='" + shopCode + "' AND Charge_Date>='" + beginDate + "' AND Charge_Date<'" + endDate + "' ";
			// Unlike the wallet query, there is no Charge_Type condition, so point card charges of
			// every charge type for the shop are included.
			DataTable dt_tab_chargePointCard = dal_PointCardCharge.GetDataList(pcwhere, "RID ASC");
			foreach (DataRow dr in dt_tab_chargePointCard.Rows)
			{
				decimal payAmount = Convert.ToDecimal(dr["Pay_Amount"]);
				string billType = dr["Bill_Type"].ToString();
				string billStatus = dr["Bill_Status"].ToString();
				string payTypeCode = dr["PayType_Code"].ToString();
				string payTypeName = dr["PayType_Name"].ToString();
				//充值收款
				if (billType == ((int)BillType.NormalBill).ToString("d"))
				{
					// Receipts and reversals are split into separate amount and count totals, as
					// with wallet charges.
					dayAccountInfo.Jckxssk_Amount += payAmount;
					dayAccountInfo.Jckxssk_Count += 1;
				}
				//充值退款
				if (billType == ((int)BillType.CXBill).ToString("d"))
				{
					dayAccountInfo.Jckxstk_Amount += (payAmount * -1);
					dayAccountInfo.Jckxstk_Count += 1;
				}
				//YJInfo
				DayAccountItemInfo czdayAccountItemInfo = dayAccountInfo.Items.Find(
					delegate(DayAccountItemInfo arg) { return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.JCKXSSK).ToString("d"); }
					);
				if (czdayAccountItemInfo == null)
				{//新增
					DayAccountItemInfo info_y = new DayAccountItemInfo();
					info_y.PayType_Code = payTypeCode;
					info_y.PayType_Name = payTypeName;
					info_y.Yj_Amount = payAmount;
					info_y.Biz_Type = ((int)DayAccountItemBizType.JCKXSSK).ToString("d");
					dayAccountInfo.Items.Add(info_y);

				}
				else
				{//YJ金额相加
					czdayAccountItemInfo.Yj_Amount += payAmount;

				}
			}
			//提现/退货
			string where_tab_t_rollout = "Shop_Code='" + shopCode + "' AND Withdraw_Date>='" + beginDate + "' AND Withdraw_Date<'" + endDate + "' AND (Request_No='' OR Request_No IS NULL)";
			// Only withdraw rows whose Request_No is empty or NULL are read; rows that carry a
			// request number never reach these totals.
			DataTable dt_tab_chargeWithdraw = dal_WalletWithdraw.GetDataList(where_tab_t_rollout, "RID ASC");
			foreach (DataRow dr in dt_tab_chargeWithdraw.Rows)
			{
				decimal withdrawAmount = Convert.ToDecimal(dr["Withdraw_Amount"]);
				string payTypeCode = dr["PayType_Code"].ToString();
				string payTypeName = dr["PayType_Name"].ToString();
				//提现/退货
				dayAccountInfo.Tx_Amount += withdrawAmount;
				dayAccountInfo.Tx_Count += 1;
				//YJInfo
				DayAccountItemInfo wlwDayAccountItemInfo = dayAccountInfo.Items.Find(
					delegate(DayAccountItemInfo arg) { return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.Tx).ToString("d"); }
					);
				if (wlwDayAccountItemInfo == null)
				{//新增
					DayAccountItemInfo info_y = new DayAccountItemInfo();
					info_y.PayType_Code = payTypeCode;
					info_y.PayType_Name = payTypeName;
					info_y.Yj_Amount = withdrawAmount;
					info_y.Biz_Type = ((int)DayAccountItemBizType.Tx).ToString("d");
					dayAccountInfo.Items.Add(info_y);

				}
				else
				{//YJ金额相加
					wlwDayAccountItemInfo.Yj_Amount += withdrawAmount;

				}

            }

            #region 其他信息
            // For example, wallet receipts of 150, consume receipts of 80 and point card receipts
            // of 20 give a Charge_Amount of 250; Refund_Amount adds the three sign-flipped refund
            // totals the same way.
            dayAccountInfo.Charge_Amount = dayAccountInfo.Czsk_Amount + dayAccountInfo.Xfsk_Amount + dayAccountInfo.Jckxssk_Amount;
			dayAccountInfo.Refund_Amount = dayAccountInfo.Cztk_Amount + dayAccountInfo.Xftk_Amount + dayAccountInfo.Jckxstk_Amount;
            #endregion


            //处理金额
            foreach (DayAccountItemInfo item in dayAccountInfo.Items)
            {
                //卡券计算为负数
                if (item.Biz_Type == ((int)DayAccountItemBizType.Tx).ToString("d"))
                {
                    // Tx items are subtracted, so 150 cash received and 30 cash withdrawn leave
                    // Yj_Cash at 120; two Zhifubao codes and two Weixin codes each merge into one
                    // total, and pay types missing from this chain are left out of every Yj_
                    // total.
                    if (item.PayType_Code == ((int)PayType.Cash).ToString("d")) dayAccountInfo.Yj_Cash -= item.Yj_Amount;
                    else if (item.PayType_Code == ((int)PayType.MasterCard).ToString("d")) dayAccountInfo.Yj_MasterCard -= item.Yj_Amount;
                    else if (item.PayType_Code == ((int)PayType.DebitCard).ToString("d")) dayAccountInfo.Yj_DebitCard -= item.Yj_Amount;
                    else if (item.PayType_Code == ((int)PayType.Zhifubao_Offline).ToString("d") || item.PayType_Code == ((int)PayType.Zhifubao_F2FTM).ToString("d")) dayAccountInfo.Yj_Zhifubao -= item.Yj_Amount;
                    else if (item.PayType_Code == ((int)PayType.Weixin_Offline).ToString("d") || item.PayType_Code == ((int)PayType.Weixin_MICROPAY).ToString("d")) dayAccountInfo.Yj_Weixin -= item.Yj_Amount;
                    else if (item.PayType_Code == ((int)PayType.PointCard).ToString("d")) dayAccountInfo.Yj_PointCard -= item.Yj_Amount;
                    else if (item.PayType_Code == ((int)PayType.Voucher).ToString("d")) dayAccountInfo.Yj_Voucher -= item.Yj_Amount;
                    else if (item.PayType_Code == ((int)PayType.Point).ToString("d")) dayAccountInfo.Yj_Point -= item.Yj_Amount;
                }
                else
                {
					// All other business types add to the same per-pay-type totals, so each Yj_
					// figure is receipts net of withdrawals for that pay type.
					if (item.PayType_Code == ((int)PayType.Cash).ToString("d")) dayAccountInfo.Yj_Cash += item.Yj_Amount;
					else if (item.PayType_Code == ((int)PayType.MasterCard).ToString("d")) dayAccountInfo.Yj_MasterCard += item.Yj_Amount;
					else if (item.PayType_Code == ((int)PayType.DebitCard).ToString("d")) dayAccountInfo.Yj_DebitCard += item.Yj_Amount;
					else if (item.PayType_Code == ((int)PayType.Zhifubao_Offline).ToString("d") || item.PayType_Code == ((int)PayType.Zhifubao_F2FTM).ToString("d")) dayAccountInfo.Yj_Zhifubao += item.Yj_Amount;
					else if (item.PayType_Code == ((int)PayType.Weixin_Offline).ToString("d") || item.PayType_Code == ((int)PayType.Weixin_MICROPAY).ToString("d")) dayAccountInfo.Yj_Weixin += item.Yj_Amount;
					else if (item.PayType_Code == ((int)PayType.PointCard).ToString("d")) dayAccountInfo.Yj_PointCard += item.Yj_Amount;
					else if (item.PayType_Code == ((int)PayType.Voucher).ToString("d")) dayAccountInfo.Yj_Voucher += item.Yj_Amount;
					else if (item.PayType_Code == ((int)PayType.Point).ToString("d")) dayAccountInfo.Yj_Point += item.Yj_Amount;
                }
            }

			//线上新增会员
			saleOnlineInfo.NewMemberCount = Member.GetMemberDataListCnt("Create_Date>='" + beginDate + "' AND Create_Date<'" + endDate + "' AND Create_Type='" + ((int)CreateType.CreateOnPortal).ToString("d") + "'");

			//线上会员充值
			DataTable dt_tab_onlinechargeWallet = dal_WalletCharge.GetDataList("Charge_Date>='" + beginDate + "' AND Charge_Date<'" + endDate + "' AND Charge_Type='" + ((int)ChargeType.ChargeByPayOnline).ToString("d") + "' ", "RID ASC");
			// Covers online-paid wallet charges of all shops; only Pay_Amount is summed, and
			// donations are not added anywhere in this loop.
			foreach (DataRow dr in dt_tab_onlinechargeWallet.Rows)
			{
				decimal payAmount = Convert.ToDecimal(dr["Pay_Amount"]);
				decimal donateAmount = Convert.ToDecimal(dr["Donate_Amount"]);
				string chargeType = dr["Charge_Type"].ToString();
				saleOnlineInfo.WalletChargeAmount += payAmount;
			}

            // Sums Order_Charges of orders created in the range whose Order_Status is one of the
            // four listed codes, across all shops.
            DataTable dt_tab_shoporderinfo = new Order().GetDataList("Create_Date>='" + beginDate + "' AND Create_Date<'" + endDate + "' AND Order_Status IN('107','110','113','116') ", "Order_ID ASC");
            foreach (DataRow dr in dt_tab_shoporderinfo.Rows)
            {
				//保存每门店每个线上支付类型的金额
				decimal enumOrderCharges = Convert.ToDecimal(dr["Order_Charges"]);
				saleOnlineInfo.ShopOrderAmount += enumOrderCharges;
			}

			#region 退单统计

			// Refunds posted in the range with any status except '109' add their expected amount,
			// so this total can include refunds already finished and counted below.
			DataTable dt_tab_shoprefundinfo = new OrderRefund().GetDataList("Refund_Post_Date>='" + beginDate + "' AND Refund_Post_Date<'" + endDate + "' AND Refund_Status<>'109'", "RID ASC");
			foreach (DataRow dr in dt_tab_shoprefundinfo.Rows)
			{
				//保存每门店每个线上支付类型的金额
				decimal expectRefundAmount = Convert.ToDecimal(dr["Expect_Refund_Amount"]);
				saleOnlineInfo.ShopRefundOrderAmount += expectRefundAmount;
			}

			//继续退单业务需求
			List<string> orderStatus = new List<string>();
			// The codes are quoted here so the join gives "'106','1012','105'", ready to drop into
			// the IN clause.
			orderStatus.Add("'106'");
			orderStatus.Add("'1012'");
			orderStatus.Add("'105'");
			string orderStatusStr = String.Join(",", orderStatus.ToArray());
			// Selected by finish date rather than post date, and summing the actual refunded
			// amount instead of the expected one.
			DataTable dt_tab_shoprefundfinishinfo = new OrderRefund().GetDataList("Refund_Finish_Date>='" + beginDate + "' AND Refund_Finish_Date<'" + endDate + "' AND Refund_Status IN(" + orderStatusStr + ")", "RID ASC");
			foreach (DataRow dr in dt_tab_shoprefundfinishinfo.Rows)
			{
				//保存每门店每个线上支付类型的金额
				decimal actualRefundAmount = Convert.ToDecimal(dr["Actual_Refund_Amount"]);
				saleOnlineInfo.ShopRefundedAmount += actualRefundAmount;
			}
			#endregion


			#region 提现统计
			// Every withdraw request made in the range is summed, whatever its status.
			DataTable dt_tab_requestwithdrawinfo = new WithdrawRequest().GetDataList("Request_Date>='" + beginDate + "' AND Request_Date<'" + endDate + "'", "RID ASC");
			foreach (DataRow dr in dt_tab_requestwithdrawinfo.Rows)
			{
				//保存每门店每个线上提现支付类型的金额
				decimal withdrawAmount = Convert.ToDecimal(dr["Withdraw_Amount"]);

				saleOnlineInfo.RequestWithdrawAmount += withdrawAmount;
			}

			// Only requests approved within the range count, keyed on Process_Date rather than
			// Request_Date, so a request can fall in the previous total and not this one, or the
			// reverse.
			DataTable dt_tab_withdrawinfo = new WithdrawRequest().GetDataList("Process_Date>='" + beginDate + "' AND Process_Date<'" + endDate + "' AND Status='" + ((int)Status.Approved).ToString("d") + "'", "RID ASC");
			foreach (DataRow dr in dt_tab_withdrawinfo.Rows)
			{
				//保存每门店每个线上提现支付类型的金额
				decimal withdrawAmount = Convert.ToDecimal(dr["Withdraw_Amount"]);
				saleOnlineInfo.WithdrawAmount += withdrawAmount;
			}
			#endregion

			#region 分类销售
			Stat dal_Stat = new Stat();
			// Category sales for this shop come only from the three listed charge business types;
			// other consume charge types are left out.
			DataTable dt_tab_fenleixiaoshou = dal_Stat.Get_Fenleixiaoshou_DataList("Shop_Code='" + shopCode + "' AND Operate_Date>='" + beginDate + "' AND Operate_Date<'" + endDate + "' AND (Charge_Biz_Type='" + ((int)ChargeBizType.NormalConsumeCharge).ToString("d") + "' OR Charge_Biz_Type='" + ((int)ChargeBizType.SimpleConsumeCharge).ToString("d") + "' OR Charge_Biz_Type='" + ((int)ChargeBizType.ServiceRenewCharge).ToString("d") + "')");
			Dictionary<string, decimal> dic_ProductCategory = new Dictionary<string, decimal>();
			foreach (DataRow dr in dt_tab_fenleixiaoshou.Rows)
            {
				string cateName = dr["Category_Name"].ToString();
				decimal totalAmount = Convert.ToDecimal(dr["TotalCharges"]);
				// Dictionary.Add throws on a repeated category name, so duplicate Category_Name
				// rows end the report with "error".
				dic_ProductCategory.Add(cateName, totalAmount);
			}
			#endregion
			#endregion

			// Whatever string BuildResult returns becomes the response body written by Page_Load.
			return BuildResult(dayAccountInfo, totalBalance, resultNewMemberCount, resultMegerCount, saleOnlineInfo, dic_ProductCategory);
		}


		#region 装载明细列表
		/// <summary>
		/// Finds the CZSK entry built in LoadData for one pay type and formats it with "F2", so 150
		/// becomes "150.00"; a pay type with no entry gives "0.00".
		/// </summary>
		private string Get_Cz_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
		{
			DayAccountItemInfo czdayAccountItemInfo = dayAccountInfo.Items.Find(
					delegate (DayAccountItemInfo arg) { return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.CZSK).ToString("d"); }
					);
			if (czdayAccountItemInfo == null)
			{
				return "0.00";
			}
			else
			{
				return czdayAccountItemInfo.Yj_Amount.ToString("F2");
			}
		}

		/// <summary>
		/// Same lookup and formatting as Get_Cz_MX, but for the XFSK entries built from consume
		/// payment rows.
		/// </summary>
		private string Get_Xf_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
		{
			DayAccountItemInfo czdayAccountItemInfo = dayAccountInfo.Items.Find(
					delegate (DayAccountItemInfo arg) { return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.XFSK).ToString("d"); }
					);
			if (czdayAccountItemInfo == null)
			{
				return "0.00";
			}
			else
			{
				return czdayAccountItemInfo.Yj_Amount.ToString("F2");
			}
		}

		/// <summary>
		/// Same lookup as Get_Cz_MX for JCKXSSK entries, built from point card charges.
		/// </summary>
		private string Get_Jck_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
		{
			DayAccountItemInfo czdayAccountItemInfo = dayAccountInfo.Items.Find(
					delegate (DayAccountItemInfo arg) { return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.JCKXSSK).ToString("d"); }
					);
			if (czdayAccountItemInfo == null)
			{
				return "0.00";
			}
			else
			{
				return czdayAccountItemInfo.Yj_Amount.ToString("F2");
			}
		}

		/// <summary>
		/// Returns the Tx entry as stored and positive; the subtraction for withdrawals happens
		/// only in LoadData's per-pay-type totals.
		/// </summary>
		private string Get_Tx_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
		{
			DayAccountItemInfo czdayAccountItemInfo = dayAccountInfo.Items.Find(
					delegate (DayAccountItemInfo arg) { return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.Tx).ToString("d"); }
					);
			if (czdayAccountItemInfo == null)
			{
				return "0.00";
			}
			else
			{
				return czdayAccountItemInfo.Yj_Amount.ToString("F2");
			}
		}
		#endregion
	}
}
