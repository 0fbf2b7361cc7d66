/*
 * Holds a unit name and input code; because RID is its only int property, TableDAO always treats
 * RID as identity and leaves it out of inserts.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Basic
{
    /// <summary>
    /// UnitDictInfo
    /// </summary>
    [Serializable]
    public class UnitDictInfo
    {
        public string Unit_Name { get; set; }
        public string Input_Code { get; set; }
        public int RID { get; set; }
    }
}
