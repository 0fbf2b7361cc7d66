/*
 * Shows modal message dialogs from any thread and returns the button the user picked as a
 * MessageBoxResult. Each public method marshals its work onto the WPF application dispatcher with
 * a synchronous Invoke, so the caller blocks until the dialog has been dismissed. Most of them
 * first close every open VAProgressWindow through KillProgressBar, so that no progress window is
 * left open under the dialog. Each method then builds a fresh VACustomMessageBox or
 * VACustomMessageBoxWithOutClose, chosen by isWindowCloseReq, and hands the text, title and icon
 * to that box.
 */
using DPI.Localization;
using System;
using System.Windows;
using System.Windows.Threading;
using PRINENOR.Controls;

namespace PRINENOR.Controls
{
    public static class VAMessageBox
    {
        /// <summary>
        /// Asks a Yes/No question after closing any progress windows. overrideReadOnly is accepted
        /// but is not read in this method. With isWindowCloseReq false, the dialog comes from the
        /// variant without close; otherwise it comes from the closable box.
        /// </summary>
        public static MessageBoxResult Show_YesNo(IResourceProvider resourceProvider, string messageText, string title, MessageIcon iconName = MessageIcon.None, bool isWindowCloseReq = true, bool overrideReadOnly = false)
        {
            // This starting value is returned only if the dispatched action does not assign a
            // result, for instance when the dialog call throws before the assignment.
            MessageBoxResult messageBoxResult = MessageBoxResult.Yes;

            // Invoke is synchronous, so the lambda has finished and messageBoxResult has been
            // written before the return below. When the caller is already on the UI thread, the
            // dispatcher runs the lambda directly.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Runs on the UI thread because it walks and closes application windows, which WPF
                // only allows from the dispatcher thread.
                KillProgressBar();

                // true selects the closable dialog class and false selects the class without
                // close. Both expose the same Show_* methods.
                if (isWindowCloseReq == true)
                {
                    VACustomMessageBox customMsgBox = new VACustomMessageBox(resourceProvider);
                    messageBoxResult = customMsgBox.Show_YesNo(messageText, title, iconName);
                }
                else
                {
                    VACustomMessageBoxWithOutClose customMsgBox = new VACustomMessageBoxWithOutClose(resourceProvider);
                    messageBoxResult = customMsgBox.Show_YesNo(messageText, title, iconName);
                }
            }));

            return messageBoxResult;
        }

        /// <summary>
        /// Same Yes/No dialog as Show_YesNo, but KillProgressBar is not called, so any open
        /// VAProgressWindow stays up while the question is shown.
        /// </summary>
        public static MessageBoxResult Show_YesNoWithProgress(IResourceProvider resourceProvider, string messageText, string title, MessageIcon iconName = MessageIcon.None, bool isWindowCloseReq = true)
        {
            MessageBoxResult messageBoxResult = MessageBoxResult.Yes;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (isWindowCloseReq == true)
                {
                    VACustomMessageBox customMsgBox = new VACustomMessageBox(resourceProvider);
                    messageBoxResult = customMsgBox.Show_YesNo(messageText, title, iconName);
                }
                else
                {
                    VACustomMessageBoxWithOutClose customMsgBox = new VACustomMessageBoxWithOutClose(resourceProvider);
                    messageBoxResult = customMsgBox.Show_YesNo(messageText, title, iconName);
                }
            }));

            return messageBoxResult;
        }

        /// <summary>
        /// Starts from MessageBoxResult.OK and returns whatever the OK/Cancel dialog reports once
        /// the user dismisses it.
        /// </summary>
        public static MessageBoxResult Show_OkCancel(IResourceProvider resourceProvider, string messageText, string title, MessageIcon iconName = MessageIcon.None, bool isWindowCloseReq = true)
        {
            MessageBoxResult messageBoxResult = MessageBoxResult.OK;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                KillProgressBar();

                if (isWindowCloseReq == true)
                {
                    VACustomMessageBox customMsgBox = new VACustomMessageBox(resourceProvider);
                    messageBoxResult = customMsgBox.Show_OkCancel(messageText, title, iconName);
                }
                else
                {
                    VACustomMessageBoxWithOutClose customMsgBox = new VACustomMessageBoxWithOutClose(resourceProvider);
                    messageBoxResult = customMsgBox.Show_OkCancel(messageText, title, iconName);
                }
            }));

            return messageBoxResult;
        }

        /// <summary>
        /// The dialog method depends on the branch: the closable path calls Show_YesNo and the path
        /// without close calls Show_YesNoHelp.
        /// </summary>
        public static MessageBoxResult Show_YesNoHelp(IResourceProvider resourceProvider, string messageText, string title, MessageIcon iconName = MessageIcon.None, bool isWindowCloseReq = true)
        {
            MessageBoxResult messageBoxResult = MessageBoxResult.Yes;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                KillProgressBar();

                if (isWindowCloseReq == true)
                {
                    VACustomMessageBox customMsgBox = new VACustomMessageBox(resourceProvider);
                    messageBoxResult = customMsgBox.Show_YesNo(messageText, title, iconName);
                }
                else
                {
                    VACustomMessageBoxWithOutClose customMsgBox = new VACustomMessageBoxWithOutClose(resourceProvider);
                    messageBoxResult = customMsgBox.Show_YesNoHelp(messageText, title, iconName);
                }
            }));

            return messageBoxResult;
        }

        /// <summary>
        /// Overload taking two message texts. The closable path forwards both texts to the two-text
        /// Show_YesNo, and the path without close passes messageText1 and the title to
        /// Show_YesNoHelp.
        /// </summary>
        public static MessageBoxResult Show_YesNoHelp(IResourceProvider resourceProvider, string messageText1, string messageText2, string title, MessageIcon iconName = MessageIcon.None, bool isWindowCloseReq = true)
        {
            MessageBoxResult messageBoxResult = MessageBoxResult.Yes;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                KillProgressBar();

                if (isWindowCloseReq == true)
                {
                    VACustomMessageBox customMsgBox = new VACustomMessageBox(resourceProvider);
                    messageBoxResult = customMsgBox.Show_YesNo(messageText1, messageText2, title, iconName);
                }
                else
                {
                    VACustomMessageBoxWithOutClose customMsgBox = new VACustomMessageBoxWithOutClose(resourceProvider);
                    messageBoxResult = customMsgBox.Show_YesNoHelp(messageText1, title, iconName);
                }
            }));

            return messageBoxResult;
        }

        /// <summary>
        /// Shows a plain informational dialog. The result starts as OK, and overrideReadOnly is not
        /// read here.
        /// </summary>
        public static MessageBoxResult Show(IResourceProvider resourceProvider, string messageText, string title, MessageIcon iconName = MessageIcon.None, bool isWindowCloseReq = true, bool overrideReadOnly = false)
        {
            MessageBoxResult messageBoxResult = MessageBoxResult.OK;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                KillProgressBar();

                if (isWindowCloseReq == true)
                {
                    VACustomMessageBox customMsgBox = new VACustomMessageBox(resourceProvider);
                    messageBoxResult = customMsgBox.Show(messageText, title, iconName);
                }
                else
                {
                    VACustomMessageBoxWithOutClose customMsgBox = new VACustomMessageBoxWithOutClose(resourceProvider);
                    messageBoxResult = customMsgBox.Show(messageText, title, iconName);
                }
            }));

            return messageBoxResult;
        }

        /// <summary>
        /// The closable path calls Show_Ok and the path without close calls Show_OkHelp, so the
        /// buttons offered depend on isWindowCloseReq.
        /// </summary>
        public static MessageBoxResult Show_OkHelp(IResourceProvider resourceProvider, string messageText, string title, MessageIcon iconName = MessageIcon.None, bool isWindowCloseReq = true)
        {
            MessageBoxResult messageBoxResult = MessageBoxResult.OK;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                KillProgressBar();

                if (isWindowCloseReq == true)
                {
                    VACustomMessageBox customMsgBox = new VACustomMessageBox(resourceProvider);
                    messageBoxResult = customMsgBox.Show_Ok(messageText, title, iconName);
                }
                else
                {
                    VACustomMessageBoxWithOutClose customMsgBox = new VACustomMessageBoxWithOutClose(resourceProvider);
                    messageBoxResult = customMsgBox.Show_OkHelp(messageText, title, iconName);
                }
            }));

            return messageBoxResult;
        }

        /// <summary>
        /// The result starts as OK rather than Retry or Cancel, so OK is what comes back if the
        /// dispatched call does not assign a value.
        /// </summary>
        public static MessageBoxResult Show_RetryCancel(IResourceProvider resourceProvider, string messageText, string title, MessageIcon iconName = MessageIcon.None, bool isWindowCloseReq = true)
        {
            MessageBoxResult messageBoxResult = MessageBoxResult.OK;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                KillProgressBar();

                if (isWindowCloseReq == true)
                {
                    VACustomMessageBox customMsgBox = new VACustomMessageBox(resourceProvider);
                    messageBoxResult = customMsgBox.Show_RetryCancel(messageText, title, iconName);
                }
                else
                {
                    VACustomMessageBoxWithOutClose customMsgBox = new VACustomMessageBoxWithOutClose(resourceProvider);
                    messageBoxResult = customMsgBox.Show_RetryCancel(messageText, title, iconName);
                }
            }));

            return messageBoxResult;
        }

        /// <summary>
        /// isWindowCloseReq and overrideReadOnly are both accepted but neither is read.
        /// </summary>
        public static MessageBoxResult Show_YesNoCancel(IResourceProvider resourceProvider, string messageText, string title, MessageIcon iconName = MessageIcon.None, bool isWindowCloseReq = true, bool overrideReadOnly = false)
        {
            MessageBoxResult messageBoxResult = MessageBoxResult.OK;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                KillProgressBar();

                // The closable box is used whatever isWindowCloseReq says, as the variant
                // without close offers no Yes/No/Cancel dialog.
                VACustomMessageBox customMsgBox = new VACustomMessageBox(resourceProvider);
                messageBoxResult = customMsgBox.Show_YesNoCancel(messageText, title, iconName);
            }));

            return messageBoxResult;
        }

        /// <summary>
        /// Follows the same pattern as Show_RetryCancel, with the three-button Abort/Retry/Ignore
        /// dialog.
        /// </summary>
        public static MessageBoxResult Show_AbortRetryIgnore(IResourceProvider resourceProvider, string messageText, string title, MessageIcon iconName = MessageIcon.None, bool isWindowCloseReq = true)
        {
            MessageBoxResult messageBoxResult = MessageBoxResult.OK;

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                KillProgressBar();

                if (isWindowCloseReq == true)
                {
                    VACustomMessageBox customMsgBox = new VACustomMessageBox(resourceProvider);
                    messageBoxResult = customMsgBox.Show_AbortRetryIgnore(messageText, title, iconName);
                }
                else
                {
                    VACustomMessageBoxWithOutClose customMsgBox = new VACustomMessageBoxWithOutClose(resourceProvider);
                    messageBoxResult = customMsgBox.Show_AbortRetryIgnore(messageText, title, iconName);
                }
            }));

            return messageBoxResult;
        }

        /// <summary>
        /// Finds every open window of type VAProgressWindow and both disposes and closes it. All
        /// other windows are left alone.
        /// </summary>
        private static void KillProgressBar()
        {
            // Returns quietly when there is no running WPF application or no window collection, so
            // callers need no guard of their own.
            if (Application.Current == null || Application.Current.Windows == null)
                return;

            foreach (Window window in Application.Current.Windows)
            {
                // The cast goes through as, but the is test on the same line means the cast cannot
                // yield null here. Dispose runs before Close, letting the progress window release
                // its own resources before it is removed from the screen.
                if (window != null && window is VAProgressWindow)
                {
                    (window as VAProgressWindow).Dispose();
                    (window as VAProgressWindow).Close();
                }
            }
        }
    }
}
