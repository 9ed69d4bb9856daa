using System;
using System.Configuration;
using System.IO;
using Logging;
using Xunit;

public class LoggerTests
{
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
}
