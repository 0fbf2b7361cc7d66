/*
 * Holds one gift category of code, name and status, all strings mapped to same-named columns.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Gift
{
    /// <summary>
    /// GiftCategoryDictInfo
    /// </summary>
    [Serializable]
    public class GiftCategoryDictInfo
    {
        public string Category_Code { get; set; }
        public string Category_Name { get; set; }
        public string Status { get; set; }
    }
}
