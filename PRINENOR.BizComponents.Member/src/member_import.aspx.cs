/*
 * Imports members from an uploaded Excel sheet in two postbacks. The check button saves the upload
 * under a generated name, keeps its path in view state, and checks each row against fixed rules
 * and against lookup tables of areas and member levels. It stops at the first bad row, so submit
 * is enabled only when every row passes. The submit button reloads the saved file, fills defaults,
 * maps names to codes and adds each row through the member business object. Failed rows are
 * collected into a table that is left in session for the error detail page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data.OleDb;
using System.Globalization;
using PRINENOR.FX.Core;
using PRINENOR.Utils;

using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;


namespace PRINENOR.BizComponents.Member
{
	/// <summary>
	/// 会员资料导入
	/// </summary>
	public class member_import : BasePage_Edit
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.FileUpload fuFile;
		protected System.Web.UI.HtmlControls.HtmlTableRow tr_note;
		protected System.Web.UI.WebControls.Label lblNote;
		protected System.Web.UI.WebControls.Button btnCheckData;
		/// <summary>
		/// Disabled on first load and by ShowCheckErrorInfo; only ClearCheckErrorInfo enables it,
		/// and that runs only after every row has passed the check.
		/// </summary>
		protected System.Web.UI.WebControls.Button btnSubmit;

		/// <summary>
		/// 加载Excel数据并校验
		/// </summary>
		protected void btnCheckData_Click(object sender, System.EventArgs e)
		{
			// An empty name means no file was chosen in the upload control.
			string filePath = fuFile.PostedFile.FileName;
			if( (filePath == "" ) || (filePath == null )  )
			{
				JsHelper2013.Alert(this.ClientScript, this, "请选择好Excel数据文件！");
				return;
			}

			string[] formats = { "xls", "xlsx" };
            // Keeps the text after the last dot, so "Members.XLSX" gives "xlsx". A name without a
            // dot gives LastIndexOf -1, so Remove(0, 0) keeps the whole name and the format check
            // below rejects it.
            string ext = filePath.Remove(0, filePath.LastIndexOf(".") + 1).ToLower();  //将扩展名转换为小写

			if( Array.IndexOf( formats, ext ) == -1 )		//扩展名不匹配
			{
				JsHelper2013.Alert(this.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
				return;
			}
			
			string mFilePhyPath = "";
			try
			{
				// The stored name is the timestamp to the second, a unique suffix and the extension,
				// for example "20240101093000_<suffix>.xlsx".
				string uploadFileName = DateTime.Now.ToString( "yyyyMMddHHmmss", CultureInfo.InvariantCulture ) + "_" + Guid.NewGuid().ToString( "N" ) + "." + ext;
				
				// Creates the import folder on first use so SaveAs has somewhere to write.
				string resourceFolder = PRINENOR.FX.Core.Config.ResourceConfig.GetDataImportResourcePhyRootFolder();
				if(!Directory.Exists( resourceFolder ))
				{
					Directory.CreateDirectory( resourceFolder );
				}
				
				mFilePhyPath = resourceFolder + "\\" + uploadFileName;
				fuFile.PostedFile.SaveAs( mFilePhyPath );
				// The path goes into view state so the later submit postback can reload the same
				// file without a second upload.
				this.FilePhyPath = mFilePhyPath;

			}
			catch( Exception ex)
			{
				tr_note.Visible = true;
				lblNote.Text = "上传失败：" + ex.Message;
			}

			
			DataTable dt = null;
			try
			{
				// The sheet is read from the saved copy on disk, not from the upload stream.
				dt = ExcelHelper.LoadExcelFileToDataTable(mFilePhyPath);

			}
			catch( Exception ex)
			{
				tr_note.Visible = true;
				lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
			}

			try
			{
				if( dt == null || dt.Rows.Count == 0)
				{
					tr_note.Visible = true;
					lblNote.Text = "数据文件中内容为空！";
				}
				
				//校验数据的合法性
				DataTable memberLevelDictTable = SystemBasic.DataInterface.MemberLevelDict.GetDataList(
					"", "Level_Value ASC");

				// Lookup tables are read once before the loop, and each row is then matched by
				// exact name with a linear scan of them.
				DataTable provinceTable = Area.GetDataList(
					"Area_Level=1", "Area_Code ASC");
				DataTable cityTable = Area.GetDataList(
					"Area_Level=2", "Area_Code ASC");
				DataTable districtTable = Area.GetDataList(
					"Area_Level=3", "Area_Code ASC");

				//行序号
				int rowNo = 1;	//Excel数据从第二行开始
				// Columns are read by their header text, so a sheet missing any of these headers
				// makes the DataRow indexer throw, and the outer catch reports that as a check
				// exception.
				foreach (DataRow row in dt.Rows)
				{
					// Incremented before the checks, so the first data row reports 2 and the third
					// reports 4, matching the sheet's row numbers below the header.
					rowNo ++;

					//办理类型
					string createType = row["办理类型"].ToString();
					//会员
					string memberName = row["会员姓名"].ToString();
					//性别
                    string sex = row["性别"].ToString();
					//出生日期
                    string birthDate = row["出生日期"].ToString();
					//身份证号
                    string idCardNo = row["身份证号"].ToString();
					//联系地址-省
					string province = row["联系地址-省"].ToString();
					//联系地址-市
					string city = row["联系地址-市"].ToString();
					//联系地址-区/县
					string district = row["联系地址-区/县"].ToString();
					//联系地址-详细地址
                    string contactAddress = row["联系地址-街道/乡镇村门牌号"].ToString();    
					//会员卡号
                    string cardNo = row["会员卡号"].ToString();
					//手机号
                    string mobileNo = row["手机号"].ToString();
					//微信
                    string weixin = row["微信"].ToString();
					//电子邮件
                    string email = row["Email"].ToString();
					//账户余额
                    string accountBalance = row["账户余额"].ToString();
					//会员级别
                    string memberLevel = row["会员级别"].ToString();
					//账户积分
                    string accountPoint = row["账户积分"].ToString();
					//办卡日期
                    string createDate = row["办卡日期"].ToString();
					//推荐人卡号
                    string introducerCardNo = row["推荐人卡号"].ToString();
					//客户经理
                    string salesman = row["客户经理"].ToString();
					//会员状态
					string status = row["会员状态"].ToString();
					//备注
                    string remark = row["备注"].ToString();


					//办理类型校验
					if (string.IsNullOrEmpty(createType))
					{
						// Each check shows its error for this row and returns, so only the first
						// failing row is ever reported.
						ShowCheckErrorInfo(rowNo, "办理类型不能为空！");
						return;
					}
					// The accepted values are the three CreateType values written as decimal
					// numbers, because ToString("d") on the int gives its digits as text.
					if (createType != ((int)Entities.Enums.Member.CreateType.CreateInShop).ToString("d")
						&& createType != ((int)Entities.Enums.Member.CreateType.CreateOnPortal).ToString("d")
						&& createType != ((int)Entities.Enums.Member.CreateType.CreateBySelf).ToString("d")
						)
					{
						ShowCheckErrorInfo(rowNo, "办理类型无效！");
						return;
					}

					//会员姓名校验
					if (string.IsNullOrEmpty(memberName))
					{
						ShowCheckErrorInfo(rowNo, "会员姓名不能为空！");
						return;
					}
                    if ( memberName.Length > 10 )
					{
						// This limit counts characters with Length, whereas the later limits use
						// StringHelper.GetStrBytes.
						ShowCheckErrorInfo(rowNo, "会员姓名不能超过10个字符！");
						return;
					}
                   
					//性别校验
					if ( !string.IsNullOrEmpty(sex) && !sex.Equals("男") && !sex.Equals("女"))
					{
						ShowCheckErrorInfo(rowNo, "会员性别要么留空，要么只能为“男”或“女”！");
						return;
					}

					//出生日期校验
					if (!string.IsNullOrEmpty(birthDate))
					{
						// Slashes become dashes before the date test, so "1990/5/3" becomes
						// "1990-5-3". The submit step makes the same change before DateTime.Parse.
						birthDate = birthDate.Replace("/", "-");
						if (!DataValidator.IsDateTime(birthDate))
						{
							ShowCheckErrorInfo(rowNo, "出生日期格式不正确！");
							return;
						}
					}

					//身份证号校验
					if (!string.IsNullOrEmpty(idCardNo) && StringHelper.GetStrBytes(idCardNo) > 18)
					{
						ShowCheckErrorInfo(rowNo, "身份证号超长！");
						return;
					}

					//省份校验
					if (!string.IsNullOrEmpty(province))
					{
						// Each area name must equal an Area_Name at its own level. Province, city
						// and district are each looked up only in their own table.
						bool provExisted = false;
						foreach (DataRow dr in provinceTable.Rows)
						{
							if (dr["Area_Name"].ToString() == province)
							{
								provExisted = true;
								break;
							}
						}

						if (!provExisted)
						{
							ShowCheckErrorInfo(rowNo, "系统地区字典表va_Areas中不存在省份“" + province + "”！");
							return;
						}
					}

					//地市校验
					if (!string.IsNullOrEmpty(city))
					{
						bool cityExisted = false;
						foreach (DataRow dr in cityTable.Rows)
						{
							if (dr["Area_Name"].ToString() == city)
							{
								cityExisted = true;
								break;
							}
						}

						if (!cityExisted)
						{
							ShowCheckErrorInfo(rowNo, "系统地区字典表va_Areas中不存在城市“" + city + "”！");
							return;
						}
					}

					//区县校验
					if (!string.IsNullOrEmpty(district))
					{
						bool distExisted = false;
						foreach (DataRow dr in districtTable.Rows)
						{
							if (dr["Area_Name"].ToString() == district)
							{
								distExisted = true;
								break;
							}
						}

						if (!distExisted)
						{
							ShowCheckErrorInfo(rowNo, "系统地区字典表va_Areas中不存在区/县“" + district + "”！");
							return;
						}
					}

					//联系地址校验
					if (!string.IsNullOrEmpty(contactAddress) && StringHelper.GetStrBytes(contactAddress) > 100)
					{
						ShowCheckErrorInfo(rowNo, "联系地址超长，建议在50个汉字以内！");
						return;
					}

					//会员卡号校验
					if (StringHelper.GetStrBytes(cardNo) > 30)
					{
						// The card number may be empty; only its size is limited.
						ShowCheckErrorInfo(rowNo, "会员卡号超长，不能超过30个字符，不能包含中文字符！");
						return;
					}

					//手机号校验
					if (string.IsNullOrEmpty(mobileNo))
					{
						// Unlike the other contact fields, the mobile number is required.
						ShowCheckErrorInfo(rowNo, "手机号不能为空！");
						return;
					}
					if ( !string.IsNullOrEmpty( mobileNo ) && StringHelper.GetStrBytes(mobileNo) > 20)
					{
						ShowCheckErrorInfo(rowNo, "手机号超长！");
						return;
					}

					//微信超长度
					if ( !string.IsNullOrEmpty( weixin ) && StringHelper.GetStrBytes(weixin) > 50)
					{
						ShowCheckErrorInfo(rowNo, "微信超长（不能超过50个字节）！");
						return;
					}

					//电子邮箱超长度
					if ( !string.IsNullOrEmpty( email ) && StringHelper.GetStrBytes(email) > 50)
					{
						ShowCheckErrorInfo(rowNo, "Email超长（不能超过50个字节）！");
						return;
					}

					//账户余额校验
					if (!string.IsNullOrEmpty(accountBalance) && !DataValidator.IsDecimal(accountBalance))
					{
						// An empty balance passes here and becomes 0 on submit.
						ShowCheckErrorInfo(rowNo, "账户余额不为空且不是有效的金额数字！");
						return;
					}

					//会员级别校验
					if ( !string.IsNullOrEmpty(memberLevel))
					{
						if (StringHelper.GetStrBytes(memberLevel) > 50)
						{
							ShowCheckErrorInfo(rowNo, "会员级别超长！");
							return;
						}
						// The level must match an existing Level_Name; submit maps it to that
						// row's Level_Code.
						bool levelExisted = false;
						foreach (DataRow dr in memberLevelDictTable.Rows)
						{
							if (dr["Level_Name"].ToString() == memberLevel)
							{
								levelExisted = true;
								break;
							}
						}

						if (!levelExisted)
						{
							ShowCheckErrorInfo(rowNo, "系统中不存在名称“" + memberLevel + "”的会员级别，请先在系统中添加该级别！");
							return;
						}

					}

					//账户积分校验
					if (!string.IsNullOrEmpty(accountPoint))
					{
						if (!DataValidator.IsInt(accountPoint))
						{
							ShowCheckErrorInfo(rowNo, "账户积分不为空且不是有效的数字！");
							return;
						}

						if (int.Parse(accountPoint) < 0)
						{
							// Points must be 0 or more, so a value such as "-5" stops the check at
							// this row.
							ShowCheckErrorInfo(rowNo, "账户积分不能为小于0的数字！");
							return;
						}

					}

					//办卡日期校验
					if ( !string.IsNullOrEmpty( createDate ) && !DataValidator.IsDateTime(createDate))
					{
						// An empty card date passes here; submit then uses the current time.
						ShowCheckErrorInfo(rowNo, "办卡日期不为空且不是有效的日期格式！");
						return;
					}

					//推荐人卡号超长度
					if (!string.IsNullOrEmpty(introducerCardNo) && StringHelper.GetStrBytes(introducerCardNo) > 30)
					{
						ShowCheckErrorInfo(rowNo, "推荐人卡号超长！");
						return;
					}

					//客户经理
					if (!string.IsNullOrEmpty(salesman) && StringHelper.GetStrBytes(salesman) > 20)
					{
						ShowCheckErrorInfo(rowNo, "客户经理超长！");
						return;
					}

					//会员状态校验
					if (!string.IsNullOrEmpty(status) 
						&& !status.Equals("正常") 
						&& !status.Equals("挂失") 
						)
					{
						// Only the two status words are accepted; submit turns them into
						// MemberStatus numbers.
						ShowCheckErrorInfo(rowNo, "会员状态要么留空，要么只能为“正常”或“挂失”！");
						return;
					}

					//备注
					if ( !string.IsNullOrEmpty(remark) && StringHelper.GetStrBytes(remark) > 200)
					{
						ShowCheckErrorInfo(rowNo, "备注超长！");
						return;
					}

				}
				//foreach
				ClearCheckErrorInfo();

				// Reached only when no row returned early. This is the only path that enables the
				// submit button.
				JsHelper2013.Alert(this.ClientScript, this, "数据校验通过！");
			}
			catch (Exception ex)
			{
				tr_note.Visible = true;
				lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
				lblNote.ForeColor = System.Drawing.Color.Black;
				// A check exception, such as a missing column, also blocks submit.
				btnSubmit.Enabled = false;
			}
		}

		/// <summary>
		/// Shows the first failing row in red and blocks submit until a later check passes. The
		/// message can contain cell text such as an area name, so it is HTML-encoded before
		/// display.
		/// </summary>
		private void ShowCheckErrorInfo(int rowNo, string errorMsg)
		{
			this.tr_note.Visible = true;
			lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + HttpUtility.HtmlEncode(errorMsg);
			lblNote.ForeColor = System.Drawing.Color.Red;
			btnSubmit.Enabled = false;
		}

		/// <summary>
		/// Hides the note and enables submit; called only after every row has passed.
		/// </summary>
		private void ClearCheckErrorInfo()
		{
			this.tr_note.Visible = false;
			lblNote.Text = "";
			lblNote.ForeColor = System.Drawing.Color.Black;
			btnSubmit.Enabled = true;
		}

		/// <summary>
		/// 保存上传的excel文件路径
		/// </summary>
		private string FilePhyPath
		{
			// Reads view state directly, so it depends on Page_Load having stored "" on the first
			// request before any postback reads it.
			get { return this.ViewState["FilePhyPath"].ToString(); }
			set { this.ViewState["FilePhyPath"] = value; }
		}



		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				// Seeds the path with "" so FilePhyPath can be read on later postbacks, and so
				// btnSubmit_Click can tell that no file has been saved yet.
				FilePhyPath = "";
				this.btnSubmit.Enabled = false;
			}

		}

		protected void btnSubmit_Click(object sender, System.EventArgs e)
		{
			// An empty path means the check button has not saved a file into this page's view
			// state.
			if (string.IsNullOrEmpty(this.FilePhyPath))
			{
				JsHelper2013.Alert(this.ClientScript, this, "请重新校验数据后再执行导入！");
				return;
			}
			
			//加载进行到excel文件中的数据
			DataTable dt = null;
			try
			{
				// Reloads the file saved by the check step. Rows are not checked again here; any
				// parse or add failure is recorded per row below.
				dt = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);

			}
			catch (Exception ex)
			{
				this.tr_note.Visible = true;
				lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
			}

			try
			{
				if (dt == null || dt.Rows.Count == 0)
				{
					this.tr_note.Visible = true;
					lblNote.Text = "Excel数据文件中内容为空！";
				}

				//校验数据的合法性
				DataTable memberLevelDictTable = SystemBasic.DataInterface.MemberLevelDict.GetDataList(
					"", "Level_Value ASC");

				// The employee table is needed only here, to map a manager's name to an
				// Employee_Code.
				DataTable empTable = Employee.GetDataList(
					"", "Employee_Code ASC");

				DataTable provinceTable = Area.GetDataList(
					"Area_Level=1", "Area_Code ASC");
				DataTable cityTable = Area.GetDataList(
					"Area_Level=2", "Area_Code ASC");
				DataTable districtTable = Area.GetDataList(
					"Area_Level=3", "Area_Code ASC");

				MemberBasicInfo m = null;
                Core.Business.Member memberBll = new Core.Business.Member();
                
				//行序号
				int rowAll = dt.Rows.Count;
				// These count added and failed rows; full success is judged by comparing
				// rowSuccess with the table's row count.
				int rowSuccess = 0;
				int rowError = 0;

				// Clone copies the sheet's columns without its rows, plus one column for the
				// failure reason, so the detail page can show failed rows in the sheet's layout.
				DataTable dtErrorRecords = dt.Clone();
				dtErrorRecords.Columns.Add(new DataColumn("导入失败原因"));

				foreach (DataRow row in dt.Rows)
				{
					//办理类型
					string createType = row["办理类型"].ToString();
					//会员
					string memberName = row["会员姓名"].ToString();
					//性别
                    string sex = row["性别"].ToString();
					//出生日期
                    string birthDate = row["出生日期"].ToString();
					//身份证号
                    string idCardNo = row["身份证号"].ToString();
					//联系地址-省
					string province = row["联系地址-省"].ToString();
					// Each code stays empty when no lookup row has the same name.
					string provinceCode = string.Empty;
					//联系地址-市
					string city = row["联系地址-市"].ToString();
					string cityCode = string.Empty;
					//联系地址-区/县
					string district = row["联系地址-区/县"].ToString();
					string districtCode = string.Empty;

					//联系地址-详细地址
                    string contactAddress = row["联系地址-街道/乡镇村门牌号"].ToString();    
					//会员卡号
                    string cardNo = row["会员卡号"].ToString();
					//手机号
                    string mobileNo = row["手机号"].ToString();
					//会员密码
					string memberPass = row["会员密码"].ToString();
					//微信
                    string weixin = row["微信"].ToString();
					//电子邮件
                    string email = row["Email"].ToString();
					//账户余额
                    string accountBalance = row["账户余额"].ToString();
					//会员级别
                    string memberLevel = row["会员级别"].ToString();
					string memberLevelCode = "";
					//账户积分
                    string accountPoint = row["账户积分"].ToString();
					//办卡日期
                    string createDate = row["办卡日期"].ToString();
					//推荐人卡号
                    string introducerCardNo = row["推荐人卡号"].ToString();
					//客户经理
                    string salesman = row["客户经理"].ToString();
					string salesmanCode = "";
					//会员状态
					string status = row["会员状态"].ToString();
					//备注
                    string remark = row["备注"].ToString();

					if( !string.IsNullOrEmpty(birthDate))
					{
						birthDate = birthDate.Replace("/", "-");
					}
					
					//账户余额
					if( string.IsNullOrEmpty(accountBalance))
					{
						// An empty balance defaults to "0" so decimal.Parse below has a value.
						accountBalance = "0";
					}

					//省
					if ( !string.IsNullOrEmpty( province ) )
					{
						foreach( DataRow dr in provinceTable.Rows )
						{
							if( dr["Area_Name"].ToString() == province)
							{
								provinceCode = dr["Area_Code"].ToString();
								break;
							}
						}
					}
					
					//市
					if ( !string.IsNullOrEmpty( city ) )
					{
						foreach( DataRow dr in cityTable.Rows )
						{
							if( dr["Area_Name"].ToString() == city)
							{
								cityCode = dr["Area_Code"].ToString();
								break;
							}
						}
					}
					
					//区
					if ( !string.IsNullOrEmpty( district ) )
					{
						foreach( DataRow dr in districtTable.Rows )
						{
							if( dr["Area_Name"].ToString() == district)
							{
								districtCode = dr["Area_Code"].ToString();
								break;
							}
						}
					}                    
					
					//会员级别
					if ( string.IsNullOrEmpty( memberLevel ) )
					{
						// With no level given, the first dictionary row is used; the table is
						// sorted by Level_Value ascending, so this is the lowest level value. An
						// empty dictionary makes Rows[0] throw outside the per-row try, which ends
						// the whole import.
						memberLevel = memberLevelDictTable.Rows[0]["Level_Name"].ToString();
						memberLevelCode = memberLevelDictTable.Rows[0]["Level_Code"].ToString();
					}
					else
					{
						foreach( DataRow dr in memberLevelDictTable.Rows )
						{
							if( dr["Level_Name"].ToString() == memberLevel)
							{
								memberLevelCode = dr["Level_Code"].ToString();
								break;
							}
						}
					}

					//账户积分
					if ( string.IsNullOrEmpty( accountPoint ) )
					{
						// An empty points cell defaults to "0" for int.Parse before the add.
						accountPoint = "0";
					}

					//办卡日期
					if ( string.IsNullOrEmpty( createDate ) )
					{
						DateTime dtNow = DateTime.Now;
						// A missing card date becomes the current time to the minute, in
						// yyyy-MM-dd HH:mm form.
						createDate = dtNow.ToString("yyyy-MM-dd HH:mm");
					}
					else
					{
						// Slashes become dashes, as for the birth date.
						createDate = createDate.Replace("/","-");
					}

					//客户经理
					if ( !string.IsNullOrEmpty( salesman ) )
					{
						foreach( DataRow dr in empTable.Rows )
						{
							if( dr["Employee_Name"].ToString() == salesman)
							{
								salesmanCode = dr["Employee_Code"].ToString();
								break;
							}
						}
					}

					//会员状态
					if ( string.IsNullOrEmpty( status ) )
					{
						status = "正常";//默认为正常
					}
					// The status word is replaced by its MemberStatus value written as a number;
					// an empty cell was set to normal just above.
					if( status == "正常" )
					{
						status = ((int)MemberStatus.Normal).ToString("d");
					}
					else if( status == "挂失" )
					{
						status = ((int)MemberStatus.Freezed).ToString("d");
					}
					
					
					try
					{

						m = new MemberBasicInfo();
                        m.MemberName = memberName;
                        m.Sex = sex;
						// DateTime.Parse runs inside the per-row try, so an unparseable date fails
						// only this row. An empty birth date stores DateHelper.NULL_DATE.
						m.BirthDate = !string.IsNullOrEmpty(birthDate) ? DateTime.Parse(birthDate) : DateHelper.NULL_DATE;
						m.IDCardNo = idCardNo;
						m.Photo = "";
						m.MobileNo = mobileNo;
						m.WeixinNo = weixin;
						m.Email = email;
						m.Province_Code = provinceCode;
						m.Province_Name = province;
						m.City_Code = cityCode;
						m.City_Name = city;
						m.District_Code = districtCode;
						m.District_Name = district;
						m.Contact_Address = contactAddress;
                        m.Postal_Code = "";
						m.Level_Code = memberLevelCode;
						m.CardNo = cardNo;
						m.Password = memberPass;
						// Balance and points start at 0 on the entity; the parsed amounts are
						// passed to Add separately.
						m.Account_Balance = 0;
						m.Account_Points = 0;

						//推荐人
						try
						{

							// Any exception from the introducer lookup, or from reading MemberID
							// on its result, leaves the introducer ID empty instead of failing the
							// row.
							m.Introducer_ID = memberBll.GetEntityByCardNo(introducerCardNo).MemberID;
						}
						catch
						{
							m.Introducer_ID = "";
						}
						m.Introducer_Name = "";
						
						//办卡日期
						m.Create_Date = string.IsNullOrEmpty(createDate) ? DateTime.Now : DateTime.Parse(createDate);
						
						m.Operate_Date = DateTime.Now;
						//操作人信息
						m.Operator_Code = this.EmployeeID;
						m.Operator_Name = this.EmployeeName;
						//客户经理信息
						m.Salesman_Code = salesmanCode;
						m.Salesman_Name = salesman;
						
						m.Shop_Code = this.ShopCode;
						m.Shop_Name = this.ShopName;
						m.Create_Type = createType;

						if( !string.IsNullOrEmpty(m.CardNo) )//为了简便起见，对办卡与否的判定，即以是否填有卡号为依据
						{//办卡 
							// The issue date follows Create_Date, which is set above.
							m.Got_MemberCard_Flag = ((int)Entities.Enums.Member.GotCardFlag.Yes).ToString( "d" );
							m.Got_MemberCard_Date = m.Create_Date;
						}
						else
						{
							m.Got_MemberCard_Flag = ((int)Entities.Enums.Member.GotCardFlag.No).ToString( "d" );
							m.Got_MemberCard_Date = DateHelper.NULL_DATE;
						}
                        
						m.ReleaseCard_Operator_Code = this.EmployeeID;
						m.ReleaseCard_Operator_Name = this.EmployeeName;
						
						m.Last_Consume_Date = DateHelper.NULL_DATE;
						m.Last_Charge_Date = DateHelper.NULL_DATE;
						m.Last_Login_Date = DateHelper.NULL_DATE;
								
						m.Membership_ExpirationDate = DateHelper.MAX_DATE;
						m.Last_Cosume_ShopID = "";
						m.Remark = remark;

						//默认的账户余额核算码
						m.AccountBalance_Verification_Code = "";
						m.AccountPoints_Verification_Code = "";

						m.Status =  status;
						
						string newMemberID = null;
                        string errorMsg = null;

                        // Both values are parsed inside the per-row try, so a bad balance or
                        // points value fails only this row.
                        decimal decAccountBalance = decimal.Parse(accountBalance);
                        int intAccountPoints = int.Parse(accountPoint);
                        bool bStep2And3AlsoExecute = true;

                        // A false result is turned into an exception carrying errorMsg, so it is
                        // recorded by the same catch as parse errors.
                        if (memberBll.Add(m, bStep2And3AlsoExecute, decAccountBalance, intAccountPoints,
                            this.SystemConfig, this.SystemTicket, null, null,
                            out newMemberID, out errorMsg))
						{
							//导入成功
							rowSuccess ++;
						}
						else
						{
							throw new System.Exception( errorMsg );
						}

					}
					catch( System.Exception ex)
					{
						rowError ++;
                        
						//保存入库失败的行信息
						DataRow errorRow = dtErrorRecords.NewRow();
						// Only the name, card number, mobile number and ID card are copied into
						// the error row; its other columns stay empty.
						errorRow["会员姓名"] = memberName;
						errorRow["会员卡号"] = cardNo;
						errorRow["手机号"] = mobileNo;
						errorRow["身份证号"] = idCardNo;
						errorRow["导入失败原因"] = ex.Message;

						dtErrorRecords.Rows.Add( errorRow );
                    }

                }//foreach

                tr_note.Visible = true;
                // Success requires every row to be added; for example, 10 rows with 9 added take
                // the else branch.
                if (rowSuccess == rowAll)
                {
                    ShowNoteInfo(string.Concat("导入完毕！共 ",rowAll, " 条记录， 全部导入成功！"), System.Drawing.Color.Green);
                    btnSubmit.Enabled = false;

                    //删除临时文件
                    try
                    {
                        // The saved file is deleted only after a full success, and a failure to
                        // delete is ignored.
                        System.IO.File.Delete(FilePhyPath);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // The failed rows are stored in session under the key that member_importerrors
                    // reads, and the note links to them through viewerrors().
                    Session["MEMBER_IMPORTERRORS"] = dtErrorRecords;
                    ShowNoteInfo( string.Concat("导入完毕！共 ", rowAll," 条记录， 成功导入 ",rowSuccess," 条，失败 ",rowError ," 条(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)")
                       
                       ,System.Drawing.Color.Red );
			
                }
			}
			catch( System.Exception ex)
			{
				// Exceptions outside the per-row try, such as a missing column or an empty level
				// dictionary, end the import with this message.
				ShowNoteInfo( "导入数据时发生异常：" + ex.Message, System.Drawing.Color.Red );
			}

		}

        /// <summary>
        /// 显示提示
        /// </summary>
        /// <param name="noteMsg"></param>
        /// <param name="color"></param>
        private void ShowNoteInfo( string noteMsg, System.Drawing.Color   color)
        {
            // Sets the text without HTML encoding, which lets the failure summary carry its link.
            tr_note.Visible = true;
            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }
	}
}
