/*
 * Lets a member add a new shipping address or edit one of their own. A plain load fills the form:
 * without a rid, the member's own name, mobile number and contact address are offered as defaults;
 * with a rid, the stored address is loaded after checking that it belongs to the member. The
 * browser then posts the form with act=add or act=update. Add builds a new
 * MemberShippingAddressInfo from the posted fields, while Update reloads the record named by the
 * hidden hfKey field and overwrites it. Both validate the same fields, pass the result to the
 * Member API and report back through ResponseOk or ResponseError.
 */
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Utils;
using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace PRINENOR.Modules.MyCenterMobile.personal
{
    /// <summary>
    /// addr_edit 的摘要说明。
    /// </summary>
    public partial class addr_edit : BasePage_Edit
    {
        /// <summary>
        /// 0 means a new address and 1 means an existing one, named by the rid query value.
        /// </summary>
        public int editMode = 0;
        /// <summary>
        /// Taken from the rid query value, where -1 is treated as no address given.
        /// </summary>
        int RID;
        protected MemberBasicInfo memberInfo;
        /// <summary>
        /// Holds the address being shown, added or updated. Add and Update each set it before using
        /// it.
        /// </summary>
        protected MemberShippingAddressInfo addrInfo;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtName;
        protected PRINENOR.Controls.TextBox txtMobileNo;
        protected PRINENOR.Controls.TextBox txtAddress;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                //大小写转化
                act = act.ToLower();

                bool success = false;
                string errorInfo = null;


                // The action name has already been lowered, so "Add" and "ADD" reach the same
                // branch.
                switch (act)
                {
                    case "add":
                        success = Add(out errorInfo);
                        break;
                    case "update":
                        success = Update(out errorInfo);
                        break;
                    default:
                        break;
                }

                // A false result from Add or Update carries its errorInfo into ResponseError.
                if (success)
                {
                    ResponseOk();
                }
                else
                {
                    //参数错误
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                return;
            }

            RID = context.GetIntFromQueryString("rid");

            // Any rid other than -1 switches the page to editing an existing address.
            if (RID != -1)
            {
                editMode = 1;//表示该地址已经存在
            }

            if (!Page.IsPostBack)
            {

                if (editMode == 0)//表示该地址不存在
                {
                    // For a new address the form is prefilled from the member's own record, and
                    // the stored contact address is decoded back to plain text for the text box.
                    memberInfo = Member.GetEntity(MemberID);
                    txtName.Text = memberInfo.MemberName;
                    txtMobileNo.Text = memberInfo.MobileNo;
                    txtAddress.Text = StringHelper.HtmlDecode(memberInfo.Contact_Address);
                }
                else if (editMode == 1)//表示该地址已经存在
                {
                    addrInfo = Member.GetShippingAddressEntity(RID);
                    // An address that is missing, has RID 0 or belongs to another member is
                    // refused, and Response.End stops the page before any field is filled.
                    if (addrInfo == null || addrInfo.RID == 0 || addrInfo.MemberID != MemberID)
                    {
                        Response.Write("地址信息信息不存在或已经删除!");
                        Response.End();
                    }
                    txtName.Text = StringHelper.HtmlDecode(addrInfo.Customer_Name);
                    txtMobileNo.Text = addrInfo.Customer_Mobile;
                    txtAddress.Text = StringHelper.HtmlDecode(addrInfo.Address);
                    // The RID goes into hfKey so that the later act=update post can name the
                    // record to change.
                    hfKey.Value = addrInfo.RID.ToString();
                }
            }

        }

        /// <summary>
        /// 添加收货地址
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            addrInfo = new MemberShippingAddressInfo();
            try
            {
                // Name and address are HTML-encoded before they are stored, and the page decodes
                // them again when it fills the text boxes.
                addrInfo.Customer_Name = StringHelper.HtmlEncode(Request.Form["txtName"]);
                addrInfo.Customer_Mobile = Request.Form["txtMobileNo"];
                addrInfo.Address = StringHelper.HtmlEncode(Request.Form["txtAddress"]);

                //获取关于地区属性
                string province = Request.Form["province1"];
                string city = Request.Form["city1"];
                string area = Request.Form["zone1"];
                //
                if (!string.IsNullOrEmpty(province))
                {
                    // Each region value is expected as code|name: the first part becomes the code
                    // and the second the name. A value without '|' throws when index 1 is read,
                    // and the catch below reports it as a data assignment failure. An empty
                    // selection leaves that region's fields unset.
                    string[] str_province = province.Split(new Char[] { '|' });//分割省市符号 |
                    addrInfo.Province_Code = str_province[0];
                    addrInfo.Province_Name = str_province[1];
                }
                if (!string.IsNullOrEmpty(city))
                {
                    string[] str_city = city.Split(new Char[] { '|' });
                    addrInfo.City_Code = str_city[0];
                    addrInfo.City_Name = str_city[1];
                }
                if (!string.IsNullOrEmpty(area))
                {
                    string[] str_area = area.Split(new Char[] { '|' });
                    addrInfo.District_Code = str_area[0];
                    addrInfo.District_Name = str_area[1];
                }
                //
                if (string.IsNullOrEmpty(addrInfo.Customer_Name))
                {
                    // Messages that start with 01| are input errors. The other messages carry
                    // exception text or text from the API.
                    errorInfo = ("01|收货人姓名不能为空!");
                    return false;
                }
                if (string.IsNullOrEmpty(addrInfo.Customer_Mobile))
                {
                    errorInfo = ("01|收货人手机号不能为空!");
                    return false;
                }

                // The new address is always tied to the signed-in member, never to a posted value.
                addrInfo.MemberID = MemberID;
                // Address_Name is the first 20 characters of the encoded address, so a
                // 35-character address gives a 20-character name and a 12-character one is used
                // whole.
                if (addrInfo.Address.Length>20)
                {
                    addrInfo.Address_Name = addrInfo.Address.Substring(0,20);
                }
                else
                {
                    addrInfo.Address_Name = addrInfo.Address;
                }
                
                // New addresses are always created as non-default.
                addrInfo.Is_Default = "0";//默认为非默认地址
                addrInfo.Create_Date = DateTime.Now;
            }
            catch (Exception ex)
            {
                errorInfo = ("数据赋值及校验失败：" + ex.Message);
                return false;
            }

            try
            {
                string error;
                //添加地址
                bool success = Member.AddShippingAddress(addrInfo, out error);
                // On failure the API's own error text is returned unchanged.
                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = (error);
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = ("执行添加时发生异常：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 更新收货地址
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // The record key comes from the posted hfKey, which was set when the edit form was
            // rendered.
            string rid = Request.Form["hfKey"];

            try
            {
                // A missing or non-numeric key makes int.Parse throw, and this is reported as a
                // failure to load the source data.
                addrInfo = Member.GetShippingAddressEntity(int.Parse(rid));
            }
            catch (Exception ex)
            {
                errorInfo = ("获取源数据失败：" + ex.Message);
                return false;
            }

            //地址不存在或者已经删除
            if (addrInfo == null || addrInfo.RID == 0 || addrInfo.MemberID != MemberID)
            {
                // The ownership check runs again on the post, so a key for another member's
                // address is rejected in the same way as a deleted one.
                errorInfo = ("该地址不存在或已经删除！");
                return false;
            }

            try
            {
                // Only the posted fields are overwritten. MemberID, Is_Default and Create_Date
                // keep the values loaded from the stored record.
                addrInfo.Customer_Name = StringHelper.HtmlEncode(Request.Form["txtName"]);
                addrInfo.Customer_Mobile = Request.Form["txtMobileNo"];
                addrInfo.Address = StringHelper.HtmlEncode(Request.Form["txtAddress"]);
                
                //获取关于地区属性
                string province = Request.Form["province1"];
                string city = Request.Form["city1"];
                string area = Request.Form["zone1"];
                //
                if (!string.IsNullOrEmpty(province))
                {
                    string[] str_province = province.Split(new Char[] { '|' });//分割省市符号 |
                    addrInfo.Province_Code = str_province[0];
                    addrInfo.Province_Name = str_province[1];
                }
                if (!string.IsNullOrEmpty(city))
                {
                    string[] str_city = city.Split(new Char[] { '|' });
                    addrInfo.City_Code = str_city[0];
                    addrInfo.City_Name = str_city[1];
                }
                if (!string.IsNullOrEmpty(area))
                {
                    string[] str_area = area.Split(new Char[] { '|' });
                    addrInfo.District_Code = str_area[0];
                    addrInfo.District_Name = str_area[1];
                }

                if (string.IsNullOrEmpty(addrInfo.Customer_Name))
                {
                    errorInfo = ("01|收货人姓名不能为空!");
                    return false;
                }
                if (string.IsNullOrEmpty(addrInfo.Customer_Mobile))
                {
                    errorInfo = ("01|收货人手机号不能为空!");
                    return false;
                }
                // Address_Name is recomputed from the new address with the same 20-character rule
                // as in Add.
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
                errorInfo = ("数据赋值及校验失败：" + ex.Message);
                return false;
            }

            try
            {
                string error;
                //修改地址信息
                bool success = Member.UpdateShippingAddress(addrInfo, out error);
                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = (error);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by the update call become an error message and do not escape
                // the page.
                errorInfo = ("执行更新时发生异常：" + ex.Message);
                return false;
            }
        }
    }
}
