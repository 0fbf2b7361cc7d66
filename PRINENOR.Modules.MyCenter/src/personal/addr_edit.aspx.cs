/*
 * Adds or edits one shipping address of the signed-in member. A plain request prepares the form:
 * with no rid it prefills name, mobile and address from the member's profile. With a rid it loads
 * that address, checks that it belongs to the member and keeps its RID in hfKey. The form then
 * posts with act=add or act=update, handled by Add or Update, which validate the raw form fields
 * and save through the Member API. The reply comes from ResponseOk or ResponseError, and Page_Load
 * stops there.
 */
using System;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MyCenter.personal
{
    /// <summary>
    /// 添加会员收货地址
    /// </summary>
    public partial class addr_edit : BasePage_Edit
    {
        /// <summary>
        /// 会员basic信息对象
        /// </summary>
        protected MemberBasicInfo memberInfo;

        /// <summary>
        /// Filled either by the edit-mode load in Page_Load or by Add and Update while handling a
        /// post.
        /// </summary>
        protected MemberShippingAddressInfo addrInfo;
        /// <summary>
        /// 操作类型（0：add, 1: edit）
        /// </summary>
        public int editMode;

        /// <summary>
        /// 收货地址ID
        /// </summary>
        private int RID;

        protected void Page_Load(object sender, EventArgs e)
        {
            string actName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actName))
            {
                // Lower-casing lets act=ADD or act=Update match the cases below.
                actName = actName.ToLower();

                bool succeed = false;
                string errorInfo = null;

                switch (actName)
                {
                    case "add":
                        succeed = this.Add(out errorInfo);
                        break;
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

            // The code treats -1 as no rid given. Any other value switches to edit mode, and
            // otherwise editMode keeps its default of 0, meaning add.
            RID = context.GetIntFromQueryString("rid");
            if (RID != -1)
            {
                editMode = 1;
            }

            if (!this.Page.IsPostBack)
            {
                //如果RID=-1，表示添加地址，否则为修改收货地址，根据会员ID绑定信息
                if (editMode==0)
                {
                    memberInfo = Member.GetEntity(this.MemberID);
                    this.txtName.Text = memberInfo.MemberName;
                    this.txtMobileNo.Text = memberInfo.MobileNo;
                    // The address is HTML-decoded for display, matching the encoding that Add and
                    // Update apply before saving addresses.
                    this.txtAddress.Text = StringHelper.HtmlDecode(memberInfo.Contact_Address);
                }
                else if(editMode==1)
                {
                    addrInfo = Member.GetShippingAddressEntity(RID);
                    // A RID of 0, or an owner other than the session member, is treated as
                    // missing, so changing rid cannot open another member's address.
                    if (addrInfo == null || addrInfo.RID == 0 || addrInfo.MemberID != this.MemberID)
                    {
                        Response.Write("地址信息信息不存在或已经删除!");
                        Response.End();
                    }
                    this.txtName.Text = StringHelper.HtmlDecode(addrInfo.Customer_Name);
                    this.txtMobileNo.Text = addrInfo.Customer_Mobile;
                    this.txtAddress.Text = StringHelper.HtmlDecode(addrInfo.Address);
                    // hfKey carries the RID into the update post, where Update repeats the
                    // ownership check on the posted value.
                    this.hfKey.Value = addrInfo.RID.ToString();
                }
                
            }
        }

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            addrInfo= new MemberShippingAddressInfo();

            try 
            {
                // The name and address are HTML-encoded before validation and saving. The mobile
                // number is stored as posted.
                addrInfo.Customer_Name = StringHelper.HtmlEncode(Request.Form["txtName"]);
                addrInfo.Customer_Mobile = Request.Form["txtMobileNo"];
                addrInfo.Address = StringHelper.HtmlEncode(Request.Form["txtAddress"]);

                //获取省市信息
                string provinceInfo = Request.Form["province1"];
                string cityInfo = Request.Form["city1"];
                string zoneInfo = Request.Form["zone1"];
                // Each region field posts as code|name. For example, P01|North gives Province_Code
                // P01 and Province_Name North. A non-empty value without | makes [1] throw and
                // ends in the catch below, and an empty field leaves that region unset.
                if (!string.IsNullOrEmpty(provinceInfo))
                {
                    addrInfo.Province_Code = provinceInfo.Split('|')[0];
                    addrInfo.Province_Name = provinceInfo.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(cityInfo))
                {
                    addrInfo.City_Code = cityInfo.Split('|')[0];
                    addrInfo.City_Name = cityInfo.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(zoneInfo))
                {
                    addrInfo.District_Code = zoneInfo.Split('|')[0];
                    addrInfo.District_Name = zoneInfo.Split('|')[1];
                }
                // The name is checked after the region fields are parsed, so a malformed region
                // value is reported before a missing name.
                if (string.IsNullOrEmpty(addrInfo.Customer_Name))
                {
                    errorInfo = "01|收货人姓名不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(addrInfo.Customer_Mobile))
                {
                    errorInfo = "01|收货人手机号不能为空!";
                    return false;
                }
                // The owner always comes from the session member, never from the form.
                addrInfo.MemberID = this.MemberID;
                // Address_Name is the first 20 characters of the encoded address, so entities
                // count at full length. For example, an & stored as &amp; uses 5 of the 20.
                if (addrInfo.Address.Length > 20) 
                {

                    addrInfo.Address_Name = addrInfo.Address.Substring(0, 20);
                }
                else
                {
                    addrInfo.Address_Name = addrInfo.Address;
                }
                // Addresses created here are never made the default.
                addrInfo.Is_Default = "0";
                addrInfo.Create_Date = DateTime.Now;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string errorInfo_Detail = null;
                bool succeed = Member.AddShippingAddress(addrInfo, out errorInfo_Detail);
                if (succeed)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorInfo_Detail;
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The key comes from the hidden field filled during the edit-mode load. A missing or
            // non-numeric value makes int.Parse throw, which is reported as a source-data failure.
            string key = Request.Form["hfKey"];

            try
            {
                addrInfo = Member.GetShippingAddressEntity(int.Parse(key));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // Repeats the page-load ownership check, because the posted key is a separate value
            // from the one checked then.
            if (addrInfo == null || addrInfo.RID == 0 || addrInfo.MemberID != this.MemberID)
            {
                errorInfo = "该地址不存在或已经删除！";
                return false;
            }

            try
            {
                addrInfo.Customer_Name = StringHelper.HtmlEncode(Request.Form["txtName"]);
                addrInfo.Customer_Mobile = Request.Form["txtMobileNo"];
                addrInfo.Address = StringHelper.HtmlEncode(Request.Form["txtAddress"]);

                //获取省市信息
                string provinceInfo = Request.Form["province1"];
                string cityInfo = Request.Form["city1"];
                string zoneInfo = Request.Form["zone1"];
                // Unlike Add, an empty region field here keeps the value already stored on the
                // loaded address instead of leaving it unset.
                if (!string.IsNullOrEmpty(provinceInfo))
                {
                    addrInfo.Province_Code = provinceInfo.Split('|')[0];
                    addrInfo.Province_Name = provinceInfo.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(cityInfo))
                {
                    addrInfo.City_Code = cityInfo.Split('|')[0];
                    addrInfo.City_Name = cityInfo.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(zoneInfo))
                {
                    addrInfo.District_Code = zoneInfo.Split('|')[0];
                    addrInfo.District_Name = zoneInfo.Split('|')[1];
                }
                if (string.IsNullOrEmpty(addrInfo.Customer_Name))
                {
                    errorInfo = "01|收货人姓名不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(addrInfo.Customer_Mobile))
                {
                    errorInfo = "01|收货人手机号不能为空!";
                    return false;
                }

                // Address_Name is recomputed from the new address using the same 20-character rule
                // as Add.
                if (addrInfo.Address.Length > 20)
                {
                    addrInfo.Address_Name = addrInfo.Address.Substring(0, 20);
                }
                else
                {
                    addrInfo.Address_Name = addrInfo.Address;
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
                // The loaded entity is saved with its RID, MemberID, Is_Default and Create_Date
                // unchanged. Only the posted fields are replaced.
                bool succeed = Member.UpdateShippingAddress(addrInfo, out errorInfo_Detail);
                if (succeed)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorInfo_Detail;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
