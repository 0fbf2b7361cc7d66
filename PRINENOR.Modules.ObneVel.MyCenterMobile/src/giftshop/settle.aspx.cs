/*
 * Creates a gift exchange order for the logged-in member and pre-fills the delivery form. A
 * request with an "act" query value is an AJAX call. For "save", Save builds an OrderInfo from
 * posted fields and from parallel comma-separated hidden fields. It checks that the posted total
 * equals the sum of price times quantity, checks the required delivery fields, then passes the
 * order to Order.Create. Success writes "ok|" plus the result number, and anything else goes
 * through ResponseError, while a request without "act" fills name, mobile and address on its first
 * GET.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Enums.GiftShop;
using static PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.giftshop
{
    /// <summary>
    /// 创建礼品兑换订单
    /// </summary>
    public partial class settle : BasePage_Edit
    {
        /// <summary>
        /// Set only on the first GET; act requests and postbacks leave it null.
        /// </summary>
        public MemberBasicInfo memberInfo; //为了获取默认地址

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {//ajax异步数据调用时
                // Action names match case-insensitively, so "Save" and "SAVE" also run Save.
                act = act.ToLower();
                bool saved = false;
                string result = null;
                string strErrInfo = null;
                switch (act)
                {
                    case "save":
                        saved = Save(out strErrInfo, out result);
                        break;
                }

                if (saved)
                {
                    // Response.End stops the request here, so the page-loading code below never
                    // runs after a successful save.
                    Response.Write("ok|" + result);
                    Response.End();
                }
                else
                {
                    // Unknown actions never set strErrInfo, so they get this default message; a
                    // failed save keeps the reason Save gave.
                    if (string.IsNullOrEmpty(strErrInfo))
                        strErrInfo = "未知的参数值：act=" + act;

                    ResponseError(strErrInfo);
                    return;
                }
            }


            //一般页面数据加载
            if (!Page.IsPostBack)
            {
                // Only the first GET fills the fields, so values the member typed survive
                // postbacks.
                this.txtName.Text = MemberName;
                //获取默认个人信息
                memberInfo = new Member().GetEntity(this.MemberID);
                this.txtMobileNo.Text = memberInfo.MobileNo;

                this.txtAddress.Text = memberInfo.Contact_Address;
            }
        }


        //添加订单操作
        private bool Save(out string errorInfo, out string bizNo)
        {
            // Both outputs start empty so every return path leaves them defined; bizNo gets a
            // value only once Order.Create has run.
            errorInfo = string.Empty;
            bizNo = string.Empty;

            //取表单数据：订单基本信息
            OrderInfo order = new OrderInfo();
           
            // Any exception while reading, parsing or checking the form is caught below and turned
            // into a "数据赋值及校验失败" message, so Order.Create is never reached.
            try
            {
                order.MemberID = this.MemberID;//获取当前会员账户
                order.Member_Name = this.MemberName;

                // A missing or non-numeric hfTotalAmount makes decimal.Parse throw, which ends in
                // the catch below.
                order.Order_Costs = decimal.Parse(Request.Form["hfTotalAmount"]); //总消费额
                order.Freight = 0.0m;//运费 
                order.PayType_Code = ((int)PayType.Wallet).ToString("d") ;  //支付方式：钱包现金消费
                order.PayType_Name = PayTypeConverter.Convert_Value_ToText(order.PayType_Code);
                order.Order_TransactionType = ((int)OrderTransactionType.PayFirst).ToString("d") ; //消费事务类型：直接消费

                order.Delivery_Code = ""; //配送方式编码
                order.Delivery_Name = ""; //配送方式名称

                order.Customer_Name = Server.HtmlEncode(Request.Form["txtName"]);//邮寄信息：姓名
                order.Customer_Mobile = Server.HtmlEncode(Request.Form["txtMobileNo"]);//邮寄信息：手机
                order.Customer_Phone = Server.HtmlEncode(Request.Form["txtPhone"]);//邮寄信息：固定电话
                order.Customer_Email = "" ;//邮寄信息：电子邮箱

                // Each region field is posted as "code|name"; index 0 is the code and index 1 the
                // name.
                string provinceCode_provinceName = Request.Form["province1"];//邮寄信息：地区 ：省ID|名字
                string cityCode_cityName = Request.Form["city1"];   //邮寄信息：地区 ：市ID|名字
                string zoneCode_zoneName = Request.Form["zone1"]; //邮寄信息：地区 ：区镇ID|名字

                // An empty region value leaves the code unset, which the required-field checks
                // below reject for province and city; a non-empty value without '|' makes index 1
                // throw.
                if (!string.IsNullOrEmpty(provinceCode_provinceName))
                {
                    order.Province_Code = provinceCode_provinceName.Split('|')[0];
                    order.Province_Name = provinceCode_provinceName.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(cityCode_cityName))
                {
                    order.City_Code = cityCode_cityName.Split('|')[0];
                    order.City_Name = cityCode_cityName.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(zoneCode_zoneName))
                {
                    order.District_Code = zoneCode_zoneName.Split('|')[0];
                    order.District_Name = zoneCode_zoneName.Split('|')[1];
                }
                // Free-text delivery fields are HTML-encoded before they are stored on the order.
                order.Address = Server.HtmlEncode(Request.Form["txtAddress"]);//邮寄信息：地址   
                order.Order_Status = "107";
                order.Create_Date = DateTime.Now;

                //取表单数据：订单明细清单(从页面隐藏域获取数据)
                string pagedata_itemType = Request.Form["hfItemType"];
                string pagedata_itemCategory = Request.Form["hfItemCategory"];
                string pagedata_itemName = Request.Form["hfItemName"];
                string pagedata_itemCode = Request.Form["hfItemCode"];
                string pagedata_unit = Request.Form["hfUnit"];
                string pagedata_price = Request.Form["hfPrice"];
                string pagedata_quantity = Request.Form["txtQuantity"];
                string pagedata_amount = Request.Form["hfAmount"];
                string pagedata_itemPic = Request.Form["hfItemPic"];
                string pagedata_totalAmount = Request.Form["hfTotalAmount"];

                // Each hidden field holds one comma-separated entry per item, in the same order
                // across all fields, so index i in every array describes the same item.
                string[] arrItemType = pagedata_itemType.Split(',');
                string[] arrItemCategory = pagedata_itemCategory.Split(',');
                string[] arrItemName = pagedata_itemName.Split(',');
                string[] arrItemCode = pagedata_itemCode.Split(',');
                string[] arrUnit = pagedata_unit.Split(',');
                string[] arrPrice = pagedata_price.Split(',');
                string[] arrQuantity = pagedata_quantity.Split(',');
                string[] arrAmount = pagedata_amount.Split(',');
                string[] arrItemPic = pagedata_itemPic.Split(',');

                List<OrderItemInfo> List_OrderItem=new List<OrderItemInfo>();
                OrderItemInfo item = null;
                decimal decTotalAmount = decimal.Parse(pagedata_totalAmount);
                decimal decTotalAmount_Validate = 0;
                string item_type, item_category, item_name, item_code, item_unit, item_amount;
                decimal item_price, item_quantity; 
                string item_itemPic;               
                // The item count comes from hfItemName; if another list is shorter, indexing it
                // throws and the save fails, while extra entries in the other lists are ignored.
                for (int i = 0; i < arrItemName.Length; i++)
                {
                    item_type = arrItemType[i];
                    item_category = arrItemCategory[i];
                    item_name = arrItemName[i];
                    item_code = arrItemCode[i];
                    item_unit = arrUnit[i];
                    item_price = decimal.Parse(arrPrice[i]);
                    item_quantity = decimal.Parse(arrQuantity[i]);
                    item_amount = arrAmount[i];                    
                    item_itemPic = arrItemPic[i];
                    
                    item = new OrderItemInfo();
                    item.Item_Type=item_type;
                    item.Item_Category = item_category;
                    item.Item_Name = item_name ;
                    item.Item_Code = item_code;
                    item.Unit = item_unit;
                    item.Price = item_price;
                    item.Quantity=item_quantity;
                    // The amount is recomputed from price and quantity, so the total check below
                    // compares the posted total against server-side arithmetic.
                    item.Amount=item.Price* item.Quantity;//按单价计算

                    item.Item_Pic = item_itemPic;
                    
                    // Zero price or quantity is allowed; only negative values stop the save.
                    if (item.Price < 0 || item.Quantity < 0)
                        throw new Exception("分值和数量均不能为负数！");

                    decTotalAmount_Validate += item.Amount;

                    List_OrderItem.Add(item);
                }

                // Decimal equality ignores trailing zeros: items 30×2 and 15×1 sum to 75, so a
                // posted total of "75" or "75.00" passes, while "74.99" throws and fails the save.
                if (decTotalAmount != decTotalAmount_Validate)
                    throw new Exception("订单总额与明细合计不一致！");

                order.Items = List_OrderItem;
               

                #region  //必填信息校验
                
                //校验订单物品信息
                if (string.IsNullOrEmpty(order.Customer_Name))
                {
                    // The "01|" prefix is part of the message returned to the caller; these checks
                    // run only after every item has parsed, so a malformed item list is reported
                    // before a missing name.
                    errorInfo = "01|[收货人]该项不能为空!";
                    return false;
                }
                // Either a mobile number or a fixed phone number is enough.
                if (string.IsNullOrEmpty(order.Customer_Mobile) && string.IsNullOrEmpty(order.Customer_Phone))
                {
                    errorInfo = "01|手机号和固定电话必须填写一项!";
                    return false;
                }
                if (string.IsNullOrEmpty(order.Province_Code))
                {
                    errorInfo = "01|[所属地区-省份]该项不能为空!";
                    return false;
                }
                // The district is optional; only the province and city codes are required.
                if (string.IsNullOrEmpty(order.City_Code))
                {
                    errorInfo = "01|[所属地区-城市]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(order.Address))
                {
                    errorInfo = "01|[详细地址]该项不能为空!";
                    return false;
                }

                if (order.Items.Count == 0)
                {
                    errorInfo = "兑换礼品清单不能为空！";
                    return false;
                }

                #endregion
                
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }


            //执行处理
            try
            {
                Order service = new Order();
                string strInnerCouponID = null;
                int excuteResult = 0;
                string msg = string.Empty;
                // Order.Create receives the system configuration and reports a numeric result
                // through excuteResult, which becomes bizNo and is written after "ok|" on success.
                bool ifSuccess = service.Create(order, this.SystemConfig, out excuteResult, out strInnerCouponID, out msg);
                bizNo = excuteResult.ToString();
                if (ifSuccess)
                {
                    return true;
                }
                else
                {
                    // On a false result the business layer's message becomes the error sent back.
                    errorInfo = msg;
                    return false;
                }

            }
            catch (Exception exp)
            {
                errorInfo = "执行处理时发生异常：" + exp.Message;
                return false;
            }


        }

    }
}
