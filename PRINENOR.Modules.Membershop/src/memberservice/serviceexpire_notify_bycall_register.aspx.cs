/*
 * Records the outcome of a phone call about an expiring product service and shows earlier
 * notifications for it. A request with an act query value is handled as a command: act=add builds
 * a log record from the posted form and the stored ProductServiceInfo, then replies through
 * ResponseOk or ResponseError. Any other request needs a valid rid. It loads that service, presets
 * the operator as the signed-in employee, keeps the service key in hfKey for the later post, and
 * binds the service's past notify logs, newest first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;
using PRINENOR.Modules.Membershop.Core.Models.MemberService;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;

using static PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService;
namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class serviceexpire_notify_bycall_register : BasePage_Edit
    {

        /// <summary>
        /// Set by GetEntity in Page_Load for display and again in Add from the posted key.
        /// </summary>
        public ProductServiceInfo productServiceInfo = new ProductServiceInfo();
        private ProductService productService = new ProductService();
        /// <summary>
        /// Key of the product service taken from the rid query value; -1 marks a missing or invalid
        /// value.
        /// </summary>
        private int rid;

        protected void Page_Load(object sender, EventArgs e)
        {
            string sAct = Request.QueryString["act"];
            if (sAct != null && sAct != "")
            {
                sAct = sAct.ToLower();
                bool bResult = false;
                string sError = null;
                switch (sAct)
                {
                    case "add":
                        {
                            bResult = Add(out sError);
                        }
                        break;
                }
                // Any act other than add leaves bResult false and sError null, so the reply names
                // the unknown act; an Add failure that carries no message gets the same text.
                if (bResult) 
                {
                    ResponseOk();
                    return;
                }

                if (string.IsNullOrEmpty(sError))
                {
                    sError = "未知的参数值：act=" + sAct;
                }
                ResponseError(sError);
                return;
            }

            // The rid check runs only when no act is given, because commands take the key from the
            // posted form instead.
            rid = context.GetIntFromQueryString("rid");
            if (rid == -1) 
            {
                Response.Write("参数[rid]的值无效！");
                Response.End();
            }
              
            if (!Page.IsPostBack)
            {
                LoadRenewIntentionItems();

                productServiceInfo = productService.GetEntity(rid);
                // A returned entity with RID 0 is taken as a missing record, and the response ends
                // there.
                if (productServiceInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                //已登录员工名称
                txtOperator.Text = this.EmployeeName;
                txtOperator_hiddenValue.Value = this.EmployeeID;

                // The key travels in hfKey because Add reads the service from
                // Request.Form["hfKey"], not from the query.
                hfKey.Value = productServiceInfo.RID.ToString();

                //绑定记录
                ProductServiceNotifyLog logBll = new ProductServiceNotifyLog();
                // Lists every earlier notification for this service, call and SMS alike, in
                // descending RID order.
                DataTable dt = logBll.GetDataList("ProductService_ID=" + rid.ToString(), "RID DESC"); 
                rpNotfyLogs.DataSource = dt;
                rpNotfyLogs.DataBind();
            }
        }

        /// <summary>
        /// 装载[续期意向]选项
        /// </summary>
        public void LoadRenewIntentionItems()
        {
            Array sources = Enum.GetValues(typeof(RenewIntention));
            ListItem li;
            foreach (int val in sources)
            {
                li = new ListItem(Core.Enums.MemberService.ProductServiceConverter.RenewIntentionConverter.Convert_Value_ToText(val.ToString()), val.ToString());
                rblRenewIntention.Items.Add(li);
            }
        }

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // A missing or non-numeric hfKey makes int.Parse throw, which is reported as a failure
            // to get the source data.
            string sourceRid = Request.Form["hfKey"];
            try
            {
                productServiceInfo = productService.GetEntity(int.Parse(sourceRid));
            }
            catch (Exception ex) { errorInfo = "获取源数据失败：" + ex.Message; return false; }

            ProductServiceNotifyLogInfo model = new ProductServiceNotifyLogInfo();
            ProductServiceNotifyLog bll = new ProductServiceNotifyLog();
            try
            {
                model.Shop_Code = this.ShopCode;
                model.Shop_Name = this.ShopName;
                // 0 marks the entry as a phone-call notification; the call log list filters on
                // exactly this value.
                model.SMSNotify_LogID = 0;
                model.ProductService_ID = productServiceInfo.RID;
                model.CardNo = productServiceInfo.CardNo;
                model.MemberID = productServiceInfo.MemberID;
                model.Name = productServiceInfo.Name;
                model.MobileNo = productServiceInfo.MobileNo;
                model.Item_Code = productServiceInfo.Item_Code;
                model.Item_Name = productServiceInfo.Item_Name;
                model.Item_Charges = productServiceInfo.Charges;
                model.Service_EndDate = productServiceInfo.Service_EndDate;
                model.Item_UID = productServiceInfo.UID;
                model.Notify_Content = string.Empty;
                model.Operator_Name = Request.Form["txtOperator"];
                model.Operator_Code = Request.Form["txtOperator_hiddenValue"];
                // A typed name must come with a code from the pick list; a name with an empty code
                // or -9999 is rejected. When the name is empty and the code is -9999, the
                // signed-in employee is recorded instead.
                if (!string.IsNullOrEmpty(model.Operator_Name))
                {
                    if (string.IsNullOrEmpty(model.Operator_Code) || model.Operator_Code == "-9999")
                    {
                        errorInfo = "01|“通知人”必须从列表中选择，不能自由输入！";
                        return false;
                    }
                }
                if (model.Operator_Code == "-9999")
                {
                    model.Operator_Code = this.EmployeeID;
                    model.Operator_Name = this.EmployeeName;
                }
                model.Notify_Date = DateTime.Now;
                model.Notify_Way = "电话";
                model.Customer_Intention = Request.Form["rblRenewIntention"];
                // The remark is HTML-encoded before storing, while the intention is stored as the
                // posted radio value.
                model.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                // An unselected radio list posts nothing, so a missing intention fails here, after
                // all the other fields have been set.
                if (string.IsNullOrEmpty(model.Customer_Intention))
                {
                    errorInfo = "01|必须选择续期意向!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            string sError_InnerUsed;
            bool bResult;
            try 
            {
                sError_InnerUsed = null;
                // bll.Add reports its own failure text through the out value, which is passed back
                // unchanged.
                bResult = bll.Add(model, out sError_InnerUsed);
                if (bResult) { return true; }

                errorInfo = sError_InnerUsed;
                return false;
            }
            catch (Exception ex) { errorInfo = "执行添加时发生异常：" + ex.Message; return false; }
        }
    }
}
