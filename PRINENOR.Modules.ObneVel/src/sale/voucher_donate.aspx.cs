/*
 * Handles the voucher-donation page: a request with act=add checks the chosen voucher, takes the
 * receiving customer from the form or from an earlier charge or consume bill, fills the bill
 * fields, and passes the bill to VoucherDonate.Add, replying "ok|bizNo" or with an error. A plain
 * first load fills the donate-type list from the VoucherDonateType enum. Member data comes from a
 * different source for each donate type, and the later checks assume the matching branch has run.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class voucher_donate : WebBase.BasePage_Edit
    {

        /// <summary>
        /// Add fills this shared entity, and it is then handed to the business object as a whole.
        /// </summary>
        public Core.Model.Sale.VoucherDonateInfo donateInfo = new Core.Model.Sale.VoucherDonateInfo();

        private Core.Business.Sale.VoucherDonate donate = new Core.Business.Sale.VoucherDonate();

        protected void Page_Load(object sender, EventArgs e)
        {

            string act = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool status = false;
                string bizNo = null;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        {
                            status = Add(out bizNo, out errorInfo);
                            break;
                        }
                }
                if (status)
                {
                    // The caller reads the part after "ok|" as the new bill number.
                    this.Response.Write("ok" + "|" + bizNo);
                    this.Response.End();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                    return;
                }
            }
            if (!this.Page.IsPostBack)
            {               
                this.LoadDonateTypeItems();                
            }
        }

        public void LoadDonateTypeItems()
        {
            Array all = Enum.GetValues(typeof(Core.Enums.VoucherDonateType));
            ListItem li;
            // Each enum value is used as its number: that number is the item value, and the
            // converter supplies the text shown.
            foreach (int i in all)
            {
                li = new ListItem(Core.Enums.VoucherDonateTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlDonateType.Items.Add(li);
            }
        }

        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;
            // SoftLevel values "1", "2" and "3" are refused before any form data is read.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" ||
                PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2" ||
                PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "3")
            {
                errorInfo = this.GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }
            donate = new Core.Business.Sale.VoucherDonate();
            try
            {
                #region 用户录入的信息验证及赋值
                donateInfo.Donate_Type = this.Request.Form["ddlDonateType"];
                donateInfo.Donate_BizNo = this.Request.Form["txtBizNo"];
                donateInfo.VoucherNo = this.Request.Form["hfVoucherNo"];

                Core.Business.Voucher.Voucher voucher = new Core.Business.Voucher.Voucher();
                Core.Model.Voucher.VoucherInstanceInfo vi = voucher.GetVoucherInstanceEntity(donateInfo.VoucherNo);
                // The voucher must exist, must not already have a customer, and must not be marked
                // used; a non-empty Customer_Type counts as already given away.
                if (vi == null || string.IsNullOrEmpty(vi.VoucherNo))
                {
                    errorInfo = "01|该代金券不存在或已删除！";
                    return false;
                }
                if (!string.IsNullOrEmpty(vi.Customer_Type))
                {
                    errorInfo = "01|该代金券已经赠送给其他人了！";
                    return false;
                }
                if (vi.Using_Flag == ((int)Core.Enums.Voucher.VoucherUsingFlag.Used).ToString("d"))
                {
                    errorInfo = "01|该代金券已经使用过！";
                    return false;
                }

                // Code, name and face value come from the voucher's dictionary entry, not from the
                // form.
                donateInfo.Voucher_Code = vi.VoucherDictInfo.Voucher_Code;
                donateInfo.Voucher_Name = vi.VoucherDictInfo.Voucher_Name;
                donateInfo.Face_Value = vi.VoucherDictInfo.Face_Value;

                // For a free donation the member data comes straight from the hidden fields.
                if (donateInfo.Donate_Type == ((int)Core.Enums.ChargeItemDonateType.FreeDonate).ToString("d"))
                {
                    donateInfo.MemberID = this.Request.Form["hfMemberID"];
                    donateInfo.CardNo = this.Request.Form["hfCardNo"];
                    donateInfo.MobileNo = this.Request.Form["hfMobileNo"];
                    donateInfo.Name = this.Request.Form["hfMemberName"];
                    // A checkbox is posted only when ticked, so a missing value means a member and
                    // a ticked one means a free customer.
                    if (string.IsNullOrEmpty(this.Request.Form["ckbIsFreeCustomer"]))
                    {
                        donateInfo.Customer_Type = ((int)Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d");
                    }
                    else
                    {
                        donateInfo.Customer_Type = ((int)Core.Enums.ConsumeCharge.CustomerType.FreeCustomer).ToString("d");
                    }
                }
                else
                {
                    if (donateInfo.Donate_Type == ((int)Core.Enums.ChargeItemDonateType.ChargeDonate).ToString("d"))
                    {
                        // For a charge donation the member is taken from the charge bill, which
                        // must exist, must not be cancelled, and must not be a reversing bill.
                        Core.Model.Charge.WalletChargeInfo charge = new Core.Business.Charge.WalletCharge().GetEntityByBizNo(
                            donateInfo.Donate_BizNo);
                        if (charge == null || charge.RID == 0)
                        {
                            errorInfo = "01|该单号不存在！";
                            return false;
                        }
                        if (charge.Bill_Status == ((int)Core.Enums.BillStatus.Canceled).ToString("d"))
                        {
                            errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                            return false;
                        }
                        if (charge.Bill_Type == ((int)Core.Enums.BillType.CXBill).ToString("d"))
                        {
                            errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                            return false;
                        }

                        donateInfo.MemberID = charge.MemberID;
                        donateInfo.CardNo = charge.CardNo;
                        donateInfo.MobileNo = charge.MobileNo;
                        donateInfo.Name = charge.Name;
                        donateInfo.Customer_Type = ((int)Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d");
                    }
                    else if (donateInfo.Donate_Type == ((int)Core.Enums.ChargeItemDonateType.ConsumeDonate).ToString("d"))
                    {
                        // A consume donation applies the same three checks to the consume bill,
                        // and its customer type is copied from that bill.
                        Core.Model.Consume.ChargeBookMasterInfo master = new Core.Business.Consume.ChargeBookMaster().GetEntityByBizNo(
                            donateInfo.Donate_BizNo);
                        if (master == null || master.Book_ID == 0)
                        {
                            errorInfo = "01|该单号不存在！";
                            return false;
                        }
                        if (master.Bill_Status == ((int)Core.Enums.BillStatus.Canceled).ToString("d"))
                        {
                            errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                            return false;
                        }
                        if (master.Bill_Type == ((int)Core.Enums.BillType.CXBill).ToString("d"))
                        {
                            errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                            return false;
                        }

                        donateInfo.MemberID = master.MemberID;
                        donateInfo.CardNo = master.CardNo;
                        donateInfo.MobileNo = master.MobileNo;
                        donateInfo.Name = master.Name;
                        donateInfo.Customer_Type = master.Customer_Type;
                    }
                }
                // A new donation is always a normal bill with no reversal links.
                donateInfo.Bill_Status = ((int)Core.Enums.BillStatus.Normal).ToString("d");
                donateInfo.Bill_Type = ((int)Core.Enums.BillType.NormalBill).ToString("d");
                donateInfo.BCX_BizNo = "";
                donateInfo.CX_BizNo = "";
                // The remark is HTML-encoded before it is stored.
                donateInfo.Remark = Utils.StringHelper.HtmlEncode(this.Request.Form["txtRemark"]);

                donateInfo.Operate_Date = DateTime.Now;
                donateInfo.Operator_Code = this.EmployeeID;
                donateInfo.Operator_Name = this.EmployeeName;
                donateInfo.Shop_Code = this.ShopCode;
                donateInfo.Shop_Name = this.ShopName;
                #endregion

                #region 验证
                // A type that matches no branch above leaves the member fields unset; only an
                // empty type is rejected here.
                if (string.IsNullOrEmpty(donateInfo.Donate_Type))
                {
                    errorInfo = "01|[赠送类型]该项不能为空!";
                    return false;
                }
                if (donateInfo.Donate_Type == ((int)Core.Enums.ChargeItemDonateType.FreeDonate).ToString("d"))
                {
                    // Name, card and ID are required only for a free donation to a member; a free
                    // customer needs none of them.
                    if (donateInfo.Customer_Type == ((int)Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d"))
                    {
                        if (string.IsNullOrEmpty(donateInfo.Name))
                        {
                            errorInfo = "01|[会员姓名]该项不能为空!";
                            return false;
                        }
                        if (string.IsNullOrEmpty(donateInfo.CardNo))
                        {
                            errorInfo = "01|[会员卡号]该项不能为空!";
                            return false;
                        }
                        if (string.IsNullOrEmpty(donateInfo.MemberID))
                        {
                            errorInfo = "01|[会员ID]该项不能为空!";
                            return false;
                        }
                    }
                }
                else if (donateInfo.Donate_Type == ((int)Core.Enums.ChargeItemDonateType.ChargeDonate).ToString("d")
                    || donateInfo.Donate_Type == ((int)Core.Enums.ChargeItemDonateType.ConsumeDonate).ToString("d"))
                {
                    // For bill-based donations, an empty bill number or a bill that gave no member
                    // is rejected.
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
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            try
            {
                // The message is cleared so that only VoucherDonate.Add can set it on this path.
                errorInfo = null;
                bool status = donate.Add(donateInfo, this.SystemConfig, out bizNo, out errorInfo);
                if (status)
                {
                    return true;
                }
                else
                {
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
