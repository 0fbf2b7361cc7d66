/*
 * Adds and edits shipping ways through a two-mode page. With an act query parameter ("add" or
 * "update") the page answers a form post by filling a ShippingWayInfo from Request.Form, checking
 * it and saving it through ShippingWay, then replying with ResponseOk or ResponseError. Without
 * act it renders the form: it binds the enabled express companies and all fee templates, and when
 * a wayID is given it loads that record into the controls. The key written to hfKey on render is
 * what Update later reads back, so the two modes are linked only through the posted form.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

using PRINENOR.BizComponents.SystemBasic;
using PRINENOR.BizComponents.CommonEntities;

using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Admin.sale
{
    public partial class shippingway_edit : PRINENOR.Modules.Shop.WebBase.BasePage_Edit
    {
        public ShippingWayInfo wayInfo = new ShippingWayInfo();
        public ShippingWay way = new ShippingWay();

        public int editMode = 0;
        private int wayID;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region AJAX CALL

            // A non-empty act short-circuits the normal page load; each branch below ends the
            // request with a reply and returns.
            string act_name = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act_name))
            {
                bool if_success = false;
                string error_info = null;

                switch (act_name)
                {
                    //处理添加请求
                    case "add":
                        {
                            if_success = this.Add(out error_info);
                            break;
                        }
                    //处理更新请求
                    case "update":
                        {
                            if_success = this.Update(out error_info);
                            break;
                        }
                    default:
                        break;
                }

                //返回状态
                if (if_success)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    // The fallback message covers unknown act values and also an Add or Update
                    // failure that came back without its own message.
                    if (string.IsNullOrEmpty(error_info)) { error_info = "未知的参数值：act=" + act_name; }
                    this.ResponseError(error_info);
                    return;
                }
            }

            #endregion

            #region 常规页面加载

            // A wayID of -1 is taken as "no wayID", so editMode stays 0 and the form opens empty
            // for adding.
            wayID = context.GetIntFromQueryString("wayID");

            if (wayID != -1) { editMode = 1; }

            if (!Page.IsPostBack)
            {
                // Both lists are bound before the record is loaded, because SelectedValue can only
                // pick an item that is already in the list.
                LoadExpressCompanies();
                LoadShippingFeeTemplates();

                #region 加载数据:编辑

                if (editMode == 1)
                {
                    wayInfo = way.GetEntity(wayID);
                    if (wayInfo == null || wayInfo.Way_ID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        // Response.End stops the request here, so the control filling below never
                        // runs for a missing record.
                        Response.End();
                    }

                    txtWayName.Text = StringHelper.HtmlDecode(wayInfo.Way_Name);
                    // Setting SelectedValue to a code that is not in the list throws; the empty
                    // catch leaves the list cleared instead of failing the page, for example when
                    // the saved company has since been disabled.
                    try
                    {
                        ddlExpressCompanies.ClearSelection();
                        ddlExpressCompanies.SelectedValue = wayInfo.ExpressCompany_Code;
                    }
                    catch { }
                    try
                    {
                        ddlShippingFeeTemplates.ClearSelection();
                        ddlShippingFeeTemplates.SelectedValue = wayInfo.Template_ID.ToString();
                    }
                    catch { }
                    txtWayRemark.Text = StringHelper.HtmlDecode(wayInfo.Way_Remark);
                    // hfKey carries the record ID into the later "update" post, where Update reads
                    // it back from Request.Form.
                    hfKey.Value = wayInfo.Way_ID.ToString();
                    lblFormTitle.Text = "编辑配送方式";
                }

                #endregion
            }

            #endregion
        }

        public void LoadExpressCompanies()
        {
            // The Enabled value is formatted with "d", so the filter compares Status with the
            // enum's numeric value, not its name.
            DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.ExpressCompanies.GetDataList("Status='" + PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled.ToString("d") + "'", "Company_Code ASC");
            ddlExpressCompanies.DataSource = dt;
            ddlExpressCompanies.DataTextField = "Company_Name";
            ddlExpressCompanies.DataValueField = "Company_Code";
            ddlExpressCompanies.DataBind();
        }
        public void LoadShippingFeeTemplates()
        {
            PRINENOR.Modules.Shop.Core.Business.Sale.ShippingFeeTemplate businessClass = new PRINENOR.Modules.Shop.Core.Business.Sale.ShippingFeeTemplate();
            // An empty filter loads every template, ordered by Order_Index; the item values are
            // Template_ID, which matches the Template_ID.ToString() selection on load.
            DataTable dt = businessClass.GetDataList("", "Order_Index ASC");
            ddlShippingFeeTemplates.DataSource = dt;
            ddlShippingFeeTemplates.DataTextField = "Template_Name";
            ddlShippingFeeTemplates.DataValueField = "Template_ID";
            ddlShippingFeeTemplates.DataBind();
        }

        /// <summary>
        /// 执行添加
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // A new entity is created so that no field from an earlier load can carry over into
            // the insert.
            this.wayInfo = new ShippingWayInfo();

            #region 赋值

            try
            {
                // Posted values are read by the control names, so the form field names must stay
                // equal to these control IDs.
                this.wayInfo.Way_Name = StringHelper.HtmlEncode(Request.Form["txtWayName"]);
                this.wayInfo.Way_Remark = StringHelper.HtmlEncode(Request.Form["txtWayRemark"]);
                this.wayInfo.ExpressCompany_Code = Request.Form["ddlExpressCompanies"];
                // int.Parse throws on a missing or non-numeric value, for example when the
                // template list is empty, and this is reported as "a template must be chosen".
                try { this.wayInfo.Template_ID = int.Parse(Request.Form["ddlShippingFeeTemplates"]); }
                catch { errorInfo = "01|必须选择一个运费模板!"; return false; }
                this.wayInfo.Way_Remark = Request.Form["txtWayRemark"];
                // Status is set to "1" only when adding; Update leaves the stored status as it is.
                this.wayInfo.Status = "1";

                if (string.IsNullOrEmpty(this.wayInfo.Way_Name)) { errorInfo = "01|配送方式名称不能为空!"; return false; }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region 添加

            try
            {
                string _error_info = null;
                // ShippingWay.Add reports its reason through the ref string, which is passed on
                // unchanged to Page_Load.
                bool _if_success = this.way.Add(this.wayInfo, ref _error_info);
                if (!_if_success) { errorInfo = _error_info; return false; }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }

        /// <summary>
        /// 执行更新
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The key comes from the hfKey hidden field written when the edit form was rendered; a
            // missing or non-numeric key makes int.Parse throw and is reported as a failed load.
            string hfKeyTmp = Request.Form["hfKey"];
            string beforeWayName = "";
            #region 获得待更新的源实体

            //获得源实体
            try { this.wayInfo = this.way.GetEntity(int.Parse(hfKeyTmp)); }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // The stored name is taken before the posted values overwrite the entity, so that
            // ShippingWay.Update can be given both the old name and the new one.
            beforeWayName = wayInfo.Way_Name;

            #endregion

            #region 赋值

            try
            {
                this.wayInfo.Way_Name = StringHelper.HtmlEncode(Request.Form["txtWayName"]);
                this.wayInfo.Way_Remark = StringHelper.HtmlEncode(Request.Form["txtWayRemark"]);
                this.wayInfo.ExpressCompany_Code = Request.Form["ddlExpressCompanies"];
                try { this.wayInfo.Template_ID = int.Parse(Request.Form["ddlShippingFeeTemplates"]); }
                catch { errorInfo = "01|必须选择一个运费模板!"; return false; }
                this.wayInfo.Way_Remark = Request.Form["txtWayRemark"];

                // The name check runs after the fields are assigned, so a blank name is rejected
                // before anything is written.
                if (string.IsNullOrEmpty(this.wayInfo.Way_Name)) { errorInfo = "01|配送方式名称不能为空!"; return false; }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region 更新

            try
            {
                string _error_info = null;
                // beforeWayName goes along with the entity, letting ShippingWay.Update know
                // whether the name changed.
                bool _if_success = this.way.Update(this.wayInfo, beforeWayName, ref _error_info);
                if (!_if_success) { errorInfo = _error_info; return false; }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }
    }
}
