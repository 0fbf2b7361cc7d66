namespace Dalrora.UPMS.Components.User
{
    /// <summary>
    /// 用户账号状态（va_UPMS_Users.State）
    /// </summary>
    public enum UserAccountState
    {
        /// <summary>正常</summary>
        Active = 0,
        /// <summary>停用</summary>
        InActive = 1,
        /// <summary>冻结</summary>
        Freezed = 2
    }
}
