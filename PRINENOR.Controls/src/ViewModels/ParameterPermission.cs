/*
 * Holds the permission settings of one parameter as a bindable view model: text that identifies
 * it, a ushort register number, integer levels paired with "change to" values, category and
 * parameter visibility values, and boolean enable flags. Most properties share one pattern: a
 * backing field and a setter that stores the value, then calls OnPropertyChanged, inherited from
 * BaseViewModel, with the property's name as a string literal. Setters neither validate nor
 * compare, so assigning the same value again still raises a notification. No property is linked to
 * another, so keeping a current value consistent with its change target is left to the code that
 * sets them.
 */
using System.Collections.Generic;

namespace PRINENOR.Controls.ViewModels
{
    public class ParameterPermission : BaseViewModel
    {
        /// <summary>
        /// Backing fields of string type start as null until a caller assigns them.
        /// </summary>
        string _Label;
        public string Label
        {
            get
            {
                return _Label;
            }
            set
            {
                _Label = value;
                // The literal must match the property name exactly; if a rename misses it, views
                // bound to Label keep showing the old value.
                OnPropertyChanged("Label");
            }
        }

        string _ParameterName;
        public string ParameterName
        {
            get
            {
                return _ParameterName;
            }
            set
            {
                _ParameterName = value;
                OnPropertyChanged("ParameterName");
            }
        }

        string _ParameterGroupName;
        public string ParameterGroupName
        {
            get
            {
                return _ParameterGroupName;
            }
            set
            {
                _ParameterGroupName = value;
                OnPropertyChanged("ParameterGroupName");
            }
        }

        /// <summary>
        /// Integer levels have no range check, so zero, negative or any other int value is stored
        /// as given.
        /// </summary>
        int _CurrentWriteAccessToUser;
        public int CurrentWriteAccessToUser
        {
            get
            {
                return _CurrentWriteAccessToUser;
            }
            set
            {
                _CurrentWriteAccessToUser = value;
                OnPropertyChanged("CurrentWriteAccessToUser");
            }
        }

        int _CurrentVisibleToUserLevel;
        public int CurrentVisibleToUserLevel
        {
            get
            {
                return _CurrentVisibleToUserLevel;
            }
            set
            {
                _CurrentVisibleToUserLevel = value;
                OnPropertyChanged("CurrentVisibleToUserLevel");
            }
        }

        /// <summary>
        /// Starts as an empty list rather than null, so callers can add to it at once, unless a
        /// later assignment through the setter passes null.
        /// </summary>
        private List<int> _UserList1 = new List<int>();
        public List<int> UserList1
        {
            get
            {
                return _UserList1;
            }
            set
            {
                // Only replacing the whole list raises a notification; calling Add or Remove on
                // the current list changes its contents without one.
                _UserList1 = value;
                OnPropertyChanged("UserList1");
            }
        }

        private List<int> _UserList2 = new List<int>();
        public List<int> UserList2
        {
            get
            {
                return _UserList2;
            }
            set
            {
                _UserList2 = value;
                OnPropertyChanged("UserList2");
            }
        }

        /// <summary>
        /// Stored apart from CurrentWriteAccessToUser: setting this leaves the current level
        /// unchanged.
        /// </summary>
        int _ChangeWriteUserLevelTo;
        public int ChangeWriteUserLevelTo
        {
            get
            {
                return _ChangeWriteUserLevelTo;
            }
            set
            {
                _ChangeWriteUserLevelTo = value;
                OnPropertyChanged("ChangeWriteUserLevelTo");
            }
        }

        /// <summary>
        /// Plain stored flag with no side effects; nothing here reacts to IsWriteToActuatorEnable
        /// when this is set.
        /// </summary>
        bool _IsWriteToActuator;
        public bool IsWriteToActuator
        {
            get
            {
                return _IsWriteToActuator;
            }
            set
            {
                _IsWriteToActuator = value;
                OnPropertyChanged("IsWriteToActuator");
            }
        }
        /// <summary>
        /// The ushort type limits the value to 0 through 65535; a caller casting a larger int in an
        /// unchecked context gets a wrapped value, for example 65536 becomes 0.
        /// </summary>
        ushort _RegisterNumber;
        public ushort RegisterNumber
        {
            get
            {
                return _RegisterNumber;
            }
            set
            {
                _RegisterNumber = value;
                OnPropertyChanged("RegisterNumber");
            }
        }

        /// <summary>
        /// Paired with ChangeVisibilityToUserLevel and CurrentVisibleToUserLevel, but each of the
        /// three is set on its own.
        /// </summary>
        int _VisibleToUserLevel;
        public int VisibleToUserLevel
        {
            get
            {
                return _VisibleToUserLevel;
            }
            set
            {
                _VisibleToUserLevel = value;
                OnPropertyChanged("VisibleToUserLevel");
            }
        }

        int _ChangeVisibilityToUserLevel;
        public int ChangeVisibilityToUserLevel
        {
            get
            {
                return _ChangeVisibilityToUserLevel;
            }
            set
            {
                _ChangeVisibilityToUserLevel = value;
                OnPropertyChanged("ChangeVisibilityToUserLevel");
            }
        }

        /// <summary>
        /// Default false, as for every bool field here, until a caller sets it.
        /// </summary>
        bool _IsSmartCodeApplicable;
        public bool IsSmartCodeApplicable
        {
            get
            {
                return _IsSmartCodeApplicable;
            }
            set
            {
                _IsSmartCodeApplicable = value;
                OnPropertyChanged("IsSmartCodeApplicable");
            }
        }


        /// <summary>
        /// CategoryVisibleToUser and ChangeCategoryVisibilityToUser are independent ints; this
        /// class never copies one into the other.
        /// </summary>
        int _CategoryVisibleToUser;
        public int CategoryVisibleToUser
        {
            get
            {
                return _CategoryVisibleToUser;
            }
            set
            {
                _CategoryVisibleToUser = value;
                OnPropertyChanged("CategoryVisibleToUser");
            }
        }

        int _ChangeCategoryVisibilityToUser;
        public int ChangeCategoryVisibilityToUser
        {
            get
            {
                return _ChangeCategoryVisibilityToUser;
            }
            set
            {
                _ChangeCategoryVisibilityToUser = value;
                OnPropertyChanged("ChangeCategoryVisibilityToUser");
            }
        }

        /// <summary>
        /// The enable flags are only stored; no setter checks them, so
        /// ChangeCategoryVisibilityToUser still accepts a value while this flag is false.
        /// </summary>
        bool _EnableChangeCategoryVisibility;
        public bool EnableChangeCategoryVisibility
        {
            get
            {
                return _EnableChangeCategoryVisibility;
            }
            set
            {
                _EnableChangeCategoryVisibility = value;
                OnPropertyChanged("EnableChangeCategoryVisibility");
            }
        }

        int _ParameterVisibleToUser;
        public int ParameterVisibleToUser
        {
            get
            {
                return _ParameterVisibleToUser;
            }
            set
            {
                _ParameterVisibleToUser = value;
                OnPropertyChanged("ParameterVisibleToUser");
            }
        }

        /// <summary>
        /// Same pattern as EnableChangeCategoryVisibility, here beside ParameterVisibleToUser and
        /// ChangeParameterVisibilityToUser.
        /// </summary>
        bool _EnableChangeParametersVisibility;
        public bool EnableChangeParametersVisibility
        {
            get
            {
                return _EnableChangeParametersVisibility;
            }
            set
            {
                _EnableChangeParametersVisibility = value;
                OnPropertyChanged("EnableChangeParametersVisibility");
            }
        }

        int _ChangeParameterVisibilityToUser;
        public int ChangeParameterVisibilityToUser
        {
            get
            {
                return _ChangeParameterVisibilityToUser;
            }
            set
            {
                _ChangeParameterVisibilityToUser = value;
                OnPropertyChanged("ChangeParameterVisibilityToUser");
            }
        }

        /// <summary>
        /// Stored beside ChangeWriteUserLevelTo, which accepts a value whatever this flag holds.
        /// </summary>
        bool _EnableChangeWriteUserLevel;
        public bool EnableChangeWriteUserLevel
        {
            get
            {
                return _EnableChangeWriteUserLevel;
            }
            set
            {
                _EnableChangeWriteUserLevel = value;
                OnPropertyChanged("EnableChangeWriteUserLevel");
            }
        }

        /// <summary>
        /// Like the other enable flags, a stored value that no setter consults.
        /// </summary>
        bool _EnableChangeVisibilityUserLevel;
        public bool EnableChangeVisibilityUserLevel
        {
            get
            {
                return _EnableChangeVisibilityUserLevel;
            }
            set
            {
                _EnableChangeVisibilityUserLevel = value;
                OnPropertyChanged("EnableChangeVisibilityUserLevel");
            }
        }

        /// <summary>
        /// Separate from IsWriteToActuator; both can hold any combination of true and false.
        /// </summary>
        bool _IsWriteToActuatorEnable;
        public bool IsWriteToActuatorEnable
        {
            get
            {
                return _IsWriteToActuatorEnable;
            }
            set
            {
                _IsWriteToActuatorEnable = value;
                OnPropertyChanged("IsWriteToActuatorEnable");
            }
        }

        /// <summary>
        /// Auto-properties raise no notification, so a view bound to them keeps the value it read
        /// first even after these change.
        /// </summary>
        public int ReservedBit7 { get; set; }
        public int ReservedBit3 { get; set; }
        string _MenuCategory;
        public string MenuCategory
        {
            get
            {
                return _MenuCategory;
            }
            set
            {
                _MenuCategory = value;
                OnPropertyChanged("MenuCategory");
            }
        }

        /// <summary>
        /// Stored with no check against MenuCategory; the two can disagree if callers set them
        /// independently.
        /// </summary>
        int _CategoryNumber;
        public int CategoryNumber
        {
            get
            {
                return _CategoryNumber;
            }
            set
            {
                _CategoryNumber = value;
                OnPropertyChanged("CategoryNumber");
            }
        }

        /// <summary>
        /// Like the reserved properties, MSBValue and ActivatedBy skip OnPropertyChanged;
        /// ActivatedBy stays null until set.
        /// </summary>
        public int MSBValue { get; set; }

        public string ActivatedBy { get; set; }
    }
}
