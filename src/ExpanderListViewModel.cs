/*
 * Holds one selected object and a converter that turns it into a per-item boolean: an item whose
 * converter parameter is the selected object reads true, and setting an item to true makes its
 * parameter the selection.
 */
using System;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using System.Windows.Controls;

namespace DiagramDesigner
{
    public class ExpanderListViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private object selectedExpander;

        // The other expanders' bindings hear of a new selection and close.
        public object SelectedExpander
        {
            get { return selectedExpander; }
            set
            {
                selectedExpander = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SelectedExpander"));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public ExpanderListViewModel()
        {
        }
    }

    public class ExpanderToBooleanConverter :
   IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This is reference equality on object, so only the very instance passed as parameter
            // reads true; an equal-valued boxed copy would not.
            return value == parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A false value yields null, which clears the selection instead of leaving the
            // previous one in place.
            if (System.Convert.ToBoolean(value)) return parameter;
            return null;
        }
    }
}
