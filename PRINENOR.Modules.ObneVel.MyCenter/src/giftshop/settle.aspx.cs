/*
 * Takes a gift order paid with points. A request with act=save is answered as plain text: Save
 * reads the posted contact, region and item fields, rebuilds every line, checks the total and the
 * required fields, and passes the order to the GiftShop Order business object. The reply is "ok|"
 * plus the new order ID, or the error text through ResponseError. Without act, the first GET
 * prefills the name, mobile and address boxes from the logged-in member's record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Business;

namespace PRINENOR.Modules.ObneVel.MyCenter.giftshop
{
    /// <summary>
    /// 礼品结算页面
    /// </summary>
    public class settle : MyCenter.WebBase.BasePage_Edit
    {
        /// <summary>
        /// 获取会员信息
        /// </summary>
        public MemberBasicInfo memberInfo;
        protected HtmlForm Form1;
        protected Label lblFormTitle;
        /// <summary>
        /// These boxes only prefill the form. Save reads the posted values from Request.Form by
        /// field name, not from these controls.
        /// </summary>
        protected PRINENOR.Controls.TextBox txtName;
        protected PRINENOR.Controls.TextBox txtMobileNo;
        protected PRINENOR.Controls.TextBox txtPhone;
        protected PRINENOR.Controls.TextBox txtAddress;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 处理非页面展现事件
            // When act is present, the request is a command and the method returns before any form
            // initialisation.
            string act = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // The value is lowercased, so "Save" and "SAVE" also reach the save case.
                act = act.ToLower();
                bool result = false;
                string strBizNo = null;
                string errorInfo = null;
                switch (act)
                {
                    case "save":
                        result = Save(out errorInfo, out strBizNo);
                        break;
                    default:
                        break;
                }
                // On success the reply is "ok|" followed by the ID, and the response ends here.
                if (result)
                {
                    this.Response.Write("ok|" + strBizNo );
                    this.Response.End();
                }
                else
                {
                    // An unknown act gets its own message. For save, the text set by Save is
                    // passed on, and some of those messages start with "01|".
                    if (act != "save")
                        errorInfo = "未知的参数值：act=" + act;
                    this.ResponseError(errorInfo);
                }
                return;
            }
            #endregion
            #region 初始化界面
            // The boxes are filled only on the first GET, so a postback keeps what the user typed.
            if (!this.Page.IsPostBack)
            {
                this.txtName.Text = this.MemberName;
                //获取会员基本信息
                memberInfo = new Member().GetEntity(this.MemberID);
                this.txtMobileNo.Text = memberInfo.MobileNo;
                this.txtAddress.Text = memberInfo.Contact_Address;
            }
            #endregion
        }
        #region 处理客户提交的订单信息
        /// <summary>
        /// Returns true only when parsing, validation and Create all succeed, with bizNo holding
        /// the created ID as a string. Both stages catch exceptions, so every failure returns false
        /// with errorInfo set instead of throwing.
        /// </summary>
        private bool Save(out string errorInfo, out string bizNo)
        {
            errorInfo = string.Empty;
            bizNo = string.Empty;
            PRINENOR.Modules.ObneVel.Core.Model.GiftShop.OrderInfo orderInfo = new PRINENOR.Modules.ObneVel.Core.Model.GiftShop.OrderInfo();
            #region 赋值
            //订单总金额等于礼品总积分数
            try
            {
                orderInfo.MemberID = this.MemberID;
                orderInfo.Member_Name= this.MemberName;
                // A missing or non-numeric hfTotalAmount makes decimal.Parse throw, and the catch
                // below turns that into a validation failure.
                orderInfo.Order_Costs = decimal.Parse(this.Request.Form["hfTotalAmount"]); 
                // Freight is zero. Pay type Point and transaction type PayFirst are stored as
                // numeric strings through ToString("d").
                orderInfo.Freight = 0.0m;
                orderInfo.PayType_Code = PRINENOR.Modules.ObneVel.Core.Enums.PayType.Point.ToString("d");
                orderInfo.PayType_Name = PRINENOR.Modules.ObneVel.Core.Enums.PayTypeConverter.Convert_Value_ToText(orderInfo.PayType_Code);
                orderInfo.Order_TransactionType = PRINENOR.Modules.ObneVel.Core.Enums.OrderTransactionType.PayFirst.ToString("d");
                orderInfo.Delivery_Code = "";
                orderInfo.Delivery_Name = "";
                // The contact fields are HTML-encoded before storing, so markup typed into them is
                // kept as text.
                orderInfo.Customer_Name = this.Server.HtmlEncode(this.Request.Form["txtName"]);
                orderInfo.Customer_Mobile = this.Server.HtmlEncode(this.Request.Form["txtMobileNo"]);
                orderInfo.Customer_Phone = this.Server.HtmlEncode(this.Request.Form["txtPhone"]);
                orderInfo.Customer_Email = "";
                string province1 = this.Request.Form["province1"]; 
                string city1 = this.Request.Form["city1"];
                string zone1 = this.Request.Form["zone1"];
                // Each region list posts "code|name", so "A1|North" gives code A1 and name North.
                // A value without '|' throws on [1], and the catch reports it.
                if (!string.IsNullOrEmpty(province1))
                {
                    orderInfo.Province_Code = province1.Split('|')[0];
                    orderInfo.Province_Name = province1.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(city1))
                {
                    orderInfo.City_Code = city1.Split('|')[0];
                    orderInfo.City_Name = city1.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(zone1))
                {
                    orderInfo.District_Code = zone1.Split('|')[0];
                    orderInfo.District_Name = zone1.Split('|')[1];
                }
                orderInfo.Address = this.Server.HtmlEncode(this.Request.Form["txtAddress"]);
                orderInfo.Order_Status = "107";
                orderInfo.Create_Date = DateTime.Now;
                //订单明细信息
                string[] itemType = this.Request.Form["hfItemType"].Split(',');
                string[] itemCategory = this.Request.Form["hfItemCategory"].Split(',');
                string[] itemName = this.Request.Form["hfItemName"].Split(',');
                string[] itemCode = this.Request.Form["hfItemCode"].Split(',');
                string[] unit = this.Request.Form["hfUnit"].Split(',');
                string[] price = this.Request.Form["hfPrice"].Split(',');
                string[] quantity = this.Request.Form["txtQuantity"].Split(',');
                string[] amount = this.Request.Form["hfAmount"].Split(',');
                string[] itemPic = this.Request.Form["hfItemPic"].Split(',');
                string totalAmount = this.Request.Form["hfTotalAmount"];
                List<PRINENOR.Modules.ObneVel.Core.Model.GiftShop.OrderItemInfo> orderItems = new List<PRINENOR.Modules.ObneVel.Core.Model.GiftShop.OrderItemInfo>();
                PRINENOR.Modules.ObneVel.Core.Model.GiftShop.OrderItemInfo orderItem = null;
                decimal itemTotalAmount = decimal.Parse(totalAmount);
                decimal calAmount = new decimal(0);//计算出来的总积分数
                for (int i = 0; i < itemName.Length; i++)
                {
                    string strItemType = itemType[i];
                    string strItemCategory = itemCategory[i];
                    string strItemName = itemName[i];
                    string strItemCode = itemCode[i];
                    string strUnit = unit[i];
                    string strPrice = price[i];
                    string strQuantity = quantity[i];
                    string strAmount = amount[i];
                    string strItemPic = itemPic[i];
                    orderItem = new Core.Model.GiftShop.OrderItemInfo();
                    orderItem.Item_Type = strItemType;
                    orderItem.Item_Category = strItemCategory;
                    orderItem.Item_Name = strItemName;
                    orderItem.Item_Code = strItemCode;
                    orderItem.Unit = strUnit;
                    orderItem.Price = decimal.Parse(strPrice);
                    orderItem.Quantity = decimal.Parse(strQuantity);
                    // The line amount is recomputed from price and quantity. For example, price
                    // 150 and quantity 2 give 300.
                    orderItem.Amount = orderItem.Price * orderItem.Quantity;
                    orderItem.Item_Pic = strItemPic;
                    // A negative price or quantity throws, so its message reaches the client
                    // behind the "数据赋值及校验失败：" prefix from the catch.
                    if (orderItem.Price < 0 || orderItem.Quantity < 0)
                    {
                        throw new Exception("分值和数量均不能为负数！");
                    }
                    //累计总金额
                    calAmount += orderItem.Amount;
                    orderItems.Add(orderItem);
                }
                // The posted total must equal the recomputed sum exactly. Lines of 150×2 and 80×1
                // sum to 380, so hfTotalAmount must be 380. Decimal equality ignores scale, so
                // "380.00" also passes.
                if (calAmount != itemTotalAmount)
                {
                    errorInfo = "订单总积分与礼品明细合计不一致！";
                    return false;
                }
                orderInfo.Items = orderItems;
                // A total mismatch is reported before any field error. Receiver name, a mobile or
                // landline number, province, city and address are required. District is optional.
                if (string.IsNullOrEmpty(orderInfo.Customer_Name))
                {
                    errorInfo = "01|[收货人]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(orderInfo.Customer_Mobile) && string.IsNullOrEmpty(orderInfo.Customer_Phone))
                {
                    errorInfo = "01|手机号和固定电话必须填写一项!";
                    return false;
                }
                if (string.IsNullOrEmpty(orderInfo.Province_Code))
                {
                    errorInfo = "01|[所属地区-省份]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(orderInfo.City_Code))
                {
                    errorInfo = "01|[所属地区-城市]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(orderInfo.Address))
                {
                    errorInfo = "01|[详细地址]该项不能为空!";
                    return false;
                }
                if (orderInfo.Items.Count == 0)
                {
                    errorInfo = "兑换礼品清单不能为空！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion
            #region 保存到数据库
            try
            {
                PRINENOR.Modules.ObneVel.Core.Business.GiftShop.Order business = new PRINENOR.Modules.ObneVel.Core.Business.GiftShop.Order();
                string strBizNo = null;
                int bizID = 0;
                string strResult = string.Empty;
                // Create receives the order and SystemConfig. bizNo is taken from the numeric
                // bizID out value, and on failure errorInfo comes from the strBizNo out value.
                bool created = business.Create(orderInfo, this.SystemConfig, out bizID, out strResult, out strBizNo);
                bizNo = bizID.ToString();
                if (created)
                {
                    return true;
                }
                else
                {
                    errorInfo = strBizNo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion
    }
}
