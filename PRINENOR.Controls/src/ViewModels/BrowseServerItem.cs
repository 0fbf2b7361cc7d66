/*
 * A named tree node whose observable Children list can be bound for change notification, with an
 * optional parent link. The constructor only stores the parent, while the Parent setter also adds
 * the node to that parent's Children. Helper methods raise PropertyChanged, though no shown setter
 * calls them.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace PRINENOR.Controls.ViewModels
{
   public class BrowseServerItem: INotifyPropertyChanged
   {
      #region PrivateMembers
      /// <summary>
      /// Back-reference to the parent; null marks a root node.
      /// </summary>
      private BrowseServerItem _parent;
      #endregion PrivateMembers

      #region Constructors
      public BrowseServerItem(BrowseServerItem parent)
      {
         // assigns the parent and create a new observable collection to hold the children.
         _parent = parent;
         Children = new ObservableCollection<BrowseServerItem>();
      }
      #endregion Constructors;

      #region Properties
      public string Name { get; set; }

      public ObservableCollection<BrowseServerItem> Children { get; set; }

      public BrowseServerItem Parent
      {
         get
         {
            return _parent;
         }
         set
         {
            _parent = value;
            // The Contains check stops repeated assignments from adding duplicates; the node is
            // never removed from a previous parent's Children.
            if (_parent != null && !_parent.Children.Contains(this))
            {
               _parent.Children.Add(this);
            }
         }
      }

      #endregion Properties

      #region EventHandlers
      protected virtual void OnPropertyChanged(String propertyName)
      {
         OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
      }

      protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
      {
         PropertyChangedEventHandler handler = PropertyChanged;
         // Nothing is raised without subscribers or when args is null.
         if (handler != null && args != null) 
            handler(this, args);
      }

      /// <summary>
      /// Raises the event directly, bypassing the virtual OnPropertyChanged overloads, so overrides
      /// don't see these calls.
      /// </summary>
      protected void OnChanged(string notification)
      {
         var handler = PropertyChanged;

         if (handler != null)
            handler(this, new PropertyChangedEventArgs(notification));
      }

      public event PropertyChangedEventHandler PropertyChanged;
      #endregion EventHandlers
   }  
}
