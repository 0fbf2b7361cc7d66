/*
 * Builds the sections of an Outlook-style navigation panel and relays navigation actions as
 * events. The constructor creates a fixed set of sections: tag, device type, and protocol. The
 * protocol section's tree view depends on the current application type. Each section gets a
 * localized bold header, a 16-pixel icon from this assembly's resources, and a tooltip. The
 * resource key is kept in the section's Tag, so a language change can re-read the header and
 * tooltip text. Navigation and resize actions are published as WidgetInfo messages through
 * _UpdateControlEvent, and each message is told apart by its EventName string.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Composite.Events;
using Odyssey.Controls;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls.ViewModels
{
    public class TreeNavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing list for the sections. It is filled in the constructor and cleared and set to
        /// null on dispose.
        /// </summary>
        private List<OutlookSection> _OutlookSections;

        public List<OutlookSection> OutlookSections 
        {
            get
            {
                return _OutlookSections;
            }
            set
            {
                _OutlookSections = value;
                // Only assignments through this setter raise the change notification.
                // LoadNavigationSections writes the field directly, so building the list raises
                // none.
                OnPropertyChanged("OutlookSections");
            }
        }
        
        #region Constructor
        public TreeNavigationViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Sections are built once here, so the list is complete before anything reads
            // OutlookSections.
            LoadNavigationSections();
        }
        #endregion

        #region User Methods
        private void LoadNavigationSections()
        {
            // The order of the AddSection calls below sets the order of the sections: tag, device
            // type, then protocol.
            _OutlookSections = new List<OutlookSection>();

            // Add Tag section
            AddSection("TagView", "res_Tag", "DeviceTag.png", new TagNavigationTreeView(UnityContainer, EventAggregator, ResourceProvider));
            // Add Device type Section
            AddSection("DeviceTypeView", "res_DeviceType", "RTS.png", new DeviceTypeNavigationTreeView(UnityContainer, EventAggregator, ResourceProvider));
            // Add Protocol Section
            if (SOLRELIO.Common.CurrentApplicationType.ISDTM)
                AddSection("ProtocolView", "res_Protocol", "Protocol.png", new DTMNavigationTreeView(UnityContainer, EventAggregator, ResourceProvider));
            else if (SOLRELIO.Common.CurrentApplicationType.ISSNAPON)
                AddSection("ProtocolView", "res_Protocol", "Protocol.png", new DortaTroNavigationTreeView(UnityContainer, EventAggregator, ResourceProvider));
            else
                AddSection("ProtocolView", "res_Protocol", "Protocol.png", new ProtocolNavigationTreeView(UnityContainer, EventAggregator, ResourceProvider));
        }

        /// <summary>
        /// headerID is used three ways: as the header text key, as the tooltip key, and stored in
        /// Tag so OnLanguageChanged can look both strings up again.
        /// </summary>
        private void AddSection(string name, string headerID, string imageName, object content)
        {
            OutlookSection section = new OutlookSection()
            {
                Name = name,
                Tag = headerID,
                Header = GetHeaderText(headerID),
                Image = GetImageSource(imageName),
                Content = content,
                ToolTip = ResourceProvider.GetString(headerID)
            };
            _OutlookSections.Add(section);
        }

        /// <summary>
        /// Each section gets its own TextBlock so OnLanguageChanged can change its Text in place.
        /// The colour RGB(0, 0, 120) is dark blue.
        /// </summary>
        private TextBlock GetHeaderText(string textID)
        {
            TextBlock txtBlock = new TextBlock
            {
                Text = ResourceProvider.GetString(textID), 
                Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 120))
            };
            txtBlock.SetValue(TextBlock.FontWeightProperty, FontWeights.UltraBold);

            return txtBlock;
        }

        private ImageSource GetImageSource(string imageName)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // Images are read from the PRINENOR.Controls assembly resources, so each imageName must
            // match a file under its Images folder.
            image.UriSource = new Uri(@"pack://application:,,,/PRINENOR.Controls;component/Images/" + imageName);
            // OnLoad reads the whole image into memory when EndInit runs. Setting both decode
            // sizes to 16 decodes the icon at 16x16 pixels, whatever the file's own size.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.DecodePixelHeight = 16;
            image.DecodePixelWidth = 16;
            image.EndInit();

            return image;
        }

        internal void PublistSelectedSectionName(string viewName)
        {
            if (_UpdateControlEvent != null)
            {
                // WidgetName carries the section's Name, for example "TagView", as set in
                // AddSection.
                _UpdateControlEvent.Publish(new WidgetInfo() { WidgetName = viewName,  EventName = "OnNavigationActivateEvent" });
            }
        }

        /// <summary>
        /// Called inorder to publsih to a method that the application has navigated to the corresponding node selected in the tree view
        /// </summary>
        /// <param name="node">INode object</param>
        internal void PublistSelectedTreeViewItem(INode node)
        {
            if (_UpdateControlEvent != null)
            {
                // The selected node travels in ObjectNode, and WidgetName is left unset.
                _UpdateControlEvent.Publish(new WidgetInfo() { ObjectNode = node, EventName = "OnSelectedNodeUpdateEvent" });
            }
        }

        public override void OnLanguageChanged(string culture)
        {
            // The cast and the Tag lookup depend on AddSection having set every Header to a
            // TextBlock and every Tag to a resource key.
            foreach (OutlookSection section in _OutlookSections)
            {
                (section.Header as TextBlock).Text = ResourceProvider.GetString(section.Tag.ToString());
                section.ToolTip = ResourceProvider.GetString(section.Tag.ToString());
            }
        }

        //Event raised inorder to reset the window size.
        internal void UpdateControlEventPublish()
        {
            // Sends only an event name, with no widget name or node.
            _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnWindowSizeChangeEvent1" });
        }
        #endregion
        #region IDispose
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Because the list is set to null here, a second Dispose call skips the clearing
                // step but still calls the base Dispose.
                if (_OutlookSections != null)
                {
                    _OutlookSections.Clear();
                    _OutlookSections = null;
                }
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }

}
