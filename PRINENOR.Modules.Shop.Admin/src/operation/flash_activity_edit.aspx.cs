/*
 * Serves a page that creates and edits flash-sale activities, and it also answers a product
 * lookup. When a request has an act query value, it runs an action. For add and update, the posted
 * form is read into an ActivityInfo, each field is checked, the record is saved through Activity,
 * and the reply is ResponseOk or ResponseError. For getProduct, a pipe-separated HTML fragment is
 * written and the response ends. Without act, the page renders the form. If a valid activityID is
 * present, it fills the controls from the stored record and puts the record key into hfKey, which
 * a later update post reads to reload and change that same record.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Shop.Core.Business.Operation.Flashsale;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Models.Operation.Flashsale;

namespace PRINENOR.Modules.Shop.Admin.operation
{
    public class flash_activity_edit : WebBase.BasePage_Edit
    {
        /// <summary>
        /// Stays 0 while creating. Page_Load sets it to 1 once it finds an activityID in the query
        /// string.
        /// </summary>
        public int editMode = 0;
        /// <summary>
        /// Holds the record being shown or saved. Add replaces it with a fresh instance, and Update
        /// replaces it with the stored entity.
        /// </summary>
        public ActivityInfo activityInfo = new ActivityInfo();
        /// <summary>
        /// Stays -1 when no activityID is given, which keeps the page in add mode.
        /// </summary>
        private int activityID;
        Activity activity = new Activity();
        Product product = new Product();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtActivityName;
        protected PRINENOR.Controls.TextBox txtProduct;
        protected System.Web.UI.WebControls.HiddenField txtProduct_hiddenValue;
        protected System.Web.UI.WebControls.HiddenField txtProduct_CustomParms;
        protected PRINENOR.Controls.TextBox txtTotalQuantity;
        protected PRINENOR.Controls.TextBox txtPrice;
        protected PRINENOR.Controls.TextBox txtLimitQuantity;
        protected PRINENOR.Controls.TextBox txtActivityDesc;
        protected PRINENOR.Controls.TextBox txtActivityBeginDate;
        protected PRINENOR.Controls.TextBox txtActivityEndDate;
        protected System.Web.UI.HtmlControls.HtmlTableRow trStatus;
        protected System.Web.UI.WebControls.RadioButtonList rblActivityStatus;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        /// <summary>
        /// Page_Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The presence of act picks the branch. Any non-empty value runs the action path
            // below, and an empty or missing value renders the form.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string errorInfo = null;

                // Matching is case-sensitive, so only the exact spellings add, update and
                // getProduct are recognised. Any other value leaves result false and falls through
                // to ResponseError.
                switch (act)
                {
                    //添加 add
                    case "add":
                        result = this.Add(out errorInfo);
                        break;

                    //修改 update
                    case "update":
                        result = this.Update(out errorInfo);
                        break;

                    //获取货品列表 getProduct
                    case "getProduct":
                        // The keyword goes through the platform filter here, and GetProducts
                        // doubles its single quotes again before putting it into the LIKE clause.
                        string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                        Response.Write(GetProducts(keywords));
                        // Ending the response here sends only the lookup fragment, so the
                        // ResponseOk/ResponseError step after the switch never runs for this
                        // action.
                        Response.End();
                        break;

                    default:
                        break;
                }

                if (result == true)
                {
                    base.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }
            }
            else
            {
                // A value of -1 is treated as no ID given.
                activityID = context.GetIntFromQueryString("activityID");

                if (activityID != -1) //修改
                {
                    editMode = 1;
                }

                // Controls are filled only on the first GET, so values the user has typed survive
                // postbacks.
                if (!Page.IsPostBack)
                {
                    if (editMode == 1)
                    {
                        activityInfo = activity.GetEntity(activityID);

                        // A missing entity, or one with ID 0, counts as not found. Response.End
                        // stops the page before productInfo is read.
                        if ((activityInfo == null) || (activityInfo.Activity_ID == 0))
                        {
                            Response.Write("该记录不存在或已经删除!");
                            Response.End();
                        }

                        //Entity数据绑定该Page相关Control上
                        ProductInfo productInfo = product.GetEntity(activityInfo.Product_ID);
                        txtActivityName.Text = activityInfo.Activity_Name;
                        // Names and the description are HTML-decoded for display in the text
                        // boxes. Add and Update HTML-encode the posted description again before
                        // saving.
                        txtProduct.Text = StringHelper.HtmlDecode(productInfo.Product_Name);
                        // The product ID travels in this hidden value, which the form posts back
                        // as txtProduct_hiddenValue. The text box only shows the name.
                        txtProduct_hiddenValue.Value = productInfo.Product_ID.ToString();
                        txtTotalQuantity.Text = activityInfo.Total_Quantity.ToString();
                        // F2 always shows two decimals, so 9.5 is displayed as "9.50".
                        txtPrice.Text = activityInfo.Price.ToString("F2");
                        txtLimitQuantity.Text = activityInfo.Limit_Quantity.ToString();
                        // This format shows minutes only. Update re-parses this text, so seconds
                        // in the stored time are lost on save: 10:30:45 comes back as 10:30:00.
                        txtActivityBeginDate.Text = activityInfo.Activity_Begin_Date.ToString("yyyy-MM-dd HH:mm");
                        txtActivityEndDate.Text = activityInfo.Activity_End_Date.ToString("yyyy-MM-dd HH:mm");
                        txtActivityDesc.Text = StringHelper.HtmlDecode(activityInfo.Activity_Desc);
                        // The status row is hidden while editing. Add is the only method that
                        // reads rblActivityStatus, taking the posted value as it is, so an update
                        // keeps the stored status.
                        trStatus.Visible = false;
                        // Update reads this hidden key from the post to reload the record it will
                        // change.
                        hfKey.Value = activityInfo.Activity_ID.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// 添加新对象
        /// </summary>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            // Builds a new activity from Request.Form rather than from the server controls, and
            // stops at the first invalid field with a message for the client. Fields are checked
            // in this order: product, total quantity, price, limit, begin time, end time. A post
            // with both a bad price and bad dates therefore reports only the price.
            errorInfo = string.Empty;
            this.activityInfo = new ActivityInfo();

            #region [根据页面数据,初始化ActivityInfo对象赋值]

            try
            {
                //*--抢购商品 txtProductName ；txtProduct_hiddenValue--*/
                try
                {
                    // int.Parse throws on a null, empty or non-numeric value. Each field's own
                    // catch turns that into its own "01|" message, so the outer catch never
                    // reports the raw exception for these fields.
                    this.activityInfo.Product_ID = int.Parse(Request.Form["txtProduct_hiddenValue"]);
                }
                catch
                {
                    errorInfo = "01|未指定抢购商品或输入有误!";
                    return false;
                }

                //*--开售数量 txtTotalQuantity--*/
                try
                {
                    this.activityInfo.Total_Quantity = int.Parse(Request.Form["txtTotalQuantity"]);
                }
                catch
                {
                    errorInfo = "01|未指定开售数量或格式有误!";
                    return false;
                }
                                
                //*--抢购价格 txtPrice--*/
                try
                {
                    this.activityInfo.Price = decimal.Parse(Request.Form["txtPrice"]);
                }
                catch
                {
                    errorInfo = "01|未指定抢购价格或格式有误!";
                    return false;
                }

                //*--单人限购数量 txtLimitQuantity--*/
                try
                {
                    this.activityInfo.Limit_Quantity = int.Parse(Request.Form["txtLimitQuantity"]);
                }
                catch
                {
                    errorInfo = "01|未指定单人限购数量或格式有误!";
                    return false;
                }

                //*--开抢时间 txtActivityBeginDate--*/
                try
                {
                    this.activityInfo.Activity_Begin_Date = DateTime.Parse(Request.Form["txtActivityBeginDate"]);
                }
                catch
                {
                    errorInfo = "01|未指定开抢时间或格式有误!";
                    return false;
                }

                //*--结束时间 txtActivityEndDate--*/
                try
                {
                    this.activityInfo.Activity_End_Date = DateTime.Parse(Request.Form["txtActivityEndDate"]);
                }
                catch
                {
                    errorInfo = "01|未指定结束时间或格式有误!";
                    return false;
                }
                                
                //*--活动简介 txtActivityDesc--*/
                this.activityInfo.Activity_Desc = StringHelper.HtmlEncode(Request.Form["txtActivityDesc"]);

                //*--活动状态 rblActivityStatus--*/
                this.activityInfo.Activity_Status = Request.Form["rblActivityStatus"];
                
                //活动开始时间必须早于活动结束时间
                if (this.activityInfo.Activity_Begin_Date >= this.activityInfo.Activity_End_Date)
                {
                    // The comparison above is >=, so equal begin and end times are rejected as
                    // well. Only a begin time strictly before the end time passes.
                    errorInfo = "01|活动开始时间必须早于活动结束时间!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region [初始化数据及添加]

            try
            {
                // A missing name becomes an empty string rather than null.
                this.activityInfo.Activity_Name = Request.Form["txtActivityName"] ?? string.Empty;
                this.activityInfo.Remark = string.Empty;
                // New activities start with no orders, and their last order time is set to the
                // NULL_DATE marker.
                this.activityInfo.Ordered_Quantity = 0;
                this.activityInfo.Last_Ordered_Date = DateHelper.NULL_DATE;
                this.activityInfo.Create_Date = DateTime.Now;
                // The creator fields come from the signed-in employee that the base page exposes.
                this.activityInfo.Create_Operator_Code = this.EmployeeID;
                this.activityInfo.Create_Operator_Name = this.EmployeeName;

                string errorMsg = null;
                // Activity.Add reports business-level failures through errorMsg, which is passed
                // to the client unchanged. Only thrown exceptions get the prefix below.
                bool blAdd = this.activity.Add(this.activityInfo, ref errorMsg);
                if (blAdd == true)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            // Reloads the stored record using the key in hfKey, overwrites the editable fields
            // with the posted values, and saves it. Fields the form does not change, such as
            // status, creator and order counters, keep their stored values. Validation order and
            // messages match Add.
            errorInfo = string.Empty;
            string strKey = Request.Form["hfKey"];//Current RecordKeyValue

            #region [获取源数据]

            try
            {
                // A missing or non-numeric hfKey makes int.Parse throw here, and that is reported
                // as a failure to fetch the source data.
                this.activityInfo = activity.GetEntity(int.Parse(strKey));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            #endregion

            #region [根据页面数据,初始化ActivityInfo对象赋值]

            try
            {
                // Unlike Add, a missing name keeps the stored name instead of blanking it.
                this.activityInfo.Activity_Name = Request.Form["txtActivityName"] ?? this.activityInfo.Activity_Name;

                //*--抢购商品 txtProductName ；txtProduct_hiddenValue--*/
                try
                {
                    this.activityInfo.Product_ID = int.Parse(Request.Form["txtProduct_hiddenValue"]);
                }
                catch
                {
                    errorInfo = "01|未指定抢购商品或输入有误!";
                    return false;
                }

                //*--开售数量 txtTotalQuantity--*/
                try
                {
                    this.activityInfo.Total_Quantity = int.Parse(Request.Form["txtTotalQuantity"]);
                }
                catch
                {
                    errorInfo = "01|未指定开售数量或格式有误!";
                    return false;
                }

                //*--抢购价格 txtPrice--*/
                try
                {
                    this.activityInfo.Price = decimal.Parse(Request.Form["txtPrice"]);
                }
                catch
                {
                    errorInfo = "01|未指定抢购价格或格式有误!";
                    return false;
                }

                //*--单人限购数量 txtLimitQuantity--*/
                try
                {
                    this.activityInfo.Limit_Quantity = int.Parse(Request.Form["txtLimitQuantity"]);
                }
                catch
                {
                    errorInfo = "01|未指定单人限购数量或格式有误!";
                    return false;
                }
                
                //*--开抢时间 txtActivityBeginDate--*/
                try
                {
                    this.activityInfo.Activity_Begin_Date = DateTime.Parse(Request.Form["txtActivityBeginDate"]);
                }
                catch
                {
                    errorInfo = "01|未指定开抢时间或格式有误!";
                    return false;
                }

                //*--结束时间 txtActivityEndDate--*/
                try
                {
                    this.activityInfo.Activity_End_Date = DateTime.Parse(Request.Form["txtActivityEndDate"]);
                }
                catch
                {
                    errorInfo = "01|未指定结束时间或格式有误!";
                    return false;
                }

                //*--活动简介 txtActivityDesc--*/
                this.activityInfo.Activity_Desc = StringHelper.HtmlEncode(Request.Form["txtActivityDesc"]);

                // Same strict rule as Add: the begin time must be earlier than the end time, and
                // equal times fail.
                if (this.activityInfo.Activity_Begin_Date >= this.activityInfo.Activity_End_Date)
                {
                    errorInfo = "01|活动开始时间必须早于活动结束时间!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region [更新]

            try
            {
                string errorMsg = null;
                // Same contract as Add: on failure, the errorMsg from the business layer is
                // returned unchanged.
                bool blUpdate = this.activity.Update(this.activityInfo, ref errorMsg);
                if (blUpdate == true)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }
                
        /// <summary>
        /// 获取货品
        /// </summary>
        /// <param name="keywords"></param>
        /// <returns></returns>
        private string GetProducts(string keywords)
        {
            Product pBLL = new Product();

            // Caps the lookup at 50 rows. The same number is quoted in the hint appended to the
            // reply.
            int topx = 50;
            // Only rows with Status '2' are listed. A keyword adds a LIKE match on the name or the
            // input code.
            string sqlCondition = "Status='2'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // Single quotes are doubled so the keyword stays inside the string literal. For
                // example, a'b becomes a''b, giving LIKE '%a''b%'.
                string keywordsLiteral = EscapeSqlLiteral(keywords);
                sqlCondition += " AND (Product_Name LIKE '%" + keywordsLiteral + "%' OR Input_Code LIKE '%" + keywordsLiteral + "%')";
            }

            // Sorting by descending Product_ID puts the highest IDs first within the 50-row cap.
            DataTable dt = pBLL.GetTopXDataList(topx, sqlCondition, "Product_ID DESC");

            // The row count becomes the first part of the reply. When it is zero, no table is
            // built and the middle part stays empty.
            int rdCnt = dt.Rows.Count;
            string html = "";
            if (dt.Rows.Count > 0)
            {
                html += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                html += "<thead>";
                html += "<td width='50'>商品ID</td>";
                html += "<td>商品名称</td>";
                html += "<td width='100'>售价</td>";
                html += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string product_id = dr["Product_ID"].ToString();
                    string product_name = dr["Product_Name"].ToString();
                    string unit = dr["Unit"].ToString();
                    decimal price = Convert.ToDecimal(dr["Price"]);
                    string price_str = price.ToString("F2");

                    // Each row calls the client-side SmartDropDownList handlers and embeds its ID
                    // in a hidden hfProductID input.
                    html += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    html += "<td align='center'>";
                    html += product_id;
                    html = html + "<input type='hidden' name='hfProductID' value='" + product_id + "' />";
                    html += "</td>";
                    html += "<td align='left'>";
                    html += product_name;
                    html += "</td>";
                    html += "<td align='center'>";
                    html += price_str;
                    html += "</td>";
                    html += "</tr>";
                }
                html += "</table>";
            }

            // The reply format is count|table|hint. Three matches give "3|<table>…</table>|…", and
            // no matches give "0||…".
            html = rdCnt + "|" + html + "|默认只显示前" + topx.ToString() + "条数据，请输入关键词检索更多！";
            return html;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Null passes through unchanged. Otherwise every ' becomes '' so the value can sit
            // inside a quoted SQL literal.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
