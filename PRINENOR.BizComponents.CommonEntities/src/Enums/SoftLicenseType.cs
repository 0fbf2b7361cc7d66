/*
 * Maps the license type codes "1" and "2" to their Chinese display labels through
 * GetLicenseTypeName; any other code, null included, gives an empty string.
 */
namespace PRINENOR.BizComponents.CommonEntities.Enums
{
    public class SoftLicenseType
    {
        public const string Released = "2";
        public const string Trial = "1";

        /// <summary>
        /// 获取指定授权类型值的名称
        /// </summary>
        /// <param name="licenseType">授权类型值</param>
        /// <returns></returns>
        public static string GetLicenseTypeName(string licenseType)
        {
            // The match is exact, so " 1" or "01" matches no case.
            switch (licenseType)
            {
                case Trial:
                    return "体验版";
                case Released:
                    return "正式版";
            }
            return "";
        }
    }
}
