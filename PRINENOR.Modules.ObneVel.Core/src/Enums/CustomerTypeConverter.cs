/*
 * Parses a customer type string into CustomerType and returns the Chinese member or walk-in
 * customer label; null or empty input comes back unchanged, and a numeric value naming no member
 * is returned as given.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class CustomerTypeConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            CustomerType state = (CustomerType)Enum.Parse(typeof(CustomerType), value.ToString(), true);
            switch (state)
            {
                case CustomerType.Member:
                    return "会员";

                case CustomerType.FreeCustomer:
                    return "散客";

            }

            return value.ToString();
        }
    }
}
