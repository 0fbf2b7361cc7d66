/*
 * Charges a member's count-based point card for a chosen number of uses, and handles two
 * plain-text requests selected by the "act" query value. For "add", Add builds a ChargeMasterInfo
 * from hidden form fields, the member's point card and the card's charge items, then validates it.
 * Add then checks password, remaining count and validity dates, and passes the bill to
 * ConsumeCharge.Charge, whose business number goes back as "ok|bizNo". For "verifyPassword", the
 * member's password is checked on its own and "ok" or the error text is written. Without "act", a
 * first load only sets the notify checkbox and the password-required hidden flag from the system
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.Membershop.consume
{
    /// <summary>
    /// Relies on BasePage_Edit for SystemConfig, EmployeeID, EmployeeName, ShopCode, ShopName and
    /// ResponseError, all used below.
    /// </summary>
    public class charge_by_pointcard : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtConsumeQuantity;
        protected PRINENOR.Controls.TextBox txtWaiter;
        protected System.Web.UI.WebControls.HiddenField txtWaiter_hiddenValue;
        protected System.Web.UI.WebControls.HiddenField hfVerifyPassword;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;
        protected PRINENOR.Controls.TextBox txtPassword;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act is treated as a request that must be answered here, so the normal
            // page rendering below never runs for it.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ifSucceed = false;
                string bizNo = null;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        ifSucceed = this.Add(out bizNo, out errorInfo);
                        break;
                    // This branch writes its own reply, so the shared "ok|" reply below serves
                    // only "add".
                    case "verifyPassword":
                        ifSucceed = this.VerifyPassword(out errorInfo);
                        if (ifSucceed)
                        {
                            Response.Write("ok");
                        }
                        else
                        {
                            Response.Write(errorInfo);
                        }

                        // Response.End stops the request at this point, so control does not reach
                        // the success check or ResponseError for this action.
                        Response.End();
                        break;
                }

                // On success the reply is "ok|" followed by the number set by
                // ConsumeCharge.Charge.
                if (ifSucceed)
                {
                    Response.Write("ok|" + bizNo);
                    Response.End();
                    return;
                }

                // Only an unrecognised act gets this message; for the two known acts errorInfo
                // already holds the text set by Add or VerifyPassword.
                if (act != "add" && act != "verifyPassword")
                {
                    errorInfo = "未知的参数值：act=" + act;
                }

                base.ResponseError(errorInfo);
                return;
            }

            //载入
            if (!Page.IsPostBack)
            {
                // The checkbox only defaults to checked on the first load, so a user's change
                // survives postbacks.
                if (base.SystemConfig.BizConfigInfo.NotifyMemberWhenConsumed)
                {
                    this.ckbNotify.Checked = true;
                }

                // The flag is written as "1" or "0". Add reads the same setting again on the
                // server before checking txtPassword.
                hfVerifyPassword.Value = base.SystemConfig.BizConfigInfo.VerifyPassword_When_Consume ? "1" : "0";
            }
        }

        public void LoadPayTypes()
        { }          
        #region 处理外部请求及提交处理

        /// <summary>
        /// 收费
        /// </summary>
        /// <param name="bizNo"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string bizNo, out string errorInfo)
        {
            // Both outputs are set first, so every early return leaves them non-null. bizNo stays
            // empty unless Charge succeeds.
            bizNo = string.Empty;
            errorInfo = string.Empty;
            // objInfo is filled across three separate try blocks. memberPointCardInfo is declared
            // out here because the business checks need its remaining count and dates.
            ChargeMasterInfo objInfo = new ChargeMasterInfo();
                MemberPointCardInfo memberPointCardInfo = null;

                #region 赋值和验证(验证和赋值分开两步做，是因为都在一个逻辑块里做导致耦合太大，再者验证内容也需要详细化验证)
                // Any exception in this block returns false with its message after the prefix. For
                // example, a non-numeric or missing "pointCard" field fails in int.Parse and ends
                // here.
                try
                {
                    // The member fields are copied unchecked here. Their emptiness is tested only
                    // after the whole bill has been assembled.
                    objInfo.Name = Request.Form["hfMemberName"];
                    objInfo.MemberID = Request.Form["hfMemberID"];
                    objInfo.CardNo = Request.Form["hfCardNo"];
                    objInfo.MobileNo = Request.Form["hfMobileNo"];

                    memberPointCardInfo = new MemberPointCardInfo();
                    string rid = Request.Form["pointCard"];
                    MemberPointCard memberPointCardBll = new MemberPointCard();
                    memberPointCardInfo = memberPointCardBll.GetEntity(int.Parse(rid));

                    //错误判断
                    if (memberPointCardInfo == null || memberPointCardInfo.RID == 0)
                    {
                        throw new Exception("卡信息不存在或已经删除！");
                    }
                    objInfo.Member_PointCardID = int.Parse(rid);
                    objInfo.PointCard_ID = memberPointCardInfo.PointCard_ID;
                    objInfo.PointCard_Name = memberPointCardInfo.PointCard_Name;

                    if (string.IsNullOrEmpty(Request.Form["txtConsumeQuantity"]))
                    {
                        errorInfo = "01|划次数量不能为空!";
                        return false;
                    }
                    else
                    {
                        // Parse failures and negative values both end in the same "invalid"
                        // message, because the exception thrown inside is swallowed by this catch.
                        // A value of 0 passes here.
                        try
                        {
                            int consumeQuantity = int.Parse(Request.Form["txtConsumeQuantity"]);
                            // A number outside the int range already makes int.Parse throw, so
                            // only a value typed as negative reaches this test.
                            if (consumeQuantity < 0)//输入过大值导致小于0，且判断此值
                            {
                                throw new Exception("划次数量过大导致算术溢出！");
                            }
                        }
                        catch
                        {
                            errorInfo = "01|划次数量填写无效！";
                            return false;
                        }

                        // The field is parsed again. This cannot fail, because the same text just
                        // parsed.
                        objInfo.PointCard_ConsumeQuantity = int.Parse(Request.Form["txtConsumeQuantity"]);
                    }

                    // For example, a card name "X" and a quantity of 3 give "X，划次数量:3".
                    objInfo.Remark = objInfo.PointCard_Name + "，划次数量:" + objInfo.PointCard_ConsumeQuantity;
                    objInfo.Customer_Type = ((int)PRINENOR.Modules.Membershop.Core.Enums.CustomerType.Member).ToString("d");

                    // The card definition, not the member's card, supplies the charge items and
                    // their per-use quantities and prices.
                    PointCardInfo cardInfo = new PointCard().GetEntity(memberPointCardInfo.PointCard_ID, true);
                    if (cardInfo == null || string.IsNullOrEmpty(cardInfo.PointCard_ID))
                    {
                        throw new Exception("PointCard_ID为" + memberPointCardInfo.PointCard_ID + "的记录不存在或已经删除！");
                    }

                    string itemWaiter = Request.Form["txtWaiter"];
                    string itemWaiterCode = Request.Form["txtWaiter_hiddenValue"];
                    // A typed waiter name must carry a picked code. An empty name is allowed with
                    // any code.
                    if (!string.IsNullOrEmpty(itemWaiter))
                    {
                        if (String.IsNullOrEmpty(itemWaiterCode) || itemWaiterCode == "-9999")//a)空值 b)未特别处理时，编码值对应-9999
                        {
                            errorInfo = "01|服务员必须从列表中选择，不能自由输入！";
                            return false;
                        }
                    }
                    // When no name was typed, the "-9999" code is still cleared, so items never
                    // store it.
                    if (itemWaiterCode == "-9999")
                    {
                        itemWaiterCode = "";
                    }

                    //业务数据已组成，具体消费项信息参考BLL.Consume.ConsumeCharge.Charge方法
                    List<string> itemCodeList = new List<string>();
                    // Item codes are quoted for an IN list. For example, codes A01 and B02 give
                    // "Item_Code IN ('A01','B02')".
                    foreach (PointCardChargeItemInfo item in cardInfo.ChargeItems)
                    {
                        itemCodeList.Add("'" + item.Item_Code + "'");
                    }

                    string itemCodes = string.Join(",", itemCodeList.ToArray());
                    string itemWhere = "Item_Code IN (" + itemCodes + ")";

                    // The category rows are read in one query and then looked up per item with
                    // DataTable.Select.
                    DataTable allChargeItemDt = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem().GetDataList(itemWhere, "RID ASC");
                    List<PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo> itemList = new List<PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo>();
                    PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo chargeItem = null;

                    decimal totalItemCost = 0;//项目累积总成本
                    decimal totalItemCharge = 0;//项目累积总售价

                    foreach (PointCardChargeItemInfo item in cardInfo.ChargeItems)
                    {
                        chargeItem = new PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo();

                        //写入类别信息
                        DataRow[] rows = allChargeItemDt.Select("Item_Code='" + item.Item_Code + "'");
                        // An item missing from that table keeps Item_Category unset instead of
                        // failing.
                        if (rows != null && rows.Length > 0)
                        {
                            chargeItem.Item_Category = rows[0]["Category_Code"].ToString();
                        }

                        chargeItem.Item_Type = item.Item_Type;
                        chargeItem.Item_Name = item.Item_Name;
                        chargeItem.Item_Code = item.Item_Code;
                        chargeItem.Unit = item.Unit;
                        chargeItem.Price = item.Price;

                        // Worked example: a card item quantity of 2 and a consume quantity of 3
                        // give 6 units. At price 10 and discounted price 8, Costs is 60, Charges
                        // 48 and Discounts 12. A consume quantity of 0 gives 0 everywhere.
                        chargeItem.Quantity = item.Quantity * objInfo.PointCard_ConsumeQuantity;

                        chargeItem.Costs = item.Price * chargeItem.Quantity;

                        chargeItem.Charges = item.Discounted_Price * chargeItem.Quantity;

                        chargeItem.Discounts = chargeItem.Costs - chargeItem.Charges;
                        chargeItem.Discount_Desc = "";

                        chargeItem.Waiter_Name = itemWaiter;
                        chargeItem.Waiter_Code = itemWaiterCode;

                        //项目折扣前的成本金额、售价金额，由于是在赋值，所以采用累加
                        totalItemCost += chargeItem.Costs;
                        totalItemCharge += chargeItem.Charges;

                        itemList.Add(chargeItem);
                    }

                    objInfo.ChargeItems = itemList;
                    objInfo.Costs = totalItemCost;
                    objInfo.Charges = totalItemCharge;//划次充值卡无折扣可言，收费金额就是项目金额总和
                    // Continuing the example, the bill gets Costs 60, Charges 48 and Discounts 12.
                    objInfo.Discounts = objInfo.Costs - objInfo.Charges;//折扣金额=成本-售价

                    // The payable amount equals the charge, and the received amount equals the
                    // payable amount. That is why the change amount is fixed at 0.
                    objInfo.PayAmount = objInfo.Charges;//支付金额=售价金额（入卡充值是没有整单折扣、袋券概念的）
                    objInfo.SK_Amount = objInfo.PayAmount;//划次充值卡没有找零概念

                    objInfo.ZL_Amount = 0;

                    //目前仅做现金收款
                    List<ChargePaymentInfo> payList = new List<ChargePaymentInfo>();

                    // A single cash payment always covers the whole PayAmount.
                    ChargePaymentInfo payInfo = new ChargePaymentInfo();
                    payInfo.PayAmount = objInfo.PayAmount;
                    payInfo.PayType_Code = ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d");
                    payInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(payInfo.PayType_Code);
                    payInfo.Certificate_No = "";
                    payList.Add(payInfo);
                    objInfo.Payments = payList;

                    //构建支付方式字符串
                    string payTypeStr = "";
                    // With one payment the description is just its name. With several, it would be
                    // entries such as "name(48.00)" joined by commas. Here payList always holds
                    // exactly one entry.
                    if (objInfo.Payments.Count == 1)
                    {
                        payTypeStr = objInfo.Payments[0].PayType_Name;
                    }
                    else if (objInfo.Payments.Count > 1)
                    {
                        foreach (var p in payList)
                        {
                            payTypeStr += "," + p.PayType_Name + "(" + p.PayAmount.ToString("F2") + ")";
                        }

                        if (payTypeStr.StartsWith(","))
                        {
                            payTypeStr = payTypeStr.Remove(0, 1);
                        }
                    }
                    objInfo.PayType_Desc = payTypeStr;

                    //充值卡没有礼品赠送逻辑
                    List<ChargeGiftInfo> giftList = new List<ChargeGiftInfo>();
                    objInfo.Gifts = giftList;

                    //构建礼品赠送字符串
                    string giftDescStr = "";
                    // The gift list is always empty, so this loop never runs and Gift_Desc ends as
                    // an empty string.
                    foreach (ChargeGiftInfo gift in giftList)
                    {
                        giftDescStr += "," + gift.Item_Name + "(" + gift.Quantity + ")";
                    }
                    if (giftDescStr.StartsWith(","))
                    {
                        giftDescStr = payTypeStr.Remove(0, 1);
                    }
                    objInfo.Gift_Desc = giftDescStr;

                    // These checks run in order, and the first failure decides the returned
                    // message.
                    if (string.IsNullOrEmpty(objInfo.Name))
                    {
                        errorInfo = "01|[会员姓名]该项不能为空!";
                        return false;
                    }

                    if (string.IsNullOrEmpty(objInfo.MemberID))
                    {
                        errorInfo = "01|[会员ID]该项不能为空!";
                        return false;
                    }

                    if (string.IsNullOrEmpty(objInfo.MobileNo))
                    {
                        errorInfo = "01|[手机号]该项不能为空!";
                        return false;
                    }

                    // This fails only when PayTypeConverter returns an empty name for the cash
                    // code.
                    if (string.IsNullOrEmpty(objInfo.PayType_Desc))
                    {
                        errorInfo = "01|[支付方式]该项不能为空!";
                        return false;
                    }

                    // This also rejects a consume quantity of 0, and cards whose items all have a
                    // discounted price of 0, since both leave Charges at 0.
                    if (objInfo.Charges <= 0)
                    {
                        errorInfo = "01|[消费金额]该项必须为大于0的数字!";
                        return false;
                    }

                    if (objInfo.ChargeItems.Count == 0)
                    {
                        errorInfo = "消费清单不能为空！";
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    errorInfo = "数据赋值及校验失败：" + ex.Message;
                    return false;
                }
                #endregion

                #region 业务逻辑校验
                try
                {
                    //开启消费密码验证时，校验会员密码
                    if (base.SystemConfig.BizConfigInfo.VerifyPassword_When_Consume
                        && !PRINENOR.BizComponents.Member.API.Member.CheckPassword(objInfo.MemberID, Request.Form["txtPassword"]))
                    {
                        errorInfo = "密码错误！";
                        return false;
                    }

                    //当前余额是否足够抵扣本次消费
                    if (memberPointCardInfo.PointCard_RemainingCount < objInfo.PointCard_ConsumeQuantity)
                    {
                        errorInfo = "计次消费卡“" + memberPointCardInfo.PointCard_Name + "”的可用次数不足！";
                        return false;
                    }

                    // DateTime.Today is midnight of the current day. A card whose end date falls
                    // on today therefore still passes, because only a strictly earlier end date
                    // fails.
                    DateTime today = DateTime.Today;
                    if (today < memberPointCardInfo.PointCard_Begin_Date)
                    {
                        errorInfo = "计次消费卡“" + memberPointCardInfo.PointCard_Name + "”尚未生效！";
                        return false;
                    }

                    if (today > memberPointCardInfo.PointCard_End_Date)
                    {
                        errorInfo = "计次消费卡“" + memberPointCardInfo.PointCard_Name + "”已过期！";
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    errorInfo = "业务校验失败：" + ex.Message;
                    return false;
                }
                #endregion

                #region 执行收费业务
                try
                {
                    // The list page filters its records on this same biz type value, so only bills
                    // written with it appear there.
                    objInfo.Charge_Biz_Type = ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType.PointCardConsumeCharge).ToString("d");
                    // New bills start as not settled. The list page can filter on this flag and on
                    // the settlement ID.
                    objInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                    objInfo.Operate_Date = DateTime.Now;
                    objInfo.Operator_Code = base.EmployeeID;
                    objInfo.Operator_Name = base.EmployeeName;
                    objInfo.Shop_Code = base.ShopCode;
                    objInfo.Shop_Name = base.ShopName;

                    string strMsg = null;

                    #region 执行项目库存预扣

                    //扩展列
                    List<BizEntityExtendColumnInfo> extendCols = null;//库存预扣时要考虑AheadItemStock.ItemStockExtendCols 属性的自定义扩展字段，但是会员收费已经不再考虑实物商品的入载，该处自然也不再处理填值

                    #endregion

                    //执行收费
                    if (new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge().Charge(
                        objInfo,//业务数据,
                        extendCols,//项目预扣库存内填值
                        base.SystemConfig,//配置
                        out bizNo,//业务单据编号
                        out strMsg))//错误信息
                    {
                        #region 业务结算及打印

                        // bizNo was set by Charge, and Page_Load writes it back after "ok|".
                        return true;

                        #endregion
                    }
                    else
                    {
                        // Charge's own message is returned without a prefix.
                        errorInfo = strMsg;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    errorInfo = "执行收费时发生异常：" + ex.Message;
                    return false;
                }
                #endregion
        }        

        /// <summary>
        /// 用密码验证方式相关设置,如果都没有就必须要用密码方式验证
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool VerifyPassword(out string errorInfo)
        {
            // memberID and password are read from the request, so they do not depend on the hidden
            // member fields that Add uses.
            errorInfo = string.Empty;
            string memberID = string.Empty;
            string password = string.Empty;

            try
            {
                // The HttpRequest indexer looks the key up across query string, form, cookies and
                // server variables, so either GET or POST values work.
                memberID = Request["memberID"];
                password = Request["password"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                
                // Unlike Add, this check does not look at the consume-password setting. It always
                // checks the password it is given.
                if (PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberID, password))//用密码验证方式中验证密码是否正确
                {
                    return true;
                }
                else
                {
                    errorInfo = "密码错误！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "验证密码时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
