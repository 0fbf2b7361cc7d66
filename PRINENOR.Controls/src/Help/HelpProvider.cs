using System;
using System.Windows;
using DPI;
using System.Reflection;
using System.Threading;
using DPI.Application;

namespace PRINENOR.Controls.Help
{
    public static class HelpProvider
    {
        /// <summary>
        /// The help file path is read once from the application resources when the class is first
        /// used; if it is missing, ShowHelp does nothing.
        /// </summary>
        static HelpProvider()
        {
            //Getting the path from the style dictionary.
            _HelpDocumentPath =  Application.Current.TryFindResource(_HelpFilePath) as string;
        }
        /// <summary>
        /// The variable contains path of the help document
        /// </summary>
        private static readonly string _HelpDocumentPath;
        /// <summary>
        /// Holds the topic of the last keyword lookup; it is shared by all callers.
        /// </summary>
        private static string _HelpContentPath;

        //Store the resource Key defined in the application style dictionary.
        private const string _HelpFilePath = "HelpFilePath";

        /// <summary>
        /// Method to set the help key word and invokes the main help method to perform context sensitive help
        /// </summary>
        /// <param name="HelpKeyword">Contains help key value</param>
        public static void ShowHelp(string HelpKeyword)
        {
            try
            {
                // Any failure while opening help is logged and not passed on to the caller.
                if (!string.IsNullOrEmpty(_HelpDocumentPath))
                {
                    // When the keyword resolves to a resource, that topic is opened; otherwise the
                    // help file opens at its default page.
                    if (IsKeywordPresent(HelpKeyword))
                    {
                        System.Windows.Forms.Help.ShowHelp(null, App.GetAbsoultePath(_HelpDocumentPath),
                            System.Windows.Forms.HelpNavigator.Topic, _HelpContentPath);
                    }
                    else
                    {
                        System.Windows.Forms.Help.ShowHelp(null, App.GetAbsoultePath(_HelpDocumentPath));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." +
                    MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// This method compare the current readhelp key word in the style dictionary to display specified page.
        /// </summary>
        /// <param name="HelpKeyword">Contains help key value</param>
        /// <returns>true and false depending on the condition</returns>
        private static bool IsKeywordPresent(string HelpKeyword)
        {
            // Stores the topic path as a side effect; ShowHelp reads it right after this call, so
            // the two must stay in that order.
            _HelpContentPath = Application.Current.TryFindResource(HelpKeyword) as string;
            if (!string.IsNullOrEmpty(_HelpContentPath))
                return true;
            else
                return false;
        }
    }
}
