namespace PRINENOR.Controls
{
    using System;
    using System.ComponentModel;
    using DPI.Client;

    /// <summary>
    /// This class used to represent selection binding node in control.
    /// </summary>
    public class SelectionNode : INotifyPropertyChanged
    {
        /// <summary>
        /// To hold the instance of Enumerated data
        /// </summary>
        private EnumItem _Item;

        /// <summary>
        /// To check whether the node is Selected.
        /// </summary>
        private bool _IsSelected;

        /// <summary>
        /// To hold the name of the enumerated item
        /// </summary>
        private string _ItemName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionNode"/> class.
        /// </summary>
        /// <param name="item">enumItem object</param>
        public SelectionNode(EnumItem item)
        {
            // ItemName is copied from item.Text once. A null item throws here, and assigning Item
            // later does not change ItemName.
            this._Item = item;
            this._ItemName = item.Text;
        }

        /// <summary>
        /// Gets or sets to get the EnumItem object to store value.
        /// </summary>
        public EnumItem Item
        {
            get
            {
                return this._Item;
            }

            set
            {
                this._Item = value;
                this.NotifyPropertyChanged("Item");
            }
        }

        /// <summary>
        /// Gets or sets to store the Enumerated Item Name.
        /// </summary>
        public string ItemName
        {
            get
            {
                return this._ItemName;
            }

            set
            {
                this._ItemName = value;
                this.NotifyPropertyChanged("ItemName");
            }
        }

        /// <summary>
        /// Gets or sets to check whether selected.
        /// </summary>
        public bool IsSelected
        {
            // This is bound two-way to the template CheckBox, so a click updates it before the
            // Click handler runs.
            get
            {
                return this._IsSelected;
            }

            set
            {
                // PropertyChanged is raised on every set, even when the value is unchanged.
                this._IsSelected = value;
                this.NotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// property changed notification
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property changed notification method.
        /// </summary>
        /// <param name="propertyName">Property to be notified.</param>
        protected void NotifyPropertyChanged(String propertyName)
        {
            // Nothing is raised when there are no subscribers.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
