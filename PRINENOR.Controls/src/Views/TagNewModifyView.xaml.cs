/*
 * A modal dialog for creating a new tag or modifying an existing one. The constructor builds a
 * TagNewModifyViewModel from its arguments and uses it as DataContext. It wires the view model's
 * Close event to this window, fills the labels and sets a title from the mode. It then shows
 * itself with ShowDialog, so construction does not return until the dialog is closed. Dispose
 * tears things down in reverse: it disposes the tab items, unhooks and disposes the view model,
 * then the window's own handlers.
 */
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;
using VA.Database;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for TagNewModifyView.xaml
    /// </summary>
    public partial class TagNewModifyView : VAWindowControl
    {
        /// <summary>
        /// Gets or sets the view model object
        /// </summary>
        public TagNewModifyViewModel ViewModel
        {
            get
            {
                // The as cast yields null when DataContext holds anything other than a
                // TagNewModifyViewModel, so every caller guards against null.
                return this.DataContext as TagNewModifyViewModel;
            }

            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the TagNewModifyView class
        /// </summary>
        /// <param name="eventAggregator">event aggregator reference</param>
        /// <param name="resourceProvider">resource provider reference</param>
        /// <param name="isNew">flag to indicate it is a new tag</param>
        /// <param name="mode">the type of tag to create</param>
        public TagNewModifyView(
            IDPIContainer unityContainer,
            IEventAggregator eventAggregator,
            IResourceProvider resourceProvider,
            bool isNew,
            string tagName,
            int mode,
            DPI.Windows.INode node)
        {
            this.InitializeComponent();

            this.ViewModel = new TagNewModifyViewModel(
                unityContainer,
                eventAggregator,
                resourceProvider,
                isNew,
                tagName,
                mode,
                node);

            if (this.ViewModel != null)
            {
                // Lets the view model close this window by raising Close; Dispose removes this
                // handler again.
                this.ViewModel.Close += new BaseViewModel.OnClosedDelegate(this.OnClose);

                // ApplyLables writes a placeholder title, which the title chosen further down
                // always replaces.
                this.ApplyLables();
                // Waits for the first render so the bound text is already in txtBoxTag before the
                // caret is placed.
                this.ContentRendered += OnContentRendered;

                ProtocolType type;
                // Maps the numeric mode to a protocol name used only in the new-tag title. Modes
                // 4, 5 and 8 all give Foundation_Fieldbus_LAS, and any unlisted mode such as 0 or
                // 2 falls back to Coil.
                switch (mode)
                {
                    case 1:
                        type = ProtocolType.Hart;
                        break;
                    case 4:
                        type = ProtocolType.Foundation_Fieldbus_LAS;
                        break;
                    case 5:
                        type = ProtocolType.Foundation_Fieldbus_LAS;
                        break;
                    case 8:
                        type = ProtocolType.Foundation_Fieldbus_LAS;
                        break;
                    case 10:
                        type = ProtocolType.Modbus;
                        break;
                    case 11:
                        type = ProtocolType.XTERS232_PLC;
                        break;
                    case 12:
                        type = ProtocolType.Test;
                        break;
                    case 13:
                        type = ProtocolType.LT;
                        break;
                    case 14:
                        type = ProtocolType.GcRtsa;
                        break;

                    default:
                        type = ProtocolType.Coil;
                        break;
                }

                // For example, mode 10 builds res_New + " Modbus " + res_Tag, with spaces between
                // the parts.
                string newTitle = this.ViewModel.ResourceProvider.GetString("res_New") + " " + type.ToString() + " " + this.ViewModel.ResourceProvider.GetString("res_Tag");
                // Modify mode ignores the protocol name and shows the modify resource text
                // followed by the tag name.
                this.Title = isNew ? newTitle : this.ViewModel.ResourceProvider.GetString("res_ModifyDatabaseTag") + " " + tagName;
                // A new tag always gets the NewModbusTag help key, whatever the mode.
                this.btnHelp.CommandParameter = isNew ? "NewModbusTag" : "ModifyTag";
                // ShowDialog blocks here, so code after construction runs only once the window has
                // closed.
                this.ShowDialog();
            }
        }

        /// <summary>
        /// Apply lables to the View
        /// </summary>
        private void ApplyLables()
        {
            // Without a resource provider, the XAML defaults for the labels stay in place.
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null)
                return;

            this.Title = this.ViewModel.ResourceProvider.GetString("res_New") + this.ViewModel.ResourceProvider.GetString("res_HART") + this.ViewModel.ResourceProvider.GetString("res_Tag");
            this.btnOK.Content = this.ViewModel.ResourceProvider.GetString("res_SaveTag");
            this.btnCancel.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");

            this.txtBlockTag.Text = this.ViewModel.ResourceProvider.GetString("res_TagLabel");
        }

        /// <summary>
        /// Close the view
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }

        /// <summary>
        /// Event triggered when the window content is rendered.
        /// </summary>
        /// <param name="o">event source</param>
        /// <param name="e">event arguments</param>
        private void OnContentRendered(object o, System.EventArgs e)
        {
            //Put the cursor at the end of the text box and give focus
            this.txtBoxTag.CaretIndex = this.txtBoxTag.Text.Length;
            Keyboard.Focus(this.txtBoxTag);
        }

        #region IDisposable Memebers
        /// <summary>
        /// Releases the unmanaged resources allocated by the object and optionally releases the memory managed resources
        /// </summary>
        /// <param name="isDisposable">Flag to indicate if its disposable</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The tab contents are disposed before the view model, while the items still
                // exist.
                this.DisposeViewContent();
                if (this.ViewModel != null)
                {
                    // A new delegate over the same target and method matches the one added, so
                    // this removal succeeds.
                    this.ViewModel.Close -= new BaseViewModel.OnClosedDelegate(this.OnClose);
                    this.ViewModel.Dispose();
                    // Setting the property clears DataContext, which drops the bindings' link to
                    // the disposed view model.
                    this.ViewModel = null;
                }

                this.ContentRendered -= OnContentRendered;
                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }

        /// <summary>
        /// Disposes the view content
        /// </summary>
        private void DisposeViewContent()
        {
            // The foreach casts each item to VATabItemControl, so an item of any other type throws
            // InvalidCastException.
            foreach (VATabItemControl control in this.tbPreference.Items)
            {
                if (control != null)
                {
                    control.Dispose();
                }
            }

            System.Windows.Controls.ItemCollection source = this.tbPreference.Items;
            // Removal runs from the last index down, so each RemoveAt leaves the lower indices
            // valid.
            for (int i = this.tbPreference.Items.Count - 1; i >= 0; i--)
            {
                if (source != null)
                {
                    source.RemoveAt(i);
                }
            }

            if (source != null)
            {
                // After the backward loop the collection is already empty, so Clear is a final
                // reset.
                source.Clear();
                source = null;
            }
        }
        #endregion
    }
}
