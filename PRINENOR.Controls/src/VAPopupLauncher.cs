/*
 * Shows a device widget, looked up by name in the device configuration, as a popup window owned by
 * a current application window, and keeps its title localized. Launch registers the window in
 * _PopupDictionary under the widget name, so a second Launch for that name activates the existing
 * window instead of loading the definition again. WindowClosed removes that entry. Closing asks
 * for confirmation through ReadyToClose and closes the hosted widget. CloseWindow adds its own
 * prompt and decides whether ReadyToClose prompts. A disconnect event from the aggregator stops
 * the hosted dynamic widget's subscriptions, and Dispose detaches both handlers and clears the
 * dictionary.
 */
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.UserControls;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls
{
    public class VAPopupLauncher : DeviceWidgetWindow, IWidgetLauncher, IDisposable
    {
        private IEventAggregator _EventAggregator;
        private UpdateControlEvent _UpdateControlEvent;
        /// <summary>
        /// Maps a widget name to the window showing it. Launch adds this instance, and WindowClosed
        /// removes whichever entry holds the closing window.
        /// </summary>
        private Dictionary<string, DeviceWidgetWindow> _PopupDictionary;
        /// <summary>
        /// When false, ReadyToClose skips the close-description prompt. Only CloseWindow changes
        /// it.
        /// </summary>
        private bool _ShowMessage = true;

        public VAPopupLauncher(IDPIContainer unityContainer, DeviceUI device) : base(unityContainer)
        {
            _PopupDictionary = new Dictionary<string, DeviceWidgetWindow>();
            Device = device;
            Owner = GetOwner();
            // Assigns false to ShowInTaskbar and stores the negation of that assignment, true, in
            // Tag.
            Tag = !(ShowInTaskbar = false);
            // Each link of the chain (container, aggregator, event) is resolved only if the
            // previous one was found. A missing container therefore leaves the window without the
            // disconnect handling in UpdateEvent.
            if (UnityContainer != null)
            {
                _EventAggregator = UnityContainer.Resolve<IEventAggregator>();
            }
            if (_EventAggregator != null)
            {
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            }
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe(UpdateEvent);
            }
        }

        public void Launch(string widgetName)
        {
            try
            {
                if (string.IsNullOrEmpty(widgetName) || Device == null || Device.DeviceConfiguration == null)
                {
                    return;
                }
                // A window is already registered under this name, so it is brought to the front
                // instead of being set up again.
                if (_PopupDictionary.ContainsKey(widgetName))
                {
                    var device = _PopupDictionary[widgetName];
                    device?.Activate();
                    return;
                }
                WidgetDefinition = Device.DeviceConfiguration.GetWidgetDefinition(widgetName);
                if (WidgetDefinition == null || Device.ResourceProvider == null)
                {
                    return;
                }
                // Zero or negative sizes from the definition leave the window's minimum size
                // unchanged.
                if (WidgetDefinition.Width > 0)
                {
                    this.MinWidth = WidgetDefinition.Width;
                }
                if (WidgetDefinition.Height > 0)
                {
                    this.MinHeight = WidgetDefinition.Height;
                }

                // The title is localized from the definition's Label. OnLanguageChanged re-reads
                // it whenever the provider's language changes.
                Device.ResourceProvider.LanguageChanged += OnLanguageChanged;
                Title = Device.ResourceProvider.GetString(WidgetDefinition.Label);
                // Registered before showing, so a Launch for the same name finds this window while
                // it is open, including while ShowDialog blocks.
                _PopupDictionary[widgetName] = this;

                if (WidgetDefinition.CanSubscribe)
                {
                    // Widgets that subscribe to data set the device's communication status to 0
                    // before the window opens.
                    Device.SetCommunicationStatus(0);
                }
                if (WidgetDefinition.IsModalDialog)
                {
                    ShowDialog();
                }
                else
                {
                    Show();
                }
            }
            catch (Exception exception)
            {
                // Failures are logged under assembly.Class.Method and not rethrown to the caller.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }

        public void Remove(string widgetName)
        {

        }

        public void RemoveAll()
        {

        }

        /// <summary>
        /// Asks the user to confirm leaving. Only on Yes is the window closed, followed by an
        /// information message. showMessage is stored first so that ReadyToClose, consulted in
        /// WindowClosing, skips its own prompt when false.
        /// </summary>
        public void CloseWindow(bool showMessage)
        {
            _ShowMessage = showMessage;
            var messageBoxResult = VAMessageBox.Show_YesNo(Device.ResourceProvider, "res_CalibrationexitMessage", "res_ApplicationTitle", MessageIcon.QuestionIcon, true);
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                Close();
                VAMessageBox.Show_OkHelp(Device.ResourceProvider, "res_CalibrationMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
        }

        /// <summary>
        /// Returns Yes without asking unless the definition has a CloseDescription and _ShowMessage
        /// is true. In that case the localized description is shown in a Yes/No box and the user's
        /// answer is returned.
        /// </summary>
        private MessageBoxResult ReadyToClose()
        {
            var messageBoxResult = MessageBoxResult.Yes;
            if (WidgetDefinition != null && !string.IsNullOrEmpty(WidgetDefinition.CloseDescription) && _ShowMessage)
            {
                var content = Device.ResourceProvider.GetString(WidgetDefinition.CloseDescription);
                messageBoxResult = VAMessageBox.Show_YesNo(Device.ResourceProvider, content, "res_ApplicationTitle", MessageIcon.QuestionIcon, true);
            }
            return messageBoxResult;
        }

        private Window GetOwner()
        {
            Window result = null;

            try
            {
                // With more than two windows, scans from the last-opened window backwards for the
                // first loaded one that is not a progress, protocol or dock/undock window, and
                // returns null if none matches. Otherwise the first window is used. An empty
                // collection throws on the index, and that exception is logged before null is
                // returned.
                if (Application.Current.Windows.Count > 2)
                {
                    for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        var current = Application.Current.Windows[i];
                        if (current != null && current as VAProgressWindow == null && current as LiveCommunicationProtocolView == null
                            && current.IsLoaded == true && current as DockUndockWindow == null)
                        {
                            return current;
                        }
                    }
                }
                else
                {
                    result = Application.Current.Windows[0];
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception captured while setting window properties", exception);
            }
            return result;
        }

        private void OnLanguageChanged(string culture)
        {
            if (Device != null && Device.ResourceProvider != null)
            {
                Title = Device.ResourceProvider.GetString(WidgetDefinition.Label);
            }
        }

        public override void WindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // An already closed window has nothing to confirm.
                if (IsClosed)
                {
                    return;
                }
                // Yes lets the close proceed after first closing the widget hosted by the window
                // registered under this definition's name. Any other answer cancels the close. If
                // an exception is thrown here, it is logged and e.Cancel keeps its incoming value.
                var messageBoxResult = ReadyToClose();
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    var launcher = _PopupDictionary[WidgetDefinition.Name] as VAPopupLauncher;
                    if (launcher != null && launcher._Widget != null)
                    {
                        launcher._Widget.Close();
                    }
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }

        public override void WindowClosed(object sender, EventArgs e)
        {
            string name = null;

            try
            {
                if (_PopupDictionary != null)
                {
                    // Matches the closing sender by reference. The entry is removed only after the
                    // loop breaks, so the dictionary is not modified during enumeration.
                    foreach (KeyValuePair<string, DeviceWidgetWindow> keyValuePair in _PopupDictionary)
                    {
                        if (keyValuePair.Value == sender)
                        {
                            name = keyValuePair.Key;
                            break;
                        }
                    }
                }
                if (name != null && _PopupDictionary.ContainsKey(name))
                {
                    _PopupDictionary.Remove(name);
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }

        public void UpdateEvent(WidgetInfo widgetInfo)
        {
            if (widgetInfo != null)
            {
                // Handles only a disconnect notification whose ObjectInfo is still empty. Setting
                // ObjectInfo to "Done" marks the same WidgetInfo as handled for any other handler
                // that checks this field.
                if (widgetInfo.EventName == "OnDeviceDisconnectUpdateEvent" && string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                {
                    var dynamicWidget = _Widget as DynamicWidget;
                    // Applies only when the hosted widget is a DynamicWidget with a controller and
                    // a definition, and this popup's definition subscribes. IsSubscribable is
                    // cleared first, then subscriptions are dropped and pending requests are
                    // cancelled.
                    if (dynamicWidget != null && dynamicWidget.Controller != null && dynamicWidget.Definition != null && WidgetDefinition.CanSubscribe == true)
                    {
                        dynamicWidget.Controller.IsSubscribable = false;
                        dynamicWidget.Controller.UnSubscribe();
                        dynamicWidget.Controller.CancelRequests();
                        widgetInfo.ObjectInfo = "Done";
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the language and update-event handlers so the disposed window is no longer
        /// called back. It then clears the dictionary before the base disposal runs.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (Device != null && Device.ResourceProvider != null)
                {
                    Device.ResourceProvider.LanguageChanged -= this.OnLanguageChanged;
                }

                if (_UpdateControlEvent != null)
                {
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }
                if (_PopupDictionary != null)
                {
                    _PopupDictionary.Clear();
                    _PopupDictionary = null;
                }
                _EventAggregator = null;
            }
            base.Dispose(isDisposable);
        }

        IDPIContainer IWidgetLauncher.UnityContainer { get => UnityContainer; set => UnityContainer = value; }
        DPI.Network.IDevice IWidgetLauncher.Device { get => Device; set => Device = value; }
    }
}
