using System.Configuration;
using System.Data.SqlClient;
using Logging;

foreach (string message in args)
{
	SqlConnection conn	= new SqlConnection(ConfigurationManager.ConnectionStrings["Logging"].ConnectionString);
	Logger.Log(message, Logger.INFO);
	Logger.LogDB(conn, message, Logger.ERROR);
	Logger.LogFileAndDB(conn, message, Logger.CRITICAL);
}
