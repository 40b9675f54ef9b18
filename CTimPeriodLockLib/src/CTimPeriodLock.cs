/*
 * Wraps a host-supplied object in a client connection and, on Activate, shows a modal window bound
 * to it. Assign us first, otherwise Activate returns false without showing anything. During the
 * dialog, assembly loads that fail are retried from this library's own folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using Fennotor.Interop.UniV3;
using Fennotor.Interop.UniV3.UserConnections;
using Fennotor.Timereg.UserInterfaces.PeriodLock;

namespace CTimPeriodLockLib
{
    [ComVisible(true), Guid("79BEE697-1A85-40F9-A765-43EAAEC047F3"), ClassInterface(ClassInterfaceType.None)]
    public class CTimPeriodLock
    {
        IUniClientConnection Connection { get; set; }
        /// <summary>
        /// The setter builds a fresh connection from the given object, while the getter reads US
        /// back and throws if nothing was assigned yet.
        /// </summary>
        public dynamic us
        {
            get { return Connection.US; }
            set
            {
                Connection = ConnectionHelper.CreateUniClientConnectionFromUS(value);
            }
        }
        public bool Activate()
        {
            if (Connection == null)
                return false;

            // The resolver is attached only while the dialog is open and is detached in finally,
            // so it does not outlive the call.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            try
            {
                var win = new MainWindow(Connection);
                win.ShowDialog();
                return true;
            }
            catch (Exception ex)
            {
                // Failures surface as a message box and a false result instead of an exception.
                MessageBox.Show("Activate: " + ex.Message);
                return false;
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            }
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var thisAssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var assemblyPath = Path.Combine(thisAssemblyPath, new AssemblyName(args.Name).Name + ".dll");
            try
            {
                return Assembly.LoadFrom(assemblyPath);
            }
            catch (Exception)
            {
                // Returning null lets the load fail as it would have without this handler.
                return null;
            }
        }
    }
}
