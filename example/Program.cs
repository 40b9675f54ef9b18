using System;
using CTimOrderInvoiceGroupsLib;
using CTimPeriodLockLib;

namespace Example
{
    /// <summary>
    /// The host's user session: the SQL Server holding the host's databases.
    /// </summary>
    public class Session
    {
        public string ConnectionString { get; set; }
    }

    /// <summary>
    /// Does the host's part: hands a component the session through us and activates it.
    /// Example "connection string" [order]
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Session session = new Session { ConnectionString = args[0] };
            if (args.Length > 1)
            {
                CTimOrderInvoiceGroups groups = new CTimOrderInvoiceGroups();
                groups.us = session;
                groups.Activate(int.Parse(args[1]));
            }
            else
            {
                CTimPeriodLock periodLock = new CTimPeriodLock();
                periodLock.us = session;
                periodLock.Activate();
            }
        }
    }
}
