/*
 * Shows and saves one member's profile on a single page. A plain request with MemberID loads the
 * member through Member.GetEntity, fills the form and puts the member ID in hfKey. A request with
 * act=update skips display entirely. It reloads the member by the posted hfKey, keeps a clone of
 * the stored record, overlays the posted fields and "ex_" extension columns, validates them, and
 * passes both new and old records to Member.Update. Act results go back through ResponseOk or
 * ResponseError; validation messages start with "01|", exception messages do not.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Globalization;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.member
{
	public class member_modify : BasePage_Admin 
	{
		public MemberBasicInfo memberInfo;
		/// <summary>
		/// Set to 1 only when the MemberID query value is non-empty, and the form is filled only in
		/// that case.
		/// </summary>
		public int memberGiven = 0;
		
		private string memberID = "";
		
		protected HtmlForm Form1;
		protected PRINENOR.Controls.TextBox txtMobileNo;
		protected PRINENOR.Controls.TextBox txtName;
		protected RadioButtonList rblSex;
		protected PRINENOR.Controls.TextBox txtBirthDate;
		protected PRINENOR.Controls.TextBox txtWeixinNo;
		protected PRINENOR.Controls.TextBox txtEmail;
		protected PRINENOR.Controls.TextBox txtIDCardNo;
		protected PRINENOR.Controls.TextBox txtAddress;
		protected PRINENOR.Controls.TextBox txtRemark;
		protected HiddenField hfKey;
		protected HiddenField hfMustCreatePassword;
		
		protected void Page_Load(object sender, EventArgs e)
		{			
			// Act requests are handled first and always return, so an update post never reaches
			// the form-filling code below.
			string act = Request.QueryString["act"];
			
			if(!string.IsNullOrEmpty(act))
			{
				// Lowered, so "Update" and "UPDATE" both reach the update case.
				act = act.ToLower();
				bool ifCRUD = false;
				string crudResult = null;
				
				switch(act)
				{
					//修改
					case "update":
					{
						ifCRUD = Update(out crudResult);
						break;
					}
					default:
					{
						// Any other act value produces this text, which is sent through
						// ResponseError.
						crudResult = "未知的参数值：act=" + act;
						break;
					}
				}
				
				if(ifCRUD)
				{
					ResponseOk();
				}
				else
				{
					ResponseError(crudResult);
				}
				return;
			}

			
			// Read only on the display path; an update takes the member ID from the posted hfKey
			// instead.
			memberID = context.GetStringFromQueryString("MemberID");			
			if(!string.IsNullOrEmpty(memberID))
			{				
				memberGiven=1;
			}
						
			//如果没回传过来
			if(!this.Page.IsPostBack)
			{
				if(memberGiven==1)
				{					
					memberInfo = Member.GetEntity(memberID);
					// An empty MemberID on the returned entity means not found; Response.End stops
					// the request, so no field is filled.
					if(string.IsNullOrEmpty(memberInfo.MemberID))
					{
						Response.Write("该记录不存在或已经删除!");
						Response.End();
					}										
					
					// Update stores name, address and remark HtmlEncoded, so they are decoded here
					// to show the original text.
					txtName.Text = StringHelper.HtmlDecode(memberInfo.MemberName);
					
					try
                    {
                        rblSex.ClearSelection();
						// FindByValue returns null when no item matches the stored Sex, so setting
						// Selected throws and the catch leaves no item selected.
						rblSex.Items.FindByValue(memberInfo.Sex.ToString()).Selected=true;
					}
                    catch { rblSex.SelectedIndex = -1; }
					txtBirthDate.Text = memberInfo.BirthDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
					
					// NULL_DATE is the stored value for "no birthday" and is shown as an empty
					// box; Update maps an empty box back to NULL_DATE.
					if(memberInfo.BirthDate == DateHelper.NULL_DATE)
					{
						txtBirthDate.Text = "";
					}
					
					txtAddress.Text = StringHelper.HtmlDecode(memberInfo.Contact_Address);
					
					txtWeixinNo.Text = memberInfo.WeixinNo;
					txtMobileNo.Text = memberInfo.MobileNo;
					txtEmail.Text = memberInfo.Email;
					txtIDCardNo.Text = memberInfo.IDCardNo;
					txtRemark.Text = StringHelper.HtmlDecode(memberInfo.Remark);

					// The hidden field carries the member ID back to Update, which reads it from
					// Request.Form.
					hfKey.Value = memberInfo.MemberID.ToString();
					ViewState["MemberInfo"] = memberInfo;
				}
			}//end if
				
		}//end Page_Load
			
		
		//更新
		private bool Update(out string errorInfo)
		{
			// Returns true only when Member.Update succeeds; every other path returns false with
			// errorInfo set, and no save is attempted after a validation failure.
			errorInfo = string.Empty;

			string of_MemberID = Request.Form["hfKey"];
			MemberBasicInfo of_MemberInfo = null;
						
			try
			{
				memberInfo = Member.GetEntity(of_MemberID);
			}
			catch(Exception ex)
			{
				errorInfo = "获取源数据失败：" + ex.Message;
				return false;
			}
			// Covers both a null result and an entity with an empty MemberID.
			if(memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
			{
				errorInfo = "该会员不存在或已经删除！";
				return false;
			}
			
			//转存到老数据对象
			of_MemberInfo = memberInfo.Clone();
			
			// of_MemberInfo was cloned before any posted value was applied, so it keeps the stored
			// values while memberInfo receives the edits.
			Dictionary<string,string> dicExData = null;
			// Fetched once and used both for the per-key lookup below and as an argument to
			// Member.Update.
			List<BizEntityExtendColumnInfo> colList = Member.GetExtendColumns();
			
			try
			{
				memberInfo.MemberName = StringHelper.HtmlEncode(Request.Form["txtName"]);
				memberInfo.Sex = Request.Form["rblSex"];
				// An empty box becomes NULL_DATE; other text goes to DateTime.Parse with the
				// current culture. An unparsable date, or Trim on a missing form field, throws and
				// is caught below as an assignment failure.
				memberInfo.BirthDate = Request.Form["txtBirthDate"].Trim()==""?DateHelper.NULL_DATE:DateTime.Parse(Request.Form["txtBirthDate"].Trim());
				memberInfo.Contact_Address = StringHelper.HtmlEncode(Request.Form["txtAddress"].Trim());
				memberInfo.MobileNo = Request.Form["txtMobileNo"].Trim();
				memberInfo.WeixinNo = Request.Form["txtWeixinNo"].Trim();
				memberInfo.Email = Request.Form["txtEmail"].Trim();
				// ID card number and photo are stored untrimmed.
				memberInfo.IDCardNo = Request.Form["txtIDCardNo"];
				memberInfo.Photo = Request.Form["txtPhoto"];
				//省市区
				string ofProvinceCity = Request.Form["province1"];
				if(!string.IsNullOrEmpty(ofProvinceCity))
				{
					// Values are "code|name", so "P1|North" gives code P1 and name North. A value
					// without '|' throws IndexOutOfRangeException, which is caught below. An empty
					// value keeps the stored province.
					memberInfo.Province_Code = ofProvinceCity.Split('|')[0];
					memberInfo.Province_Name = ofProvinceCity.Split('|')[1];
				}
				string ofCity = Request.Form["city1"];
				if(!string.IsNullOrEmpty(ofCity))
				{
					memberInfo.City_Code = ofCity.Split('|')[0];
					memberInfo.City_Name = ofCity.Split('|')[1];
				}
				string ofZone = Request.Form["zone1"];
				if(!string.IsNullOrEmpty(ofZone))
				{
					memberInfo.District_Code = ofZone.Split('|')[0];
					memberInfo.District_Name = ofZone.Split('|')[1];
				}
				
				memberInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"].Trim());
				
				dicExData = new Dictionary<string,string>();
				//获取扩展字段
				BizEntityExtendColumnInfo colInfo = null;
				
				string[] keys = Request.Form.AllKeys;
				foreach (string key in keys)
				{
					// The prefix test ignores case, but the column lookup below compares names
					// exactly.
					if(key.ToLower().StartsWith("ex_"))
					{
						string col_Name = key;
						string col_value = Request.Form[key];
						string col_title = Request.Form["hf_Title_" + key];//名称
						
						// Removes quote, comma, equals and pipe characters, so "a,b=c" becomes
						// "abc". This runs before the required check, so a value made only of
						// these characters counts as empty.
						col_value = col_value.Replace("'","");
						col_value = col_value.Replace(",","");
						col_value = col_value.Replace("=","");
						col_value = col_value.Replace("|","");

						string coldatatype = "";
						// A key with no matching column gets no required or type check, but its
						// value is still stored.
						colInfo = colList.Find(delegate(BizEntityExtendColumnInfo p){ return p.Col_Name == key; });						
						if(colInfo!=null)
						{
							coldatatype = colInfo.Col_DataType;
							//验证必填项
							if(colInfo.Col_CanBeNull!="1" && string.IsNullOrEmpty(col_value))
							{
								errorInfo = "01|[" + col_title + "]不能为空!";
								return false;
							}
						}
						
						//如果不为空
						if(coldatatype=="4")
						{
							// Type code "4" is checked as a date, "2" as an int and "3" as a
							// decimal. Any other code accepts any text, and empty values skip all
							// format checks.
							if(!string.IsNullOrEmpty(col_value))
							{
								if(!DataValidator.IsDateTime(col_value))
								{
									errorInfo = "01|[" + col_title + "]格式不正确!";
									return false;
								}
							}
						}else if(coldatatype=="2")
						{
							if(!string.IsNullOrEmpty(col_value))
							{
								try
								{
									// Rejects fractions and values outside the Int32 range.
									int.Parse(col_value);
								}
								catch
								{
									errorInfo = "01|[" + col_title + "]格式不正确!";
									return false;
								}
							}
						}else if(coldatatype=="3")
						{
							if(!string.IsNullOrEmpty(col_value))
							{
								try
								{
									decimal.Parse(col_value);
								}
								catch
								{
									errorInfo = "01|[" + col_title + "]格式不正确!";
									return false;
								}
							}
						}

						// AllKeys holds each form key once, so Add never meets a duplicate key
						// here.
						dicExData.Add(col_Name, col_value);
					}
				}//end foreach(会员扩展字段)
				
				
				//验证
				if(string.IsNullOrEmpty(memberInfo.MemberName))
				{
					// Name and mobile are checked only after the extension fields, so an
					// extension-field error is reported first.
					errorInfo = "01|[姓名] 不能为空!";
					return false;
				}
				if(string.IsNullOrEmpty(memberInfo.MobileNo))
				{
					errorInfo = "01|[手机号] 不能为空!";
					return false;
				}
				
				
			}
			catch(Exception ex)
			{
                errorInfo = "数据赋值及校验失败：" + ex.Message;
				return false;
			}
			
			
			try
			{
				string uResult = null;
				// The operator type is sent as its numeric string, and the operator and shop come
				// from the base page. On failure uResult becomes the error text.
				bool ifSucceed = Member.Update(memberInfo, of_MemberInfo, dicExData, colList, PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Operator.ToString("d"), 
					EmployeeID, EmployeeName, DateTime.Now, ShopCode, ShopName, out uResult);
				
				if(ifSucceed)
				{					
					return true;
				}
				else
				{
					errorInfo = uResult;
					return false;
				}
			}
			catch(Exception ex)
			{
				errorInfo = "执行更新时发生异常：" + ex.Message;
				return false;
			}
		}
		
		
	}
}
