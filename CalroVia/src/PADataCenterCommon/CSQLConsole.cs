using System;

namespace PADataCenterCommon
{
    /// <summary>
    /// The console of the data center's database work: each failure is written with its time, the
    /// method that met it and the database it used, to the standard error of the service.
    /// </summary>
    public class CSQLConsole
    {
        public void Write(string sConnectionString, string sMethod, string sMessage)
        {
            string sDatabase = "";
            try
            {
                sDatabase = new System.Data.SqlClient.SqlConnectionStringBuilder(sConnectionString).InitialCatalog;
            }
            catch
            {
            }
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " [" + sDatabase + "] " + sMethod + ": " + sMessage);
        }
    }
}
