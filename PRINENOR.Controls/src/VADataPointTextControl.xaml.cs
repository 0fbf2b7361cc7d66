namespace PRINENOR.Controls
{
    #region ------- Using directive(s)

    using DPI.Common;
    using System;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using DPI;
    using DPI.Controls;
    using DPI.Sql;
    using Microsoft.Practices.Composite.Presentation.Events;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using DPI.Data;
    using DPI.Client;
    using Xceed.Wpf.Toolkit;
    using Microsoft.Practices.Composite.Events;

    #endregion Using directive(s)
    /// <summary>
    /// Interaction logic for VADataPointTextControl.xaml
    /// </summary>
    public partial class VADataPointTextControl : DataControl
    {        
        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the VADataPointTextControl class.
        /// </summary>
        public VADataPointTextControl()
            : base()
        {
            this.InitializeComponent();
        }

        #endregion Constructor(s)


        #region Public Methods

        /// <summary>
        /// Creates a new control definition for the current control.
        /// </summary>
        /// <returns>A new instance of a control definition.</returns>
        public override ControlDefinition CreateControlDefinition()
        {
            TextDefinition definition = new TextDefinition();

            definition.Name = ControlName;
            definition.Label = ControlLabel;
            definition.Enabled = Enabled;
            definition.Visible = Visible;
            definition.IncludeIf = IncludeIf;

            return definition;
        }

        /// <summary>
        /// Initialize the current data point control.
        /// </summary>
        public override void Initialize()
        {
            // Any failure during setup is logged and swallowed, so a bad definition leaves the
            // control partly initialized rather than failing the host.
            try
            {
                base.Initialize();
                base.InitializeConverter();
                // Matching ignores case. Any value other than right, center or left leaves the
                // TextBlock's default alignment unchanged.
                if (!(String.IsNullOrEmpty(this.Definition.TextAlignment)))
                {
                    switch (this.Definition.TextAlignment.ToLower())
                    {
                        case "right":
                            this.txtActuatorValue.TextAlignment = System.Windows.TextAlignment.Right;
                            break;
                        case "center":
                            this.txtActuatorValue.TextAlignment = System.Windows.TextAlignment.Center;
                            break;
                        case "left":
                            this.txtActuatorValue.TextAlignment = System.Windows.TextAlignment.Left;
                            break;
                    }
                }

                // Margin must hold four comma-separated numbers in Thickness order: left, top,
                // right, bottom. For example, "5,0,5,0" gives 5 on the left and right and 0 on the
                // top and bottom.
                if (!String.IsNullOrWhiteSpace(this.Definition.Margin))
                {
                    String[] marginValues = this.Definition.Margin.Split(',');
                    this.Margin = new Thickness(Convert.ToDouble(marginValues[0]), Convert.ToDouble(marginValues[1]), Convert.ToDouble(marginValues[2]), Convert.ToDouble(marginValues[3]));
                }
                if (DataItem != null)
                {
                    // The data item is flagged as shown by a text control. The read-write
                    // date-time control sets the same flag to false.
                    DataItem.Definition.IsEnumTextControl = true;
                }
                this.ApplyControlState();
                // The control is its own binding source, so XAML bindings resolve against this
                // control's properties.
                this.DataContext = this;
            }
            catch (Exception exc)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exc.Message, exc);
            }
        }

        /// <summary>
        /// Closes the current data point control.
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// Updates the status of the control.
        /// </summary>
        /// <param name="status">The status to update.</param>
        public override void SetStatus(IOStatus status)
        {
            base.SetStatus(status);
        }
        #endregion Public Methods

        #region Public Events

        /// <summary>
        /// Called when the culture has changed.
        /// </summary>
        /// <param name="culture">The new culture.</param>
        public override void OnCultureChanged(string culture)
        {
            base.OnCultureChanged(culture);
            // Labels are reapplied after the base class has switched culture, so they pick up the
            // new resource strings.
            this.ApplyLabels();
        }

        #endregion Public Events

        #region Control Events

        /// <summary>
        /// Indicates to the hosting device that the data has changed.
        /// </summary>
        void OnDataChanged()
        {
            if (DataItem != null)
            {
                DataItem.IsHot = true;
            }
        }

        #endregion Control Events

        #region Protected Methods
        /// <summary>
        /// Disposes the current client configuration tree.
        /// </summary>
        /// <param name="isDisposable">A value specifying whether the instance is finalized disposed.</param>
        protected override void Dispose(Boolean isDisposable)
        {
            // Resources are cleared only on explicit disposal. The base class is always called,
            // including on finalization.
            if (isDisposable)
            {
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion Protected Methods
    }
}
