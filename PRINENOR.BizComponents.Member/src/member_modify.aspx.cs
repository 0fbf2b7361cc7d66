/*
 * Edits a member's basic and extension information from the shop side, in two request modes chosen
 * in Page_Load. A plain request with MemberID loads the member on its first request and fills the
 * form, storing the ID in hfKey. A request with act=update runs Update and answers through
 * ResponseOk or ResponseError. Update reloads the member by the posted hfKey, keeps a clone of the
 * stored values, copies and validates the posted fields, including any "ex_" extension fields, and
 * passes old and new values with shop operator details to member.Update.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.Member.Core;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums.BasicData;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member
{
	/// <summary>
	/// CRP端修改会员信息
	/// </summary>
	public partial class member_modify : BasePage_Edit
	{
		/// <summary>
		/// 数据实体对象
		/// </summary>
		public MemberBasicInfo memberInfo = new MemberBasicInfo();

		/// <summary>
		/// 数据库访问类
		/// </summary>
		public Core.Business.Member member = new Core.Business.Member();

		/// <summary>
		/// 1 when a MemberID is given and the member is edited
		/// </summary>
		public int memberGiven = 0;

		/// <summary>
		/// 会员ID
		/// </summary>
		private string memberID;
		
		/// <summary>
		/// Page_Load
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">EventArgs</param>
		protected void Page_Load(object sender, EventArgs e)
		{
			#region 处理后台提交
			string act = Request.QueryString["act"];
			if (!string.IsNullOrEmpty(act))
			{
				// The action is lowercased, so "Update" and "UPDATE" are both treated as update.
				act = act.ToLower();

				bool bResult = false;
				string errMsg = null;
				switch (act)
				{
					//修改
					case "update":
						bResult = Update(out errMsg);
						break;
				}

				if (bResult)
				{
					this.ResponseOk();
					return;
				}
				else
				{
					//无效的动作
					if (act != "update") { errMsg = "未知的参数值：act=" + act; }

					this.ResponseError(errMsg);
					return;
				}
			}
			#endregion

			memberID = context.GetStringFromQueryString("MemberID");
			#region 修改
			if (!string.IsNullOrEmpty(memberID))
			{
				memberGiven = 1;
			}


			// The form is filled only on the first request, so values typed before a postback are
			// not overwritten from the database.
			if (!Page.IsPostBack && this.memberGiven == 1)
			{
				memberInfo = member.GetEntity(memberID);
				// An entity with an empty MemberID means no record was found; Response.End stops
				// the page here.
				if (memberInfo.MemberID == null || memberInfo.MemberID == "")
				{
					Response.Write("该记录不存在或已经删除!");
					Response.End();
				}

				// Text fields are stored HTML-encoded by Update, so they are decoded before being
				// shown for editing.
				this.txtName.Text = PRINENOR.Utils.StringHelper.HtmlDecode(memberInfo.MemberName); 

				try
				{
				    ddlSex.ClearSelection();
				    ddlSex.Items.FindByValue(memberInfo.Sex.ToString()).Selected = true;
				}
				catch
				{
				    // An unmatched sex value makes FindByValue return null; the catch then clears
				    // the selection instead of failing the page.
				    ddlSex.SelectedIndex = -1;
				}


                this.txtBirthDate.Text = memberInfo.BirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                // DateHelper.NULL_DATE stands for "no birth date" and is shown as an empty box;
                // Update maps an empty box back to NULL_DATE.
                if (memberInfo.BirthDate == DateHelper.NULL_DATE)
                {
                    this.txtBirthDate.Text = "";
                }

				this.txtAddress.Text = PRINENOR.Utils.StringHelper.HtmlDecode(memberInfo.Contact_Address); ;
				this.txtWeixinNo.Text = memberInfo.WeixinNo; 
				this.txtMobileNo.Text = memberInfo.MobileNo;
				this.txtEmail.Text = memberInfo.Email;
				this.txtIDCardNo.Text = memberInfo.IDCardNo; 
				this.txtPhoto.Text = memberInfo.Photo; 
				this.txtRemark.Text = PRINENOR.Utils.StringHelper.HtmlDecode(memberInfo.Remark); 
				this.hfKey.Value = memberInfo.MemberID.ToString();

				//保存内容旧值，用于重复提交或数据变更后的处理
				this.ViewState["MemberInfo"] = memberInfo;
			}
			#endregion
		}

		/// <summary>
		/// 修改信息
		/// </summary>
		/// <returns></returns>
		private bool Update(out string errorInfo)
		{
			errorInfo = string.Empty;
			string strActKey = Request.Form["hfKey"];

			MemberBasicInfo memberOld = null;
			#region 获取更新的原始数据
			try
			{
				// The record is reloaded from the database using the posted hfKey rather than
				// taken from the values shown on the form.
				memberInfo = member.GetEntity(strActKey);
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

			//克隆旧值副本
			memberOld = memberInfo.Clone();
			#endregion

			#region 获取Form值并赋值
			Dictionary<string, string> dicExtendData = null;
			//扩展列
			List<BizEntityExtendColumnInfo> lstExtendCol = member.GetExtendColumns();
			try
			{
				//基本字段
				memberInfo.MemberName = StringHelper.HtmlEncode(this.Request.Form["txtName"]);
				memberInfo.Sex = this.Request.Form["ddlSex"];
				// A blank birth date becomes NULL_DATE; text that cannot be parsed throws and is
				// reported through the catch below.
				memberInfo.BirthDate = ((this.Request.Form["txtBirthDate"].Trim() != "") ? DateTime.Parse(this.Request.Form["txtBirthDate"].Trim()) : DateHelper.NULL_DATE);
				memberInfo.Contact_Address = StringHelper.HtmlEncode(this.Request.Form["txtAddress"].Trim());
				memberInfo.MobileNo = this.Request.Form["txtMobileNo"].Trim();
				memberInfo.WeixinNo = this.Request.Form["txtWeixinNo"].Trim();
				memberInfo.Email = this.Request.Form["txtEmail"].Trim();
				memberInfo.IDCardNo = this.Request.Form["txtIDCardNo"];
				memberInfo.Photo = this.Request.Form["txtPhoto"];
				var province = this.Request.Form["province1"];
				var City = this.Request.Form["city1"];
				var zone = this.Request.Form["zone1"];
				if (!String.IsNullOrEmpty(province))
				{
					// Region values are posted as "code|name"; a value without '|' throws
					// IndexOutOfRangeException, which the outer catch turns into an error message.
					memberInfo.Province_Code = province.Split('|')[0];
					memberInfo.Province_Name = province.Split('|')[1];
				}
				if (!String.IsNullOrEmpty(City))
				{
					memberInfo.City_Code = City.Split('|')[0];
					memberInfo.City_Name = City.Split('|')[1];
				}
				if (!String.IsNullOrEmpty(zone))
				{
					memberInfo.District_Code = zone.Split('|')[0];
					memberInfo.District_Name = zone.Split('|')[1];
				}
				memberInfo.Remark = StringHelper.HtmlEncode(this.Request.Form["txtRemark"].Trim());

				//扩展数据
				dicExtendData = new Dictionary<string, string>();
				var keys = Request.Form.AllKeys;
				foreach (var key in keys)
				{
					// Extension fields are recognised by a case-insensitive "ex_" prefix on the
					// form key; their titles come from matching "hf_Title_" hidden fields.
					if (key.ToLower().StartsWith("ex_"))
					{
						string colName = key;
						string colValue = Request.Form[key];
						string title = Request.Form["hf_Title_" + key];//获取标题

						// Quote, comma, equals and pipe characters are removed before validation,
						// so "1,200" in an INT column is checked and stored as "1200".
						colValue = colValue.Replace("'", "");//去掉单引号
						colValue = colValue.Replace(",", "");//去掉逗号
						colValue = colValue.Replace("=", "");//去掉等号
						colValue = colValue.Replace("|", "");//去掉分隔符

						#region 服务端校验
						string dataType = "";//数据类型：NVARCHAR；DATETIME；INT；DECIMAL；NTEXT
						// Form keys with no matching extension column keep an empty data type, so
						// they skip all checks below but are still added to dicExtendData.
						BizEntityExtendColumnInfo extCol = lstExtendCol.Find(p => p.Col_Name == key);
						if (extCol != null)
						{
							dataType = extCol.Col_DataType;
							//非空验证
							if(extCol.Col_CanBeNull != "1" && string.IsNullOrEmpty(colValue))
							{
								// Validation messages carry the "01|" prefix; the other failures
								// below return plain text.
								errorInfo = "01|[" + title + "]不能为空!";
								return false;
							}
						}

						//类型验证
						if (dataType == "4") //DATETIME
						{
							if (!string.IsNullOrEmpty(colValue) && !DataValidator.IsDateTime(colValue))
							{
								errorInfo = "01|[" + title + "]格式不正确!";
								return false;
							}
						}
						else if (dataType == "2") //INT
						{
							if (!string.IsNullOrEmpty(colValue))
							{
								try
								{
									int.Parse(colValue);
								}
								catch
								{
									errorInfo = "01|[" + title + "]格式不正确!";
									return false;
								}
							}
						}
						else if (dataType == "3") //DECIMAL
						{
							if (!string.IsNullOrEmpty(colValue))
							{
								try
								{
									decimal.Parse(colValue);
								}
								catch
								{
									errorInfo = "01|[" + title + "]格式不正确!";
									return false;
								}
							}
						}
						#endregion

						dicExtendData.Add(colName, colValue);
					}
				}

                //姓名

                if (string.IsNullOrEmpty(memberInfo.MemberName))
                {
                    errorInfo = "01|[姓名]该项不能为空!";
                    return false;
                }

                //手机号
                if (string.IsNullOrEmpty(memberInfo.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }
			}
			catch (Exception ex)
			{
				errorInfo = "数据赋值及校验失败：" + ex.Message;
				return false;
			}
			#endregion

			//执行更新
			try
			{
				string outValue = null;
				// The operator type is sent as the numeric value of OperatorType.Shop, together
				// with the current employee, the current time and the shop.
				bool bResult = member.Update(
					memberInfo, memberOld,dicExtendData,lstExtendCol
					, ((int)OperatorType.Shop).ToString("d"), base.EmployeeID, base.EmployeeName, DateTime.Now, this.ShopCode, this.ShopName,
				out outValue);
				if (bResult)
				{
					return true;
				}
				else
				{

					// When member.Update returns false, its out value is returned as the error
					// message.
					errorInfo = outValue;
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
