/*
 * Extends the WPF DataGrid with a SelectedItemsList dependency property. The property is refreshed
 * from SelectedItems on every selection change, so a binding can follow the grid's multi-row
 * selection through SelectedItemsList.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace SolroRix.Common
{
    public class ExtendedDataGrid : DataGrid
    {
        // Using a DependencyProperty as the backing store for SelectedItemsList.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedItemsListProperty = DependencyProperty.Register("SelectedItemsList", typeof(IList), typeof(ExtendedDataGrid), new PropertyMetadata(null));

        public ExtendedDataGrid()
            : base()
        {
            SelectionChanged += this.ExtendedDataGrid_SelectionChanged;
        }

        private void ExtendedDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs after each SelectionChanged event and assigns the grid's own SelectedItems list
            // object, not a copy of it.
            SelectedItemsList = SelectedItems;
        }

        public IList SelectedItemsList
        {
            get { return ((IList)GetValue(SelectedItemsListProperty)); }
            set { SetValue(SelectedItemsListProperty, value); }
        }
    }
}
