/*
 * Shows a modal dialog that asks for a group name and leaves the result in the view model's
 * SelectedGroup. The constructor wires up the view model, the owner, the Close handler, the labels
 * and the focus, then calls ShowDialog, so it returns only once the window has closed. A close
 * raised by the view model passes through OnClose, which sets a flag first. WindowClosing clears
 * SelectedGroup whenever that flag is unset, so any other close leaves the caller with an empty
 * string.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SOLRELIO.Controls;
using SOLRELIO.Localization;
using SOLRELIO.UI;

using Microsoft.Practices.Composite.Events;

using PRINENOR.Controls.ViewModels;


namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for AddNewGroupView.xaml
    /// </summary>
    public partial class AddNewGroupView : WindowControl
    {
        #region Properties


        public ViewModels.AddNewGroupViewModel ViewModel
        {
            get { return DataContext as ViewModels.AddNewGroupViewModel; }
            set { DataContext = value; }
        }
        /// <summary>
        /// Set only in OnClose. WindowClosing reads it to tell a close requested by the view model
        /// from any other close.
        /// </summary>
        private bool _IsFromOkButton = false;

        #endregion

        #region Constructors

        public AddNewGroupView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            InitializeComponent();
            this.ViewModel = new ViewModels.AddNewGroupViewModel(unityContainer, eventAggregator, resourceProvider);
            if (this.ViewModel != null)
            {
                // Picked before ShowDialog. If GetOwner returns null, the dialog has no owner.
                this.Owner = GetOwner();
                this.ShowInTaskbar = false;
                this.ViewModel.Close += OnClose;
                ApplyLabels();
                // Puts the caret after any text already bound into the box, so typing appends to
                // it.
                this.txtboxGroupName.CaretIndex = this.txtboxGroupName.Text.Length;
                FocusManager.SetFocusedElement(this, this.txtboxGroupName);
                Keyboard.Focus(this.txtboxGroupName);
                this.ShowDialog();
            }

        }

        #endregion

        #region Private Methods

        private void ApplyLabels()
        {
            if (this.ViewModel != null && this.ViewModel.ResourceProvider != null)
            {
                this.Title = this.ViewModel.ResourceProvider.GetString("res_AddNewGroup");
                this.txtEnterNameofGroup.Text = this.ViewModel.ResourceProvider.GetString("res_EntertheNameoftheGroup") + ":";
                this.btnCancel.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
                this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
                this.btnOk.Content = this.ViewModel.ResourceProvider.GetString("res_OK");
            }
        }

        private Window GetOwner()
        {
            Window owner = null;
            try
            {
                // With more than two windows, the loop scans from the highest index down and
                // returns the first loaded window that is not a progress,
                // live-communication-protocol or dock/undock window, or null if none qualifies.
                // With two or fewer, Windows[0] is taken unfiltered. Exceptions, such as reading
                // Windows[0] with no window open, are logged and null is returned.
                if (System.Windows.Application.Current.Windows.Count > 2)
                {
                    for (int i = System.Windows.Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        Window win = System.Windows.Application.Current.Windows[i];
                        if (win != null && !(win is VAProgressWindow) && !(win is LiveCommunicationProtocolView) && win.IsLoaded && !(win is DockUndockWindow))
                        {
                            return win;
                        }
                    }
                }
                else
                {
                    owner = System.Windows.Application.Current.Windows[0];
                }
            }
            catch (Exception ex)
            {
                SOLRELIO.Log.ErrorException("Exception captured while setting window properties ", ex);
            }

            return owner;
        }

        /// <summary>
        /// Called when [close].
        /// </summary>
        private void OnClose()
        {
            // Must come before Close, because WindowClosing runs during Close and would otherwise
            // clear the entered name.
            this._IsFromOkButton = true;
            this.Close();
        }


        public override void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!this._IsFromOkButton)
                this.ViewModel.SelectedGroup = string.Empty;
            base.WindowClosing(sender, e);
        }

        #endregion

        #region IDisposable

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // Unhooked before disposing, so the view model no longer refers back to this
                    // view. Setting ViewModel to null also clears DataContext.
                    this.ViewModel.Close -= OnClose;
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
