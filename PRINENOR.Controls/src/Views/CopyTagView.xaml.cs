/*
 * Shows a modal dialog that asks for a new tag name when copying the tag selecetdTagName. The
 * constructor creates the CopyTagViewModel as DataContext and hooks its Close event to closing the
 * window; with an empty name it stops there, with no labels and no ShowDialog. Otherwise it sets
 * the captions, places the caret after the text in txtNewTagName, gives that box focus and shows
 * the dialog. Dispose undoes the Close hook and disposes the model.
 */
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for CopyTagView.xaml
    /// </summary>
    public partial class CopyTagView : VAWindowWithOutClose
    {
        #region Properties
        public CopyTagViewModel ViewModel
        {
            get { return this.DataContext as CopyTagViewModel; }
            set { this.DataContext = value; }
        }
        #endregion

        #region Constructors

        public CopyTagView(DPI.UI.IDPIContainer unityContainer, Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator, DPI.Localization.IResourceProvider resourceProvider, string selecetdTagName)
        {
            this.InitializeComponent();

            this.ViewModel = new CopyTagViewModel(unityContainer, eventAggregator, resourceProvider, selecetdTagName);
            if (this.ViewModel == null) return;

            this.ViewModel.Close += new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(OnClose);

            // An empty name returns here, so the window is built and hooked to the model but never
            // shown.
            if (string.IsNullOrEmpty(selecetdTagName.ToString())) return;
            this.ApplyLabels(selecetdTagName);

            // The caret goes after any text already in the box, so typing extends the name rather
            // than inserting before it.
            this.txtNewTagName.CaretIndex = this.txtNewTagName.Text.Length;
            FocusManager.SetFocusedElement(this, this.txtNewTagName);
            // FocusManager sets logical focus only; Keyboard.Focus also gives the box keyboard
            // focus, so the user can type at once.
            System.Windows.Input.Keyboard.Focus(this.txtNewTagName);
            this.ShowDialog();
        }

        private void ApplyLabels(object selecetdTagName)
        {
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null) return;
            // The tag name follows a colon and space; for example, "TV-101" yields the res_CopyTag
            // text followed by ": TV-101".
            this.Title = this.ViewModel.ResourceProvider.GetString("res_CopyTag") + ": " + (selecetdTagName?.ToString());
            this.btnOK.Content = this.ViewModel.ResourceProvider.GetString("res_OK");
            this.btnCancel.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
            this.txtNewTag.Text = this.ViewModel.ResourceProvider.GetString("res_NewTagWithColon");
        }
        #endregion

        #region Private Methods
        private void OnClose()
        {
            this.Close();
        }
        #endregion

        #region Protected Methods
        protected override void Dispose(bool isDisposable)
        {
            if (this.ViewModel != null)
            {
                // The handler is removed before the model is disposed and dropped, whatever the
                // value of isDisposable.
                this.ViewModel.Close -= OnClose;
                this.ViewModel.Dispose();
                this.ViewModel = null;
            }

            base.Dispose(isDisposable);
        }
        #endregion
    }
}
