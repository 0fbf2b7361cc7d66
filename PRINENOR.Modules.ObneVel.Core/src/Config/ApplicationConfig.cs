/*
 * Holds fixed application settings, a resource folder path and a thumbnail width and height, in
 * static fields that the static constructor fills through Load before first use; the getters only
 * read those fields.
 */
namespace PRINENOR.Modules.ObneVel.Core.Config
{
    /// <summary>
    /// 应用程序配置
    /// </summary>
    public class ApplicationConfig
    {
        static bool isLoaded = false;

        /// <summary>
        /// The runtime runs this once before the first access to the class, so the getters always
        /// see loaded values; Load is public and can be called again, which reassigns the same
        /// constants.
        /// </summary>
        static ApplicationConfig()
        {
            if (isLoaded == false)
            {
                Load();
            }   
        }

        /// <summary>
        /// 加载应用程序配置信息
        /// </summary>
        public static void Load()
        {
            //资源——公告——内容资源文件夹
            ApplicationConfig._Resource_Announcement_ContentResources_Folder = "/Resources/Announcement/ContentResources";
            //适合的缩图片缩图宽度
            ApplicationConfig._Fitting_Thumpic_With = 128;
            //适合的缩图片缩图高度
            ApplicationConfig._Fitting_Thumpic_Height = 100;

            isLoaded = true;
        }

        static string _Resource_Announcement_ContentResources_Folder;
        public static string Resource_Announcement_ContentResources_Folder
        {
            get { return ApplicationConfig._Resource_Announcement_ContentResources_Folder; }
        }

        static int _Fitting_Thumpic_With;
        /// <summary>
        /// 适合的缩图片缩图宽度
        /// </summary>
        public static int Fitting_Thumpic_With
        {
            get { return ApplicationConfig._Fitting_Thumpic_With; }
        }

        static int _Fitting_Thumpic_Height;
        /// <summary>
        /// 适合的缩图片缩图高度
        /// </summary>
        public static int Fitting_Thumpic_Height
        {
            get { return ApplicationConfig._Fitting_Thumpic_Height; }
        }
    }
}
