using System;
using System.Data.SqlClient;
using System.Windows;
using Fennotor.Interop.UniV3.UserConnections;

namespace Fennotor.Timereg.UserInterfaces.PeriodLock
{
    /// <summary>
    /// Shows and stores the last day through which time registrations are locked.
    /// </summary>
    public partial class MainWindow : Window
    {
        private IUniClientConnection Connection;

        public MainWindow(IUniClientConnection connection)
        {
            InitializeComponent();
            Connection = connection;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A NULL date leaves the picker empty: nothing is locked.
                using (SqlDataReader dr = Connection.ExecuteReader("SELECT LockedTo FROM t..PeriodLock"))
                {
                    if (dr.Read())
                        LockedToPicker.SelectedDate = dr["LockedTo"] as DateTime?;
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #region Events

        //a cleared date is stored as NULL
        private void LockMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Connection.Execute("UPDATE t..PeriodLock SET LockedTo = @1", LockedToPicker.SelectedDate);
        }

        private void CloseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
