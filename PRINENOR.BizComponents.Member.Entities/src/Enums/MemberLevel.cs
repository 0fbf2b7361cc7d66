namespace PRINENOR.BizComponents.Member.Entities.Enums
{
    /// <summary>
    /// Enums for member level settings.
    /// </summary>
    public class MemberLevel
    {
        /// <summary>
        /// 是否默认
        /// </summary>
        public enum IsDefault
        {
            /// <summary>
            /// 否
            /// </summary>
            No = 0,

            /// <summary>
            /// 是
            /// </summary>
            Yes = 1
        }

        /// <summary>
        /// Enabled is 1 and Disabled is 2, so 0 is not a named status.
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// 启用 (Enabled)
            /// </summary>
            Enabled = 1,

            /// <summary>
            /// 停用 (Disabled)
            /// </summary>
            Disabled = 2
        }
    }
}
