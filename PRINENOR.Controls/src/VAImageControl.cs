using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Core;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using DPI.Data;
using PRINENOR.Database;
using System.Threading;
using System.Windows.Threading;
using System.Reflection;
using Microsoft.Practices.Unity;

namespace PRINENOR.Controls
{
    public class VAImageControl : Image, IControl, IDisposable, ILocalizable
    {
        public bool _Visible = false;

        #region Instance Variables (4)

        /// <summary> Database object used for accessing the database
        /// </summary>
        public SQLDatabase Database { get; set; }
        /// <summary>
        /// Control Definition contains all the properties for this control on what needs be done.
        /// </summary>
        public ControlDefinition Definition { get; set; }
        /// <summary>
        /// Widget Controller that will persist the highlevel functionality and will be access from the display to send commands to the device
        /// </summary>
        public IWidgetController Controller { get; set; }
        /// <summary>
        /// The device with which we are communicating
        /// </summary>
        public IDevice Device { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Current state definition retrieved from the Definition.States
        /// </summary>
        public ImageDefinition CurrentStateDefinition
        {
            get { return (ImageDefinition)GetValue(CurrentStateDefinitionProperty); }
            set { SetValue(CurrentStateDefinitionProperty, value); }
        }

        /// <summary>
        /// Register Current state definition as a Dependency property
        /// So that we can use this property in the Data Binding
        /// Read about Dependency properties in MSDN
        /// </summary>
        public static readonly DependencyProperty CurrentStateDefinitionProperty
                = DependencyProperty.Register("CurrentStateDefinition", typeof(ImageDefinition), typeof(VAImageControl), new UIPropertyMetadata());

        #endregion Instance Variables

        #region Public Methods (6)

        /// <summary>
        /// Constructor
        /// </summary>

        public VAImageControl()
        {
        }

        public bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;

                // Invoke is synchronous, so the setter can be called from any thread and returns
                // only once Visibility has been applied on the UI thread. It needs
                // Application.Current to be non-null.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    try
                    {
                        Visibility = _Visible ? Visibility.Visible : Visibility.Collapsed;
                    }
                    catch (InvalidOperationException ex)
                    {
                        Log.ErrorException("InvalidOperationException::: VAImageControl:: UpdateConfigurationControls() :: Exception is raised. :: " + ex.StackTrace, ex);
                    }
                    catch (Exception ex)
                    {
                        Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised" + ex.StackTrace, ex);
                    }
                }));
            }
        }

        /// <summary>
        /// Initializes the device control object
        /// </summary>
        public void Initialize()
        {
            // If Definition is not an ImageDefinition, the control is left untouched and Database
            // is never resolved.
            ImageDefinition imageDef = Definition as ImageDefinition;
            if (null == imageDef)
            {
                return;
            }

            // Device must be a DPIBase, or this cast throws. Database has to be resolved before
            // GetImageSource, which reads the Tag row through it.
            Database = ((DPIBase)Device).UnityContainer.Resolve<SQLDatabase>();
            Source = GetImageSource(imageDef.ImageSource);
            // This is a dependency property, so setting it updates any bindings to
            // CurrentStateDefinition.
            CurrentStateDefinition = imageDef;

            if (!string.IsNullOrWhiteSpace(imageDef.Margin))
            {
                // The expected format is "left,top,right,bottom", e.g. "5,0,5,10" gives
                // Thickness(5,0,5,10). Fewer than four parts throws. Each part is parsed with the
                // current culture's number format.
                string[] margins = imageDef.Margin.Split(',');
                Margin = new Thickness(Convert.ToDouble(margins[0]), Convert.ToDouble(margins[1]), Convert.ToDouble(margins[2]), Convert.ToDouble(margins[3]));
            }

            // A value of -1 means unset, so the control keeps its layout-driven size.
            if (imageDef.Height != -1)
            {
                imageDef.Height = imageDef.Height;
                Height = imageDef.Height;
            }

            if (imageDef.Width != -1)
            {
                imageDef.Width = imageDef.Width;
                Width = imageDef.Width;
            }

            // Values are lowercased first, so "Center" matches. A value not listed in the switch
            // leaves the current alignment unchanged.
            if (!string.IsNullOrEmpty(imageDef.Valign))
            {
                SetVerticalAlignment(imageDef.Valign.ToLower());
            }

            if (!string.IsNullOrEmpty(imageDef.Halign))
            {
                SetHorizontalAlignment(imageDef.Halign.ToLower());
            }

            // Bindings in the control resolve against the control itself, for example
            // CurrentStateDefinition.
            DataContext = this;
        }

        private void SetHorizontalAlignment(string hAlignment)
        {
            switch (hAlignment)
            {
                case "left":
                    HorizontalAlignment = HorizontalAlignment.Left;
                    break;

                case "right":
                    HorizontalAlignment = HorizontalAlignment.Right;
                    break;

                case "center":
                    HorizontalAlignment = HorizontalAlignment.Center;
                    break;

                case "stretch":
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    break;
            }
        }

        private void SetVerticalAlignment(string vAlignment)
        {
            switch (vAlignment)
            {
                case "top":
                    VerticalAlignment = VerticalAlignment.Top;
                    break;

                case "bottom":
                    VerticalAlignment = VerticalAlignment.Bottom;
                    break;

                case "center":
                    VerticalAlignment = VerticalAlignment.Center;
                    break;

                case "stretch":
                    VerticalAlignment = VerticalAlignment.Stretch;
                    break;
            }
        }

        private ImageSource GetImageSource(string imageSource)
        {
            System.Data.DataRow drRow = Database.GetRow("Tag", "Tag", Device.Identity.DeviceTag, "");
            // The icon stored in the row is used only when UseDefaultActuatorIcon is 1. A DBNull
            // CustomIconNumber passes the null test, and GetIconFromByteArray then returns null
            // for it because DBNull's string form is empty, so the default image is used.
            if (drRow != null && drRow["UseDefaultActuatorIcon"] != DBNull.Value && Convert.ToInt32(drRow["UseDefaultActuatorIcon"]) == 1 && drRow["CustomIconNumber"] != null)
            {
                ImageSource customIcon = GetIconFromByteArray(drRow["CustomIconNumber"]);
                if (customIcon != null)
                {
                    return customIcon;
                }
            }
            BitmapImage bImage = new BitmapImage();
            bImage.BeginInit();
            // A relative URI resolves against the application, so imageSource must be a path
            // relative to it.
            bImage.UriSource = new Uri(imageSource, UriKind.Relative);
            bImage.EndInit();
            return bImage;
        }

        public ImageSource GetIconFromByteArray(object imageData)
        {
            // Returns null, meaning no image, for null or an empty string form.
            if (imageData == null || string.IsNullOrEmpty(imageData.ToString()))
            {
                return null;
            }
            BitmapImage biImg = new BitmapImage();
            // Any value that is not a byte[] becomes null here, and the MemoryStream constructor
            // throws for it.
            using (MemoryStream ms = new MemoryStream(imageData as byte[]))
            {
                biImg.BeginInit();
                biImg.CacheOption = BitmapCacheOption.OnLoad;  // Image is loaded from memorystream and no streaming is done afterwards, so its ok to use in using statement
                biImg.StreamSource = ms;
                biImg.EndInit();
            }
            return biImg;
        }

        /// <summary>
        /// Closes the Device Control
        /// </summary>
        public void Close()
        {
            // Dispose sets Device to null, so Close must be called before Dispose.
            Device.RemoveControl(this);
        }

        public void OnCultureChanged(string culture)
        {
        }

        public void Reset(DPI.Data.DataItem dataItem)
        {
        }

        public void UpdateDataSetValue(object dataSetValue)
        {
        }

        /// <summary>
        /// Releases the references held by the control
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Public Methods

        #region Protected Methods (1)

        /// <summary>
        /// This gets called when the object is disposed.
        /// </summary>
        /// <param name="isDisposable">True when called from the Dispose function</param>
        private void Dispose(bool isDisposable)
        {
            // Only references are released here. The control itself is not removed from the
            // device.
            if (isDisposable)
            {
                Definition = null;
                CurrentStateDefinition = null;
                Device = null;
                Controller = null;
            }
        }

        #endregion Protected Methods
    }
}
