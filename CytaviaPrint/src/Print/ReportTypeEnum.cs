namespace CytaviaPrint.Print
{
   /// <summary>
   /// Report types a file name names (cytavia_&lt;type&gt;_*.pdf); each has its own print queue.
   /// None, unknown and Unknown are one value: a name with no known type.
   /// </summary>
   public enum ReportTypeEnum
   {
      None = 0,
      unknown = None,
      Unknown = None,
      a3,
      a4,
      a5,
      label,
   }

   public interface ISelectPrintQueueStrateqy
   {
      ReportTypeEnum SelectReportType(string fileName);
   }
}
