/*
 * A COM-visible component that gets a host connection through the us property and, on Activate,
 * opens a modal WPF window for an order number. Activate needs us to be set first. While the
 * dialog is open, an assembly resolve handler loads missing dependencies from the folder that
 * holds this assembly. The public methods catch exceptions, show them in a message box and return
 * a bool instead of throwing.
 */
using System;
using Fennotor.Interop.UniV3.UserConnections;
using System.Windows;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;

namespace CTimOrderInvoiceGroupsLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8876F691-5555-4FD0-9C16-A1DF2700FD16")]
    [ComVisible(true)]
    public class CTimOrderInvoiceGroups
    {
        /// <summary>
        /// Holds the window from the latest Activate call; each call replaces it.
        /// </summary>
        private MainWindow Window;
        private IUniClientConnection Connection { get; set; }

        /// <summary>
        /// Reading this before it is set throws, since Connection is still null. The setter casts
        /// to dynamic, so the helper overload is picked at run time from the value's actual type.
        /// </summary>
        public object us
        {
            get
            {
                return Connection.US;
            }
            set
            {
                Connection = ConnectionHelper.CreateUniClientConnectionFromUS((dynamic)value);
            }
        }

        public bool CheckSave()
        {
            try
            {
                // Always proceede
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Check save: " + e.Message);
                return true;
            }
        }

        public bool SaveData(int number)
        {
            try
            {
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show("Save data: " + e.Message);
                return false;
            }
        }

        public bool Clear()
        {
            try
            {
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Clear: " + e.Message);
                return false;
            }
        }

        public bool Activate(int no)
        {
            try
            {
                // Returns before the resolver is hooked, so there is nothing to unhook.
                if (Connection == null)
                    return false;

                // Hook the resolver before MainWindow is created, so the window's dependencies
                // load from this component's folder. It is unhooked when the dialog ends or fails.
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

                Window = new MainWindow(Connection);
                Window.Title = "©Northwind AS - TimeregV3 - Fakturerte timer på ordre " + no;
                Window.SetOrder(no);
                // ShowDialog blocks until the window closes, so the resolver stays hooked for the
                // whole dialog.
                Window.ShowDialog();

                // The handler applies to the whole AppDomain, so leaving it hooked would keep
                // redirecting the host's later loads to this folder.
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;

                return true;
            }
            catch (Exception e)
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                MessageBox.Show("Activate: " + e.Message);
                return false;
            }
        }

        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            string assemblyName = new AssemblyName(args.Name).Name;

            // Ignore Xceed.Wpf.Controls.<Theme>
            if (assemblyName.StartsWith("Xceed.Wpf.Controls.") && assemblyName.EndsWith(".Aero2"))
                return null;

            string assemblyFileName = Path.Combine(assemblyPath, string.Format("{0}.dll", assemblyName));

            try
            {
                return Assembly.LoadFrom(assemblyFileName);
            }
            catch (Exception e)
            {
                // The runtime often probes for satellite resources and serializer assemblies that
                // do not exist, so those misses stay silent. Any other failure shows the full
                // exception.
                if (assemblyName.EndsWith(".resources") || assemblyName.EndsWith(".XmlSerializers"))
                    return null;

                MessageBox.Show("Error loading assembly " + args.Name + ": " + e.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }
    }
}
