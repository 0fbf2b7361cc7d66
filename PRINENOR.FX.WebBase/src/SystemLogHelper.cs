/*
 * Process-wide logging helper. Pages share one lazily created instance, and each method passes a
 * key point and its content to the matching SystemLog level.
 */
using PRINENOR.FX.Log;

namespace PRINENOR.FX.WebBase
{
    public class SystemLogHelper
    {
        //静态对象SystemLogHelper变量
        private static SystemLogHelper uniqueInstance;

        /// <summary>
        /// SystemLogHelper的构造方法
        /// </summary>
        private SystemLogHelper() { }

        //线程同步对象
        private static readonly object locker = new object();

        //此类的实例化方法
        public static SystemLogHelper GetInstance()
        {
            // The check before taking the lock avoids locking once the instance exists. The check
            // inside the lock stops two threads that both saw null from each creating an instance.
            if (uniqueInstance == null)
            {
                lock (locker)
                {
                    if (uniqueInstance == null)
                    {
                        uniqueInstance = new SystemLogHelper();
                    }
                }
            }

            return uniqueInstance;
        }

        /// <summary>
        /// Debug, Info and Error have no state of their own and only forward both arguments to
        /// SystemLog.
        /// </summary>
        public void Debug(string keyPoint, string content)
        { 
            SystemLog.Debug(keyPoint,content);
        }

        public void Info(string keyPoint, string content)
        {
            SystemLog.Info(keyPoint, content);
        }

        public void Error(string keyPoint, string content)
        {
            SystemLog.Error(keyPoint, content);
        }
    }
}
