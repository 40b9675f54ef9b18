/*
 * Plain data record for one invoice group row: ids, year, mode, status name, creation time and who
 * registered it.
 */
using System;

namespace CTimOrderInvoiceGroupsLib
{
    public class InvoiceGroupRecord
    {
        public int GroupId { get; set; }
        public int InvoiceGroup { get; set; }
        public int ClientYear { get; set; }
        public int InvoiceMode { get; set; }
        public string StatusName { get; set; }
        public DateTime Created { get; set; }
        public string RegisteredBy { get; set; }
    }
}
