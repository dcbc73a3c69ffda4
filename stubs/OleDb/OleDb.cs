/*
 * Stand-in for System.Data.OleDb, whose Jet provider can't be had off Windows (Mono has no OleDb).
 * Only the members the project calls; the SQL is handed on to SQLite through Mono.Data.Sqlite.
 * The connection string's Data Source is the database file (a '\' in it read as '/'); a missing
 * file fails to open, as it does under Jet.
 */
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection Connection;

        public OleDbConnection(string connectionString)
        {
            string source = string.Empty;
            foreach (string part in connectionString.Split(';'))
            {
                string[] pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    source = pair[1].Trim().Replace('\\', '/');
                }
            }
            Connection = new SqliteConnection("Data Source=" + source + ";FailIfMissing=True");
        }

        public void Open()
        {
            Connection.Open();
        }

        public void Close()
        {
            Connection.Close();
        }
    }

    public class OleDbCommand
    {
        private readonly SqliteCommand command;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            command = new SqliteCommand(cmdText, connection.Connection);
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(command.ExecuteReader());
        }
    }

    public class OleDbDataReader
    {
        private readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public object this[int ordinal]
        {
            get { return reader[ordinal]; }
        }

        public bool Read()
        {
            return reader.Read();
        }

        /// <summary>
        /// SQLite gives integers as Int64; Jet gives COUNT(*) as Int32. Another type throws.
        /// </summary>
        public int GetInt32(int ordinal)
        {
            object value = reader.GetValue(ordinal);
            return value is long ? checked((int)(long)value) : (int)value;
        }

        public void Close()
        {
            reader.Close();
        }
    }
}
