/*
 * Records a points giveaway to a member from a posted form. The AJAX act=add call replies ok| with
 * the new bill number or reports an error through ResponseError, and a plain first load calls
 * LoadDonateTypeItems. Add always uses the free donate type with no source bill, and takes the
 * member from hidden fields and the point count from the form. It then stamps status, type,
 * operator and shop, checks the required values, and passes donateInfo to PointDonate.Add, which
 * assigns the bill number.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Utils;


namespace PRINENOR.Modules.Membershop.sale
{
    /// <summary>
    /// 积分赠送
    /// </summary>
    public partial class point_donate : BasePage_Edit
    {
        #region 成员变量
        /// <summary>
        /// 赠送单据实体
        /// </summary>
        public PointDonateInfo donateInfo = new PointDonateInfo();
        private PointDonate donate = new PointDonate();
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            var act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // act is lower-cased before matching; an unknown act gets a replacement message,
                // while a failed add keeps its own.
                act = act.ToLower();
                bool ifGoOn = false;
                string bizNo = null, errorInfo = null;

                switch (act)
                {
                    case "add":
                        ifGoOn = Add(out bizNo, out errorInfo);
                        break;
                }

                if (ifGoOn)
                {
                    Response.Write("ok|" + bizNo);
                    Response.End();
                    // The returns keep an AJAX call from falling through to the page-setup code
                    // below.
                    return;
                }
                else
                {
                    if (act != "add")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    ResponseError(errorInfo);
                    return;
                }
            }


            if (!Page.IsPostBack)
            {
                LoadDonateTypeItems();
            }

        }


        /// <summary>
        /// 加载赠送类型
        /// </summary>
        public void LoadDonateTypeItems()
        {

        }


        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;
            donate = new PointDonate();

            try
            {
                donateInfo.Donate_Type = PointDonateType.FreeDonate.ToString("d");
                donateInfo.Donate_BizNo = string.Empty;
                donateInfo.MemberID = Request.Form["hfMemberID"];
                donateInfo.CardNo = Request.Form["hfCardNo"];
                donateInfo.MobileNo = Request.Form["hfMobileNo"];
                donateInfo.Name = Request.Form["hfMemberName"];


                try
                {
                    // int.Parse fails on a missing, empty, non-numeric or out-of-range value, and
                    // the inner catch turns any of these into one message about the points value.
                    donateInfo.Donate_Points = int.Parse(Request.Form["txtDonatePoints"]);
                }
                catch
                {
                    errorInfo = "”赠送积分“值无效！";
                    return false;
                }

                // Bill status and type are stored as their numeric strings through the d format.
                donateInfo.Bill_Status = BillStatus.Normal.ToString("d");
                donateInfo.Bill_Type = BillType.NormalBill.ToString("d");
                donateInfo.BCX_BizNo = "";
                donateInfo.CX_BizNo = "";
                // The remark is HTML-encoded before storage.
                donateInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                // Date, operator and shop come from the server clock and the session, not from the
                // form.
                donateInfo.Operate_Date = DateTime.Now;
                donateInfo.Operator_Code = EmployeeID;
                donateInfo.Operator_Name = EmployeeName;
                donateInfo.Shop_Code = ShopCode;
                donateInfo.Shop_Name = ShopName;

                //--校验--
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
                if (string.IsNullOrEmpty(donateInfo.Donate_Type))
                {
                    errorInfo = "01|[赠送类型]该项不能为空!";
                    return false;
                }
                // Zero points pass; only negative counts are rejected.
                if (donateInfo.Donate_Points < 0)
                {
                    errorInfo = "赠送积分不能为小于0的数！";
                    return false;
                }
                //--校验 完毕--
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            var trueBizNo = string.Empty;
            var errInfo = string.Empty;
            bool succeeded;

            try
            {
                succeeded = donate.Add(donateInfo, SystemConfig, out trueBizNo, out errInfo);

                if (succeeded)
                {
                    // bizNo is set only on success, so a failed add returns an empty number.
                    bizNo = trueBizNo;
                    return true;
                }
                else
                {
                    errorInfo = errInfo;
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
