/*
 * Builds a tab item from a TabItemDefinition. Initialize first applies the width and margin
 * limits, then fills the header and body from the definition's "Header" and "Body" elements, and
 * finally applies the enabled and visible flags. Only the first child of each element becomes a
 * control. Errors in either method are logged rather than thrown.
 */
using DPI.Common;
using DPI.Controls;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using DPI;

namespace PRINENOR.Controls
{
    public class VATabItemControl : TabItemControl
    {
        #region Public Properties

        /// <summary>
        /// Set while the header is built: true when the header's first child is a
        /// ColorStateControlDefinition, false for any other first child. It stays unchanged when
        /// the header has no children.
        /// </summary>
        public bool IsHeaderTemplateNeeded
        {
            get;
            set;
        }
        #endregion Public Properties
        #region Constructors

        public VATabItemControl()
            : base()
        {
        }
        #endregion Constructors
        #region Public Methods

        public override void Initialize()
        {
            try
            {
                TabItemDefinition layout = this.Definition as TabItemDefinition;
                if (layout == null)
                {
                    return;
                }

                // A MaxWidth of zero or less leaves the control's own MaxWidth untouched.
                if (this.Definition.MaxWidth > 0)
                {
                    this.MaxWidth = this.Definition.MaxWidth;
                }
                if (!string.IsNullOrWhiteSpace(layout.Margin))
                {
                    String[] marginParts = this.Definition.Margin.Split(',');
                    this.Margin = new System.Windows.Thickness(Convert.ToDouble(marginParts[0]), Convert.ToDouble(marginParts[1]), Convert.ToDouble(marginParts[2]), Convert.ToDouble(marginParts[3]));
                }

                // Because BuildLayout catches its own exceptions, a failure there still lets the
                // enabled and visibility settings below be applied.
                this.BuildLayout(layout);

                this.IsEnabled = this.Definition.Enabled;
                this.Visibility = (!this.Definition.Visible) ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                            + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        #endregion Public Methods
        #region Private Methods

        /// <summary>
        /// Without a "Header" element the method returns before the body is built, so the tab also
        /// gets no content.
        /// </summary>
        private void BuildLayout(TabItemDefinition layout)
        {
            try
            {
                TabHeaderDefinition header = layout.GetElement("Header") as TabHeaderDefinition;
                if (header == null)
                {
                    return;
                }

                if (header.Children != null)
                {
                    // Each branch breaks on the first pass, so only the first header child is
                    // created and assigned to Header.
                    foreach (ControlDefinition imageState in header.Children)
                    {
                        this.Header = this.Device.ControlFactory.CreateControl(this.Controller, this, imageState);
                        if (imageState is ColorStateControlDefinition)
                        {
                            this.IsHeaderTemplateNeeded = true;
                            break;
                        }
                        this.IsHeaderTemplateNeeded = false;
                        break;
                    }
                }

                TabBodyDefinition body = layout.GetElement("Body") as TabBodyDefinition;
                if (body == null)
                {
                    return;
                }

                if (body.Children != null)
                {
                    // Only the first body child becomes Content; further children are ignored.
                    foreach (ControlDefinition detail in body.Children)
                    {
                        this.Content = this.Device.ControlFactory.CreateControl(this.Controller, this, detail);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "."
                                            + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        #endregion Private Methods
        #region Protected Methods

        /// <summary>
        /// Adds no cleanup of its own and only passes the call to the base class.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            base.Dispose(isDisposable);
        }
        #endregion Protected Methods
    }
}
