/*
 * Defines two serializable category records, one for stock-in and one for stock-out, each with a
 * code, a name, two Y/N-style text flags and an input code. Each record has a Clone that copies
 * all five values into a new instance. Their getters turn a null field into string.Empty, so
 * neither reads nor clones ever give null strings.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    /// 入库分类Model
    /// </summary>
    [Serializable]
    public class InClassInfo
    {
        private string _Class_Code;
        /// <summary>
        /// 分类编码
        /// </summary>
        public string Class_Code
        {
            get { if (_Class_Code == null) { return string.Empty; } return _Class_Code; }
            set { _Class_Code = value; }
        }
        private string _Class_Name;
        /// <summary>
        /// 分类名称
        /// </summary>
        public string Class_Name
        {
            get { if (_Class_Name == null) { return string.Empty; } return _Class_Name; }
            set { _Class_Name = value; }
        }
        private string _Is_SysDefine;
        /// <summary>
        /// 系统定义(Y/N)
        /// </summary>
        public string Is_SysDefine
        {
            // The Y/N rule in the summary is not checked: any string is stored and returned, so
            // comparisons must match the exact text callers store.
            get { if (_Is_SysDefine == null) { return string.Empty; } return _Is_SysDefine; }
            set { _Is_SysDefine = value; }
        }
        private string _Is_Show;
        /// <summary>
        /// 否界面显示
        /// </summary>
        public string Is_Show
        {
            get { if (_Is_Show == null) { return string.Empty; } return _Is_Show; }
            set { _Is_Show = value; }
        }
        private string _Input_Code;
        /// <summary>
        /// 拼音简码
        /// </summary>
        public string Input_Code
        {
            get { if (_Input_Code == null) { return string.Empty; } return _Input_Code; }
            set { _Input_Code = value; }
        }

        public InClassInfo Clone()
        {
            // Each value goes through its getter, so a field never set in the source becomes
            // string.Empty, not null, in the copy.
            return new InClassInfo()
            {
                Class_Code = this.Class_Code,
                Class_Name = this.Class_Name,
                Is_SysDefine = this.Is_SysDefine,
                Is_Show = this.Is_Show,
                Input_Code = this.Input_Code
            };
        }
    }


    /// <summary>
    /// 出库分类Model
    /// </summary>
    [Serializable]
    public class OutClassInfo
    {
        /// <summary>
        /// This class has the same name as the one in the Gift namespace but is a distinct type, so
        /// an instance of one cannot be assigned to the other. A file that imports both namespaces
        /// must qualify the name.
        /// </summary>
        private string _Class_Code;
        /// <summary>
        /// 分类编码
        /// </summary>
        public string Class_Code
        {
            get { if (_Class_Code == null) { return string.Empty; } return _Class_Code; }
            set { _Class_Code = value; }
        }
        private string _Class_Name;
        /// <summary>
        /// 分类名称
        /// </summary>
        public string Class_Name
        {
            get { if (_Class_Name == null) { return string.Empty; } return _Class_Name; }
            set { _Class_Name = value; }
        }
        private string _Is_SysDefine;
        /// <summary>
        /// 系统定义(Y/N)
        /// </summary>
        public string Is_SysDefine
        {
            get { if (_Is_SysDefine == null) { return string.Empty; } return _Is_SysDefine; }
            set { _Is_SysDefine = value; }
        }
        private string _Is_Show;
        /// <summary>
        /// 否界面显示
        /// </summary>
        public string Is_Show
        {
            get { if (_Is_Show == null) { return string.Empty; } return _Is_Show; }
            set { _Is_Show = value; }
        }
        private string _Input_Code;
        /// <summary>
        /// 拼音简码
        /// </summary>
        public string Input_Code
        {
            get { if (_Input_Code == null) { return string.Empty; } return _Input_Code; }
            set { _Input_Code = value; }
        }

        public OutClassInfo Clone()
        {
            // A plain five-field copy; because all members are strings, the result and source
            // share no mutable state.
            return new OutClassInfo()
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
