/*
 * Serializable row of an int RID with a Unit_Name and an Input_Code.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// UnitInfo
    /// </summary>
    [Serializable]
    public class UnitInfo
    {
        public int RID { get; set; }
        public string Unit_Name { get; set; }
        public string Input_Code { get; set; }
    }
}
