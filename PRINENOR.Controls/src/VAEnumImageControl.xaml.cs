/*
 * Shows a status image picked by the current value of a bound data item, and sends button clicks
 * to the controller as events or operations. Initialize binds the item, sizes the one shared
 * Image, shows the default state's picture and subscribes to PropertyChanged. Each Value change is
 * queued to the UI thread, where the matching ImageDefinition child sets the picture and
 * navigation tag, and the unit item decides whether btnUnitValue is enabled. Dispose removes the
 * PropertyChanged and Click handlers and releases the image.
 */
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VAEnumImageControl.xaml
    /// </summary>
    public partial class VAEnumImageControl : SOLRELIO.Controls.DataControl
    {
        private System.Windows.Controls.Image _Image = new System.Windows.Controls.Image();

        /// <summary>
        /// Constructor
        /// </summary>
        public VAEnumImageControl()
        {
            InitializeComponent();

            // Every instance gets this fixed width; Initialize can set only the height from the
            // definition.
            _Image.Width = 24;
            _Image.Margin = new Thickness(1);
        }

        #region Control Members

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            try
            {
                ImageStateDefinition imageStateDefinition = Definition as ImageStateDefinition;
                // Without an ImageStateDefinition that names a Type, the control stays empty: no
                // data item, no image and no subscription.
                if (imageStateDefinition == null || imageStateDefinition.Type == null)
                {
                    return;
                }

                // SetDataItem runs before base.Initialize. If DataItem is still null afterwards,
                // the method returns before PropertyChanged is subscribed, so the image stays
                // blank and never updates.
                SetDataItem(Definition.DataItem);

                base.Initialize();

                if (DataItem == null)
                {
                    return;
                }
                // -1 marks an unset height and leaves the Image's height to layout.
                if ((imageStateDefinition as ImageStateDefinition).Height != -1)
                {
                    _Image.Height = (imageStateDefinition as ImageStateDefinition).Height;
                }
                if (!string.IsNullOrWhiteSpace(imageStateDefinition.Margin))
                {
                    // Margin is "left,top,right,bottom" with empty entries dropped, so "2,0,2,0"
                    // gives Thickness(2,0,2,0); fewer than four numbers throw, and the catch below
                    // logs it.
                    string[] thickness = imageStateDefinition.Margin.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    this.Margin = new Thickness(Convert.ToDouble(thickness[0]), Convert.ToDouble(thickness[1]), Convert.ToDouble(thickness[2]), Convert.ToDouble(thickness[3]));
                }
                if (!(string.IsNullOrEmpty(imageStateDefinition.DefaultState)) && imageStateDefinition.Children != null && imageStateDefinition.Children.Count > 0)
                {
                    // The first ImageDefinition child whose Value equals DefaultState supplies the
                    // picture shown before any value arrives; with no match or an empty
                    // ImageSource the image starts without a source.
                    ImageDefinition imageDefinition = imageStateDefinition.Children.Where(s => (s is ImageDefinition) && (s as ImageDefinition).Value == imageStateDefinition.DefaultState).FirstOrDefault() as ImageDefinition;
                    if (imageDefinition != null && !string.IsNullOrEmpty(imageDefinition.ImageSource))
                    {
                        _Image.Source = GetImageSource(imageDefinition.ImageSource);
                    }
                }
                imgStatus.Content = _Image;
                DataItem.PropertyChanged += new PropertyChangedEventHandler(OnDataItemPropertyChanged);
                this.DataContext = this;
            }
            catch (Exception exc)
            {
                SOLRELIO.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + '.'
                        + MethodBase.GetCurrentMethod().DeclaringType.Name + '.'
                        + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exc.Message, exc);
            }
        }

        private ImageSource GetImageSource(string imageSource)
        {
            // The path must form a relative URI, and a string that forms an absolute URI throws
            // here; UriSource is set between BeginInit and EndInit, as BitmapImage requires.
            var bmi = new BitmapImage();
            bmi.BeginInit();
            bmi.UriSource = new System.Uri(imageSource, UriKind.Relative);
            bmi.EndInit();
            return bmi;
        }

        /// <summary>
        /// Close
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// On Culture changed
        /// </summary>
        /// <param name="culture"></param>
        public override void OnCultureChanged(string culture)
        {
            ApplyLabels();
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                ImageStateDefinition imageStateDefinition = Definition as ImageStateDefinition;
                if (imageStateDefinition == null || Device == null || Controller == null)
                {
                    return;
                }

                // Commands are only sent while the device reports CommState.Monitoring and its
                // DeviceUI has data monitoring on; otherwise a localized error box is built from
                // resource keys.
                if (Device.GetCommunicationStatus() != CommState.Monitoring || !(Device as DeviceUI).IsDataMonitoring)
                {
                    VAMessageBox.Show(Device.ResourceProvider, "res_NotMonitor", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }

                if (Device != null && Controller != null)
                {
                    // ActionType is compared case-sensitively: "Event" runs ExecuteEvent,
                    // "Operation" runs ExecuteOperation, and any other value does nothing.
                    if (imageStateDefinition.ActionType.Equals("Event"))
                        Controller.ExecuteEvent(imageStateDefinition);
                    else if (imageStateDefinition.ActionType.Equals("Operation"))
                        Controller.ExecuteOperation(imageStateDefinition);
                }
            }
            catch (Exception exc)
            {
                SOLRELIO.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + '.'
                        + MethodBase.GetCurrentMethod().DeclaringType.Name + '.'
                        + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exc.Message, exc);
            }
        }

        private void OnDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // The work runs later on the UI thread through the dispatcher; the try around it
                // covers only the queuing, not the lambda.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (DataItem != null && DataItem.Value != null && Definition.Children != null)
                    {
                        if (e.PropertyName.Equals("Value"))
                        {
                            // The item's value is matched by its string form: a Value of 2 selects
                            // the child whose Value is "2"; with no match the image and button
                            // keep their previous state.
                            ImageDefinition imagedef = Definition.Children.Where(ID => (ID is ImageDefinition) && (ID as ImageDefinition).Value == DataItem.Value.ToString()).FirstOrDefault() as ImageDefinition;
                            // Dispose sets _Image to null, and an update may still be waiting in
                            // the queue at that point.
                            if (_Image != null && imagedef != null)
                            {
                                _Image.Source = GetImageSource(imagedef.ImageSource);
                                Tag = imagedef.NavigationEvent;

                                // Each accepted case enables the button and returns; every other
                                // case falls through and disables it.
                                if (UnitDataItem != null && UnitDataItem.Value != null)
                                {
                                    // On Fieldbus devices, a unit item whose Text is "Host
                                    // Control" enables the button for values "0" and "1"; other
                                    // values go on to the next check.
                                    if ((Device.Identity.ProtocolType == "Fieldbus") && UnitDataItem.Text.Equals("Host Control"))
                                    {
                                        if ((DataItem.Value.ToString().Equals("0") || DataItem.Value.ToString().Equals("1")))
                                        {
                                            btnUnitValue.IsEnabled = true;
                                            return;
                                        }
                                    }
                                    // When the unit item's value equals the definition's Value,
                                    // values "1" to "5" enable the button; for example, "3"
                                    // enables it and "6" disables it.
                                    if (UnitDataItem.Value.ToString() == Definition.Value)
                                    {
                                        if (DataItem.Value.ToString().Equals("1") || DataItem.Value.ToString().Equals("2")
                                        || DataItem.Value.ToString().Equals("3") || DataItem.Value.ToString().Equals("4")
                                        || DataItem.Value.ToString().Equals("5"))
                                        {
                                            btnUnitValue.IsEnabled = true;
                                            return;
                                        }
                                    }
                                    btnUnitValue.IsEnabled = false;
                                }
                                else if (UnitDataItem != null)
                                {
                                    // A unit item without a value is logged, and the button keeps
                                    // its previous state.
                                    if (UnitDataItem.Value == null)
                                    {
                                        SOLRELIO.Log.Error(string.Format("Enum value not found for {0}", UnitDataItem.Name));
                                    }
                                }
                            }
                        }
                    }
                }));
            }
            catch (Exception exc)
            {
                SOLRELIO.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + '.'
                        + MethodBase.GetCurrentMethod().DeclaringType.Name + '.'
                        + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exc.Message, exc);
            }

        }

        #endregion

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The handler is removed before the item is disposed; a new delegate for the same
                // method and target compares equal, so the removal matches.
                if (DataItem != null)
                {
                    DataItem.PropertyChanged -= new PropertyChangedEventHandler(OnDataItemPropertyChanged);
                    DataItem.Dispose();
                }
                if (imgStatus != null)
                {
                    this.imgStatus.Dispose();
                    this.imgStatus = null;
                }
                _Image = null;

                this.btnUnitValue.Click -= new System.Windows.RoutedEventHandler(this.OnClick);
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
