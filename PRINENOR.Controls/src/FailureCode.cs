namespace PRINENOR.Controls
{
    /// <summary>
    /// MPA Profile Failure Codes
    /// </summary>
    public static class FailureCode
    {
        /// <summary>
        /// Torque Stroke with First Failure code
        /// </summary>
        public const int FirstStroke = 0xB;

        /// <summary>
        /// Torque stroke with MID Failure Code
        /// </summary>
        public const int MidStroke = 0xC;

        /// <summary>
        /// Torque stroke with Second Failure Code
        /// </summary>
        public const int SecondStroke = 0xD;
    }
}
