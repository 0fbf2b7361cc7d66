/*
 * Plain serializable record of one outbound class entry with its code, name, input code and two
 * flag strings, and no behavior.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Gift
{
    /// <summary>
    /// OutClassInfo
    /// </summary>
    [Serializable]
    public class OutClassInfo
    {
        public string Class_Code { get; set; }
        public string Class_Name { get; set; }
        public string Is_SysDefine { get; set; }
        public string Is_Show { get; set; }
        public string Input_Code { get; set; }
    }
}
