/*
 * Shows LonWorks bus information in a WPF user control. The constructor stores the view model and
 * sets the label captions from the view model's resource provider. The captions are set only
 * there, once. When the control raises Loaded, it asks the view model to load the LonWorks data.
 * If the view model is null, both the captions and the data loading are skipped.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using VA.Connector;
using VA.Connector.DDKParameters;
using VA.Connector.Channel.LonWorks;
using PRINENOR.Controls.ViewModels.BusInfo;
using PRINENOR.Controls.Views.Platforms;
using PRINENOR.Controls.Views.Platforms.H201;
using SOLRELIO.Localization;

namespace PRINENOR.Controls.Views.BusInfo
{
    /// <summary>
    /// Interaction logic for LonWorkBusInfo.xaml
    /// </summary>
    /// 
    public partial class LonWorkBusInfo : UserControl
    {
        #region class specific variables & events

        /// <summary>
        /// Given to the constructor and only read afterwards; it may be null, which ApplyLabels and
        /// UserControl_Loaded both check for.
        /// </summary>
        BusInfoViewModel _ViewModel = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// The current ResourceProvider
        /// </summary>
        protected IResourceProvider ResourceProvider { get; set; }

        #endregion

        #region functions

        public LonWorkBusInfo(BusInfoViewModel ViewModel)
        {

            // Must run first, because the Lbl_ fields that ApplyLabels writes to are created when
            // the XAML is loaded here.
            InitializeComponent();
            _ViewModel = ViewModel;
            // Runs after the assignment because it reads _ViewModel.
            ApplyLabels();
        }

        #region InitializeLanguage

        private void ApplyLabels()
        {
            try
            {
                // On an early return the labels keep the content the XAML gives them, and
                // ResourceProvider stays unset.
                if (_ViewModel == null || _ViewModel.ResourceProvider == null) return;
                ResourceProvider = _ViewModel.ResourceProvider;

                //apply user language to labels
                Lbl_NeuronID.Content = ResourceProvider.GetString("res_NeuronID");
                Lbl_XMIT.Content = ResourceProvider.GetString("res_XMIT");
                Lbl_Trans.Content = ResourceProvider.GetString("res_Trans");
                Lbl_RCVTrans.Content = ResourceProvider.GetString("res_RCVTrans");
                Lbl_LostMsg.Content = ResourceProvider.GetString("res_LostMsg");
                Lbl_MissedMsg.Content = ResourceProvider.GetString("res_MissedMsg");
                Lbl_Reset.Content = ResourceProvider.GetString("res_Reset");
                Lbl_NodeState.Content = ResourceProvider.GetString("res_NodeState");
                Lbl_ErrorLog.Content = ResourceProvider.GetString("res_ErrorLog");
                Lbl_ErrorLog.Content = ResourceProvider.GetString("res_ErrorLog");
                Lbl_Model.Content = ResourceProvider.GetString("res_Model");
            }

            catch (Exception ex)
            {
                // The exception is logged with the thread id and an Assembly.Type.Method name,
                // then swallowed. Labels written before the failing lookup keep their looked-up
                // text, and the rest keep their XAML content.
                SOLRELIO.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                    "Exception occurred while applying labels for LonWork Bus Information control parameters", ex);
            }
        }
        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // Data is loaded on Loaded rather than in the constructor, and not at all when no view
            // model was supplied.
            if (_ViewModel != null)
                _ViewModel.LoadLonworkData();
        }
        #endregion
    }
}
