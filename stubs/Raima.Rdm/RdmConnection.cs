// Stand-in for Raima's RDM ADO.NET provider, which no registry serves: it keeps
// each database in an SQLite file <name>.db in the working folder and hands the
// SQL on to SQLite (Microsoft.Data.Sqlite).
using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Raima.Rdm
{
    public class RdmConnection
    {
        private readonly bool autoCommit;
        private bool isOpen;
        private SqliteConnection database;
        private SqliteTransaction transaction;

        public RdmConnection(string connectionString)
        {
            autoCommit = !Regex.IsMatch(connectionString, @"(^|;)\s*autocommit\s*=\s*off\s*(;|$)", RegexOptions.IgnoreCase);
        }

        public void Open()
        {
            isOpen = true;
        }

        public void Close()
        {
            CloseDatabase();
            isOpen = false;
        }

        public RdmCommand CreateCommand()
        {
            return new RdmCommand(this);
        }

        private void CloseDatabase()
        {
            if (database != null)
            {
                database.Dispose(); // rolls back what is not committed
                database = null;
                transaction = null;
            }
        }

        internal object Execute(string sql, bool scalar)
        {
            if (!isOpen)
                throw new InvalidOperationException("The connection is not open");
            sql = sql.Trim();
            var m = Regex.Match(sql, @"^(CREATE DATABASE|USE|CLOSE|DROP DATABASE)\s+(\w+)$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                var verb = m.Groups[1].Value.ToUpperInvariant();
                var file = m.Groups[2].Value + ".db";
                if (verb != "CLOSE" && (verb == "CREATE DATABASE") == File.Exists(file))
                    throw new InvalidOperationException(sql + ": the database " + (verb == "CREATE DATABASE" ? "exists" : "does not exist"));
                if (verb == "DROP DATABASE")
                {
                    File.Delete(file);
                    return 0;
                }
                CloseDatabase();
                if (verb != "CLOSE")
                {
                    database = new SqliteConnection("Data Source=" + file + ";Pooling=False");
                    database.Open();
                    if (!autoCommit)
                        transaction = database.BeginTransaction();
                }
                return 0;
            }
            if (string.Equals(sql, "COMMIT", StringComparison.OrdinalIgnoreCase))
            {
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction = database.BeginTransaction();
                }
                return 0;
            }
            var c = database.CreateCommand();
            c.Transaction = transaction;
            // RDM takes a bare value list: VALUES 1 is VALUES (1) to SQLite
            c.CommandText = Regex.Replace(sql, @"\bVALUES\s+([^(\s].*)$", "VALUES ($1)", RegexOptions.IgnoreCase);
            if (!scalar)
                return c.ExecuteNonQuery();
            var result = c.ExecuteScalar();
            // RDM's INTEGER is 32-bit
            return result is long ? Convert.ToInt32(result) : result;
        }
    }

    public class RdmCommand
    {
        private readonly RdmConnection connection;

        internal RdmCommand(RdmConnection connection)
        {
            this.connection = connection;
        }

        public string CommandText { get; set; }

        public int ExecuteNonQuery()
        {
            return (int)connection.Execute(CommandText, false);
        }

        public object ExecuteScalar()
        {
            return connection.Execute(CommandText, true);
        }
    }
}
