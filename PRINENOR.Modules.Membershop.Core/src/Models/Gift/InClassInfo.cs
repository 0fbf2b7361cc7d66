/*
 * Holds one in-class entry, with a code, a name, two flag strings and an input code, as a
 * serializable data object with null-safe string getters and a Clone that returns an independent
 * copy.
 */
using System;
using PRINENOR.FX.Core;

namespace PRINENOR.Modules.Membershop.Core.Models.Gift
{
    [Serializable]
    public class InClassInfo
    {
        private string _Class_Code;        
        public string Class_Code                  { get { if (_Class_Code == null) {return string.Empty;} return _Class_Code; }                  set { _Class_Code = value; }}
        
        private string _Class_Name;        
        public string Class_Name                  { get { if (_Class_Name == null) {return string.Empty;} return _Class_Name; }                  set { _Class_Name = value; }}
        
        private string _Is_SysDefine;        
        /// <summary>
        /// Is_SysDefine and Is_Show are strings, not booleans, and this class places no check on
        /// their content; an unset flag reads back as string.Empty.
        /// </summary>
        public string Is_SysDefine                  { get { if (_Is_SysDefine == null) {return string.Empty;} return _Is_SysDefine; }                  set { _Is_SysDefine = value; }}
        
        private string _Is_Show;        
        public string Is_Show                  { get { if (_Is_Show == null) {return string.Empty;} return _Is_Show; }                  set { _Is_Show = value; }}
        
        private string _Input_Code;        
        public string Input_Code                  { get { if (_Input_Code == null) {return string.Empty;} return _Input_Code; }                  set { _Input_Code = value; }}

        /// <summary>
        /// 克隆对象
        /// </summary>
        public InClassInfo Clone()
        {
            // Copies through the getters, so unset strings arrive in the copy as string.Empty.
            return new InClassInfo
            {
                Class_Code = this.Class_Code,
                Class_Name = this.Class_Name,
                Is_SysDefine = this.Is_SysDefine,
                Is_Show = this.Is_Show,
                Input_Code = this.Input_Code
            };
        }
    }
}
