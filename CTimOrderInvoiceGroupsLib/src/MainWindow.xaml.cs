using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Fennotor.Interop.UniV3.UserConnections;
using Microsoft.CSharp.RuntimeBinder;
using System.Data.SqlClient;
using System.Windows.Controls;
using Xceed.Wpf.DataGrid;

namespace CTimOrderInvoiceGroupsLib
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Connection used by every query and update in this window; its US value is also passed to
        /// each COM component opened from here.
        /// </summary>
        private IUniClientConnection Connection;

        private int Order = -1;
        /// <summary>
        /// Group id from the last non-empty selection in the top grid; it is used only in the print
        /// title.
        /// </summary>
        private int SelectedGroup;

        /// <summary>
        /// The grid license key is set before InitializeComponent so it is in place before the XAML
        /// creates the grids.
        /// </summary>
        public MainWindow(IUniClientConnection connection)
        {
            Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";
            InitializeComponent();
            Connection = connection;
        }

        /// <summary>
        /// Stores the order only; the grids are not reloaded here, so the new value takes effect at
        /// the next load or refresh.
        /// </summary>
        public void SetOrder(int order)
        {
            Order = order;
        }

        /// <summary>
        /// Fills the top grid on load. Any query or cast failure is shown in an error box instead
        /// of escaping the handler.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                GetAllGroupsLinkedToOrder();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #region Events

        /// <summary>
        /// Button route into the same confirm-and-unlock flow that Return triggers in the group
        /// grid.
        /// </summary>
        private void Unlock_Click(object sender, RoutedEventArgs e)
        {
            UnlockInvoiceGroup();
        }

        //returner
        private void GroupsGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UnlockInvoiceGroup();
            }
        }

        /// <summary>
        /// Once a new source is bound, the selection is cleared, so no group is selected until the
        /// user picks one.
        /// </summary>
        private void GroupsGrid_ItemsSourceChangeCompleted(object sender, EventArgs e)
        {
            if (GroupsGrid.ItemsSource != null)
            {
                GroupsGrid.SelectedItem = null;
            }
        }

        /// <summary>
        /// With a selection, the group is remembered and its hours are loaded; without one, the
        /// bottom grid is emptied.
        /// </summary>
        private void GroupsGrid_SelectionChanged(object sender, DataGridSelectionChangedEventArgs e)
        {
            if (GroupsGrid.SelectedItem != null)
            {
                SelectedGroup = ((InvoiceGroupRecord) GroupsGrid.SelectedItem).GroupId;
                GetAllHoursLinkedToGroup();
            }
            else HoursGrid.ItemsSource = null;
        }

        #endregion

        #region Methods

        //method to unlock the invoicegroup and set the hours in default
        private void UnlockInvoiceGroup()
        {
            // Nothing changes in the database or the grids unless the user answers Yes.
            MessageBoxResult result = MessageBox.Show("Er du sikker på at du vil låse opp timene?", "", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                InvoiceGroupRecord record = GroupsGrid.SelectedItem as InvoiceGroupRecord;
                // With no selected group there is nothing to unlock.
                if (record == null)
                    return;
                // All three statements use @1 as the group id, and their order matters.
                // TransInvoice rows are found through TransMain.GroupInvoiceRef, so they must be
                // cleared before the second statement nulls that column. TransMain keeps the old
                // id in PrevGroupInvoiceRef, and the group's status becomes 4.
                const string sql = @"
UPDATE ty..TransInvoice SET ArticleRef = NULL, ArticleName = NULL WHERE TransMainRef IN (SELECT ID FROM ty..TransMain WHERE GroupInvoiceRef = @1);
UPDATE ty..TransMain SET PrevGroupInvoiceRef = GroupInvoiceRef, GroupInvoiceRef = NULL, TempGroupInvoiceRef = NULL WHERE GroupInvoiceRef = @1;
UPDATE t..GroupInvoice SET InvoiceStatus = 4 WHERE GroupID = @1;
";
                Connection.Execute(sql, record.GroupId);
                // Reloads the top grid so the new status shows. The rebind clears the selection
                // through ItemsSourceChangeCompleted.
                GetAllGroupsLinkedToOrder();
            }
        }

        //method to populate the top grid
        private void GetAllGroupsLinkedToOrder()
        {
            List<InvoiceGroupRecord> groups = new List<InvoiceGroupRecord>();
            // A group is listed when an order line points to it through MS_GroupInvoiceRef, or
            // when a TransInvoice row of this order belongs to a TransMain in the group. EXISTS
            // keeps each group once even when both paths match. StatusName is '' when the status
            // has no row, and results are sorted by newest client year, then highest group number.
            const string sql =
                @"SELECT g.groupid AS GroupID
, g.InvoiceGroup AS InvoiceGroup
, g.clientyear AS ClientYear
, g.InvoiceMode AS InvoiceMode
, ISNULL(s.name,'') AS StatusName
, g.createdDate AS CreatedDate
, g.AdmUserName AS AdmUserName
FROM t..GroupInvoice G
LEFT JOIN t..InvoiceStatus S on g.invoicestatus = s.id
WHERE EXISTS(SELECT * FROM c..VARELNORDRE AS vlo1 WHERE vlo1.MS_GroupInvoiceRef = g.GroupID AND vlo1.Ordrenr = @1)
	OR EXISTS(SELECT * FROM ty..TransInvoice AS ti1 INNER JOIN ty..TransMain AS tm1 ON tm1.ID = ti1.TransMainRef WHERE tm1.GroupInvoiceRef = g.GroupID AND ti1.OrderRef = @1)
ORDER BY g.clientyear DESC, g.InvoiceGroup DESC";

            using (SqlDataReader dr = Connection.ExecuteReader(sql, Order))
            {
                while (dr.Read())
                {
                    InvoiceGroupRecord record = new InvoiceGroupRecord();
                    // Each cast has to match the column's type: GroupID is read as short, the
                    // others as int. A NULL in a column without ISNULL makes the cast throw.
                    record.GroupId = (short)dr["GroupID"];
                    record.InvoiceGroup = (int)dr["InvoiceGroup"];
                    record.ClientYear = (int)dr["ClientYear"];
                    record.InvoiceMode = (int)dr["InvoiceMode"];
                    record.StatusName = (string)dr["StatusName"];
                    record.Created = (DateTime)dr["CreatedDate"];
                    record.RegisteredBy = (string)dr["AdmUserName"];
                    groups.Add(record);
                }
            }
            if (GroupsGrid.ItemsSource != null)
                GroupsGrid.ItemsSource = null;
            // The groups are bound through a collection view, unlike the hours grid, which gets
            // the plain list.
            GroupsGrid.ItemsSource = new DataGridCollectionView(groups);
        }

        //method to populate the bottom grid
        private void GetAllHoursLinkedToGroup()
        {
            List<HoursRecord> hours = new List<HoursRecord>();
            // Taken from the current selection; the only caller runs this when a group is
            // selected.
            InvoiceGroupRecord record = GroupsGrid.SelectedItem as InvoiceGroupRecord;

            // Cleared before the query, so if the query throws, the previous group's hours are not
            // left showing.
            HoursGrid.ItemsSource = null;
            // Lists TransMain rows of this order whose TempGroupInvoiceRef is the chosen group,
            // with a nonzero employee and trans type 0, where NULL counts as 0. Missing from and
            // to times become a fixed early date at midnight, and missing names become ''.
            const string sql = @"SELECT tm.id AS ID, ISNULL(tm.fromtime,DATEFROMPARTS(1753,1,1)) AS FromTime
, ISNULL(tm.totime,DATEFROMPARTS(1753,1,1)) AS ToTime
, tm.tl_employeeref AS EmployeeRef
, ISNULL((SELECT TOP 1 name FROM c..c_name N INNER JOIN c..TL_Employee E on N.id=E.Nameid WHERE E.EmployeeNumber=tm.tl_Employeeref),'') AS EmployeeName
, tm.date AS Date, ISNULL(tm.activitiesref,0) AS HourActivityRef, a.ActivityName AS HourActivityName
, ISNULL(tm.customerref,0) AS CustomerRef
, ISNULL((SELECT TOP 1 n.name FROM c..c_name n INNER JOIN c..debitor d on n.id=d.nameid WHERE d.kontonr=tm.customerref),'') AS CustomerName
, ISNULL(tm.amount,0) AS Amount, ISNULL(tm.itemnr,'') AS ItemNo, tm.remarks AS Remarks
FROM ty..Transmain AS tm
LEFT JOIN t..Activities AS a ON tm.ActivitiesRef=a.ActivityID
WHERE ISNULL(tm.tl_employeeref,0) <> 0 AND ISNULL(tm.transtype,0) = 0 AND tm.OrderRef = @1 AND tm.tempgroupinvoiceref=@2";
            // Order binds to @1 and the group id to @2.
            using (SqlDataReader dr = Connection.ExecuteReader(sql, Order, record.GroupId))
            {
                while (dr.Read())
                {
                    HoursRecord hour = new HoursRecord();
                    hour.Id = (int)dr["ID"];
                    // Only the time of day is kept, in the current culture's short time format.
                    hour.FromTime = ((DateTime)dr["FromTime"]).ToShortTimeString();
                    hour.ToTime = ((DateTime)dr["ToTime"]).ToShortTimeString();
                    hour.EmployeeNr = (int)dr["EmployeeRef"];
                    hour.EmployeeName = (string)dr["EmployeeName"];
                    hour.Date = (DateTime)dr["Date"];
                    hour.TimeartNr = (int)dr["HourActivityRef"];
                    // An hour with no matching activity row gets an empty name.
                    hour.TimeartName = Convert.ToString(dr["HourActivityName"]);
                    hour.CustomertNr = (int)dr["CustomerRef"];
                    hour.CustomerName = (string)dr["CustomerName"];
                    // Amount is read as double and rounded to two decimals; for example, 1234.5678
                    // becomes 1234.57.
                    hour.Sum = Math.Round((double)dr["Amount"],2);
                    hour.Itemnr = (string)dr["ItemNo"];
                    // A NULL remark is shown as an empty text.
                    hour.Text = Convert.ToString(dr["Remarks"]);
                    hours.Add(hour);
                }
            }
            // The selection is cleared after binding, so no hour starts out selected.
            HoursGrid.ItemsSource = hours;
            HoursGrid.SelectedItem = null;
        }

        #endregion

        #region Edit hours

        private void EditSelectedHour_Click(object sender, RoutedEventArgs e)
        {
            //edit hours
            dynamic ctimreg = Activator.CreateInstance(Type.GetTypeFromProgID("CTimReg2Lib.CTimReg2"));
            // The component receives the connection's US before ActivateByID is called on it.
            ctimreg.us = Connection.US;
            HoursRecord record = HoursGrid.SelectedItem as HoursRecord;
            // When no hour is selected, nothing is opened for editing.
            if (record == null)
                return;
            // The selected hour's id is passed as text, with DBNull for the first argument.
            ctimreg.ActivateByID(DBNull.Value, record.Id.ToString());
        }

        private void EditAllHours_Click(object sender, RoutedEventArgs e)
        {
            //edit hours
            string IdList = "";
            // Builds a comma-separated list of every hour id in the grid; ids 12, 15 and 20 give
            // "12, 15, 20", and an empty grid gives "".
            foreach (HoursRecord hour in HoursGrid.Items)
            {
                if (IdList == "")
                    IdList = hour.Id.ToString();
                else
                    IdList += ", " + hour.Id.ToString();
            }

            dynamic ctimreg = Activator.CreateInstance(Type.GetTypeFromProgID("CTimReg2Lib.CTimReg2"));
            ctimreg.us = Connection.US;
            // All listed hours are handed over in one call.
            ctimreg.ActivateByID(DBNull.Value, IdList);
        }

        private void AlterPrices_Click(object sender, RoutedEventArgs e)
        {
            string IdList = "";
            // Same id list as in EditAllHours_Click, built from every row in the hours grid.
            foreach (HoursRecord hour in HoursGrid.Items)
            {
                if (IdList == "")
                    IdList = hour.Id.ToString();
                else
                    IdList += ", " + hour.Id.ToString();
            }
            // Unlike the edit handlers, creation or call failures here are caught and shown in an
            // error box.
            try
            {
                dynamic ctimprice = Activator.CreateInstance(Type.GetTypeFromProgID("CTimPriceLib.CTimPrice"));
                ctimprice.us = Connection.US;
                // An empty where-clause is passed, together with the id list of the shown hours.
                ctimprice.ActivateRecalc(strDataWhere: "", strIDList: IdList);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void UpdateWagesAndCosts_Click(object sender, RoutedEventArgs e)
        {
            string IdList = "";
            // Same id list as in the other handlers, built from every row in the hours grid.
            foreach (HoursRecord hour in HoursGrid.Items)
            {
                if (IdList == "")
                    IdList = hour.Id.ToString();
                else
                    IdList += ", " + hour.Id.ToString();
            }
            try
            {
                dynamic ctimpayroll = Activator.CreateInstance(Type.GetTypeFromProgID("CTimPayrollLib.CTimPayroll"));
                ctimpayroll.us = Connection.US;
                // Same call pattern as the price recalculation, sent to the payroll component.
                ctimpayroll.ActivateRecalc(strDataWhere: "", strIDList: IdList);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        private void PrintButton_Click(object sender, RoutedEventArgs e)
        {
            // Print preview of the hours grid, titled with the order number and the last selected
            // group id.
            HoursGrid.ShowPrintPreviewWindow(string.Format("Timer på ordre {0} og gruppe {1}", Order, SelectedGroup));
        }

        private void CloseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Closes only this window.
            this.Close();
        }
    }
}
