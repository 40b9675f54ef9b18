/*
 * Holds one record linking an employee, a customer and a time type to a date, from and to times, a
 * sum, an item number and free text; each property reads and writes its private field directly,
 * with no checks.
 */
using System;
namespace CTimOrderInvoiceGroupsLib
{
    public class HoursRecord
    {
        private int id;

        public int Id
        {
            get => id;
            set => id = value;
        }
        /// <summary>
        /// ToTime and FromTime are kept as raw strings apart from Date, so no format or ordering
        /// between them is checked here.
        /// </summary>
        private string toTime;

        public string ToTime
        {
            get => toTime;
            set => toTime = value;
        }

        private string fromTime;

        public string FromTime
        {
            get => fromTime;
            set => fromTime = value;
        }



        private int employeeNr;

        public int EmployeeNr
        {
            get => employeeNr;
            set => employeeNr = value;
        }

        private string employeeName;

        public string EmployeeName
        {
            get => employeeName;
            set => employeeName = value;
        }

        /// <summary>
        /// Being a value type, Date is DateTime.MinValue until set.
        /// </summary>
        private DateTime date;

        public DateTime Date
        {
            get => date;
            set => date = value;
        }

        private int timeartNr;

        public int TimeartNr
        {
            get => timeartNr;
            set => timeartNr = value;
        }

        private string timeartName;

        public string TimeartName
        {
            get => timeartName;
            set => timeartName = value;
        }

        private int customertNr;

        public int CustomertNr
        {
            get => customertNr;
            set => customertNr = value;
        }

        private string customerName;

        public string CustomerName
        {
            get => customerName;
            set => customerName = value;
        }
        /// <summary>
        /// Sum has no unit or range enforced and is 0 when unset.
        /// </summary>
        private double sum;

        public double Sum
        {
            get => sum;
            set => sum = value;
        }
        /// <summary>
        /// Itemnr is a string, unlike the other numbers, so leading zeros or letters are kept.
        /// </summary>
        private string itemnr;

        public string Itemnr
        {
            get => itemnr;
            set => itemnr = value;
        }
        private string text;

        public string Text
        {
            get => text;
            set => text = value;
        }



    }
}
