/*
 * Records a gift giveaway from a posted form. The AJAX act=add call replies ok| with the new bill
 * number or reports an error through ResponseError, while a plain first load only fills the
 * donate-type list. Add builds the shared donateInfo in stages, and the donate type decides where
 * the member comes from: the posted hidden fields for a free giveaway, or a stored-value charge
 * bill or consumption bill looked up by its number, which must exist, not be cancelled and not be
 * a reversal bill. It then parses the parallel comma-separated item fields into product lines,
 * stamps status, type, operator and shop, and runs the required-field checks. Finally it hands the
 * whole entity to GiftDonate.Add.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.WebBase;



using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
namespace PRINENOR.Modules.Membershop.sale
{
    public partial class gift_donate : BasePage_Edit
    {
        /// <summary>
        /// Filled field by field during Add and passed whole to the business layer.
        /// </summary>
        public GiftDonateInfo donateInfo = new GiftDonateInfo();

        GiftDonate giftDonate = new GiftDonate();//业务逻辑层

        protected void Page_Load(object sender, EventArgs e)
        {
            //统一请求路由
            string currAct = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(currAct))
            {
                // act is lower-cased, so ADD and add take the same route.
                currAct = currAct.ToLower();
                bool succeeded = false;

                string bizNo = null;
                string errorInfo = null;

                switch (currAct)
                {
                    case "add"://添加
                        succeeded = this.Add(out bizNo, out errorInfo);
                        break;
                }

                //返回
                if (succeeded)//成功返回
                {
                    // On success the reply is ok| followed by the number the business layer
                    // assigned.
                    this.Response.Write("ok|" + bizNo);
                    this.Response.End();
                }
                else//失败返回
                { 
                    // Only an unrecognised act replaces errorInfo; a failed add keeps the message
                    // that Add set.
                    if (currAct != "add")
                    {
                        errorInfo = "未知的参数值：act=" + currAct;
                    }
         
                    this.ResponseError(errorInfo);
                }
            }

            else//显示编辑器表单
            {
                //show the first load form
                if (!Page.IsPostBack)
                {
                    //handle the dropdownlist control
                    this.LoadDonateTypeItems();//载入赠送类型
                 
                }
            }
            
        }
       
        /// <summary>
        /// 载入赠送类型项
        /// </summary>
        public void LoadDonateTypeItems()
        {
            // Every value of GiftDonateType becomes a list item whose value is its number as a
            // string and whose text comes from the converter, so the posted ddlDonateType is a
            // numeric string that Add compares with each type's d-format value.
            Array arr = Enum.GetValues(typeof(GiftDonateType));
            ListItem item;
            foreach (int val in arr)
            {
                item = new ListItem(GiftDonateTypeConverter.Convert_Value_ToText(val.ToString()), val.ToString());
                ddlDonateType.Items.Add(item);
            }
        }
 

        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;

            //处理添加逻辑


            //根据表单赋值
            giftDonate = new GiftDonate();
            try
            {
                //Step 2.01 赋值
                donateInfo.Donate_Type = Request.Form["ddlDonateType"];//赠送类型（自定义录入会员OR业务单）
                // The bill number is read for every type but is used only by the charge and
                // consumption branches; a donate type matching none of the three branches leaves
                // the member fields unset.
                donateInfo.Donate_BizNo = Request.Form["txtBizNo"];//如果是根据业务单录入，则根据业务单录入。


                #region 根据赠送类型分流做校验 2017.07.15
                //Act1.根据会员赠送
                if (donateInfo.Donate_Type == ((int)GiftDonateType.FreeDonate).ToString("d"))
                {
                    //【1】赋值[会员信息]
                    donateInfo.MemberID = Request.Form["hfMemberID"];
                    donateInfo.CardNo = Request.Form["hfCardNo"];
                    donateInfo.MobileNo = Request.Form["hfMobileNo"];
                    donateInfo.Name = Request.Form["hfMemberName"];

                    //【2】赋值会员身份（散客、会员）
                    if (string.IsNullOrEmpty(Request.Form["ckbIsFreeCustomer"]))
                    {
                        // A browser does not post an unchecked checkbox, so a missing
                        // ckbIsFreeCustomer means the customer is a member.
                        donateInfo.Customer_Type = ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d");//会员
                    }
                    else
                    {
                        donateInfo.Customer_Type = ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.FreeCustomer).ToString("d");//散客
                    }
                }


                //Act2.如果按储值单赠送
                else if (donateInfo.Donate_Type == ((int)GiftDonateType.ChargeDonate).ToString("d"))
                {
                    //【1】检验储值单单号是否有效
                    WalletChargeInfo chargeInfo = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge().GetEntityByBizNo(donateInfo.Donate_BizNo);
                    // A missing bill, or one with RID 0, stops the add.
                    if (chargeInfo == null || chargeInfo.RID == 0)
                    {
                        errorInfo = "01|该单号不存在！";
                        return false; 
                    }

                    // Cancelled bills and reversal bills cannot be the basis of a gift, and each
                    // case returns its own message.
                    if (chargeInfo.Bill_Status == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                        return false;
                    }

                    if (chargeInfo.Bill_Type == ((int)BillType.CXBill).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                        return false;
                    }

                    //【2】赋值状态
                    donateInfo.MemberID = chargeInfo.MemberID;
                    // The member identity is copied from the charge bill rather than the form, and
                    // a gift based on a charge bill is always recorded as a member's.
                    donateInfo.CardNo = chargeInfo.CardNo;
                    donateInfo.MobileNo = chargeInfo.MobileNo;
                    donateInfo.Name = chargeInfo.Name;
                    donateInfo.Customer_Type = ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d");
                }
                //Act3.如果按消费单赠送
                else if (donateInfo.Donate_Type == ((int)GiftDonateType.ConsumeDonate).ToString("d"))
                {
                    //【1】检验消费单单号是否有效
                    ChargeBookMasterInfo masterInfo = new ChargeBookMaster().GetEntityByBizNo(donateInfo.Donate_BizNo);
                    // For consumption bills a Book_ID of 0 means not found.
                    if (masterInfo == null || masterInfo.Book_ID == 0)
                    {
                        errorInfo = "01|该单号不存在！";
                        return false;
                    }

                    if (masterInfo.Bill_Status == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                        return false;
                    }

                    if (masterInfo.Bill_Type == ((int)BillType.CXBill).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                        return false;
                    }

                    //【2】赋值状态
                    donateInfo.MemberID = masterInfo.MemberID;
                    donateInfo.CardNo = masterInfo.CardNo;
                    donateInfo.MobileNo = masterInfo.MobileNo;
                    donateInfo.Name = masterInfo.Name;
                    // Unlike the charge case, the customer type is taken from the consumption bill
                    // itself.
                    donateInfo.Customer_Type = masterInfo.Customer_Type;
                }
                #endregion


                //Step 2.02 赋值赠送礼品
                ///1.赋值项目
                //no item picked: none of its fields is posted
                string itemNames = Request.Form["hfItemName"] ?? string.Empty;
                // A missing field becomes an empty string so that Split is never called on null.
                string itemCodes = Request.Form["hfItemCode"] ?? string.Empty;
                string itemUnits = Request.Form["hfUnit"] ?? string.Empty;
                string itemPrices = Request.Form["hfPrice"] ?? string.Empty;
                string itemQuantitys = Request.Form["txtQuantity"] ?? string.Empty;
                string itemAmounts = Request.Form["hfAmount"] ?? string.Empty;

                // Only the name list drops empty entries, and its length sets the number of lines.
                // The other lists are read at the same index, so they must keep the same order,
                // and a shorter one throws IndexOutOfRangeException, which the catch below turns
                // into an error reply. For example, names A,B with codes 1,2 give two lines, A/1
                // and B/2.
                string[] itemNameArr = itemNames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] itemCodeArr = itemCodes.Split(',');
                string[] itemUnitArr = itemUnits.Split(',');
                string[] itemPriceArr = itemPrices.Split(',');
                string[] itemQuantityArr = itemQuantitys.Split(',');
                string[] itemAmountArr = itemAmounts.Split(',');

                List<GiftDonateItemInfo> itemsList = new List<GiftDonateItemInfo>();
                GiftDonateItemInfo itemDonateItemInfo = null;
                for (int m = 0; m < itemNameArr.Length; m++)
                {
                    string itemName = itemNameArr[m];
                    string itemCode = itemCodeArr[m];
                    string itemUnit = itemUnitArr[m];
                    string itemPrice = itemPriceArr[m];
                    string itemQuantity = itemQuantityArr[m];
                    string itemAmount = itemAmountArr[m];

                    ///2.构造赠送礼品明细对象
                    itemDonateItemInfo = new GiftDonateItemInfo();
                    // Each line is recorded as a product.
                    itemDonateItemInfo.Item_Type = ((int)GiftType.Product).ToString("d");
                    itemDonateItemInfo.Item_Name = itemName;
                    itemDonateItemInfo.Item_Code = itemCode;
                    itemDonateItemInfo.Unit = itemUnit;
                    // decimal.Parse throws on an empty or non-numeric price or quantity, which
                    // also ends in the catch.
                    itemDonateItemInfo.Price = decimal.Parse(itemPrice);
                    itemDonateItemInfo.Quantity = decimal.Parse(itemQuantity);

                    // Negative quantities or prices raise exceptions so that they surface through
                    // the same catch with its prefix; zero is allowed.
                    if (itemDonateItemInfo.Quantity < 0)
                    {
                        throw new Exception("数量不能为负数！");
                    }

                    if (itemDonateItemInfo.Price < 0)
                    {
                        throw new Exception("单价不能为负数！");
                    }



                    ///3.添加到项目列表
                    itemsList.Add(itemDonateItemInfo);
                }
                donateInfo.DonateItems = itemsList;

                ///2.赋值操作信息字段
                donateInfo.Bill_Status = ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.BillStatus.Valid).ToString("d");//记录状态（良性）
                donateInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");//记录类型（业务记录）
                donateInfo.BCX_BizNo = "";//被冲销业务单号为空
                donateInfo.CX_BizNo = "";//冲销业务单号为空
                donateInfo.Stock_Bill_No = "";//单据编号为空
                // The remark is HTML-encoded before storage.
                donateInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                // Operator and shop fields come from the logged-in session, never from the form.
                donateInfo.Operate_Date = DateTime.Now;//发生日期                
                donateInfo.Operator_Code = EmployeeID;//发生人ID
                donateInfo.Operator_Name = EmployeeName;//发生人姓名
                donateInfo.Shop_Code = ShopCode;
                donateInfo.Shop_Name = ShopName;
            }
            catch (Exception ex)
            {
                // Any exception from the assignments and parsing above lands here, with a common
                // prefix and no 01| code.
                errorInfo = "数据赋值及校验失败：" + ex.Message;

                return false;
            }


            //【1】校验数据
            if (string.IsNullOrEmpty(donateInfo.Donate_Type))
            {
                // These required-field checks run only after the whole entity is built; an empty
                // donate type reaches this point with no member data assigned.
                errorInfo = "01|[赠送类型]该项不能为空!";

                return false;
            }

            if (donateInfo.Donate_Type == ((int)ChargeItemDonateType.FreeDonate).ToString("d"))//自定义录入会员
            {
                //会员赠送
                if (donateInfo.Customer_Type == ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d"))//会员
                {
                    // Only member customers need a name and a member ID; a free customer passes
                    // without them.
                    if (string.IsNullOrEmpty(donateInfo.Name))
                    {
                        errorInfo = "01|[会员姓名]该项不能为空!";

                        return false;
                    }
                    if (string.IsNullOrEmpty(donateInfo.MemberID))
                    {
                        errorInfo = "01|[会员ID]该项不能为空!";

                        return false;
                    }
                }
            }
            else if (donateInfo.Donate_Type == ((int)GiftDonateType.ChargeDonate).ToString("d"))//按储值单赠送
            {
                //根据业务单赠送
                if (donateInfo.Donate_BizNo == "")
                {
                    errorInfo = "01|业务单号不能为空!";

                    return false;
                }
                // For bill-based gifts the member ID comes from the bill, so an empty one means
                // the bill carried no member.
                if (donateInfo.MemberID == "")
                {
                    errorInfo = "01|未能根据业务单号" + donateInfo.Donate_BizNo + "获取到的会员信息!";

                    return false;
                }
            }
            else if (donateInfo.Donate_Type == ((int)GiftDonateType.ConsumeDonate).ToString("d"))//按消费单赠送
            {
                //根据业务单赠送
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
                 
           
          

            // An empty item list is rejected even when every other check passed, because a gift
            // needs at least one line.
            if (donateInfo.DonateItems.Count == 0)
            {
                errorInfo = "赠送礼品清单不能为空！";

                return false;
            }

            //执行Add方法
            try
            {
                string err = null;

                // The business layer assigns the bill number and reports its own failures through
                // err, which is passed back unchanged.
                bool isSuccess = this.giftDonate.Add(this.donateInfo, base.SystemConfig, out bizNo, out err);
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    errorInfo = err;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;

                return false;
            }

        }






 

    }
}
