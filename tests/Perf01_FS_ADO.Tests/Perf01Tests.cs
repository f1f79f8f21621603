/*
 * Runs the full program with console input and output redirected, then calls the create and drop
 * helpers directly to check names, missing databases and duplicates.
 */
using System;
using System.IO;
using Raima.Rdm;
using Xunit;

public class Perf01Tests
{
    [Fact]
    public void RunAddsReadsUpdatesAndDeletesRows()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader(Environment.NewLine));
        Perf01.Main();
        // The two sums must appear in this order, with any text between them.
        Assert.Matches("Sum = 50000[\\s\\S]*Sum = 100000", output.ToString());
        Assert.False(File.Exists("perf01.db"));
    }

    [Fact]
    public void DatabaseCallsCheckNamesAndExistence()
    {
        var conn = new RdmConnection("host=local");
        conn.Open();
        Assert.Throws<ArgumentException>(() => Perf01.CreateThisDatabase(conn, "bad name", new string[0]));
        // Dropping a database that does not exist must not throw.
        Perf01.DropDatabase(conn, "not_there");
        Perf01.CreateThisDatabase(conn, "perf01_test", new string[0]);
        // Creating the same name twice must fail.
        Assert.ThrowsAny<Exception>(() => Perf01.CreateThisDatabase(conn, "perf01_test", new string[0]));
        Perf01.DropDatabase(conn, "perf01_test");
        Perf01.CreateThisDatabase(conn, "perf01_test", new string[0]);
        Perf01.DropDatabase(conn, "perf01_test");
        conn.Close();
    }
}
