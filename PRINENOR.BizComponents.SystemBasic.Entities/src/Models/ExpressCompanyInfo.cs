/*
 * Serializable record of four strings for an express company; nothing sets defaults, so every
 * field starts as null.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// ExpressCompanyInfo
    /// </summary>
    [Serializable]
    public class ExpressCompanyInfo
    {
        public string Company_Code { get; set; }
        public string Company_Name { get; set; }
        public string Input_Code { get; set; }
        public string Status { get; set; }
    }
}
