/*
 * Records a point-card deduction at the till as a charge bill. When the query string carries
 * act=add, Add reads the member, card, quantity and waiter from posted form fields and builds a
 * ChargeMasterInfo with one line per charge item of the card, scaled by the quantity. It then
 * validates the bill, checks the card's remaining count and validity dates, and passes the bill to
 * ConsumeCharge.Charge. Page_Load answers the request with a short text reply: "ok|" plus the bill
 * number, or the error text through ResponseError. Without act, the first GET only pre-ticks the
 * SMS notify box from the shop configuration.
 */
using System;
using PRINENOR.Controls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;
namespace PRINENOR.Modules.ObneVel.consume
{
    public class pointcard_charge : BasePage_Edit
    {
        #region 控件变量定义
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtConsumeQuantity;
        protected PRINENOR.Controls.TextBox txtWaiter;
        /// <summary>
        /// Holds the waiter code picked from the list; Add reads it by the same form name and
        /// compares it with the typed waiter name.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField txtWaiter_hiddenValue;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        #endregion
        #region 事件
        protected void Page_Load(object sender, EventArgs e)
        {
            //如果是页面回发增、删、改等操作
            string action = base.Request.QueryString["act"];
            // Only requests that carry act are treated as commands; every other request falls
            // through to normal page rendering below.
            if (!String.IsNullOrEmpty(action))
            {
                // Lower-casing lets "Add" and "ADD" reach the same case.
                action = action.ToLower();
                bool success = false;
                string pageReturn = null;
                string opstatus = null;
                // Only "add" is recognised; any other value leaves success false and opstatus
                // null, so the reply becomes the unknown-parameter message.
                switch (action)
                {
                    case "add":
                        success = Add(out pageReturn, out opstatus);
                        break;
                }

                if (success)
                {
                    //输出到通讯区域：前端的Javascript请求可以检查到
                    Response.Write("ok|" + pageReturn);
                    // Ending the response here sends only the "ok|..." text, without the page
                    // markup, so the calling script can split on the bar.
                    Response.End();
                }
                else
                {
                    if (String.IsNullOrEmpty(opstatus))
                    {
                        opstatus = "未知的参数值：act=" + action;
                    }
                    ResponseError(opstatus);
                }
                // Returning here keeps a command request from also running the first-load setup.
                return;
            }
            // Done only on the first GET, so a postback keeps whatever state the operator gave the
            // box.
            if (!(this.Page.IsPostBack))
            {
                //如果收银系统配置要求自动短信提示充值成功，则自动选中短信通知复选框
                if (this.SystemConfig.BizConfigInfo.NotifyMemberWhenCharged)
                {
                    ckbNotify.Checked = true;
                }
            }
        }
        #endregion

        #region 自定义方法

        #region 初始化
        public void LoadPayTypes()
        {
        } 
        #endregion

        #region 增加数据
        /// <summary>
        /// Returns true only when ConsumeCharge.Charge succeeds, and bizNo then holds the number it
        /// produced. Every failure sets errorInfo and returns false instead of throwing. The three
        /// try blocks label exceptions by stage: assignment and validation, business checks, and
        /// charging.
        /// </summary>
        private bool Add(out string bizNo, out string errorInfo)
        {
            // Both out values are set first because any of the many early returns may leave.
            bizNo = string.Empty;
            errorInfo = string.Empty;
            #region 软件版本限制
            //如果是试用版
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1"
                || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2")
            {
                // Soft levels "1" and "2" are refused before any form data is read.
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }
            #endregion

            ChargeMasterInfo ci = new ChargeMasterInfo();
            MemberPointCardInfo mpci = null;
            try
            {
                #region 赋值
                ci.Name = Request.Form["hfMemberName"];
                ci.MemberID = Request.Form["hfMemberID"];
                ci.CardNo = Request.Form["hfCardNo"];
                ci.MobileNo = Request.Form["hfMobileNo"];
                mpci = new MemberPointCardInfo();//计次卡/储值卡对象                
                string mpcid = Request.Form["pointCard"];
                //获得选中的卡
                mpci = new MemberPointCard().GetEntity(int.Parse(mpcid));
                // A returned entity with RID 0 is treated the same as no entity.
                if (mpci == null || mpci.RID == 0)
                {
                    throw new Exception("卡信息不存在或已经删除！");
                }
                ci.Member_PointCardID = int.Parse(mpcid);
                ci.PointCard_ID = mpci.PointCard_ID;
                ci.PointCard_Name = mpci.PointCard_Name;

                //划次数量
                if (string.IsNullOrEmpty(Request.Form["txtConsumeQuantity"]))
                {
                    errorInfo = "01|划次数量不能为空!";
                    return false;
                }
                else
                {
                    try
                    {
                        // The parse here only checks the value. A format error, an overflow and a
                        // negative number all land in the catch with the same message. Zero passes
                        // this check but is stopped later by the Charges <= 0 rule.
                        int i_ConsumeQuantity = int.Parse(Request.Form["txtConsumeQuantity"]);
                        if (i_ConsumeQuantity < 0)
                        {
                            throw new Exception("划次数量过大导致算术溢出！");
                        }
                    }
                    catch
                    {
                        errorInfo = "01|划次数量填写无效！";
                        return false;
                    }
                }
                // Parsing again is certain to succeed, because the same text was already parsed
                // above.
                ci.PointCard_ConsumeQuantity = int.Parse(Request.Form["txtConsumeQuantity"]);
                // The remark is HTML-encoded before it is stored on the bill.
                ci.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                // A checkbox posts its field only when ticked, so an absent field means a member
                // customer.
                if (string.IsNullOrEmpty(Request.Form["ckbIsFreeCustomer"]))
                {
                    // ToString("d") stores the enum's numeric value as text.
                    ci.Customer_Type = PRINENOR.Modules.ObneVel.Core.Enums.CustomerType.Member.ToString("d");
                }
                else
                {
                    ci.Customer_Type = PRINENOR.Modules.ObneVel.Core.Enums.CustomerType.FreeCustomer.ToString("d");
                }

                #region 划次部分数据初始化
                // The card definition supplies the ChargeItems that become the bill's line items.
                PointCardInfo pci = new PRINENOR.Modules.ObneVel.Core.Business.PointCard.PointCard().GetEntity(mpci.PointCard_ID, true);
                if (pci == null || string.IsNullOrEmpty(pci.PointCard_ID))
                {
                    throw new Exception("PointCard_ID为" + mpci.PointCard_ID + "的记录不存在或已经删除！");
                }
                string waiterName = Request.Form["txtWaiter"];
                string waiterCode = Request.Form["txtWaiter_hiddenValue"];
                // A typed waiter name must come with a code from the list, and "-9999" counts as
                // no code.
                if (!string.IsNullOrEmpty(waiterName))
                {

                    if (string.IsNullOrEmpty(waiterCode) || waiterCode == "-9999")
                    {
                        errorInfo = "01|服务员必须从列表中选择，不能自由输入！";
                        return false;
                    }
                }
                // When no name was typed, a "-9999" code is cleared so that it is not stored on
                // the lines.
                if (waiterCode == "-9999")
                {
                    waiterCode = "";
                }

                //获取划次项目的详细信息
                System.Collections.Generic.List<string> list_pcitem_inf = new System.Collections.Generic.List<string>();
                // Quoted codes are joined into one IN filter. For example, codes A01 and B02 give
                // Item_Code IN ('A01','B02').
                foreach (PointCardChargeItemInfo pcitem in pci.ChargeItems)
                {
                    list_pcitem_inf.Add("'" + pcitem.Item_Code + "'");
                }
                string join_pcitem_inf = string.Join(",", list_pcitem_inf.ToArray());
                string filter = "Item_Code IN (" + join_pcitem_inf + ")";
                PRINENOR.Modules.ObneVel.Core.Business.Goods.ChargeItemDict ci_core_BLL = new PRINENOR.Modules.ObneVel.Core.Business.Goods.ChargeItemDict();
                // One query fetches every item's dictionary row; the loop below then filters this
                // table in memory for each item.
                System.Data.DataTable dt_chargeItemList = ci_core_BLL.GetDataList(filter, "RID ASC");
                System.Collections.Generic.List<ChargeItemInfo> chargeItems = new System.Collections.Generic.List<ChargeItemInfo>();
                ChargeItemInfo cii = null;
                System.Data.DataRow[] drs = null;//存储行项目的查询数据 
                decimal costs = 0.00m, charges = 0.0m;
                foreach (PointCardChargeItemInfo pcjii in pci.ChargeItems)
                {
                    cii = new ChargeItemInfo();//行项目
                    //根据Item_Code查询
                    drs = dt_chargeItemList.Select("Item_Code='" + pcjii.Item_Code + "'");
                    // An item missing from the dictionary keeps Item_Category unset instead of
                    // failing the bill.
                    if (drs != null && drs.Length > 0)
                    {
                        cii.Item_Category = drs[0]["Category_Code"].ToString();
                    }
                    cii.Item_Type = pcjii.Item_Type;
                    cii.Item_Name = pcjii.Item_Name;
                    cii.Item_Code = pcjii.Item_Code;
                    cii.Unit = pcjii.Unit;
                    cii.Price = pcjii.Price;
                    // Worked example: an item quantity of 2 with 3 deductions gives 6. A price of
                    // 50 gives Costs 300, a discounted price of 40 gives Charges 240, and
                    // Discounts is 60.
                    cii.Quantity = pcjii.Quantity * ci.PointCard_ConsumeQuantity;
                    cii.Costs = pcjii.Price * cii.Quantity;
                    cii.Charges = pcjii.Discounted_Price * cii.Quantity;
                    cii.Discounts = cii.Costs - cii.Charges;
                    cii.Discount_Desc = "";
                    cii.Waiter_Name = waiterName;
                    cii.Waiter_Code = waiterCode;
                    cii.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                    // The header totals are plain sums of the line values.
                    costs = costs + cii.Costs;
                    charges = charges + cii.Charges;
                    chargeItems.Add(cii);
                }
                ci.ChargeItems = chargeItems;
                #endregion

                ci.Costs = costs;
                ci.Charges = charges;
                ci.Discounts = ci.Costs - ci.Charges;
                ci.PayAmount = ci.Charges;//款项 = 折后金额：为了计次卡划次的业务逻辑统一，将折后金额认为是款项
                // The whole amount is paid from the card, so the received amount equals the
                // charges and the change is zero.
                ci.SK_Amount = ci.Charges;
                ci.ZL_Amount = 0;
                //赋付款方式
                System.Collections.Generic.List<ChargePaymentInfo> payments = new System.Collections.Generic.List<ChargePaymentInfo>();
                ChargePaymentInfo payment = null;
                // Exactly one payment is built, of the PointCard type, for the full PayAmount.
                payment = new ChargePaymentInfo();
                payment.PayAmount = ci.PayAmount;
                payment.PayType_Code = PayType.PointCard.ToString("d");
                payment.PayType_Name = PayTypeConverter.Convert_Value_ToText(payment.PayType_Code);
                payment.Certificate_No = "";
                payments.Add(payment);
                ci.Payments = payments;
                string payTypeDesc = "";
                // Only one payment is added above, so the first branch is the one taken. The
                // multi-payment branch would give "name(amount)" parts joined by commas.
                if (ci.Payments.Count == 1)
                {
                    payTypeDesc = ci.Payments[0].PayType_Name;
                }
                else if (ci.Payments.Count > 1)
                {
                    foreach (ChargePaymentInfo payinfo1 in payments)
                    {
                        payTypeDesc = payTypeDesc + "," + payinfo1.PayType_Name + "(" + payinfo1.PayAmount.ToString("F2") + ")";
                    }
                    if (payTypeDesc.StartsWith(","))
                    {
                        payTypeDesc = payTypeDesc.Remove(0, 1);
                    }
                }
                ci.PayType_Desc = payTypeDesc;

                // The gift list stays empty, so the loop below never runs and Gift_Desc stays "".
                System.Collections.Generic.List<ChargeGiftInfo> gifts = new System.Collections.Generic.List<ChargeGiftInfo>();
                ci.Gifts = gifts;
                string giftDesc = "";
                foreach (ChargeGiftInfo giftinfo in gifts)
                {
                    giftDesc = giftDesc + "," + giftinfo.Item_Name + "(" + giftinfo.Quantity.ToString() + ")";
                }
                if (giftDesc.StartsWith(","))
                {
                    giftDesc = payTypeDesc.Remove(0, 1);
                }
                ci.Gift_Desc = giftDesc;
                #endregion

                #region 赋值前校验
                //会员姓名
                if (string.IsNullOrEmpty(ci.Name))
                {
                    errorInfo = "01|[会员姓名]该项不能为空!";
                    return false;
                }

                //会员ID
                if (string.IsNullOrEmpty(ci.MemberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }

                //会员卡号   
                if (string.IsNullOrEmpty(ci.CardNo))
                {
                    errorInfo = "01|[会员卡号]该项不能为空!";
                    return false;
                }

                //手机号吗    
                if (string.IsNullOrEmpty(ci.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }

                //支付方式
                if (string.IsNullOrEmpty(ci.PayType_Desc))
                {
                    errorInfo = "01|[支付方式]该项不能为空!";
                    return false;
                }

                //消费金额
                if (ci.Charges <= 0)
                {
                    errorInfo = "01|[消费金额]该项必须为大于0的数字!";
                    return false;
                }

                //消费清单
                if (ci.ChargeItems.Count == 0)
                {
                    errorInfo = "消费清单不能为空！";
                    return false;
                }
                #endregion

            }
            catch (Exception e)
            {
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }

            #region 业务校验
            try
            {
                //余额是否足够
                if (mpci.PointCard_RemainingCount < ci.PointCard_ConsumeQuantity)
                {
                    errorInfo = "计次消费卡“" + mpci.PointCard_Name + "”的可用次数不足！";
                    return false;
                }
                //今天是否在开卡日期到截至日期之间
                DateTime dtToday = DateTime.Today;
                if (dtToday < mpci.PointCard_Begin_Date)
                {
                    errorInfo = "计次消费卡“" + mpci.PointCard_Name + "”尚未生效！";
                    return false;
                }
                if (dtToday > mpci.PointCard_End_Date)
                {
                    errorInfo = "计次消费卡“" + mpci.PointCard_Name + "”已过期！";
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "业务校验失败：" + e.Message;
                return false;
            }
            #endregion

            #region 调用业务逻辑：扣除卡内部分项目的次数或款项、同时生成计次消费卡划次收银单  
            try
            {
                // The bill is stamped with its business type, the unsettled flag, the operator and
                // the shop from the page context just before charging.
                ci.Charge_Biz_Type = ChargeBizType.PointCardConsumeCharge.ToString("d");
                ci.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                ci.Operate_Date = DateTime.Now;
                ci.Operator_Code = this.EmployeeID;
                ci.Operator_Name = this.EmployeeName;
                ci.Shop_Code = ShopCode;
                ci.Shop_Name = ShopName;

                string errorMessage = null;
                PRINENOR.Modules.ObneVel.Core.Business.Consume.ConsumeCharge charge = new PRINENOR.Modules.ObneVel.Core.Business.Consume.ConsumeCharge();
                // On success Charge fills bizNo, and Page_Load writes it after "ok|".
                bool isCharged = charge.Charge(ci, this.SystemConfig, out bizNo, out errorMessage);
                if (isCharged)
                {
                    return true;
                }
                errorInfo = errorMessage;
                return false;
            }
            catch (Exception e)
            {
                errorInfo = "执行收费时发生异常：" + e.Message;
                return false;
            }
            #endregion
        }
        #endregion

        #endregion
    }
}
