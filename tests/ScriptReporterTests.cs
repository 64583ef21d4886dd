/*
 * Two xUnit tests point the DBask environment variable at a database server, then check that
 * ScriptReporter.Show writes only the given ID's report to an XML file, and that
 * ReportWriter.ReprotOver throws when its query fails.
 */
using System;
using System.IO;
using Xunit;

namespace work
{
    public class ScriptReporterTests
    {
        [Fact]
        public void ShowWritesTheReportOfTheGivenID()
        {
            // Deleting the file first means the file read below can only have come from this Show
            // call.
            File.Delete("1.xml");
            Environment.SetEnvironmentVariable("DBask", "server=127.0.0.1,1401;uid=sa;pwd=sa;database=DBask");
            Assert.Equal("FormVoid", new ScriptReporter().Show("1").CmdName);
            string report = File.ReadAllText("1.xml");
            Assert.Contains("First report", report);
            Assert.DoesNotContain("Second report", report);
        }

        [Fact]
        public void ReprotOverThrowsWhenTheQueryFails()
        {
            // The stand-in on port 1402 holds no Report table.
            Environment.SetEnvironmentVariable("DBask", "server=127.0.0.1,1402;uid=sa;pwd=sa;database=DBask");
            Assert.ThrowsAny<Exception>(() => new ReportWriter().ReprotOver("1"));
        }
    }
}
