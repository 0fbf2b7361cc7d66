/*
 * Each JS-SDK interface is one bit of a long, so a caller combines them with |. GetSignPackage
 * then lists every set bit by name.
 */
using System;

namespace WeChatJsSdk.SdkCore
{
    /// <summary>
    /// 需要签名（wx.config 的 jsApiList）的微信 JS 接口，可按位组合
    /// </summary>
    [Flags]
    public enum JsApiEnum : long
    {
        /// <summary>
        /// GetSignPackage lowercases only the first letter of a member name, so the rest must match
        /// the interface name exactly.
        /// </summary>
        OnMenuShareTimeline = 1L << 0,
        OnMenuShareAppMessage = 1L << 1,
        OnMenuShareQQ = 1L << 2,
        OnMenuShareWeibo = 1L << 3,
        StartRecord = 1L << 4,
        StopRecord = 1L << 5,
        /// <summary>
        /// Reported to wx.config as onVoiceRecordEnd, not by this name.
        /// </summary>
        OnRecordEnd = 1L << 6,
        PlayVoice = 1L << 7,
        PauseVoice = 1L << 8,
        StopVoice = 1L << 9,
        OnVoicePlayEnd = 1L << 10,
        UploadVoice = 1L << 11,
        DownloadVoice = 1L << 12,
        ChooseImage = 1L << 13,
        PreviewImage = 1L << 14,
        UploadImage = 1L << 15,
        DownloadImage = 1L << 16,
        GetNetworkType = 1L << 17,
        OpenLocation = 1L << 18,
        GetLocation = 1L << 19,
        HideOptionMenu = 1L << 20,
        ShowOptionMenu = 1L << 21,
        HideMenuItems = 1L << 22,
        ShowMenuItems = 1L << 23,
        HideAllNonBaseMenuItem = 1L << 24,
        ShowAllNonBaseMenuItem = 1L << 25,
        CloseWindow = 1L << 26,
        ScanQRCode = 1L << 27,
        /// <summary>
        /// The highest bit is 28. All below is (1L &lt;&lt; 29) - 1, which is bits 0 to 28, so a
        /// member at bit 29 would fall outside All unless that shift grows too.
        /// </summary>
        ChooseWXPay = 1L << 28,

        /// <summary>以上全部接口</summary>
        All = (1L << 29) - 1,
        /// <summary>以上全部接口（同 All）</summary>
        AllApi = All
    }
}
