/*
 * Plain serializable record of one inbound class entry with its code, name, input code and two
 * flag strings, and no behavior.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Gift
{
    /// <summary>
    /// InClassInfo
    /// </summary>
    [Serializable]
    public class InClassInfo
    {
        public string Class_Name { get; set; }
        public string Class_Code { get; set; }
        public string Is_SysDefine { get; set; }
        public string Is_Show { get; set; }
        public string Input_Code { get; set; }
    }
}
