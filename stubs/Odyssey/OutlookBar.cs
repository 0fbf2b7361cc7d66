// Stand-in for Odyssey.Controls (Outlook-style bar: a list of sections, one selected).
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Odyssey.Controls
{
    public partial class OutlookSection : HeaderedContentControl { }

    public partial class OutlookBar : Control
    {
        private OutlookSection _selectedSection;
        public ObservableCollection<OutlookSection> Sections { get; } = new ObservableCollection<OutlookSection>();
        public OutlookSection SelectedSection
        {
            get { return _selectedSection; }
            set
            {
                var old = _selectedSection;
                _selectedSection = value;
                // This stub raises the event on every set, even for the same section; Odyssey
                // raises it only on a change.
                SelectedSectionChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<OutlookSection>(old, value));
            }
        }
        public event RoutedPropertyChangedEventHandler<OutlookSection> SelectedSectionChanged;
    }
}
