/*
 * Times inserting, summing, updating and deleting rows of a table named Simple through
 * RdmConnection commands, and prints the milliseconds each step takes. Launcher.Run opens one
 * connection with autocommit off and stores it in a static field, which the Perf01.Connection
 * property hands back to every step. It then calls the steps in a fixed order: setup, add, read,
 * update, read again, delete, cleanup. The database helpers check a name before putting it into
 * SQL text.
 */
using System;
using System.Linq;
using System.Diagnostics;
using Raima.Rdm;

/// <summary>
/// Measures performance of all CRUD actions traveling
/// through the ADO.NET interface.
/// </summary>
public static partial class Perf01
{
    public static RdmConnection Connection
    {
        get { return Demo.Launcher.ActiveConnection; }
    }

    /// <summary>
    /// Allows only letters, digits and underscores, so the name cannot carry other SQL into the
    /// statement it is appended to; null, empty or "a-b" throws.
    /// </summary>
    private static string CheckedName(string name)
    {
        if (string.IsNullOrEmpty(name) || !name.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
            throw new ArgumentException("Invalid database name", "name");
        return name;
    }

    public static void DropDatabase(RdmConnection conn, string name)
    {
        var c = conn.CreateCommand();
        // Any failure is swallowed, so dropping a database that does not exist is not an error.
        try
        {
            c.CommandText = "DROP DATABASE " + CheckedName(name);
            c.ExecuteNonQuery();
        }
        catch (Exception)
        {
            // do nothing
        }
    }

    /// <summary>
    /// The name check on the CREATE line throws before any SQL runs if the name is invalid. The
    /// connection has autocommit off, so the table and index commands only take effect at the
    /// explicit COMMIT.
    /// </summary>
    public static void CreateThisDatabase(RdmConnection conn, string name, string[] cmds)
    {
        var c = conn.CreateCommand();
        // first create the database
        c.CommandText = "CREATE DATABASE " + CheckedName(name);
        c.ExecuteNonQuery();

        // Ok, we have created the database.
        // Next, create the tables, indexes etc.

        // create tables and indexes
        foreach (var cmd in cmds)
        {
            c.CommandText = cmd;
            c.ExecuteNonQuery();
        }

        // we are all done with the script, commit changes
        c.CommandText = "COMMIT";
        c.ExecuteNonQuery();

        // and close the database
        c.CommandText = "CLOSE " + name;
        c.ExecuteNonQuery();
    }

    public static void AddRows(RdmConnection conn)
    {
        var sw = Stopwatch.StartNew();
        var c = conn.CreateCommand();
        c.CommandText = "INSERT INTO Simple VALUES 1";
        // One command object is reused for every insert, so the timing covers only repeated
        // execution of the same statement.
        for (int x = 1; x <= NumRows; x++)
        {
            c.ExecuteNonQuery();
        }
        sw.Stop();
        Console.WriteLine("Add {0} rows:\t\t\t\t\t{1} millisecs", NumRows, sw.ElapsedMilliseconds);
    }

    public static void ReadRows(RdmConnection conn)
    {
        var sw = Stopwatch.StartNew();
        var c = conn.CreateCommand();
        c.CommandText = "SELECT SUM(int_col) FROM Simple";
        // Each inserted row holds 1, so after AddRows on an empty table, 1000 rows sum to 1000,
        // and after UpdateRows they sum to 2000.
        int rowsum = (int)c.ExecuteScalar();
        sw.Stop();
        Console.WriteLine("Scanning, reading, summing {0} rows:\t\t{1} millisecs", NumRows, sw.ElapsedMilliseconds);
        Console.WriteLine("\tSum = {0}", rowsum);
    }
    
    public static void UpdateRows(RdmConnection conn)
    {
        var sw = Stopwatch.StartNew();
        var c = conn.CreateCommand();
        c.CommandText = "UPDATE Simple SET int_col = int_col + 1";
        c.ExecuteNonQuery();
        sw.Stop();
        Console.WriteLine("Updating {0} rows:\t\t\t\t{1} millisecs", NumRows, sw.ElapsedMilliseconds);
    }
    
    public static void DeleteRows(RdmConnection conn)
    {
        var sw = Stopwatch.StartNew();
        var c = conn.CreateCommand();
        c.CommandText = "DELETE FROM Simple";
        c.ExecuteNonQuery();
        sw.Stop();
        Console.WriteLine("Deleting {0} rows:\t\t\t\t{1} millisecs", NumRows, sw.ElapsedMilliseconds);
    }

}

namespace Demo
{
    internal static class Launcher
    {
        internal static RdmConnection ActiveConnection;
        internal static int RowTotal;

        public static void Run()
        {
            Console.WriteLine("Perf01 Example");
            Console.WriteLine("");

            ActiveConnection = new RdmConnection("host=local;openmode=x;tfstype=tfss;autocommit=off");

            Perf01.Initialize(Perf01.Connection);
            Perf01.AddRows(Perf01.Connection);
            Perf01.ReadRows(Perf01.Connection);
            Perf01.UpdateRows(Perf01.Connection);
            // A second read shows the sum after every int_col went up by one.
            Perf01.ReadRows(Perf01.Connection);
            Perf01.DeleteRows(Perf01.Connection);
            Perf01.Cleanup(Perf01.Connection);
            Console.WriteLine("");
            Console.WriteLine("Hit <Enter> to continue");
            Console.ReadLine();
        }
    }
}
