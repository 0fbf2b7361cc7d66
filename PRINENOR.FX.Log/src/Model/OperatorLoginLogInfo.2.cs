/*
 * Holds one operator login record as a serializable set of fields, the entity that
 * OperatorLoginLog.Add takes. String properties return string.Empty in place of a null backing
 * field, while RID and Login_DateTime return their type defaults until assigned. Clone copies
 * every property through its getter into a new instance.
 */
using System;

namespace PRINENOR.FX.Log.Model
{
	/// <summary>
	/// 登录方法的参数类
	/// OperatorLoginLogInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class OperatorLoginLogInfo
	{
		#region Model 
		
		/// <summary>
		/// RID defaults to 0 and _Login_DateTime to DateTime.MinValue when never assigned.
		/// </summary>
		private int _RID;
		private string _Operator_Code;
		private string _Operator_Name;
		private DateTime _Login_DateTime;
		private string _Login_IP;
		private string _Login_System;
		private string _Login_Shop_Code;
		private string _Login_Shop_Name;

        /// <summary>
        /// 登录ID
        /// </summary> 
		public int RID
		{
			set{ _RID=value;}
			get{return _RID;}
		}
        /// <summary>
        /// 操作人员编码 Operator_Code
        /// </summary> 
		public string Operator_Code
		{
			set{_Operator_Code=value;}
			get
			{
				// The same null check guards every string getter below; a setter given null still
				// stores null.
				if(_Operator_Code==null)
				{
					return string.Empty;
				}
				return _Operator_Code;
			}
		}
        /// <summary>
        /// 操作人员名称 Operator_Name
        /// </summary> 
		public string Operator_Name
		{
			set{_Operator_Name=value;}
			get
			{
				if(_Operator_Name==null)
				{
					return string.Empty;
				}
				return _Operator_Name;
			}
		}
        /// <summary>
        /// 登录时间 Login_DateTime
        /// </summary> 
		public DateTime Login_DateTime
		{
			set{_Login_DateTime=value;}
			get{return _Login_DateTime;}
		}
        /// <summary>
        /// 登录IP Login_IP
        /// </summary> 
		public string Login_IP
		{
			set{_Login_IP=value;}
			get
			{
				if(_Login_IP==null)
				{
					return string.Empty;
				}
				return _Login_IP;
			}
		}
        /// <summary>
        /// 登录系统 Login_System
        /// </summary> 
		public string Login_System
		{
			set{_Login_System=value;}
			get
			{
				if(_Login_System==null)
				{
					return string.Empty;
				}
				return _Login_System;
			}
		}
        /// <summary>
        /// 登录门店编码 Login_Shop_Code
        /// </summary> 
		public string Login_Shop_Code
		{
			set{_Login_Shop_Code=value;}
			get
			{
				if(_Login_Shop_Code==null)
				{
					return string.Empty;
				}
				return _Login_Shop_Code;
			}
		}
        /// <summary>
        /// 登录门店名称 Login_Shop_Name
        /// </summary> 
		public string Login_Shop_Name
		{
			set{_Login_Shop_Name=value;}
			get
			{
				if(_Login_Shop_Name==null)
				{
					return string.Empty;
				}
				return _Login_Shop_Name;
			}
		}
		#endregion Model

        /// <summary>
        /// 复制对象
        /// </summary> 
		public OperatorLoginLogInfo Clone()
		{
            // Because values are read through the getters, a source whose _Login_Shop_Code is null
            // yields a clone holding string.Empty there. The copy shares no mutable state with the
            // original, since every field is a value type or an immutable string.
            OperatorLoginLogInfo newEntity = new OperatorLoginLogInfo();
            //为子对象赋值
			newEntity.RID=RID;
			newEntity.Operator_Code=Operator_Code;
			newEntity.Operator_Name=Operator_Name;
			newEntity.Login_DateTime=Login_DateTime;
			newEntity.Login_IP=Login_IP;
			newEntity.Login_System=Login_System;
			newEntity.Login_Shop_Code=Login_Shop_Code;
			newEntity.Login_Shop_Name=Login_Shop_Name;
            return newEntity;
		}
	}
}
