/*
 * Backs a dialog for choosing between batch and macro modes, using two bound flags, and signals
 * closing through the Close event. Save accepts only when at least one flag is set, marks IsOk and
 * raises Close. Cancel raises Close without touching IsOk, then disposes, which drops all Close
 * handlers. A caller reads IsOk after Close to learn whether the choice was confirmed.
 */
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;

namespace PRINENOR.Controls.ViewModels
{
    public class SelectFileTypeViewModel : BaseViewModel
    {
        #region ***** Private Data Member *****
        private bool _IsMacro = false;
        private bool _IsOk = false;
        #endregion ***** Private Data Member *****

        #region ***** Public Data Member *****
        public event OnClosedDelegate Close;

        public bool IsBatch
        {
            get
            {
                return this._IsBatch;
            }
            set
            {
                _IsBatch = value;
                OnPropertyChanged("IsBatch");
            }
        }

        public bool IsMacro
        {
            get { return this._IsMacro; }
            set
            {
                this._IsMacro = value;
                OnPropertyChanged("IsMacro");
            }
        }

        public bool IsOk
        {
            get { return this._IsOk; }
            set
            {
                this._IsOk = value;
                OnPropertyChanged("IsOk");
            }
        }
        #endregion ***** Public Data Member *****

        #region ***** Private Data Member *****
        /// <summary>
        /// Starts true, so Save passes its check unless the user turns both flags off.
        /// </summary>
        private bool _IsBatch = true;
        #endregion ***** Private Data Member *****

        #region ***** Constructor and Destructor *****
        public SelectFileTypeViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DPI.Localization.IResourceProvider resourceProvider)
            : base(unityContainer,eventAggregator, resourceProvider)
        {

        }

        #endregion ***** Constructor and Destructor *****

        #region ***** Public Function *****
        /// <summary>
        /// With both flags false, a not-implemented message is shown and the method returns, so the
        /// dialog stays open and IsOk keeps its value.
        /// </summary>
        public override void Save(object parameter)
        {
            if (!_IsBatch && !_IsMacro)
            {
                VAMessageBox.Show(this.ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return;
            }

            IsOk = true;

            this.CloseView();
        }

        /// <summary>
        /// Close must be raised before Dispose, because Dispose sets the event to null and the
        /// listeners would then never hear that the dialog closed.
        /// </summary>
        public override void Cancel(object parameter)
        {
            this.CloseView();
            this.Dispose();
        }

        /// <summary>
        /// Does nothing when no handler is attached, as after Dispose.
        /// </summary>
        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }
        #endregion ***** Public Function *****

        #region ***** private Function *****

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (Close != null)
                {
                    Close = null;
                }
            }
            base.Dispose(isDisposable);
        }
        #endregion ***** private Function *****
    }
}
