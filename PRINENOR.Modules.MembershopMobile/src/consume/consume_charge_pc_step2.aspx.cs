/*
 * Serves a point-card deduction form for one member and also answers AJAX calls sent to the same
 * page. A request carrying the act query parameter is handled first and never renders the form:
 * "charge" builds a consumption order from the posted form fields and passes it to
 * ConsumeCharge.Charge, and "verifyPassword" checks a member password. Both write a plain-text
 * reply and end the response. Without act, the first GET loads the member named by MemberID,
 * stores the ID in a hidden field, fills the waiter and card dropdowns, and sets defaults from
 * SystemConfig. The charge call reloads the member from that hidden field, because the memberInfo
 * field is set again on every request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.Core.Enums;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.MembershopMobile.consume
{
    /// <summary>
    ///  计次卡划次消费—Step2收集界面
    /// </summary>
    public partial class consume_charge_pc_step2 : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_Admin
    {
        //用于界面操作的会员基本信息实体变量
        public PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo;    

        PRINENOR.Modules.Membershop.Core.Models.PointCard.PointCardChargeInfo chargeInfo = new PRINENOR.Modules.Membershop.Core.Models.PointCard.PointCardChargeInfo();
        PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCardCharge charge = new PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCardCharge(); 
       
        /// <summary>
        /// The act branch returns before the MemberID query parameter is read, so AJAX calls only
        /// need act plus their own form or query values.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {           
            //[1]异步操作处理：处理AJAX异步请求（如果传入了　"act" 参数）
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {               
                // An act value not covered by the switch leaves success false and msg null, which
                // produces the "unknown act" message below.
                bool success = false;
                string msg = null;
                string data=null;
                switch(act)
                {
                    // On success the reply is "ok|" followed by the business number from
                    // ConsumeCharge.Charge. On failure msg carries the error text, often with a
                    // "01|" prefix.
                    case "charge":                       
                        success = Charge(out data,out msg);
                       break;
                    // This case writes its own reply ("ok" or the error text) and calls
                    // Response.End, so the shared "ok|data" reply below is never reached for it.
                    case "verifyPassword":                       
                        success = VerifyPassword(out msg);
                        if(success)
                        {
                            Response.Write("ok");
                            Response.End();
                        }
                        else
                        {
                            Response.Write(msg);
                            Response.End();
                        }
                        break;
                }
                if (success)
                {
                    Response.Write("ok|"+data);                  
                    Response.End();
                }
                else
                {
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = "未知的参数值：act=" + act;
                    }                   
                    ResponseError(msg);
                }
                return;
            }

            //[2.1]获取会员ID
            string memberID = context.GetStringFromQueryString("MemberID");
            // Response.End stops the request here, so no later step runs with an empty member ID.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberID]的值无效!");
                Response.End();
            }
           
            if (!this.Page.IsPostBack)
            {
                //[2.2]读取会员基本信息
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                // A missing member is detected by an empty MemberID on the returned entity rather
                // than by a null check.
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    Response.Write("该会员不存在或已经删除!");
                    Response.End();                   
                }
                // Charge reads this hidden field back from Request.Form["hfMemberID"] to know
                // which member to charge.
                hfMemberID.Value = memberID;
                //[3]加载收银员、计次卡列表
                LoadShopEmployees();
                // LoadPointCards reads memberInfo.MemberID, so memberInfo must be assigned before
                // this call.
                LoadPointCards();

                //[4]设置默认值
                //[4.1]是否发送消费通知短信
                if (SystemConfig.BizConfigInfo.NotifyMemberWhenConsumed)
                {
                    ckbNotify.Checked = true;
                }
                //[4.2]是否验证密码
                try
                {
                    // The setting is exposed to the page as "1" or "0". If reading it throws, the
                    // message is written into the page output and loading still finishes.
                    hfVerifyPassword.Value = SystemConfig.BizConfigInfo.VerifyPassword_When_Consume ? "1" : "0";
                }
                catch (Exception ex)
                {
                    Response.Write(ex.Message);
                }
            }
        }
       /// <summary>
        /// 加载门店的收银员、营业员列表
       /// </summary>
        private void LoadShopEmployees()
        {            
            //[1]获取收银员
            DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.Employee.GetDataList("Is_Show='1' AND Employee_Code<>'0000' AND Shop_Code='" + ShopCode + "'", "Employee_Code ASC");
            //[2]显示
            ddlWaiters.DataSource = dt;
            // The text shown is the employee name and the value is the code. Charge receives only
            // the code and looks the name up again.
            ddlWaiters.DataTextField = "Employee_Name";
            ddlWaiters.DataValueField = "Employee_Code";
            ddlWaiters.DataBind();                      
        }

        /// <summary>
        /// 加载计次卡列表
        /// </summary>
        public void LoadPointCards()
        {            
            // Depends on memberInfo being loaded first, as Page_Load does before calling this.
            string memberID = memberInfo.MemberID;
            //[1]获取当前日期(yyyy-MM-dd)
            string today = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            //[2]拼装查询条件
            string where = "MemberID='" + memberID 
                + "' AND (Status='" + ((int)MemberPointCardStatus.Normal).ToString("d") + "' AND (PointCard_Type='" + ((int)Membershop.Core.Enums.PointCard.PointCardType.FreeConsume).ToString("d") + "' AND PointCard_RemainingCount>0) OR (PointCard_Type='" + ((int)Membershop.Core.Enums.PointCard.PointCardType.FixedConsume).ToString("d") + "' AND PointCard_Begin_Date<='" + today + "' AND PointCard_End_Date>='" + today + "' AND PointCard_RemainingCount>0))";           
            //[3]执行查询
            MemberPointCard pc = new MemberPointCard();
            // Inside the outer parentheses AND binds tighter than OR. A card therefore matches
            // when it is Normal and a free-consume card with count left, or when it is a
            // fixed-consume card whose begin and end dates span today and which has count left.
            // The rows are ordered by RID.
            DataTable dt = pc.GetDataList(where,"RID ASC");
            //[4]往下拉列表添加选项
            ListItem li = null;
            foreach (DataRow dr in dt.Rows)
            {
                string rid = dr["RID"].ToString(); string name = dr["PointCard_Name"].ToString(); string count = dr["PointCard_RemainingCount"].ToString();
                string itemText = name + "/余次:" + count;
                // The item value is the card's RID. Charge parses the posted ddlPointCards value
                // as an int and loads that card again. Example text: "Name/余次:5".
                li = new ListItem(itemText, rid); 
                ddlPointCards.Items.Add(li);
            }
        }

        /// <summary>
        /// 划次消费
        /// </summary>
        /// <returns></returns>
        private bool Charge( out string bizNo, out string errorInfo)
        {
            // Both outputs start empty so that every return path leaves them assigned. bizNo is
            // filled only by a successful ConsumeCharge.Charge.
            bizNo = string.Empty;
            errorInfo = string.Empty;
            //[1]获取会员信息
            try
            {
                // The member is reloaded from the posted hidden field because this runs in a
                // separate AJAX request.
                string memberID = Request.Form["hfMemberID"];                
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorInfo = "该会员不存在或已经删除!";
                    return false;
                }
            }
            catch(Exception ex)
            {
                errorInfo = "读取会员信息失败：" + ex.Message;
                return false;
            }
            //声明创建订单所需的相关对象
            MemberPointCard memberPointCardAPI= new MemberPointCard();
            ChargeMasterInfo masterInfo = new ChargeMasterInfo();
            MemberPointCardInfo memberPointCard = null;
            //[2]给订单主表实体赋值
            //[2.1]给会员相关属性赋值
            try
            {                                
                masterInfo.Name = memberInfo.MemberName;
                masterInfo.MemberID = memberInfo.MemberID;
                masterInfo.CardNo = memberInfo.CardNo;
                masterInfo.MobileNo = memberInfo.MobileNo;
                memberPointCard = new MemberPointCardInfo();
                string memberPointCardRID = Request.Form["ddlPointCards"];
                // A missing or non-numeric card RID makes int.Parse throw. The outer catch reports
                // it as "数据赋值及校验失败：" plus the message.
                memberPointCard = memberPointCardAPI.GetEntity(int.Parse(memberPointCardRID));
                // A null entity and an entity with RID 0 are both treated as a card that does not
                // exist.
                if (memberPointCard == null || memberPointCard.RID==0)
                {
                    throw new Exception("卡信息不存在或已经删除！");
                }
                masterInfo.Member_PointCardID = int.Parse(memberPointCardRID);
                masterInfo.PointCard_ID = memberPointCard.PointCard_ID;
                masterInfo.PointCard_Name = memberPointCard.PointCard_Name;                  
               

                //划次信息
                if (string.IsNullOrEmpty(Request.Form["txtConsumeQuantity"]))
                {
                    errorInfo = "01|划次数量不能为空!";
                    return false;
                }
                try
                {
                    // Non-numeric or overflowing input throws, and negatives are rejected, all
                    // leading to the "invalid" message. Zero passes this check, but every item
                    // quantity then becomes 0, so Charges is 0 and the check further down rejects
                    // it.
                    int consumeQuantity = int.Parse(Request.Form["txtConsumeQuantity"]);
                    if (consumeQuantity < 0)
                    {
                        throw new Exception("划次数量过大导致算术溢出！");
                    }
                }
                catch
                {
                    errorInfo = "01|划次数量填写无效！";
                    return false;
                }
                // Parsed a second time; the value has already been proven valid above.
                masterInfo.PointCard_ConsumeQuantity = int.Parse(Request.Form["txtConsumeQuantity"]);               
                masterInfo.Remark = masterInfo.PointCard_Name + "，划次数量:" + masterInfo.PointCard_ConsumeQuantity.ToString();
                masterInfo.Customer_Type = ((int)CustomerType.Member).ToString("d");
                //[2.2]给消费项目及付款方式相关属性赋值
                //[2.2.1]根据计次卡获取消费项目
                PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCard pointCard = new PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCard();
                var cardInfo = pointCard.GetEntity(memberPointCard.PointCard_ID, true);
                if (cardInfo == null || string.IsNullOrEmpty(cardInfo.PointCard_ID))
                {
                    throw new Exception("PointCard_ID为" + memberPointCard.PointCard_ID + "的记录不存在或已经删除！");
                }
                //营业员
                string waiterCode = Request.Form["ddlWaiters"];
                string waiterName = PRINENOR.BizComponents.SystemBasic.DataInterface.Employee.GetEntity(waiterCode).Employee_Name;
                //获取消费项目编码列表
                List<string> charge_item_code_list = new List<string>();
                foreach (var item in cardInfo.ChargeItems)
                {
                    // Each code is wrapped in single quotes for the IN clause. For example, items
                    // A01 and B02 give "'A01','B02'".
                    charge_item_code_list.Add("'" + item.Item_Code + "'");
                }
                string code_list = string.Join(",", charge_item_code_list.ToArray());               
                //根据项目编码拉取项目分类，以便进行报表统计
                string itemCodeCondition = "Item_Code IN (" + code_list + ")";
                DataTable dt =new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem().GetDataList(itemCodeCondition, "RID ASC");                               
                List<PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo> items = new List<PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo>();
                PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo itemInfo = null;
                //消费合计金额：原价合计
                decimal ci_Costs = 0.00m;
                //消费合计金额：计费合计
                decimal ci_Charges = 0.0m;
                foreach (var item in cardInfo.ChargeItems)
                {
                    itemInfo = new PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo();
                    // The category comes from the ChargeItem table for reporting. When no row
                    // matches, Item_Category keeps its default value.
                    DataRow[] rows = dt.Select("Item_Code='" + item.Item_Code + "'");
                    if (rows != null && rows.Length > 0)
                    {
                        itemInfo.Item_Category = rows[0]["Category_Code"].ToString();
                    }
                    itemInfo.Item_Type = item.Item_Type;
                    itemInfo.Item_Name = item.Item_Name;
                    itemInfo.Item_Code = item.Item_Code;
                    itemInfo.Unit = item.Unit;
                    itemInfo.Price = item.Price;
                    //计算消费总数量=项目数量*划次数量
                    itemInfo.Quantity = item.Quantity * (decimal)masterInfo.PointCard_ConsumeQuantity;
                    //计算消费金额=消费总数量*项目价格；计次消耗金额=消费总数量*项目成交基价；折扣=消费金额-计次消耗金额
                    itemInfo.Costs = item.Price * itemInfo.Quantity;
                    itemInfo.Charges = item.Discounted_Price * itemInfo.Quantity;
                    itemInfo.Discounts = itemInfo.Costs - itemInfo.Charges;
                    itemInfo.Discount_Desc = "";
                    itemInfo.Waiter_Name = waiterName;
                    itemInfo.Waiter_Code = waiterCode;

                    //计算消费项目合计
                    ci_Costs += itemInfo.Costs;
                    ci_Charges += itemInfo.Charges;

                    items.Add(itemInfo);
                }
                masterInfo.ChargeItems = items;
                //消费合计金额：原价合计
                masterInfo.Costs = ci_Costs;
                //消费合计金额：计费合计
                masterInfo.Charges = ci_Charges;
                // Order totals are the sums of the item Costs and Charges. In the example above
                // with one item, the totals are 300 and 240, with Discounts 60.
                masterInfo.Discounts = masterInfo.Costs - masterInfo.Charges;

                //待收金额=消费合计金额：计费合计
                masterInfo.PayAmount = masterInfo.Charges;                  
                //实收金额SK=待收金额
                masterInfo.SK_Amount = masterInfo.Charges;
                //抹零金额ZL
                masterInfo.ZL_Amount = 0.00M;

                //付款方式（一般为1个，可能为多个）
                List<ChargePaymentInfo> payments = new List<ChargePaymentInfo>();
                ChargePaymentInfo payInfo = null;
                //[2.2.3]添加【划次消费】的付款方式记录
                payInfo = new ChargePaymentInfo();
                // The only payment record uses the point-card pay type code, and its display name
                // comes from PayTypeConverter.
                payInfo.PayAmount = masterInfo.PayAmount;
                //[2.2.4]计算【划次消费】的付款方式编码、付款方式名称
                payInfo.PayType_Code = ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.PointCard).ToString("d");                
                payInfo.PayType_Name = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayTypeConverter.Convert_Value_ToText(payInfo.PayType_Code);
                //[2.2.5]其它辅助信息
                payInfo.Certificate_No = "";

                payments.Add(payInfo);
                masterInfo.Payments = payments;

                //付款方式描述
                string pt_name_text = "";
                // With one payment the description is just its name. The multi-payment branch
                // would build "name(12.50)" entries joined by commas, with the leading comma
                // stripped.
                if (masterInfo.Payments.Count == 1)
                {
                    pt_name_text = masterInfo.Payments[0].PayType_Name;
                }
                else if (masterInfo.Payments.Count > 1)
                {
                    foreach (var item in payments)
                    {
                        pt_name_text = pt_name_text + "," + item.PayType_Name + "(" + item.PayAmount.ToString("F2") + ")";
                    }
                    if (pt_name_text.StartsWith(","))
                    {
                        pt_name_text = pt_name_text.Remove(0, 1);
                    }
                }
               
                masterInfo.PayType_Desc = pt_name_text;                

                //赠项（计次划扣不存在赠项）                
                List<ChargeGiftInfo> gifts = new List<ChargeGiftInfo>();
                masterInfo.Gifts = gifts;                

                //赠品描述
                string gf_name_text = "";              
                // Point-card deductions have no gifts, so the list is empty, this loop never runs,
                // and Gift_Desc stays "".
                foreach (var item in gifts)
                {
                    gf_name_text = gf_name_text + "," + item.Item_Name + "(" + item.Quantity.ToString() + ")";
                }
                if (gf_name_text.StartsWith(","))
                {
                    gf_name_text = pt_name_text.Remove(0, 1);
                }
                masterInfo.Gift_Desc = gf_name_text;
              
                
                //[2.3]数据校验
                if (string.IsNullOrEmpty(masterInfo.Name))
                {
                    errorInfo = "01|[会员姓名]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(masterInfo.MemberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(masterInfo.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }                
                if (string.IsNullOrEmpty(masterInfo.PayType_Desc))
                {
                    errorInfo = "01|[支付方式]该项不能为空!";
                    return false;
                }
                // This rejects a zero quantity, because the item amounts computed from it are all
                // 0. With an empty item list the totals are also 0, so that case is reported here
                // before the item-count check runs.
                if (masterInfo.Charges <= 0.00M)
                {
                    errorInfo = "01|[消费金额]该项必须为大于0的数字!";
                    return false;
                }
                if (masterInfo.ChargeItems.Count == 0)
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
            //[3]执行业务单据保存操作
            //[3.1]业务校验
            try
            {
                //开启消费密码验证时，校验会员密码
                if (SystemConfig.BizConfigInfo.VerifyPassword_When_Consume
                    && !PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberInfo.MemberID, Request.Form["txtPassword"]))
                {
                    errorInfo = "密码错误！";
                    return false;
                }
                //【合计部分】划次次数<=计次消费卡剩余次数-检查会员消费单划次消费
                if (memberPointCard.PointCard_RemainingCount < masterInfo.PointCard_ConsumeQuantity)
                {
                    errorInfo = "计次消费卡“" + memberPointCard.PointCard_Name + "”的可用次数不足！";
                    return false;
                }
                //【合计部分】有效期=检查计次消费卡有效期
                var operateDate = System.DateTime.Today;
                // The comparison uses today's date without a time. A card whose begin date is
                // today passes, and one whose end date was yesterday is reported as expired.
                if (operateDate < memberPointCard.PointCard_Begin_Date)
                {
                    errorInfo = "计次消费卡“" + memberPointCard.PointCard_Name + "”尚未生效！";
                    return false;
                }
                if (operateDate > memberPointCard.PointCard_End_Date)
                {
                    errorInfo = "计次消费卡“" + memberPointCard.PointCard_Name + "”已过期！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "业务校验失败：" + ex.Message;
                return false;
            }
            //[3.2]执行业务保存操作
            {
                try
                {
                    //[3.2.1]给通用信息赋值
                    //单据业务种类：'2'-划次消费
                    masterInfo.Charge_Biz_Type = ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType.PointCardConsumeCharge).ToString("d");
                    //是否结算订单：允许结算
                    masterInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                    //消费时间、操作员及门店信息
                    masterInfo.Operate_Date = DateTime.Now;
                    // The operator and shop come from the logged-in session exposed by the base
                    // page, not from the form.
                    masterInfo.Operator_Code = base.EmployeeID;
                    masterInfo.Operator_Name = base.EmployeeName;
                    masterInfo.Shop_Code = base.ShopCode;
                    masterInfo.Shop_Name = base.ShopName;
                    //[3.2.2]执行业务收费
                    string chargeError = null;
                    // ConsumeCharge.Charge performs the save and fills bizNo. Page_Load returns
                    // bizNo to the client as "ok|bizNo", and on failure its error text is passed
                    // through unchanged.
                    var charged = new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge().Charge(masterInfo, null, SystemConfig, out bizNo, out chargeError, new object[] { });
                    if (charged)
                    {
                        return true;
                    }
                    else
                    {
                        errorInfo = chargeError;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    errorInfo = "执行收费时发生异常：" + ex.Message;
                    return false;
                }
            }
       }

      
        /// <summary>
        /// Answers the "verifyPassword" AJAX call. Page_Load replies "ok" when this returns true
        /// and the error text otherwise.
        /// </summary>
        private bool VerifyPassword(out string errorInfo)
        {
            errorInfo = string.Empty;
            string memberID = string.Empty;
            string password = string.Empty;
            try
            {
                // The HttpRequest indexer searches the query string, form, cookies and server
                // variables, so memberID and password may arrive by either GET or POST.
                memberID = Request["memberID"];
                password = Request["password"];
                
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //[2]验证密码
            try
            {
                // Any exception thrown by CheckPassword is caught below and returned as an error
                // message instead of propagating.
                if (PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberID, password))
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
    }
}
