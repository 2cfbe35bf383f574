/*
 * Wraps any object for display in the grid and adds a selection flag. The item raises
 * PropertyChanged for its own properties. It also re-raises, under the same property name, every
 * change that the wrapped object reports, so bindings on the item see changes made to the data.
 * The OriginalData setter moves that subscription from the old object to the new one.
 */
using System.ComponentModel;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    public class SilverDataGridItem : INotifyPropertyChanged
    {
        public SilverDataGridItem() { }
        public SilverDataGridItem(object data)
        {
            OriginalData = data;
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsWrapping
        {
            // True exactly when OriginalData is non-null, for example after the constructor
            // receives non-null data.
            get { return !(originalData == null); }
        }

        object originalData;
        public object OriginalData
        {
            get { return originalData; }
            set
            {
                // Detaching from the previous object first means a replaced object's later changes
                // no longer reach this item.
                if (originalData != null && originalData is INotifyPropertyChanged)
                {
                    ((INotifyPropertyChanged)originalData).PropertyChanged -= new PropertyChangedEventHandler(OnOriginalDataPropertyChanged);
                }

                originalData = value;

                if (originalData != null &&  originalData is INotifyPropertyChanged)
                {
                    ((INotifyPropertyChanged)originalData).PropertyChanged += new PropertyChangedEventHandler(OnOriginalDataPropertyChanged);
                }

                OnPropertyChanged("OriginalData");
                // IsWrapping depends on originalData, so it is announced with each assignment.
                OnPropertyChanged("IsWrapping");
            }
        }
        private void OnOriginalDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwarded with this item as sender, so listeners cannot tell a wrapped change from
            // one raised by the item itself.
            OnPropertyChanged(e.PropertyName);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
