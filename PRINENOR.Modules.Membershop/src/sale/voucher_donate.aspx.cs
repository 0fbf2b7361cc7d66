/*
 * Donates one voucher to a customer from a single page, either filling the donate-type dropdown on
 * first load or, when the query string carries an act value, handling an add request and replying
 * with plain text. Page_Load sends act=add to Add, which reads posted form fields into the shared
 * donateInfo entity and checks that the voucher exists, is not yet given and is unused. It then
 * fills customer details from posted member fields or from a wallet-charge or charge-book bill
 * found by business number, validates the result and passes the entity to VoucherDonate.Add. On
 * success the reply is "ok|" followed by the new business number. Every other outcome goes through
 * ResponseError with the collected error text.
 */
using System;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Consume;

namespace PRINENOR.Modules.Membershop.sale
{
    /// <summary>
    /// 赠送代金券 页面类
    /// </summary>
    public partial class voucher_donate : BasePage_Edit
    {
        #region 属性

        /// <summary>
        /// 操作对象的数据实体
        /// </summary>
        public VoucherDonateInfo donateInfo = new VoucherDonateInfo();
        #endregion 属性

        /// <summary>
        /// Business object that saves the donation; Add replaces it with a fresh instance on every
        /// call.
        /// </summary>
        private VoucherDonate donate = new VoucherDonate ();

        /// <summary>
        /// Any non-empty act marks a request that expects a text reply instead of page HTML, and
        /// "add" is the only value that does work.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //参数
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing lets "ADD" or "Add" match the "add" check as well.
                act = act.ToLower();
                //添加成功时返回的业务流水号
                string bizNo = string.Empty;
                //添加失败时返回的错误信息
                string errorInfo = string.Empty;

                bool result = false;
                if (act == "add")
                {
                    // Add fills bizNo only when it succeeds and errorInfo only when it fails.
                    result = Add(out bizNo, out errorInfo);
                }

                // result stays false for an unrecognised act, so such requests always take the
                // error branch.
                if (result)
                {
                    Response.Write("ok|" + bizNo);
                    // Ending the response here makes "ok|" plus the business number the whole
                    // reply.
                    Response.End();
                }
                else
                {
                    // For an unknown act, errorInfo is still empty, so it is replaced by a message
                    // naming the value; act=delete reports "act=delete".
                    if (act != "add")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    ResponseError(errorInfo);
                }
            }
            else
            {
                // The dropdown is filled only on the first request, so repeated postbacks do not
                // add the same items again.
                if (!Page.IsPostBack)
                {
                    LoadDonateTypeItems();
                }
            }

        }

        #region 赠送代金券


        /// <summary>
        /// Adds one item per VoucherDonateType value, with the enum's numeric value as item value
        /// and the converter's text as caption; Add later compares the posted value as that numeric
        /// string.
        /// </summary>
        public void LoadDonateTypeItems()
        {
            Array arrDonateType = Enum.GetValues(typeof(VoucherDonateType));

            // Each boxed enum value is unboxed to int by the foreach cast, so the value and text
            // come from its number.
            foreach (int arr in arrDonateType)
            {
                ListItem li = new ListItem(VoucherDonateTypeConverter.Convert_Value_ToText(arr.ToString()), arr.ToString());
                this.ddlDonateType.Items.Add(li);
            }

        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="bizNo">当添加成功时，返回业务流水号</param>
        /// <param name="errorInfo">当添加失败时，返回错误描述信息</param>
        /// <returns>true:成功，false:失败</returns>
        private bool Add(out string bizNo, out string errorInfo)
        {
            // Both out parameters are set first because every early return below leaves them as
            // they are.
            bizNo = string.Empty;
            errorInfo = string.Empty;
            donate = new VoucherDonate();


            //getinfo
            try
            {
                // Fields are read from Request.Form by their posted names; Donate_Type is checked
                // for emptiness only after the branches below.
                donateInfo.Donate_Type = Request.Form["ddlDonateType"];
                donateInfo.Donate_BizNo = Request.Form["txtBizNo"];

                donateInfo.VoucherNo = Request.Form["hfVoucherNo"];
                // The voucher number comes from a hidden field, and an empty value means no
                // voucher was picked.
                if (string.IsNullOrEmpty(donateInfo.VoucherNo))
                {
                    errorInfo = "01|未指定要赠送的代金券！";
                    return false;
                }

                //获取代金券
                var entity = new Membershop.Core.Business.Voucher.Voucher().GetVoucherInstanceEntity(donateInfo.VoucherNo);
                // A null entity and an entity with an empty VoucherNo both count as not found.
                if (entity == null || string.IsNullOrEmpty(entity.VoucherNo))
                {
                    errorInfo = "01|该代金券不存在或已删除！";
                    return false;
                }
                else
                {
                    // A non-empty Customer_Type on the stored voucher means it has already been
                    // given away; the checks run exist, not given, not used, and the first failure
                    // returns.
                    if (!string.IsNullOrEmpty(entity.Customer_Type))
                    {
                        errorInfo = "01|该代金券已经赠送给其他人了！";
                        return false;
                    }
                    else
                    {
                        // ToString("d") on the int gives plain decimal digits, so the stored
                        // Using_Flag string is compared with the enum number as text.
                        if (entity.Using_Flag == ((int)Membershop.Core.Enums.Voucher.VoucherUsingFlag.Used).ToString("d"))
                        {
                            errorInfo = "01|该代金券已经使用过！";
                            return false;
                        }
                        else
                        {
                            // Code, name and face value are copied from the voucher's dictionary
                            // entry so the donation record carries them.
                            donateInfo.Voucher_Code = entity.VoucherDictInfo.Voucher_Code;
                            donateInfo.Voucher_Name = entity.VoucherDictInfo.Voucher_Name;
                            donateInfo.Face_Value = entity.VoucherDictInfo.Face_Value;
                        }
                    }
                }

                // The donate type decides where customer data comes from: posted hidden fields for
                // a free donation, a wallet-charge bill or a charge-book bill otherwise; any other
                // value leaves the customer fields unset here.
                if (donateInfo.Donate_Type == ((int)ChargeItemDonateType.FreeDonate).ToString("d"))
                {
                    donateInfo.MemberID = Request.Form["hfMemberID"];
                    donateInfo.CardNo = Request.Form["hfCardNo"];
                    donateInfo.MobileNo = Request.Form["hfMobileNo"];
                    donateInfo.Name = Request.Form["hfMemberName"];

                    // An unchecked checkbox is not posted at all, so an empty value means the
                    // customer is a member.
                    if (string.IsNullOrEmpty(Request.Form["ckbIsFreeCustomer"]))
                    {
                        donateInfo.Customer_Type = ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d");
                    }
                    else
                    {
                        donateInfo.Customer_Type = ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.FreeCustomer).ToString("d");
                    }
                }
                else if (donateInfo.Donate_Type == ((int)ChargeItemDonateType.ChargeDonate).ToString("d"))
                {
                    // The bill is looked up by the business number typed into txtBizNo.
                    var walletcharge = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge().GetEntityByBizNo(donateInfo.Donate_BizNo);

                    // A null result or RID of 0 both mean no bill has that number.
                    if (walletcharge == null || walletcharge.RID == 0)
                    {
                        errorInfo = "01|该单号不存在！";
                        return false;
                    }

                    // Canceled bills and reversal (CX) bills are refused before any customer data
                    // is copied.
                    if (walletcharge.Bill_Status == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                        return false;
                    }
                    if (walletcharge.Bill_Type == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                        return false;
                    }

                    donateInfo.MemberID = walletcharge.MemberID;
                    donateInfo.CardNo = walletcharge.CardNo;
                    donateInfo.MobileNo = walletcharge.MobileNo;
                    donateInfo.Name = walletcharge.Name;
                    // Customer_Type here is always Member, whatever the bill holds.
                    donateInfo.Customer_Type = ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d");
                }
                else if (donateInfo.Donate_Type == ((int)ChargeItemDonateType.ConsumeDonate).ToString("d"))
                {
                    // Consume donations look up a charge-book bill, where a Book_ID of 0 means not
                    // found.
                    var model = new ChargeBookMaster().GetEntityByBizNo(donateInfo.Donate_BizNo);

                    if (model == null || model.Book_ID == 0)
                    {
                        errorInfo = "01|该单号不存在！";
                        return false;
                    }

                    if (model.Bill_Status == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                        return false;
                    }
                    if (model.Bill_Type == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                        return false;
                    }

                    donateInfo.MemberID = model.MemberID;
                    donateInfo.CardNo = model.CardNo;
                    donateInfo.MobileNo = model.MobileNo;
                    donateInfo.Name = model.Name;
                    // Unlike the wallet-charge branch, the customer type is copied from the bill
                    // itself.
                    donateInfo.Customer_Type = model.Customer_Type;
                }

                ///以下赋值
                donateInfo.Bill_Status = ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Normal).ToString("d");
                // A new donation is always a normal, uncanceled bill with both reversal business
                // numbers empty.
                donateInfo.Bill_Type = ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.NormalBill).ToString("d");
                donateInfo.BCX_BizNo = "";
                donateInfo.CX_BizNo = "";

                // The remark is HTML-encoded before it is stored.
                donateInfo.Remark =StringHelper.HtmlEncode( Request.Form["txtRemark"]);
                //发生日期
                donateInfo.Operate_Date = System.DateTime.Now;
                //跟单员
                donateInfo.Operator_Code = this.EmployeeID;
                // Operator and shop come from the page's employee and shop properties, not from
                // the posted form.
                donateInfo.Operator_Name = this.EmployeeName;
                //发生店铺
                donateInfo.Shop_Code = this.ShopCode;
                donateInfo.Shop_Name = this.ShopName;




                #region 数据验证
                // An empty Donate_Type matched none of the branches above and is rejected here,
                // before any save.
                if (string.IsNullOrEmpty(donateInfo.Donate_Type))
                {
                    errorInfo = "01|[赠送类型]该项不能为空!";
                    return false;
                }

                // For free donations, name and member ID are required only when the customer is a
                // member; a free customer needs neither.
                if (donateInfo.Donate_Type == ((int)ChargeItemDonateType.FreeDonate).ToString("d"))
                {
                    ///如果不是非会员顾客
                    if (donateInfo.Customer_Type == ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d"))
                    {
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
                else if (donateInfo.Donate_Type == ((int)ChargeItemDonateType.ChargeDonate).ToString("d") || donateInfo.Donate_Type == ((int)ChargeItemDonateType.ConsumeDonate).ToString("d"))
                {
                    // Bill-based donations need a business number and a member ID obtained from
                    // the bill lookup.
                    if (donateInfo.Donate_BizNo == "")
                    {
                        errorInfo = "01|业务单号不能为空!";
                        return false;
                    }

                    if (donateInfo.MemberID == "")
                    {
                        errorInfo = "01|未能根据业务单号" + donateInfo.BizNo + "获取到会员信息!";
                        return false;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception while reading or validating ends Add without attempting the save.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string errStr = null;

                // VoucherDonate.Add returns the new business number through bizNo, and its error
                // text is passed back unchanged on failure.
                bool isSuccess = donate.Add(donateInfo,SystemConfig, out bizNo, out errStr);

                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    errorInfo = errStr;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the save are reported with their message after a fixed prefix.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
