// Stand-in for the Xceed DataGrid for WPF, which no registry serves: WPF's own DataGrid under the
// names that 001 calls. No licence can be had here, so Licenser refuses every key.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/datagrid", "Xceed.Wpf.DataGrid")]

namespace Xceed.Wpf.DataGrid
{
    public static class Licenser
    {
        public static string LicenseKey
        {
            set { throw new LicenseException(typeof(DataGridControl)); }
        }
    }

    public class DataGridControl : System.Windows.Controls.DataGrid
    {
        public new event EventHandler<DataGridSelectionChangedEventArgs> SelectionChanged;
        public event EventHandler ItemsSourceChangeCompleted;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectionChanged?.Invoke(this, new DataGridSelectionChangedEventArgs());
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            ItemsSourceChangeCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Prints the grid as it is shown, under the given title, on the printer the user picks.
        /// </summary>
        public void ShowPrintPreviewWindow(string title)
        {
            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
                dialog.PrintVisual(this, title);
        }
    }

    public class DataGridCollectionView : ListCollectionView
    {
        public DataGridCollectionView(IList list) : base(list)
        {
        }
    }

    public class DataGridSelectionChangedEventArgs : EventArgs
    {
    }
}
