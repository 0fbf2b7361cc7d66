/*
 * Runs the member's self-service edit page for personal details, and every request first checks
 * the business setting Member_Can_EditPersonalInfo. A first GET fills the form from the stored
 * record. With act=update the page reloads the record, clones it as the before-image, applies the
 * posted fields and any type-checked ex_ extension fields, and passes both images to
 * Member.Update. Holders of an issued member card cannot change their name: the name box is
 * disabled on display, and the posted name is ignored on update.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Utils;
using System.Globalization;

namespace PRINENOR.Modules.MyCenter.personal
{
    public partial class personalinfo_edit : BasePage_Edit
    {
        public MemberBasicInfo memberInfo;

        /// <summary>
        /// 会员ID
        /// </summary>
        private string memberID;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Reading the setting is wrapped, so an exception while reading it does not block the
            // page; only an explicit false writes the message and ends the response.
            try
            {
                if (!SystemConfig.BizConfigInfo.Member_Can_EditPersonalInfo)
                {
                    Response.Write("不允许通过网络自行修改个人资料！");
                    Response.End();
                }
            }
            catch { }

            string actName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actName))
            {
                actName = actName.ToLower();

                bool succeed = false;
                string errorInfo = null;

                switch (actName)
                {

                    // update is the only action, so any other act value falls through to the
                    // unknown-parameter message.
                    case "update":
                        succeed = this.Update(out errorInfo);
                        break;
                }

                if (succeed)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + actName;

                    this.ResponseError(errorInfo);
                }

                return;
            }

            memberID = this.MemberID;

            if (!this.Page.IsPostBack)
            {
                memberInfo = Member.GetEntity(memberID);
                // An empty MemberID on the loaded record counts as missing, and the response ends
                // before the form is filled.
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    Response.Write("会员信息不存在或已经删除!");
                    Response.End();
                }
                // Update stores the name, address and remark HTML-encoded, so they are decoded
                // here for editing and encoded again on save.
                txtName.Text = StringHelper.HtmlDecode(memberInfo.MemberName); 
                if (memberInfo.Got_MemberCard_Flag == ((int)BizComponents.Member.Entities.Enums.Member.GotCardFlag.Yes).ToString("d"))
                {
                    this.txtName.Enabled = false;//发卡会员则不能修改
                }
                try
                {
                    this.ddlSex.ClearSelection();
                    // FindByValue gives no item when nothing matches the stored Sex, and the
                    // resulting exception is caught so that no item is selected.
                    this.ddlSex.Items.FindByValue(this.memberInfo.Sex.ToString()).Selected = true;
                }
                catch
                {
                    this.ddlSex.SelectedIndex = -1;
                }

                // Invariant culture keeps the yyyy-MM-dd text independent of the server's culture
                // settings.
                this.txtBirthDate.Text = this.memberInfo.BirthDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                this.txtAddress.Text = StringHelper.HtmlDecode(this.memberInfo.Contact_Address);
                this.txtWeixinNo.Text = memberInfo.WeixinNo;
                this.txtEmail.Text = memberInfo.Email;
                this.txtPhoto.Text = memberInfo.Photo;
                this.txtRemark.Text = StringHelper.HtmlDecode(this.memberInfo.Remark);

                // hfKey carries the member ID into the page, but Update takes its key from
                // MemberID and not from this field.
                this.hfKey.Value = this.memberInfo.MemberID.ToString();

                this.ViewState["MemberInfo"] = memberInfo;
            }
        }

        /// <summary>
        /// Works on a freshly loaded record instead of view state, and returns false with errorInfo
        /// set on the first failure.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string key = this.MemberID;

            MemberBasicInfo memberInfo_old = null;
            try
            {
                memberInfo = Member.GetEntity(key);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
            {
                errorInfo = "该会员不存在或已经删除！";
                return false;
            }

            // The clone must be taken before any posted value is applied; otherwise the
            // before-image given to Member.Update would already contain the edits.
            memberInfo_old = memberInfo.Clone();

            Dictionary<string, string> extendDataDict = null;

            // The extension column definitions are loaded once, used to type-check the posted ex_
            // fields, and then passed on to Member.Update with the values.
            List<BizEntityExtendColumnInfo> extendColumns = Member.GetExtendColumns();
            try 
            {
                // Only the No card flag allows renaming; for Yes or any other flag value, the
                // stored name is kept.
                if (memberInfo.Got_MemberCard_Flag == ((int)BizComponents.Member.Entities.Enums.Member.GotCardFlag.No).ToString("d"))
                {
                    memberInfo.MemberName = StringHelper.HtmlEncode(Request.Form["txtName"]);
                }
                
                memberInfo.Sex = Request.Form["ddlSex"];
                // A blank birth date is stored as DateHelper.NULL_DATE. Any other text goes
                // through DateTime.Parse under the current culture, and text that cannot be parsed
                // throws into the catch below.
                memberInfo.BirthDate = (Request.Form["txtBirthDate"].Trim() == "") ? 
                DateHelper.NULL_DATE : DateTime.Parse(Request.Form["txtBirthDate"].Trim());
                
                memberInfo.Contact_Address = StringHelper.HtmlEncode(Request.Form["txtAddress"].Trim());
                // Trim throws when a field is absent from the post, and the outer catch turns that
                // into the validation-failure message.
                memberInfo.WeixinNo = Request.Form["txtWeixinNo"].Trim();
                
                memberInfo.Email = Request.Form["txtEmail"].Trim();
                memberInfo.Photo = Request.Form["txtPhoto"];

                //获取省市信息
                string provinceInfo = Request.Form["province1"];
                string cityInfo = Request.Form["city1"];
                string zoneInfo = Request.Form["zone1"];
                if (!string.IsNullOrEmpty(provinceInfo))
                {
                    // Each region value has the form code|name, so P01|NameA sets the code P01 and
                    // the name NameA. A value without a pipe makes index 1 fail, and the outer
                    // catch reports it.
                    memberInfo.Province_Code = provinceInfo.Split('|')[0];
                    memberInfo.Province_Name = provinceInfo.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(cityInfo))
                {
                    memberInfo.City_Code = cityInfo.Split('|')[0];
                    memberInfo.City_Name = cityInfo.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(zoneInfo))
                {
                    memberInfo.District_Code = zoneInfo.Split('|')[0];
                    memberInfo.District_Name = zoneInfo.Split('|')[1];
                }
                memberInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"].Trim());

                /**************扩展字段处理***************/
                extendDataDict = new Dictionary<string, string>();
                string[] keys = Request.Form.AllKeys;
                string extendFieldName;
                foreach (var key_str in keys)
                {
                    // Any posted key that starts with ex_, in any letter case, is an extension
                    // field; its label for error messages comes from the field named hf_ plus that
                    // key.
                    if (key_str.ToLower().StartsWith("ex_")) //页面中扩展有扩展字段输入框与hidden字段
                    {
                        extendFieldName = key_str;
                        string str = Request.Form[key_str];
                        string hfString = Request.Form["hf_" + key_str];

                        string eDataType = "";
                        BizEntityExtendColumnInfo curEx = extendColumns.Find(delegate(BizEntityExtendColumnInfo p)
                        {
                            return p.Col_Name == key_str;
                        });
                        // Matching the column needs an exact, case-sensitive name. With no match
                        // the type stays empty, and the value is stored without a format check.
                        if (curEx != null)
                        {
                            eDataType = curEx.Col_DataType;
                        }

                        if (eDataType == "4")//日期
                        {
                            // Date columns accept empty text or any text that
                            // DataValidator.IsDateTime approves.
                            if (!string.IsNullOrEmpty(str) && DataValidator.IsDateTime(str) == false)
                            {
                                errorInfo = "01|[" + hfString + "]格式不正确!";
                                return false;
                            }
                        }
                        else if (eDataType == "2")//整数
                        {
                            if (!string.IsNullOrEmpty(str))
                                try
                                {
                                    // The parse only checks the format and its result is
                                    // discarded, so the raw string is what gets stored; 12 passes,
                                    // while 1.5 fails with the field's label in the message.
                                    int parsed = int.Parse(str);
                                }
                                catch
                                {
                                    errorInfo = "01|[" + hfString + "]格式不正确!";
                                    return false;
                                }
                        }
                        else if (eDataType == "3")//数值
                        {
                            if (!string.IsNullOrEmpty(str))
                                try
                                {
                                    // Numeric columns accept text such as 1.5 and reject text such
                                    // as abc; empty text is allowed and stored as it is.
                                    decimal parsed = decimal.Parse(str);
                                }
                                catch
                                {
                                    errorInfo = "01|[" + hfString + "]格式不正确!";
                                    return false;
                                }
                        }
                        // Values are kept as raw strings under the posted field name.
                        extendDataDict.Add(extendFieldName, str);
                    }
                }
                /**************扩展字段处理END***************/

                if (string.IsNullOrEmpty(memberInfo.MemberName))
                {
                    // This check runs after encoding and after the card-holder rule, so an empty
                    // posted name fails only for members allowed to rename, unless the stored name
                    // is itself empty.
                    errorInfo = "01|[姓名]该项不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string errorInfo_Detail = null;
                // The member is recorded as their own operator, with the OperatorType.Member value
                // as a decimal string, their ID and name, and the current time.
                bool succeed = Member.Update(memberInfo, memberInfo_old, extendDataDict, extendColumns,
                    ((int) BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member).ToString("d"), MemberID, MemberName, DateTime.Now, string.Empty,
                    string.Empty, out errorInfo_Detail);
                if (succeed)
                {
                    return true;
                }
                // Failure detail from Member.Update is returned without the 01| prefix.
                errorInfo = errorInfo_Detail;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
