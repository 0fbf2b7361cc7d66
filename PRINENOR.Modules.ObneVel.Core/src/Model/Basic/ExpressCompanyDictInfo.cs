/*
 * Holds one express company dictionary entry as four string properties. Each getter turns an unset
 * or null backing field into an empty string, so readers never see null. Clone builds an
 * independent copy through those properties.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Basic
{
	[Serializable]
	public class ExpressCompanyDictInfo
	{
        /// <summary>
        /// 公司代码
        /// </summary>
        string _Company_Code;
        public string Company_Code
		{
            // Setting null is allowed, and the field keeps null, but reads and Clone report
            // string.Empty.
            get { return _Company_Code == null ? string.Empty : _Company_Code; }
			set { _Company_Code = value; }
		}

        /// <summary>
        /// 公司名称
        /// </summary>
        string _Company_Name;
        public string Company_Name
		{
            get { return _Company_Name == null ? string.Empty : _Company_Name; }
			set { _Company_Name = value; }
		}

        /// <summary>
        /// 输入码
        /// </summary>
        string _Input_Code;
        public string Input_Code
		{
            get { return _Input_Code == null ? string.Empty : _Input_Code; }
			set { _Input_Code = value; }
		}

        /// <summary>
        /// 状态
        /// </summary>
        string _Status;
        public string Status
		{
			get { return _Status == null ? string.Empty : _Status; }
			set { _Status = value; }
		}

		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns></returns>
		public ExpressCompanyDictInfo Clone()
		{
			// Copying through the getters turns a null field into "" in the clone; strings are
			// immutable, so the copy shares no mutable state.
			ExpressCompanyDictInfo info = new ExpressCompanyDictInfo();
			info.Company_Code = this.Company_Code;
			info.Company_Name = this.Company_Name;
			info.Input_Code = this.Input_Code;
			info.Status = this.Status;
			return info;
		}
	}
}
