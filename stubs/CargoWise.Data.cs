// Replacement written for this project: the database access. SQLite, through Mono.Data.Sqlite,
// stands in for the original database server; the file is named by ENTERPRISE_DB.
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace CargoWise.Data
{
    public static class Db
    {
        public static string ServerName { get { return "localhost"; } }

        /// <summary>The database file: ENTERPRISE_DB, or data/enterprise.db.</summary>
        public static string DatabaseName
        {
            get { return System.Environment.GetEnvironmentVariable("ENTERPRISE_DB") ?? "data/enterprise.db"; }
        }

        public static DbConnection Connection { get { return new DbConnection(); } }

        internal static SqliteConnection Open()
        {
            // Enlist=false: under Mono, WCF leaves an ambient transaction on the thread that opened the service.
            var connection = new SqliteConnection("Data Source=" + DatabaseName + ";Default Timeout=30;Enlist=false");
            connection.Open();
            return connection;
        }

        internal static SqliteCommand CreateCommand(SqliteConnection connection, string sql, object[] values)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            command.CommandTimeout = 30;
            for (var i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            return command;
        }

        internal static int Execute(SqliteConnection connection, string sql, params object[] values)
        {
            using (var command = CreateCommand(connection, sql, values))
                return command.ExecuteNonQuery();
        }
    }

    /// <summary>Hands out commands; each command opens its own connection.</summary>
    public class DbConnection
    {
        /// <summary>A command whose values are bound as @p0, @p1, ... in order.</summary>
        public DbCommand Command(string sql, params object[] values)
        {
            return new DbCommand(sql, values);
        }
    }

    public class DbCommand
    {
        readonly string sql;
        readonly object[] values;

        internal DbCommand(string sql, object[] values)
        {
            this.sql = sql;
            this.values = values;
        }

        /// <summary>The reader closes its connection when it is disposed.</summary>
        public IDataReader ExecuteReader()
        {
            var connection = Db.Open();
            return Db.CreateCommand(connection, sql, values).ExecuteReader(CommandBehavior.CloseConnection);
        }

        public int ExecuteNonQuery()
        {
            using (var connection = Db.Open())
                return Db.Execute(connection, sql, values);
        }
    }
}
