// Stand-in for the Jet OLE DB provider (System.Data.OleDb with Microsoft.Jet.OLEDB.4.0), which
// exists only on Windows. It declares only the members clsAccessTable calls and hands the SQL to
// SQLite through Microsoft.Data.Sqlite: the file named by "Data Source=" in the connection string
// is the database (the password part is ignored), and each positional "?" is bound, in order, to
// the value added for it. Compiled into the test project only.
namespace System.Data.OleDb
{
    using System.Collections.Generic;
    using System.Text;
    using Microsoft.Data.Sqlite;

    class OleDbConnection
    {
        SqliteConnection connection;

        public OleDbConnection(string connectionString)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder { Pooling = false };
            foreach (string part in connectionString.Split(';'))
            {
                int index = part.IndexOf('=');
                if (index > 0 && part.Substring(0, index).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    builder.DataSource = part.Substring(index + 1).Trim();
                }
            }
            connection = new SqliteConnection(builder.ToString());
        }

        public ConnectionState State
        {
            get { return connection.State; }
        }

        /// <summary>
        /// Like the OLE DB provider, opening a connection that is already open throws.
        /// </summary>
        public void Open()
        {
            if (connection.State == ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection is already open.");
            }
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(connection.CreateCommand());
        }
    }

    class OleDbCommand : IDisposable
    {
        SqliteCommand command;

        public OleDbCommand(SqliteCommand command)
        {
            this.command = command;
            Parameters = new OleDbParameterCollection();
        }

        public string CommandText { get; set; }

        public OleDbParameterCollection Parameters { get; private set; }

        public OleDbDataReader ExecuteReader()
        {
            funcBind();
            return new OleDbDataReader(command.ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            funcBind();
            return command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            command.Dispose();
        }

        /// <summary>
        /// Microsoft.Data.Sqlite binds by name only, so the n-th "?" outside a quoted literal
        /// becomes "@p" + n, bound to the n-th value added.
        /// </summary>
        void funcBind()
        {
            StringBuilder sql = new StringBuilder();
            bool inLiteral = false;
            int count = 0;
            foreach (char c in CommandText)
            {
                if (c == '\'')
                {
                    inLiteral = !inLiteral;
                }
                if (c == '?' && !inLiteral)
                {
                    sql.Append("@p" + count.ToString());
                    count += 1;
                }
                else
                {
                    sql.Append(c);
                }
            }
            command.CommandText = sql.ToString();
            command.Parameters.Clear();
            for (int i = 0; i < count; i++)
            {
                command.Parameters.AddWithValue("@p" + i.ToString(), Parameters.values[i] ?? DBNull.Value);
            }
        }
    }

    class OleDbParameterCollection
    {
        internal List<object> values = new List<object>();

        public void AddWithValue(string parameterName, object value)
        {
            values.Add(value);
        }
    }

    class OleDbDataReader
    {
        SqliteDataReader reader;

        public OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool HasRows
        {
            get { return reader.HasRows; }
        }

        public int FieldCount
        {
            get { return reader.FieldCount; }
        }

        public string GetName(int ordinal)
        {
            return reader.GetName(ordinal);
        }

        public bool Read()
        {
            return reader.Read();
        }

        public object this[int ordinal]
        {
            get { return reader[ordinal]; }
        }
    }
}
