/*
 * Handles the gift donation entry page, both when it is first shown and when it receives an
 * asynchronous save request. When the query string carries "act", the page does not render: "add"
 * runs Add, which reads the posted form and fills a GiftDonateInfo. For donations tied to a bill,
 * Add looks up the wallet charge or charge book by business number and copies the member data from
 * it. It then builds the item list from comma-joined fields, stamps status, operator and shop,
 * validates the result and hands it to GiftDonate.Add. Success writes "ok|" plus the new business
 * number, and failure goes to ResponseError. On a first normal load, the donate-type list is
 * filled from the enum, and the item box is wired to one of two lookup pages depending on the
 * stock-management setting.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using PRINENOR.Controls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;


using SystemInfo = PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.ObneVel.gift
{
    /// <summary>
    /// Entry page for a new gift donation. The async "add" path and the normal page load share the
    /// two fields below.
    /// </summary>
    public class gift_donate : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.WebControls.DropDownList ddlDonateType;
        protected PRINENOR.Controls.TextBox txtBizNo;
        protected System.Web.UI.WebControls.CheckBox ckbIsFreeCustomer;
        protected PRINENOR.Controls.TextBox txtItemName;
        protected System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        /// <summary>
        /// Filled field by field inside Add and then passed whole to GiftDonate.Add. It is public,
        /// so the page markup can read it.
        /// </summary>
        public GiftDonateInfo donateInfo = new GiftDonateInfo();
        /// <summary>
        /// Add replaces this with a fresh instance before each save.
        /// </summary>
        private GiftDonate giftDonate = new GiftDonate();

        protected void Page_Load(object sender, EventArgs e)
        {
            //===========================异步服务器行为处理开始=================================================
            string actName = Request.QueryString["act"];
            // Any non-empty "act" value turns the request into an async call, and the normal page
            // setup further down is skipped.
            if (!string.IsNullOrEmpty(actName))
            {
                actName = actName.ToLower();
                // Only the "add" case can set result to true, so every other act value falls
                // through to the error branch.
                bool result = false;
                string bizNo = null;
                string errorInfo = null;
                switch (actName)
                {
                    case "add":
                        {
                            result = Add(out bizNo, out errorInfo);
                            break;
                        }
                }
                if (result)
                {
                    // Reply format is "ok|<bizNo>". Response.End stops the page at this point.
                    Response.Write("ok|" + bizNo);
                    Response.End();
                }
                else
                {
                    // For "add", Add has already filled errorInfo. Any other act value gets an
                    // "unknown parameter" message instead.
                    if (actName != "add")
                    {
                        errorInfo = "未知的参数值：act=" + actName;
                    }
                    ResponseError(errorInfo);
                }
                // Without this return, an async request would go on to run the first-load setup
                // below.
                return; //很重要
            }
            //===========================异步服务器行为处理结束=================================================

            if (!this.Page.IsPostBack)
            {
                LoadDonateTypeItems();
                // The stock-management setting decides which page feeds the item dropdown. In that
                // mode, the lookup page offers gifts available for stock-out.
                if (base.SystemConfig.BizConfigInfo.Gift_Apply_StockManage)
                {
                    this.txtItemName.AddAttributes("onfocus", "ObvaLinSmartDropDownList_OnfocusHandler(this, 'get_gift_forstockout.aspx',true,true,450,180)");
                }
                else
                {
                    this.txtItemName.AddAttributes("onfocus", "ObvaLinSmartDropDownList_OnfocusHandler(this, '../smartdropdownlist_datasrc/get_gifts.aspx',true,true,450,180)");
                }
                
            }
        }

        /// <summary>
        /// 绑定[赠送类型]菜单项
        /// </summary>
        public void LoadDonateTypeItems()
        {
            // Each value is unboxed to its int. The list value is that number as a string, which
            // is the same form Add compares against with ((int)X).ToString("d").
            Array values = Enum.GetValues(typeof(GiftDonateType));
            foreach (int val in values)
            {
                ListItem li = new ListItem(PRINENOR.Modules.ObneVel.Core.Enums.GiftDonateTypeConverter.Convert_Value_ToText(val.ToString()), val.ToString());
                this.ddlDonateType.Items.Add(li);
            }
        }

        #region 添加赠送

        /// <summary>
        /// Returns true and sets bizNo when the donation is saved. Otherwise it returns false and
        /// sets errorInfo. Exceptions raised while filling or validating the record become
        /// messages, not thrown errors.
        /// </summary>
        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;

            // Soft levels "1" and "2" are refused before any form data is read.
            if (SystemInfo.SoftInfo.SoftLevel == "1" || SystemInfo.SoftInfo.SoftLevel == "2")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }
            giftDonate = new GiftDonate();
            #region 校验并赋值

            // Parse failures, out-of-range item indexes and the negative-value exceptions thrown
            // below all land in the catch at the end of this block.
            try
            {
              

                //赠送类型
                donateInfo.Donate_Type = Request.Form["ddlDonateType"];
                //业务单号
                donateInfo.Donate_BizNo = Request.Form["txtBizNo"];

                // Donate types are compared as numeric strings. A posted type that matches none of
                // the three branches leaves the member fields unset.
                if (donateInfo.Donate_Type == (((int)GiftDonateType.FreeDonate).ToString("d")))
                {
                     //会员ID
                    donateInfo.MemberID = Request.Form["hfMemberID"];
                    //会员卡号
                    donateInfo.CardNo = Request.Form["hfCardNo"];
                    //手机号
                    donateInfo.MobileNo = Request.Form["hfMobileNo"];
                    //会员姓名
                    donateInfo.Name = Request.Form["hfMemberName"];
                    //是否散客
                    //对于“会员卡”，就是勾选“散客”。
                    //对于“储值单”、“结算单”和业务单号的情况，要读取相应业务单的[客户类型标志]属性的值。
                    if (string.IsNullOrEmpty(Request.Form["ckbIsFreeCustomer"]))
                    {

                        // An unchecked checkbox is not posted at all, so an empty value means a
                        // member and any posted value means a walk-in customer.
                        donateInfo.Customer_Type = (((int)ConsumeCharge.CustomerType.Member).ToString("d"));
                    }
                    else
                    {

                        donateInfo.Customer_Type = (((int)ConsumeCharge.CustomerType.FreeCustomer).ToString("d"));
                    }

                }
                else if (donateInfo.Donate_Type == (((int)GiftDonateType.ChargeDonate).ToString("d")))
                {

                    // A charge donation takes its member data from the wallet charge found by the
                    // posted business number, not from the form.
                    PRINENOR.Modules.ObneVel.Core.Model.Charge.WalletChargeInfo wcInfo = new PRINENOR.Modules.ObneVel.Core.Business.Charge.WalletCharge().GetEntityByBizNo(donateInfo.Donate_BizNo);

                    // Checks run in a fixed order: the bill must exist (null or RID 0 means it
                    // does not), must not be cancelled, and must not be a reversal bill. The first
                    // failed check returns its message.
                    if (wcInfo == null || wcInfo.RID == 0) {
                        errorInfo = "01|该单号不存在！";
                        return false;
                    }
                    //1正常
                    //2作废
                    if (wcInfo.Bill_Status == (((int)BillStatus.Canceled).ToString("d"))) {
                        errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                        return false;
                    }
                    //1正常
                    //2冲销
                    if (wcInfo.Bill_Type == (((int)BillType.CXBill).ToString("d")))
                    {
                        errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                        return false;
                    }


                    //会员ID
                    donateInfo.MemberID = wcInfo.MemberID;
                    //会员卡号
                    donateInfo.CardNo = wcInfo.CardNo;
                    //手机号
                    donateInfo.MobileNo = wcInfo.MobileNo;
                    //会员姓名
                    donateInfo.Name = wcInfo.Name;
                    //是否散客
                    //对于“会员卡”，就是勾选“散客”。
                    //对于“储值单”、“结算单”和业务单号的情况，要读取相应业务单的[客户类型标志]属性的值。
                    donateInfo.Customer_Type = (((int)ConsumeCharge.CustomerType.Member).ToString("d"));

                }
                else if (donateInfo.Donate_Type == (((int)GiftDonateType.ConsumeDonate).ToString("d")))
                {

                    // A consume donation looks up the charge book instead, with Book_ID 0 meaning
                    // not found. Unlike a charge donation, it copies the customer type from that
                    // bill rather than forcing it to member.
                    PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargeBookMasterInfo cbInfo = new PRINENOR.Modules.ObneVel.Core.Business.Consume.ChargeBookMaster().GetEntityByBizNo(donateInfo.Donate_BizNo);

                    if (cbInfo == null || cbInfo.Book_ID == 0)
                    {
                        errorInfo = "01|该单号不存在！";
                        return false;
                    }
                    //1正常
                    //2作废
                    if (cbInfo.Bill_Status == (((int)BillStatus.Canceled).ToString("d")))
                    {
                        errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                        return false;
                    }
                    //1正常
                    //2冲销
                    if (cbInfo.Bill_Type == (((int)BillType.CXBill).ToString("d")))
                    {
                        errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                        return false;
                    }


                    //会员ID
                    donateInfo.MemberID = cbInfo.MemberID;
                    //会员卡号
                    donateInfo.CardNo = cbInfo.CardNo;
                    //手机号
                    donateInfo.MobileNo = cbInfo.MobileNo;
                    //会员姓名
                    donateInfo.Name = cbInfo.Name;
                    //是否散客
                    //对于“会员卡”，就是勾选“散客”。
                    //对于“储值单”、“结算单”和业务单号的情况，要读取相应业务单的[客户类型标志]属性的值。
                    donateInfo.Customer_Type =cbInfo.Customer_Type;
                }




               

               
                // The item fields are comma-joined lists that must line up by position. The loop
                // is driven by the item-name count, so a shorter list in another field raises an
                // index error, which the catch below reports. A missing field gives null, and
                // Split on it throws.
                //no item picked: none of its fields is posted
                string itemName = Request.Form["hfItemName"] ?? string.Empty;
                // A missing item field is turned into an empty string here, so Split always has a
                // string to work on.
                string itemCode = Request.Form["hfItemCode"] ?? string.Empty;
                string unit = Request.Form["hfUnit"] ?? string.Empty;
                string price = Request.Form["hfPrice"] ?? string.Empty;
                string quantity = Request.Form["txtQuantity"] ?? string.Empty;
                string amount = Request.Form["hfAmount"] ?? string.Empty;
                // Only the name list drops empty entries. An empty hfItemName therefore gives zero
                // items, and that reaches the "empty gift list" check further down.
                string[] itemNameArray = itemName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] itemCodeArray = itemCode.Split(new char[] { ',' });
                string[] unitArray = unit.Split(new char[] { ',' });
                string[] priceArray = price.Split(new char[] { ',' });
                string[] quantityArray = quantity.Split(new char[] { ',' });
                string[] amountArray = amount.Split(new char[] { ',' });

                List<GiftDonateItemInfo> list = new List<GiftDonateItemInfo>();
                GiftDonateItemInfo itemInfo = null;
                // The lists are paired by position. For example, names "A,B" with codes "c1,c2"
                // give item A/c1 at i=0 and item B/c2 at i=1.
                for (int i = 0; i < itemNameArray.Length; i++)
                {
                    string Item_Name = itemNameArray[i];
                    string Item_Code = itemCodeArray[i];
                    string Unit = unitArray[i];
                    string Price = priceArray[i];
                    string Quantity = quantityArray[i];
                    string Amount = amountArray[i];

                    itemInfo = new GiftDonateItemInfo();
                    // Every item from this page is recorded as a product gift.
                    itemInfo.Item_Type = (((int)GiftType.Product).ToString("d"));
                    itemInfo.Item_Name = Item_Name;
                    itemInfo.Item_Code = Item_Code;
                    itemInfo.Unit = Unit;
                    // Price and quantity are parsed with decimal.Parse. Text that is not a number
                    // throws, and the catch reports it with the "数据赋值及校验失败：" prefix.
                    itemInfo.Price = decimal.Parse(Price);
                    itemInfo.Quantity = decimal.Parse(Quantity);

                    // Negative quantity or price is rejected by throwing. The catch turns the
                    // exception's text into errorInfo, so no item after the bad one is processed.
                    if (itemInfo.Quantity < decimal.Zero)
                    {
                        throw (new Exception("数量不能为负数！"));
                    }
                    if (itemInfo.Price < decimal.Zero)
                    {
                        throw (new Exception("单价不能为负数！"));
                    }

                    list.Add(itemInfo);
                }

                // An empty list is still assigned here. It is rejected only in the validation step
                // below.
                donateInfo.DonateItems = list;

                //业务状态标志
                donateInfo.Bill_Status = (((int)BillStatus.Normal).ToString("d"));
                //业务单据标志
                donateInfo.Bill_Type = (((int)BillType.NormalBill).ToString("d"));

              
                //冲销原因代码
                donateInfo.BCX_BizNo = "";
                //冲销业务单号
                donateInfo.CX_BizNo = "";
                //出货单号
                //这是为礼品库存管理模式下 配/送/领 专门设计的存储保留字段：
                //    在礼品赠送单上 保存 其对应的“送货单、配送单、领用单”的单号
                donateInfo.Stock_Bill_No = "";

                //备注
                donateInfo.Remark = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                //单据操作时间
                donateInfo.Operate_Date = DateTime.Now;
                //操作员代码
                donateInfo.Operator_Code = base.EmployeeID;
                //操作员名称
                donateInfo.Operator_Name = base.EmployeeName;
                //门店代码
                donateInfo.Shop_Code = base.ShopCode;
                //门店名称
                donateInfo.Shop_Name = base.ShopName;




                //************校验************
                if (string.IsNullOrEmpty(donateInfo.Donate_Type))
                {
                    // Validation runs only after every field has been assigned, and the first
                    // failing rule decides the message. Most of these messages carry a "01|"
                    // prefix.
                    errorInfo = "01|[赠送类型]该项不能为空!";
                    return false;
                }
                //以增加会员方式赠送礼品时
                if (donateInfo.Donate_Type == (((int)ChargeItemDonateType.FreeDonate).ToString("d")))
                {
                    //判断是否散客，只有在“会员”情况下才判断
                    if (donateInfo.Customer_Type == (((int)ConsumeCharge.CustomerType.Member).ToString("d")))
                    {
                        //会员姓名
                        if (string.IsNullOrEmpty(donateInfo.Name))
                        {
                            // Name, card number and member ID are required, in that order, but
                            // only for a free donation to a member. A walk-in customer skips all
                            // three checks.
                            errorInfo = "01|[会员姓名]该项不能为空!";
                            return false;
                        }
                        //会员卡号
                        if (string.IsNullOrEmpty(donateInfo.CardNo))
                        {
                            errorInfo = "01|[会员卡号]该项不能为空!";
                            return false;
                        }
                        //会员ID
                        //为了提高查询和其它业务操作的速度，一般都要求记入会员ID
                        if (string.IsNullOrEmpty(donateInfo.MemberID))
                        {
                            errorInfo = "01|[会员ID]该项不能为空!";
                            return false;
                        }
                    }
                }
                //关联储值单时
                if (donateInfo.Donate_Type == (((int)GiftDonateType.ChargeDonate).ToString("d")) ||
                    donateInfo.Donate_Type == (((int)GiftDonateType.ConsumeDonate).ToString("d")))
                {
                    // For the two bill-based types, the business number must be non-empty. The
                    // member ID must also have been filled from the looked-up bill.
                    if (donateInfo.Donate_BizNo == "")
                    {
                        errorInfo = "01|业务单号不能为空!";
                        return false;
                    }
                    if (donateInfo.MemberID == "")
                    {
                        errorInfo = "01|未能根据业务单号" + donateInfo.Donate_BizNo + "获取到的会员信息!";
                        return false;
                    }
                    
                }


                //------------礼品清单数据校验---------
                if (donateInfo.DonateItems.Count == 0)
                {
                    // This message has no "01|" prefix, unlike the other validation failures
                    // above.
                    errorInfo = "赠送礼品清单不能为空！";
                    return false;
                }


            }
            catch (Exception ex)
            {
                // A failure while filling or validating the record is reported here with a fixed
                // prefix, and nothing has been saved at this point.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion


            //***********执行数据添加***************
            try
            {
                string _errorIfo;
              
                    // GiftDonate.Add returns the new business number through bizNo. When it
                    // returns false, its own error text is passed on unchanged.
                    if (!giftDonate.Add(donateInfo, SystemConfig, out bizNo, out _errorIfo))
                    {
                        errorInfo = _errorIfo;
                        return false;
                    }

               
                return true;
            }
            catch (Exception ex)
            {
                // An exception raised by the save call itself is reported with a different prefix
                // than the validation failures.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion


    }
}
