using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Logging;
using Xunit;

public class LoggerTests
{
	private static SqlServerStub stub	= new SqlServerStub(0);

	private static string[] Lines(string logLevel, Action log)
	{
		Configuration config	= ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
		config.AppSettings.Settings["LogLevel"].Value	= logLevel;
		config.Save();
		ConfigurationManager.RefreshSection("appSettings");
		string path	= DateTime.Now.ToString("yyyyMMdd") + ".log";
		File.Delete(path);
		log();
		return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
	}

	private static SqlConnection Connect(int port)
	{
		return new SqlConnection("Server=localhost," + port + ";User Id=sa;Password=x;Connect Timeout=2");
	}

	[Fact]
	public void LogKeepsLevelsAtOrBelowTheSetting()
	{
		string[] lines	= Lines("INFO", () =>
		{
			Logger.Log("info", Logger.INFO);
			Logger.Log("critical", Logger.CRITICAL);
			Logger.Log("all", Logger.ALL);
		});
		Assert.Equal(2, lines.Length);
		Assert.Matches(@"^\d\d:\d\d:\d\d\|info$", lines[0]);
		Assert.EndsWith("|critical", lines[1]);
		Assert.Empty(Lines("info", () => Logger.Log("critical", Logger.CRITICAL)));
	}

	[Fact]
	public void LogDBInsertsTheRowAndClosesOnlyItsOwnConnection()
	{
		SqlConnection conn	= Connect(stub.Port);
		Logger.LogDB(conn, "Žično šč", Logger.ERROR);
		Assert.Equal((Logger.ERROR, "Žično šč"), stub.Rows[^1]);
		Assert.Equal(ConnectionState.Closed, conn.State);
		conn.Open();
		Logger.LogDB(conn, "odprta", Logger.ERROR);
		Assert.Equal((Logger.ERROR, "odprta"), stub.Rows[^1]);
		Assert.Equal(ConnectionState.Open, conn.State);
	}

	[Fact]
	public void LogFileAndDBWritesRowAndLine()
	{
		string[] lines	= Lines("INFO", () => Logger.LogFileAndDB(Connect(stub.Port), "oboje", Logger.INFO));
		Assert.Equal((Logger.INFO, "oboje"), stub.Rows[^1]);
		Assert.EndsWith("|oboje", Assert.Single(lines));
	}

	[Fact]
	public void LogDBFailureGoesToTheFileAtCritical()
	{
		string[] lines	= Lines("CRITICAL", () => Logger.LogDB(Connect(1), "x", Logger.INFO));
		Assert.StartsWith("Napaka pri logiranju v bazo ", Assert.Single(lines).Substring(9));
	}
}
