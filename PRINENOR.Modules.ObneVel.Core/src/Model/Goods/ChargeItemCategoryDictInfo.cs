/*
 * Plain serializable record of one charge item category: code, name, a system-defined flag and a
 * status, with no behavior.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Goods
{
    /// <summary>
    /// ChargeItemCategoryDictInfo
    /// </summary>
    [Serializable]
    public class ChargeItemCategoryDictInfo
    {
        public string Category_Code { get; set; }
        public string Category_Name { get; set; }
        public string Is_SysDefine { get; set; }
        public string Status { get; set; }
    }
}
