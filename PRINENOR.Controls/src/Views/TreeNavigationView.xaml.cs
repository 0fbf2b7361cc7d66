/*
 * Hosts navigation sections in an Odyssey OutlookBar, taking the OutlookSection list from a
 * TreeNavigationViewModel that the constructor builds and stores as the DataContext. The bar's
 * MaxWidth is capped from the screen width at construction and again whenever the display settings
 * change. When the selected section changes, the view publishes the section name and that
 * section's tree selection through the view model and recolours every section header. The minimize
 * toggle builds a popup menu of the sections that are not maximized, and clicking an entry selects
 * that section. Loading the bar starts an update check, and Dispose disposes each section's
 * content, clears the sections and disposes the view model.
 */
using DPI;
using DPI.Enums;
using DPI.Localization;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using Odyssey.Controls;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for TreeNavigationView.xaml
    /// </summary>
    public partial class TreeNavigationView : OutlookBar, IDisposable, IComponentConnector
    {
        #region Data Members
        /// <summary>
        /// Held only so that OutlookBar_Loaded can pass the container to the update check.
        /// </summary>
        IDPIContainer _unityContainer;
        #endregion
        #region Properties

        public TreeNavigationViewModel ViewModel
        {
            get
            {
                return DataContext as TreeNavigationViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion

        #region Constructor

        public TreeNavigationView(IDPIContainer unityContainer,
                                  IEventAggregator eventAggregator,
                                  IResourceProvider resourceProvider)
        {
            _unityContainer = unityContainer;

            InitializeComponent();

            ViewModel = new TreeNavigationViewModel(unityContainer,
                                                    eventAggregator,
                                                    resourceProvider);

            if (ViewModel == null)
            {
                return;
            }

            // Each section from the view model is added to the bar once, in list order.
            ViewModel.OutlookSections.ForEach((OutlookSection S) =>
            {
                this.Sections.Add(S);
            });

            // MaxWidth is the working-area width of the screen under the cursor minus 767, capped
            // at 500: a 1920-wide area gives 1153, so the cap of 500 applies; a 1200-wide area
            // gives 433.
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position);

            if (screen.WorkingArea.Width - 767 > 500)
            {
                this.MaxWidth = 500;
            }
            else
            {
                this.MaxWidth = screen.WorkingArea.Width - 767;
            }

            // After a display change the cap uses the primary screen width rather than the screen
            // under the cursor, with the same ceiling of 500.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler((object o,EventArgs e) =>
            {
                if(SystemParameters.PrimaryScreenWidth-767>500)
                {
                    this.MaxWidth = 500;
                }
                else
                {
                    this.MaxWidth = SystemParameters.PrimaryScreenWidth - 767;
                }
            });
        }

        #endregion

        /// <summary>
        /// Each header is rebuilt from its section's ToolTip text: the section whose Name matches
        /// the selected one is drawn black and the rest navy. Every section therefore needs a
        /// ToolTip, and SelectedSection must be set.
        /// </summary>
        private void UpdateSelectedItemColor()
        {
            if (this.Sections != null)
            {
                foreach (OutlookSection outlookSection in this.Sections)
                {
                    if (outlookSection.Name == this.SelectedSection.Name)
                    {

                        outlookSection.Header = GetHeaderText(outlookSection.ToolTip.ToString(), Brushes.Black);
                    }
                    else
                    {
                        outlookSection.Header = GetHeaderText(outlookSection.ToolTip.ToString(), Brushes.Navy);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a single-line, ultra-bold header TextBlock in the given colour that trims
        /// overflowing text with an ellipsis.
        /// </summary>
        private TextBlock GetHeaderText(string text, SolidColorBrush brush)
        {
            var textBlock = new TextBlock()
            {
                Text = text,
                Foreground = brush,
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis
            };

            textBlock.SetValue(TextBlock.FontWeightProperty, FontWeights.UltraBold);

            return textBlock;
        }


        /// <summary>
        /// No visual walk happens here: the method returns the selected item of the section's
        /// TreeView content as an INode, or null when the section, its content, the tree's
        /// selection or the cast is missing.
        /// </summary>
        private INode VisualUpwardSearch(OutlookSection outlookSection)
        {
            if (outlookSection == null || outlookSection.Content == null || !(outlookSection.Content is TreeView))
            {
                return null;
            }

            var treeView = outlookSection.Content as TreeView;

            if (treeView == null || treeView.SelectedItem == null)
            {
                return null;
            }

            return treeView.SelectedItem as INode;
        }


        /// <summary>
        /// Only BitmapImage sources are wrapped; any other ImageSource gives null, which stops the
        /// menu building in the caller.
        /// </summary>
        private Image GetImage(ImageSource imageSource)
        {
            var bitmapImage = imageSource as System.Windows.Media.Imaging.BitmapImage;

            if (bitmapImage == null)
            {
                return null;
            }

            return new Image() { Source = bitmapImage, Stretch = Stretch.Fill };
        }

        /// <summary>
        /// Runs only with a view model and a selected section that has a name. It publishes the
        /// name, recolours the headers, then publishes the section's current tree selection if
        /// there is one, so listeners get both the section and its node.
        /// </summary>
        private void OnSectionChanged(object sender, RoutedPropertyChangedEventArgs<OutlookSection> e)
        {
            try
            {
                if (ViewModel != null && SelectedSection != null && !string.IsNullOrEmpty(SelectedSection.Name))
                {
                    ViewModel.PublistSelectedSectionName(SelectedSection.Name);

                    UpdateSelectedItemColor();

                    var currentNode = VisualUpwardSearch((sender as TreeNavigationView).SelectedSection);

                    if (currentNode != null)
                    {
                        ViewModel.PublistSelectedTreeViewItem(currentNode);
                    }

                    System.GC.Collect();
                }
            }
            catch (Exception exception)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                            "Exception raised:" + exception.Message, exception);
            }
        }


        /// <summary>
        /// The resize button gets a new context menu on every check, with one item per section that
        /// is not maximized, showing its header text and image; the section is kept in Tag for
        /// OnMenuItemClick.
        /// </summary>
        private void OnMinimizeToggleButtonChecked(object sender, RoutedEventArgs e)
        {
            try
            {

                // Lets the outlook bar be resized from 250 up to the full screen width.
                Button outlookResizeButton = UIHelper.FindChild<Button>(this, "minimizeToggleButton");
                if (outlookResizeButton == null)
                {
                    return;
                }

                outlookResizeButton.ContextMenu = new ContextMenu();


                if (this.Sections != null)
                {
                    foreach (OutlookSection outlookSection in this.Sections)
                    {
                        // If any such section lacks a TextBlock header or a BitmapImage, the
                        // method returns at once and the partly filled menu is never opened.
                        if (!outlookSection.IsMaximized)
                        {
                            var headerText = outlookSection.Header as TextBlock;

                            if (headerText == null)
                            {
                                return;
                            }

                            var image = GetImage(outlookSection.Image);

                            if (image == null)
                            {
                                return;
                            }

                            var menuItem = new MenuItem() { Header = headerText.Text, Icon = image };
                            menuItem.Tag = outlookSection;
                            menuItem.Click += OnMenuItemClick;
                            outlookResizeButton.ContextMenu.Items.Add(menuItem);
                        }

                    }
                }

                // The menu opens at the mouse pointer only when at least one section is not
                // maximized; with every section maximized it stays empty and closed.
                if (this.Sections.Any(OS=>!OS.IsMaximized))
                {
                    outlookResizeButton.ContextMenu.Placement = PlacementMode.MousePoint;
                    outlookResizeButton.ContextMenu.IsOpen = true;
                }
            }
            catch (Exception exception)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                            "Exception raised:" + exception.Message, exception);
            }
        }

        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void OnMenuItemClick(object sender, RoutedEventArgs e)
        {
            // The clicked item's Tag holds the section it was built for, and setting
            // SelectedSection switches the bar to it.
            var currentSection = (sender as MenuItem).Tag as OutlookSection;
            this.SelectedSection = currentSection;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Lets the outlook bar be resized from 250 up to the full screen width.
            System.Windows.Window window = Application.Current.Windows[0];

            if (window == null)
            {
                return;
            }

            // The first application window and the template part named resizeButton must both
            // exist; otherwise the size change is ignored.
            Button outlookResizeButton = UIHelper.FindChild<Button>(this, "resizeButton");

            if (outlookResizeButton == null)
            {
                return;
            }

            var windowState = window.WindowState;

            // In Normal state, once the window has a height and while the resize button is not
            // being dragged, the bar's width and the selected section's MinWidth both snap to 250;
            // in any other case the view model publishes a control update event instead.
            if (windowState == WindowState.Normal && window.ActualHeight > 0 && !outlookResizeButton.IsMouseCaptured)
            {
                this.Width = this.SelectedSection.MinWidth = 250;
            }
            else
            {
                ViewModel.UpdateControlEventPublish();
            }
        }

        private void OutlookBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Every load of the bar runs a CheckDCMlinkUpdate with the stored container and the
            // current user name; the remaining arguments are fixed false values and an empty
            // string.
            CheckDCMlinkUpdate checkVABbasesuiteupdate = new CheckDCMlinkUpdate(_unityContainer, false,
                                                    BaseViewModel.UserData.Name, false, false, "");
            checkVABbasesuiteupdate.CheckForUpdate();
        }


        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Section contents that implement IDisposable are disposed first, then the
                // collection is cleared, then the view model is disposed, and DataContext is
                // cleared through the ViewModel setter.
                if (this.Sections != null)
                {
                    foreach (OutlookSection outlookSection in this.Sections)
                    {
                        if (outlookSection != null && outlookSection.Content != null)
                        {
                            var contentControll = outlookSection.Content as IDisposable;

                            if (contentControll != null)
                            {
                                contentControll.Dispose();
                            }
                        }
                    }
                }

                var outlookSections = this.Sections;

                if (outlookSections != null)
                {
                    outlookSections.Clear();
                    outlookSections = null;
                }

                if (ViewModel != null)
                {
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                SelectedSectionChanged -= new RoutedPropertyChangedEventHandler<OutlookSection>(OnSectionChanged);
                Resources.Clear();
            }
        }

        #endregion
    }
}
