/*
 * Prepares and removes the perf01 database around a run that Main starts through Demo.Launcher.
 * Its one table Simple holds a single integer column. Main sets the row count to 50000 first, and
 * NumRows reads that count back.
 */
using Raima.Rdm;

public static partial class Perf01
{
    private const string DatabaseName = "perf01";

    public static int NumRows
    {
        get { return Demo.Launcher.RowTotal; }
    }

    public static void Main()
    {
        Demo.Launcher.RowTotal = 50000;
        Demo.Launcher.Run();
    }

    public static void Initialize(RdmConnection conn)
    {
        conn.Open();
        // Any earlier copy is dropped so the create starts fresh.
        DropDatabase(conn, DatabaseName);
        CreateThisDatabase(conn, DatabaseName, new[] { "CREATE TABLE Simple (int_col INTEGER)" });
        var c = conn.CreateCommand();
        c.CommandText = "USE " + DatabaseName;
        c.ExecuteNonQuery();
    }

    public static void Cleanup(RdmConnection conn)
    {
        var c = conn.CreateCommand();
        c.CommandText = "CLOSE " + DatabaseName;
        c.ExecuteNonQuery();
        DropDatabase(conn, DatabaseName);
        conn.Close();
    }
}
