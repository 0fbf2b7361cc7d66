/*
 * Holds one operator action log record as a serializable set of fields, which the OperatorActLog
 * facade passes to its Add method. Every string property reads back as an empty string when its
 * backing field is null, so callers never get null from a getter. The int and date properties
 * return their type defaults until set. Clone builds a second instance by reading each property
 * and assigning it to the copy.
 */
using System;

namespace PRINENOR.FX.Log.Model
{
	/// <summary>
	/// 操作日志记录的参数类
	/// OperatorActLogInfo:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class OperatorActLogInfo
	{
		#region Model 
		
		/// <summary>
		/// Backing fields start at their defaults: 0 for the ints, null for the strings and
		/// DateTime.MinValue for _Act_DateTime.
		/// </summary>
		private int _RID;
		private int _Login_ID;
		private string _SystemName;
		private string _Act_Summary;
		private string _Act_Detail;
		private DateTime _Act_DateTime;
		private string _Act_IP;
		private string _Act_Type;
		private string _Operator_Code;
		private string _Operator_Name;

        /// <summary>
        /// 操作ID
        /// </summary> 
		public int RID
		{
			set{ _RID=value;}
			get{return _RID;}
		}
        /// <summary>
        /// 登录ID
        /// </summary> 
		public int Login_ID
		{
			set{_Login_ID=value;}
			get{return _Login_ID;}
		}
        /// <summary>
        /// 系统名称 SystemName
        /// </summary> 
		public string SystemName
		{
			set{_SystemName=value;}
			get
			{
				// Null is mapped to string.Empty only on read; the setter stores null as given, so
				// the field itself can still be null.
				if(_SystemName==null)
				{
					return string.Empty;
				}
				return _SystemName;
			}
		}
        /// <summary>
        /// 操作内容摘要 Act_Summary
        /// </summary> 
		public string Act_Summary
		{
			set{_Act_Summary=value;}
			get
			{
				if(_Act_Summary==null)
				{
					return string.Empty;
				}
				return _Act_Summary;
			}
		}
        /// <summary>
        /// 操作内容明细 Act_Detail
        /// </summary> 
		public string Act_Detail
		{
			set{_Act_Detail=value;}
			get
			{
				if(_Act_Detail==null)
				{
					return string.Empty;
				}
				return _Act_Detail;
			}
		}
        /// <summary>
        /// 操作时间 Act_DateTime
        /// </summary> 
		public DateTime Act_DateTime
		{
			// No null-to-empty mapping applies here; an unset value reads back as
			// DateTime.MinValue.
			set{_Act_DateTime=value;}
			get{return _Act_DateTime;}
		}
        /// <summary>
        /// 操作IP Act_IP
        /// </summary> 
		public string Act_IP
		{
			set{_Act_IP=value;}
			get
			{
				if(_Act_IP==null)
				{
					return string.Empty;
				}
				return _Act_IP;
			}
		}
        /// <summary>
        /// 操作类型（增，改，删） Act_Type
        /// </summary> 
		public string Act_Type
		{
			set{_Act_Type=value;}
			get
			{
				if(_Act_Type==null)
				{
					return string.Empty;
				}
				return _Act_Type;
			}
		}
        /// <summary>
        /// 操作员编码 Operator_Code
        /// </summary> 
		public string Operator_Code
		{
			set{_Operator_Code=value;}
			get
			{
				if(_Operator_Code==null)
				{
					return string.Empty;
				}
				return _Operator_Code;
			}
		}
        /// <summary>
        /// 操作员名称 Operator_Name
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
		#endregion Model
        /// <summary>
        /// 复制对象
        /// </summary> 
        public OperatorActLogInfo Clone()
        {
            // The copy is filled through the public getters, so a null string field in the source
            // becomes string.Empty in the clone, though both read the same afterwards. Every field
            // is an int, a DateTime or an immutable string, so changing one instance later never
            // affects the other.
            OperatorActLogInfo newEntity = new OperatorActLogInfo();
            //为子对象赋值
            newEntity.RID = RID;
            newEntity.Login_ID = Login_ID;
            newEntity.SystemName = SystemName;
            newEntity.Act_Summary = Act_Summary;
            newEntity.Act_Detail = Act_Detail;
            newEntity.Act_DateTime = Act_DateTime;
            newEntity.Act_IP = Act_IP;
            newEntity.Act_Type = Act_Type;
            newEntity.Operator_Code = Operator_Code;
            newEntity.Operator_Name = Operator_Name;
            return newEntity;
        }

    }
}
