/*
 * Shows a modal dialog for editing security groups and their privileges. The constructor creates a
 * SecurityGroupsViewModel and makes it the DataContext, then chooses an owner window, hooks the
 * view model's Close event and fills in the localized captions. It ends by calling ShowDialog, so
 * construction returns only after the dialog is closed. When the view model raises Close, OnClose
 * closes the window and then calls Dispose, which unhooks the event, disposes the view model and
 * clears the resources.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System;

using DPI;
using DPI.UI;
using DPI.Localization;
using DPI.Controls;
using DPI.Controls.Forms;

using PRINENOR.Controls.ViewModels;

using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.Views
{
    public partial class SecurityGroupsView : WindowControl, IComponentConnector
    {
        /// <summary>
        /// Backed by DataContext, so the getter yields null when DataContext holds anything else,
        /// and assigning null clears the bindings.
        /// </summary>
        public SecurityGroupsViewModel ViewModel
        {
            get { return DataContext as SecurityGroupsViewModel; }
            set { DataContext = value; }
        }

        public SecurityGroupsView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            InitializeComponent();

            ViewModel = new SecurityGroupsViewModel(unityContainer, eventAggregator, resourceProvider);

            if (ViewModel == null)
                return;

            // Owner must be set before ShowDialog; WPF rejects a change of owner once the window
            // is shown modally.
            Owner = GetOwner();
            ShowInTaskbar = false;

            // The handler is attached before ShowDialog because the view model can only ask to
            // close while the dialog loop is running.
            ViewModel.Close += OnClose;

            ApplyLabels();

            // Blocks here until the window closes; by then OnClose may already have disposed the
            // view model.
            ShowDialog();
        }

        #region Methods

        /// <summary>
        /// Looks up each caption by its resource key. Without a view model or provider it returns
        /// early, leaving whatever text the markup set.
        /// </summary>
        private void ApplyLabels()
        {
            if ((ViewModel == null) || (ViewModel.ResourceProvider == null))
                return;

            Title = ViewModel.ResourceProvider.GetString("res_SecurityGroups");
            gbDevice.Header = ViewModel.ResourceProvider.GetString("res_Device");

            gbSystem.Header = ViewModel.ResourceProvider.GetString("res_System");  
       
            txtPriveleges.Text = ViewModel.ResourceProvider.GetString("res_Privileges");
            txtSecurityGroup.Text = ViewModel.ResourceProvider.GetString("res_SecurityGroups");
            chkAddDeleteModifyTag.Content = ViewModel.ResourceProvider.GetString("res_AddDeleteModifytags");
            chkCalibrateDevice.Content = ViewModel.ResourceProvider.GetString("res_CalibrateDevice");
            chkChangeDeviceProtection.Content = ViewModel.ResourceProvider.GetString("res_ChangeDeviceProtection");
            chkChangeProtocolMode.Content = ViewModel.ResourceProvider.GetString("res_ChangeProtocolMode");
            chkConfigureDevice.Content = ViewModel.ResourceProvider.GetString("res_ConfigureDevice");
            chkUserandSystemAdministration.Content = ViewModel.ResourceProvider.GetString("res_UserandSystemAdministration");
            chkRunValveSignatureTest.Content = ViewModel.ResourceProvider.GetString("res_RunValveSignatuertest");
            chkAppSetup.Content = ViewModel.ResourceProvider.GetString("res_ApplicationSetup");
            btnCancel.Content = ViewModel.ResourceProvider.GetString("res_Cancel");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            btnOk.Content = ViewModel.ResourceProvider.GetString("res_OK");
            btnAddNewgroup.Content = ViewModel.ResourceProvider.GetString("res_AddNewGroup");
            btnDeleteGroup.Content = ViewModel.ResourceProvider.GetString("res_DeleteSelctedGroup");                      
        }

        /// <summary>
        /// With more than two open windows, walks Application.Current.Windows from the newest down
        /// and returns the first loaded one that is not a progress window, a live communication
        /// view or a dock/undock window. For example, with [Main, DockUndock (loaded), Editor
        /// (loaded)], index 2 gives Editor. With two or fewer windows it returns the first one. If
        /// nothing qualifies, or an exception is logged, it returns null.
        /// </summary>
        private Window GetOwner()
        {
            Window window = null;

            try
            {
                if (Application.Current.Windows.Count > 2)
                {
                    for (int index = Application.Current.Windows.Count - 1; index >= 0; index--)
                    {
                        Window fetch = Application.Current.Windows[index];

                        if (fetch == null)
                            continue;

                        if (((fetch is VAProgressWindow)) || ((fetch is LiveCommunicationProtocolView)))
                            continue;

                        // The else belongs to the inner if: a loaded dock/undock window is
                        // skipped, any other loaded window is returned, and an unloaded window
                        // moves the loop on to the next index.
                        if (fetch.IsLoaded)
                            if (fetch is DockUndockWindow)
                                continue;
                            else
                                return fetch;
                    }
                }
                else
                    window = Application.Current.Windows[0];
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the dialog still opens, possibly with no
                // owner.
                Log.ErrorException("Exception captured while setting window properties", ex);
            }
            return window;
        }

        /// <summary>
        /// The window is closed first so that ShowDialog returns, and only then are the view model
        /// and resources released.
        /// </summary>
        private void OnClose()
        {
            Close();

            Dispose(true);
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // The handler is removed before disposing so that a later Close from the view
                    // model cannot re-enter OnClose.
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    // Clears DataContext, so the ViewModel getter returns null after disposal.
                    ViewModel = null;
                }

                this.Resources.Clear();
            }

            // The base class is disposed whether or not isDisposable is true.
            base.Dispose(isDisposable);
        }

        #endregion Methods
    }
}
