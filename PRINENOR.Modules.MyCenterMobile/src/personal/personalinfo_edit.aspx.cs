/*
 * Serves two roles for the member's own profile. With ?act=update it acts as an endpoint: it runs
 * Update, replies through ResponseOk or ResponseError, and returns before any form handling.
 * Otherwise, on the first GET, it fills the edit form from the stored record. Update does not use
 * the copy kept in ViewState; it reloads the record, clones it as the "before" snapshot, and
 * overwrites it from Request.Form. It then validates the ex_-prefixed extension fields and hands
 * the new and old entities plus the extension values to Member.Update as a member-made change.
 * Once a member card has been issued, the name is locked both in the form and in Update.
 */
using System;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using System.Collections.Generic;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.MyCenterMobile.personal
{
    public partial class personalinfo_edit : BasePage_Admin
    {
        public MemberBasicInfo memberInfo;
        private string memberID;
        protected void Page_Load(object sender, EventArgs e)
        {
            // If reading the setting throws, the empty catch lets the request continue as though
            // editing were allowed.
            try
            {
                if (!SystemConfig.BizConfigInfo.Member_Can_EditPersonalInfo)
                {
                    Response.Write("不允许通过网络自行修改个人资料！");
                    Response.End();
                }
            }
            catch
            {
            }

            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool isOk = false;
                string errInfo = null;
                // Only "update" is recognised. Any other value leaves isOk false, so the request
                // is answered by ResponseError.
                switch (act)
                {
                    case "update":
                        isOk = Update(out errInfo);
                        break;
                }
                if (isOk)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errInfo);
                }
                // Returning here keeps an action request from also loading and filling the form.
                return;
            }

            memberID = MemberID;
            // Only on the first load. On postback the controls keep the values the browser posted.
            if (!Page.IsPostBack)
            {
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    Response.Write("会员信息不存在或已经删除!");
                    Response.End();
                }
                this.txtName.Text = PRINENOR.Utils.StringHelper.HtmlDecode(memberInfo.MemberName);
                // ToString("d") turns the enum into its numeric text, which is compared with the
                // stored flag. When a card has been issued the name box is disabled. Update
                // mirrors this by taking the posted name only while the flag equals No.
                if (memberInfo.Got_MemberCard_Flag == PRINENOR.BizComponents.Member.Entities.Enums.Member.GotCardFlag.Yes.ToString("d"))
                {
                    txtName.Enabled = false;
                    txtName.CssClass = "input disabled";
                }
                try
                {
                    ddlSex.ClearSelection();
                    // FindByValue returns null when the stored sex is not among the list items.
                    // The resulting exception is caught and the selection is cleared.
                    ddlSex.Items.FindByValue(memberInfo.Sex.ToString()).Selected = true;
                }
                catch
                {
                    ddlSex.SelectedIndex = -1;
                }
                this.txtBirthDate.Text = memberInfo.BirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                this.txtAddress.Text = PRINENOR.Utils.StringHelper.HtmlDecode(memberInfo.Contact_Address);
                this.txtWeixinNo.Text = memberInfo.WeixinNo;
                this.txtEmail.Text = memberInfo.Email;
                this.txtPhoto.Text = memberInfo.Photo;
                this.txtRemark.Text = PRINENOR.Utils.StringHelper.HtmlDecode(memberInfo.Remark);

                hfKey.Value = memberInfo.MemberID.ToString();
                // Update does not read this entry; it always reloads the record by MemberID.
                ViewState["MemberInfo"] = memberInfo;
            }
        }

        #region 执行更新
        /// <summary>
        /// Returns true when Member.Update succeeds; otherwise errorInfo carries the reason. Field
        /// validation messages start with "01|" followed by the field label in brackets, while
        /// load, assignment and update exceptions carry their own prefix text.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region 获取源数据对象
            string oldMemberID = MemberID;
            MemberBasicInfo tmpOldInfo = null;
            try
            {
                // Reloaded at submit time so the edits are applied to the current stored values,
                // not to what the page showed earlier.
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(oldMemberID);//重新获取，更新前的数据
            }
            catch (Exception geterror)
            {
                errorInfo = "获取源数据失败：" + geterror.Message;
                return false;
            }
            if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
            {
                errorInfo = "该会员不存在或已经删除！";
                return false;
            }

            string oldMobileNo = memberInfo.MobileNo, oldIDCardNo = memberInfo.IDCardNo;

            // The clone is taken before any posted value is assigned, so tmpOldInfo keeps the
            // pre-edit values that Member.Update receives as the old state.
            tmpOldInfo = memberInfo.Clone();
            #endregion

            #region "扩展属性信息"
            Dictionary<string, string> extendDataDic = null;
            List<BizEntityExtendColumnInfo> extendDefineList = PRINENOR.BizComponents.Member.API.Member.GetExtendColumns();
            #endregion

            #region 获取输入参数
            try
            {
                // For any flag other than No, a posted txtName is ignored and the stored name is
                // kept.
                if (memberInfo.Got_MemberCard_Flag == PRINENOR.BizComponents.Member.Entities.Enums.Member.GotCardFlag.No.ToString("d"))
                {
                    memberInfo.MemberName = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtName"]);
                }
                memberInfo.Sex = Request.Form["ddlSex"];
                // A blank date becomes DateHelper.NULL_DATE. Otherwise DateTime.Parse uses the
                // server culture, and unparsable text throws into the catch below, which reports
                // an assignment failure.
                memberInfo.BirthDate = Request.Form["txtBirthDate"].Trim() == "" ? PRINENOR.Utils.DateHelper.NULL_DATE : System.DateTime.Parse(Request.Form["txtBirthDate"].Trim());
                // If a field is missing from the post, .Trim() throws, and the outer catch turns
                // that into the assignment-failure message.
                memberInfo.Contact_Address = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtAddress"].Trim());

                memberInfo.WeixinNo = Request.Form["txtWeixinNo"].Trim();
                memberInfo.Email = Request.Form["txtEmail"].Trim();
                memberInfo.Photo = Request.Form["txtPhoto"];

                string prov = Request.Form["province1"];
                string city = Request.Form["city1"];
                string zone = Request.Form["zone1"];

                // Region values are posted as "code|name", so "A|B" sets code "A" and name "B".
                // Text without a '|' makes index [1] throw, which is caught below. An empty value
                // leaves the stored region unchanged.
                if (!string.IsNullOrEmpty(prov))
                {
                    memberInfo.Province_Code = prov.Split('|')[0];
                    memberInfo.Province_Name = prov.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(city))
                {
                    memberInfo.City_Code = city.Split('|')[0];
                    memberInfo.City_Name = city.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(zone))
                {
                    memberInfo.District_Code = zone.Split('|')[0];
                    memberInfo.District_Name = zone.Split('|')[1];
                }

                memberInfo.Remark = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtRemark"].Trim());

                #region "扩展属性信息赋值"
                {
                    extendDataDic = new Dictionary<string, string>();
                    string[] inputKeys = Request.Form.AllKeys;
                    // Every posted key that starts with "ex_" (in any letter case) is an extension
                    // column value. Its display label comes from the matching "hf_" + key field
                    // and is used in error messages. AllKeys lists each key once, so the Add below
                    // never meets a duplicate.
                    foreach (string key in inputKeys)
                    {
                        if (key.ToLower().StartsWith("ex_"))
                        {
                            string col = key;
                            string val = Request.Form[key];
                            string txt = Request.Form["hf_" + key];
                            string dataType = "";
                            // The match against Col_Name is case-sensitive on the raw key. A key
                            // with no definition keeps an empty data type and is stored without
                            // any format check.
                            BizEntityExtendColumnInfo tmpColInfo = extendDefineList.Find(p => p.Col_Name == key);
                            if (tmpColInfo != null)
                            {
                                dataType = tmpColInfo.Col_DataType;
                            }
                            // Type "4" must pass IsDateTime, "2" must parse as int, and "3" must
                            // parse as Decimal. Empty values skip the check and are stored as
                            // empty. For example, "12a" for type "2" returns "01|[label]格式不正确!".
                            if (dataType == "4")//日期类型的，校验字符串能否转成正常日期格式
                            {
                                if (!string.IsNullOrEmpty(val) && !PRINENOR.Utils.DataValidator.IsDateTime(val))
                                {
                                    errorInfo = "01|[" + txt + "]格式不正确!";
                                    return false;
                                }
                            }
                            else if (dataType == "2")
                            {
                                if (!string.IsNullOrEmpty(val))
                                {
                                    try
                                    {
                                        int parsed = int.Parse(val);
                                    }
                                    catch
                                    {
                                        errorInfo = "01|[" + txt + "]格式不正确!";
                                        return false;
                                    }
                                }
                            }
                            else if (dataType == "3")
                            {
                                if (!string.IsNullOrEmpty(val))
                                {
                                    try
                                    {
                                        Decimal parsed = Decimal.Parse(val);
                                    }
                                    catch
                                    {
                                        errorInfo = "01|[" + txt + "]格式不正确!";
                                        return false;
                                    }
                                }
                            }
                            extendDataDic.Add(col, val);
                        }
                    }
                }
                #endregion

                // Checked after assignment. When the name is locked, this tests the stored name
                // rather than the posted one.
                if (string.IsNullOrEmpty(memberInfo.MemberName))
                {
                    errorInfo = "01|[姓名]该项不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 执行更新
            try
            {
                string resultInfo = null;
                // The operator type is the Member enum's numeric text, and the current member is
                // recorded as operator with the current server time. On failure, resultInfo
                // becomes the error returned to the caller.
                bool isOk = PRINENOR.BizComponents.Member.API.Member.Update(memberInfo, tmpOldInfo, extendDataDic, extendDefineList, PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member.ToString("d"), MemberID, MemberName, System.DateTime.Now, string.Empty, string.Empty, out resultInfo);
                if (isOk)
                {
                    return true;
                }
                else
                {
                    errorInfo = resultInfo;
                    return false;
                }
            }
            catch (Exception uex)
            {
                errorInfo = "执行更新时发生异常：" + uex.Message;
                return false;
            }
            #endregion
        }
        #endregion
    }
}
