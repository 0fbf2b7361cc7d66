using System.Security.Cryptography;
using System.Web;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Model;

namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.SDK
{
    /// <summary>
    /// 请求消息内容类型
    /// </summary>
    enum EBodyType:uint
    {
        /// <summary>
        /// XML类型
        /// </summary>
        EType_XML = 0,
        /// <summary>
        /// JSON类型
        /// </summary>
        EType_JSON
    };   
}
