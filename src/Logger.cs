using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace Logging
{
	/// <summary>
	/// Razred Logging je urejeno po pomebnosti logiranja
	/// 1. ALL  ; 100
	/// 2. INFO ; 75
	/// 3. ERROR; 50
	/// 4. CRITICAL; 25
	/// 5. OFF ; 0
	/// Izpis v tekstovno datoteko
	/// Primer: Logger.Log("Nekaj novega je tukaj", Logger.ALL);
	/// 			    Logger.INFO, Logger.ERROR
	/// </summary>
	public class Logger
	{
		private	const string _DB_LOGGING_ERROR			= "Napaka pri logiranju v bazo";

		private static int _ALL				= 100;
		private static int _INFO			= 75;
		private static int _ERROR			= 50;
		private static int _CRITICAL		= 25;
		private static int _OFF				= 0;

		public static int ALL
		{
			get { return _ALL; }
		}
		public static int ERROR
		{
			get { return _ERROR; }
		}
		public static int INFO
		{
			get { return _INFO; }
		}
		public static int OFF
		{
			get { return _OFF; }
		}
		public static int CRITICAL
		{
			get { return _CRITICAL; }
		}

		private static string logDirectory = ConfigurationManager.AppSettings["LogDirectory"];

		/// <summary>
		/// Metoda za zapis v datoteko 
		/// </summary>
		/// <param name="message">Sporocilo ki ga zelimo zapisati</param>
		/// <param name="level">Stopnja pomebnosti izpisa</param>
		public static void Log(string message, int level)
		{
			// level iz nasega fajla, main .exe
			int pomembnost = _OFF;
			// A missing or unrecognised LogLevel setting, including different casing, falls to OFF
			// and silences all file output.
			switch (ConfigurationManager.AppSettings["LogLevel"])
			{
				case "ALL":
					pomembnost = _ALL;
					break;
				case "INFO":
					pomembnost = _INFO;
					break;
				case "ERROR":
					pomembnost = _ERROR;
					break;
				case "CRITICAL":
					pomembnost = _CRITICAL;
					break;
				default:
					pomembnost = _OFF;
					break;
			}

			// A message is kept only when the configured threshold is at or above its level, so
			// with "INFO" (75) a CRITICAL (25) message is written but an ALL (100) one is not. OFF
			// (0) passes nothing, since every named level is above zero.
			if (pomembnost >= level)
			{ // ce zelimo izpisat te err,..
				DateTime timeStamp = DateTime.Now;
				// One file per day, named from the local date, e.g. 20240307.log; every line
				// carries only the time.
				string logFileName = timeStamp.ToString("yyyyMMdd") + ".log";
				try
				{
					string logPath = System.IO.Path.Combine(logDirectory, logFileName);
					if (!System.IO.File.Exists(logPath)) System.IO.File.Create(logPath).Close();
					using System.IO.StreamWriter sw = System.IO.File.AppendText(logPath);
					sw.WriteLine(timeStamp.ToString("HH:mm:ss") + "|" + message);
					sw.Flush();
					sw.Close();
				}
				catch (Exception ex)
				{
					// File errors are only printed to the console and never reach the caller.
					Console.WriteLine(ex.Message);
				}

			}

		}

		/// <summary>
		/// Logiranje v bazo podatkov
		/// </summary>
		public static void LogDB(SqlConnection conn, string message, int level)
		{
			SqlCommand cmd					= new SqlCommand();
			cmd.Connection					= conn;
			cmd.CommandText					= "INSERT INTO _LOGGING (anLevel, acMessage) VALUES (@anLevel, @acMessage)";
			cmd.Parameters.Add("anLevel",		SqlDbType.Int);
			cmd.Parameters.Add("acMessage",		SqlDbType.VarChar);
			cmd.Parameters["anLevel"].Value		= level;
			cmd.Parameters["acMessage"].Value	= message;
			bool odpremo						= conn.State != ConnectionState.Open;
			try
			{
				if (odpremo) conn.Open();
				cmd.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				// A database failure is written to the file at CRITICAL, so it is kept unless the
				// threshold is OFF.
				Log(_DB_LOGGING_ERROR + " " + ex.Message, _CRITICAL);
			}
			finally
			{
				// The connection is closed here only when it was opened here; one the caller passed in
				// already open stays open.
				if (odpremo) conn.Close();
			}
		}

		/// <summary>
		/// Logiranje v bazo in file.
		/// </summary>
		public static void LogFileAndDB(SqlConnection conn, string message, int level)
		{
			// The database write comes first; its failure is logged to the file before the message
			// itself.
			LogDB(conn, message, level);
			Log(message, level);
		}

	}
}
