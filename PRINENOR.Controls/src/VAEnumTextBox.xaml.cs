/*
 * Shows a data item's value as enum text in a text box styled from a control definition.
 * Initialize reads Definition, so Definition must be set before it runs. Initialize applies the
 * definition's styling, binds the control to itself and subscribes to the data item's property
 * changes. Each change is marshalled to the UI thread, where EnumText is recomputed. Dispose
 * removes that subscription and disposes the data item.
 */
namespace PRINENOR.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using DPI.Controls;
    using DPI.Data;

    /// <summary>
    /// Interaction logic for VAEnumTextBox.xaml
    /// </summary>
    public partial class VAEnumTextBox : DataControl
    {
        #region [Constructors]
        public VAEnumTextBox()
        {
            this.InitializeComponent();
        }
        #endregion

        #region [Public Properties]

        /// <summary>
        /// Gets or sets the enabled state of the control.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return this.IsEnabled;
            }

            set
            {
                this.IsEnabled = value;
                this.IsEnabled = true;
            }
        }
        #endregion

        #region [Public Member Functions]

        /// <summary>
        /// To handle controls on culture change.
        /// </summary>
        /// <param name="culture"></param>
        public override void OnCultureChanged(string culture)
        {
            this.ApplyLabels();
        }

        /// <summary>
        /// To initialize each control with respect to the definition
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
         
            base.InitializeConverter();

            if (!string.IsNullOrEmpty(this.Definition.Background))
            {
                BrushConverter brushConverter = new BrushConverter();
                // BrushConverter accepts colour names or hex strings such as "#FF00FF00" and
                // throws on text it cannot parse.
                Brush brush = (Brush)brushConverter.ConvertFrom(this.Definition.Background);
                this.txtActuatorValue.Background = brush;
            }

            if (!string.IsNullOrEmpty(this.Definition.TextAlignment))
            {
                // Matching is case-insensitive, so "Right" and "RIGHT" both apply; any other value
                // keeps the text box's existing alignment.
                switch (this.Definition.TextAlignment.ToLower())
                {
                    case "left":
                        this.txtActuatorValue.TextAlignment = TextAlignment.Left;
                        break;
                    case "right":
                        this.txtActuatorValue.TextAlignment = TextAlignment.Right;
                        break;
                    case "center":
                        this.txtActuatorValue.TextAlignment = TextAlignment.Center;
                        break;
                }
            }

            // A width of -1 leaves the text box at its layout-determined width.
            if (this.Definition.Width != -1)
            {
                this.txtActuatorValue.Width = this.Definition.Width;
            }

            if (!string.IsNullOrWhiteSpace(this.Definition.Margin))
            {
                string[] margin = this.Definition.Margin.Split(new char[] { ',' });
                this.Margin = new Thickness(Convert.ToDouble(margin[0]), Convert.ToDouble(margin[1]), Convert.ToDouble(margin[2]), Convert.ToDouble(margin[3]));
            }

            this.ApplyControlState();
            // Binding the control to itself lets the XAML bind directly to properties such as
            // EnumText.
            this.DataContext = this;
            // The inner text box follows the definition's Enabled flag, separately from the
            // control's own IsEnabled.
            this.txtActuatorValue.IsEnabled = this.Definition.Enabled;

            if ((this.DataItem != null) && (this.DataItem.Definition != null))
            {
                // Marks the item's definition as shown through an enum text control before
                // listening for its changes.
                this.DataItem.Definition.IsEnumTextControl = true;
                this.DataItem.PropertyChanged += new PropertyChangedEventHandler(this.OnDataItemPropertyChanged);
            }
        }

        private void OnDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // PropertyChanged may be raised off the UI thread, so the handler runs
                // synchronously through the Dispatcher; failures are logged rather than thrown
                // back to the raiser.
                this.Dispatcher.Invoke(new PropertyChangedEventHandler(this.OnProcessPropertyChanged), new object[] { sender, e });
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException("Exception captured while dataitem property changed in ", exception);
            }
        }

        private void OnProcessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DataItem dataItem = sender as DataItem;
            if (dataItem == null)
                return;
            // Only these three property names refresh the text; other changes are ignored.
            if (e.PropertyName == "DeviceValue" || e.PropertyName == "Value" || e.PropertyName == "Text")
            {
                EnumText = dataItem.GetDeviceEnumText();
                // The item's IsHot flag is cleared once its text has been refreshed.
                dataItem.IsHot = false;
            }
            
        }

        /// <summary>
        /// To dispose resource
        /// </summary>
        /// <param name="isDisposable">isDisposable</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this.DataItem != null)
                {
                    // Removal with a new delegate works because delegates compare equal by target
                    // and method.
                    this.DataItem.PropertyChanged -= new PropertyChangedEventHandler(this.OnDataItemPropertyChanged);
                    // The control disposes the data item too, so it must not be used after this
                    // control is disposed.
                    this.DataItem.Dispose();
                }
                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }
        #endregion
    }
}
