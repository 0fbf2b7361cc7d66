/*
 * Backs a dialog that adds a security group: the bound SelectedGroup name is checked and written
 * as a new SecurityGroups row, after which the Close event tells the listener to shut the view.
 * Save raises Close through CloseView without disposing. Cancel clears the name, raises Close and
 * then disposes, which drops every Close subscriber.
 */
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.ViewModels
{
    public class AddNewGroupViewModel : BaseViewModel
    {
        #region Public Events

        public event OnClosedDelegate Close;

        #endregion Public Events

        #region Constructors

        public AddNewGroupViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider) : base(unityContainer, eventAggregator, resourceProvider)
        {
        }

        #endregion Constructors

        #region Public Methods

        public override void Save(object parameter)
        {
            // A name containing a tilde is refused with a message and the dialog stays open;
            // nothing is stored.
            if (!string.IsNullOrEmpty(_SelectedGroup) && _SelectedGroup.Contains("~"))
            {
                VAMessageBox.Show(ResourceProvider, "res_TildeRestrictedMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return;
            }

            // An empty name is ignored without any message, so the dialog simply stays open.
            if (!string.IsNullOrEmpty(_SelectedGroup))
            {
                // The row holds the trimmed name followed by nine "False" strings from
                // bool.ToString(); the tilde check above ran on the untrimmed text.
                Database.InsertTable("SecurityGroups", new System.Collections.Generic.List<string> { _SelectedGroup.Trim(), false.ToString(), false.ToString(), false.ToString(), false.ToString(), false.ToString(), false.ToString(), false.ToString(), false.ToString(), false.ToString() });
                CloseView();
            }
        }

        public override void Cancel(object parameter)
        {
            // Going through the setter also clears IsEnable, since the empty name is shorter than
            // 20 characters.
            SelectedGroup = string.Empty;
            Close?.Invoke();
            Dispose(true);
        }

        public override void Help(object parameter)
        {
            VAMessageBox.Show(ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
        }

        #endregion Public Methods

        #region Private Properties

        private bool _IsEnable;

        private string _SelectedGroup = string.Empty;

        #endregion Private Properties

        #region Public Properties

        public string SelectedGroup
        {
            get
            {
                return _SelectedGroup;
            }
            set
            {
                _SelectedGroup = value;
                // IsEnable is true only while the name is longer than 19 characters: 20 characters
                // sets it, 19 clears it. A null value throws here because Length is read.
                if(_SelectedGroup.Length > 19)
                {
                    IsEnable = true;
                }
                else
                {
                    if (IsEnable == true)
                        IsEnable = false;
                }
                OnPropertyChanged("SelectedGroup");
            }
        }

        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }
            set
            {
                _IsEnable = value;
                OnPropertyChanged("IsEnable");
            }
        }

        #endregion Public Properties

        #region Public Methods

        public void CloseView()
        {
            if (Close != null)
            {
                Close.Invoke();
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                Close = null;
            }
            base.Dispose(isDisposable);
        }
        #endregion Protected Methods
    }
}
