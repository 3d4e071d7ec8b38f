/*
 * Wraps one table in a Jet (Access) database file reached through OleDb. The constructor creates
 * the file through ADOX when it is missing and builds a connection that every method shares. Each
 * operation opens that connection, runs one command whose text joins the table name with
 * caller-supplied column names or conditions, then closes it. Values travel as positional `?`
 * parameters, added in the same order as the placeholders. Read methods replace the `dt` field
 * with the rows they fetched, and the getters then index that result, so a read must come before
 * any getter.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;

namespace AccessHelper
{
    class clsAccessTable
    {
        /// <summary>
        /// Shared by every method. Most methods call `Open` directly, which throws if the
        /// connection is already open, so each expects it closed on entry. Only `openConn` and
        /// `closeConn` check the state first.
        /// </summary>
        OleDbConnection conn;

        String filePath;
        string tableName;

        /// <summary>
        /// Holds the result of the most recent read and is replaced by each one. It stays null
        /// until the first read, which the count getters report as 0.
        /// </summary>
        DataTable dt;

        /// <summary>
        /// Does not open the connection; it only creates the file when missing and prepares the
        /// connection. The table itself is not created here.
        /// </summary>
        public clsAccessTable(string filePath, string tableName)
        {
            this.filePath = filePath;

            this.tableName = tableName;

            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);

            if (!fileInfo.Exists)
            {
                creatDatabase(filePath);
            }


            // Uses the same connection string as `creatDatabase`, so a file created there opens
            // with the same provider options.
            conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filePath + ";Jet OLEDB:Database Password = YOUR_DB_PASSWORD;");
        }

        void creatDatabase(string filePath)
        {
            Type objClassType;
            // Gets a COM class type from a fixed CLSID and creates it late-bound. The instance is
            // then cast to `ADOX.Catalog`.
            objClassType = Type.GetTypeFromCLSID(new Guid("00000602-0000-0010-8000-00AA006D2EA4"));

            ADOX.Catalog cat = (ADOX.Catalog)Activator.CreateInstance(objClassType);
            // Writes a new, empty database file at `filePath`. It contains no tables yet.
            cat.Create("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filePath + ";Jet OLEDB:Database Password = YOUR_DB_PASSWORD;");
            // Frees the COM object at once instead of leaving it to finalization.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(cat);
            return;
        }

        void openConn()
        {
            if (conn.State != System.Data.ConnectionState.Open)
            {
                conn.Open();
            }
        }

        /// <summary>
        /// Tests for the table by trying a `select` on it. Any exception counts as "missing", so a
        /// failure to open the file also returns false.
        /// </summary>
        public Boolean checkTableExist()
        {
            try
            {
                conn.Open();
                //Query the data source  
                System.Data.OleDb.OleDbCommand cmdApply = conn.CreateCommand();
                cmdApply.CommandText = "select * from " + tableName;
                OleDbDataReader reader = cmdApply.ExecuteReader();//查询数据源   
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                return false;//不存在  
            }

            return true;
        }

        /// <summary>
        /// Pairs `columnName[i]` with `columnType[i]` by index, so `columnType` needs at least as
        /// many entries. For example, `["id","name"]` with `["int","text"]` gives `create table
        /// T(id int,name text)`.
        /// </summary>
        public void funcCreateTable(List<string> columnName, List<string> columnType)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();

            cmd.CommandText = "create table " + tableName + "(";

            for (int i = 0; i < columnName.Count; i++)
            {
                cmd.CommandText += (columnName[i] + " " + columnType[i]);

                // Puts a comma between column definitions but none after the last one.
                if (i < columnName.Count - 1)
                {
                    cmd.CommandText += ",";
                }
            }

            cmd.CommandText += ")";

            cmd.ExecuteNonQuery();
            conn.Close();
        }

        public void closeConn()
        {
            if (conn.State == System.Data.ConnectionState.Open)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Sends both the column name and its type text straight into `alter table ... add column`.
        /// </summary>
        public void funcAddColumn(string columnName, string type)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "alter table " + tableName + " add column " + columnName + " " + type;
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        public void funcDropColumn(string columnName)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "alter table " + tableName + " drop column " + columnName;
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Runs `select *` and copies every row into a new `dt`. Columns are created only when the
        /// reader has rows, so an empty table yields a `dt` with no columns and
        /// `funcGetColumnCount` returns 0.
        /// </summary>
        public void funcReadAll()
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select * from " + tableName;

            OleDbDataReader reader = cmd.ExecuteReader();
            dt = new DataTable();

            if (reader.HasRows)
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // `Columns.Add(name)` makes string-typed columns. Each cell is therefore
                    // stored as text, which is why the numeric getters parse it back.
                    dt.Columns.Add(reader.GetName(i));
                }
                dt.Rows.Clear();
            }

            while (reader.Read())
            {
                DataRow row = dt.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[i] = reader[i];
                }
                dt.Rows.Add(row);
            }

            cmd.Dispose();
            conn.Close();
        }

        /// <summary>
        /// Same as the unsorted overload, but orders by `sortColumn`. That name is inserted as
        /// text; `desc` appends ` desc`.
        /// </summary>
        public void funcReadAll(string sortColumn, bool desc = false)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select * from " + tableName + " order by " + sortColumn;
            if (desc)
            {
                cmd.CommandText += " desc";
            }

            OleDbDataReader reader = cmd.ExecuteReader();
            dt = new DataTable();

            if (reader.HasRows)
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dt.Columns.Add(reader.GetName(i));
                }
                dt.Rows.Clear();
            }

            while (reader.Read())
            {
                DataRow row = dt.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[i] = reader[i];
                }
                dt.Rows.Add(row);
            }

            cmd.Dispose();
            conn.Close();
        }

        /// <summary>
        /// Contains-search: the value is wrapped as `%value%`. For example, "ab" matches "xaby".
        /// Results are ordered by `sortColumn`.
        /// </summary>
        public void funcRead(string key, string value, string sortColumn, bool desc)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select * from " + tableName + " where " + key + " like ? order by " + sortColumn;
            cmd.Parameters.AddWithValue("?", "%" + value + "%");
            // The parameter was already added, so extending the command text afterwards leaves it
            // in place; the single `?` still binds to it.
            if (desc)
            {
                cmd.CommandText += " desc";
            }

            OleDbDataReader reader = cmd.ExecuteReader();
            dt = new DataTable();

            if (reader.HasRows)
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dt.Columns.Add(reader.GetName(i));
                }
                dt.Rows.Clear();
            }

            while (reader.Read())
            {
                DataRow row = dt.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[i] = reader[i];
                }
                dt.Rows.Add(row);
            }

            cmd.Dispose();
            conn.Close();
        }

        /// <summary>
        /// `option` picks the operator. "like" wraps the value in `%`. "equal" uses LIKE with the
        /// value unchanged, so it matches only the whole value unless the caller adds wildcards.
        /// "=", "&gt;" and "&lt;" compare directly.
        /// </summary>
        public void funcRead(string key, string option, string value)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();

            if (option.Equals("like"))
            {
                cmd.CommandText = "select * from " + tableName + " where " + key + " like ?";
                cmd.Parameters.AddWithValue("?", "%" + value + "%");
            }
            else if (option.Equals("equal"))
            {
                cmd.CommandText = "select * from " + tableName + " where " + key + " like ?";
                cmd.Parameters.AddWithValue("?", value);
            }
            else if (option.Equals("="))
            {
                cmd.CommandText = "select * from " + tableName + " where " + key + " = ?";
                cmd.Parameters.AddWithValue("?", value);
            }
            else if (option.Equals(">"))
            {
                cmd.CommandText = "select * from " + tableName + " where " + key + " > ?";
                cmd.Parameters.AddWithValue("?", value);
            }
            else if (option.Equals("<"))
            {
                cmd.CommandText = "select * from " + tableName + " where " + key + " < ?";
                cmd.Parameters.AddWithValue("?", value);
            }

            OleDbDataReader reader = cmd.ExecuteReader();
            dt = new DataTable();

            if (reader.HasRows)
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dt.Columns.Add(reader.GetName(i));
                }
                dt.Rows.Clear();
            }

            while (reader.Read())
            {
                DataRow row = dt.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[i] = reader[i];
                }
                dt.Rows.Add(row);
            }

            cmd.Dispose();
            conn.Close();
        }
        
        /// <summary>
        /// Uses `openConn` rather than `Open`, so it also works when the connection is already
        /// open. It performs the same `%value%` contains match as the "like" option.
        /// </summary>
        public void funcReadLikeString(string key, string value)
        {
            openConn();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select * from " + tableName + " where " + key + " like ?";
            cmd.Parameters.AddWithValue("?", "%" + value + "%");

            OleDbDataReader reader = cmd.ExecuteReader();
            dt = new DataTable();

            if (reader.HasRows)
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dt.Columns.Add(reader.GetName(i));
                }
                dt.Rows.Clear();
            }

            while (reader.Read())
            {
                DataRow row = dt.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[i] = reader[i];
                }
                dt.Rows.Add(row);
            }

            cmd.Dispose();
            conn.Close();
        }

        /// <summary>
        /// Exact match on `key = value`, with the value passed as a string parameter.
        /// </summary>
        public void funcRead(string key, string value)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select * from " + tableName + " where " + key + " = ?";
            cmd.Parameters.AddWithValue("?", value);

            OleDbDataReader reader = cmd.ExecuteReader();
            dt = new DataTable();

            if (reader.HasRows)
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dt.Columns.Add(reader.GetName(i));
                }
                dt.Rows.Clear();
            }

            while (reader.Read())
            {
                DataRow row = dt.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[i] = reader[i];
                }
                dt.Rows.Add(row);
            }

            cmd.Dispose();
            conn.Close();
        }

        /// <summary>
        /// ANDs one LIKE test per key. Values are not wrapped in `%`, so callers supply their own
        /// wildcards. For example, keys `[a,b]` and values `["x%","y"]` give `where (a like ? and b
        /// like ?)`. An empty key list leaves `where (` unclosed.
        /// </summary>
        public void funcRead(List<string> lstKey, List<string> lstValue)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select * from " + tableName + " where (";

            for (int i = 0; i < lstKey.Count; i++)
            {
                cmd.CommandText += (lstKey[i] + " like ?");
                // Parameters bind by position, so `lstValue[i]` must line up with `lstKey[i]`.
                cmd.Parameters.AddWithValue("?", lstValue[i]);

                if (i < lstKey.Count - 1)
                {
                    cmd.CommandText += " and ";
                }
                else
                {
                    cmd.CommandText += ")";
                }
            }
            OleDbDataReader reader = cmd.ExecuteReader();
            dt = new DataTable();

            if (reader.HasRows)
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dt.Columns.Add(reader.GetName(i));
                }
                dt.Rows.Clear();
            }

            while (reader.Read())
            {
                DataRow row = dt.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[i] = reader[i];
                }
                dt.Rows.Add(row);
            }

            cmd.Dispose();
            conn.Close();

        }

        /// <summary>
        /// `sql` is the whole condition after `where`, for example "id &gt; 3"; it is sent as
        /// written.
        /// </summary>
        public void funcReadBySql(string sql)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select * from " + tableName + " where " + sql;
            
            OleDbDataReader reader = cmd.ExecuteReader();
            dt = new DataTable();

            if (reader.HasRows)
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dt.Columns.Add(reader.GetName(i));
                }
                dt.Rows.Clear();
            }

            while (reader.Read())
            {
                DataRow row = dt.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[i] = reader[i];
                }
                dt.Rows.Add(row);
            }

            cmd.Dispose();
            conn.Close();

        }
        
        /// <summary>
        /// Same as the AND list overload, but the tests are joined with `or`, so a row matching any
        /// one pair is returned.
        /// </summary>
        public void funcReadOr(List<string> lstKey, List<string> lstValue)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select * from " + tableName + " where (";

            for (int i = 0; i < lstKey.Count; i++)
            {
                cmd.CommandText += (lstKey[i] + " like ?");
                cmd.Parameters.AddWithValue("?", lstValue[i]);

                if (i < lstKey.Count - 1)
                {
                    cmd.CommandText += " or ";
                }
                else
                {
                    cmd.CommandText += ")";
                }
            }
            OleDbDataReader reader = cmd.ExecuteReader();
            dt = new DataTable();

            if (reader.HasRows)
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dt.Columns.Add(reader.GetName(i));
                }
                dt.Rows.Clear();
            }

            while (reader.Read())
            {
                DataRow row = dt.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[i] = reader[i];
                }
                dt.Rows.Add(row);
            }

            cmd.Dispose();
            conn.Close();

        }

        public int funcGetDataRows()
        {
            if (dt != null)
            {
                return dt.Rows.Count;
            }

            return 0;
        }

        public int funcGetColumnCount()
        {
            if (dt != null)
            {
                return dt.Columns.Count;
            }

            return 0;
        }

        /// <summary>
        /// Reads from the last result. It throws if no read has run or if `rowIndex` or
        /// `columnName` is out of range.
        /// </summary>
        public String funcGetStringValue(int rowIndex, String columnName)
        {
            return dt.Rows[rowIndex][columnName].ToString();
        }

        /// <summary>
        /// Runs a `%value%` contains search and returns the column from the first matching row. It
        /// returns "" when nothing matches. This replaces `dt`.
        /// </summary>
        public String funcGetStringValue(string key, string value, string columnName)
        {
            funcReadLikeString(key, value);

            if (funcGetDataRows() > 0)
            {
                return dt.Rows[0][columnName].ToString();
            }

            return "";
        }

        /// <summary>
        /// Runs the option-based `funcRead`, then collects `columnName` from every row in row
        /// order. The list is empty when nothing matches.
        /// </summary>
        public List<string> funcGetStringList(string key, string option, string value, string columnName)
        {
            funcRead(key, option, value);

            List<string> values = new List<string>();

            for (int i = 0; i < funcGetDataRows(); i++)
            {
                values.Add(dt.Rows[i][columnName].ToString());
            }


            return values;
        }

        /// <summary>
        /// A cell that does not parse, such as an empty or null cell, gives 0. `double.TryParse`
        /// here uses the current culture.
        /// </summary>
        public double funcGetDoubleValue(int rowIndex, String columnName)
        {
            string value = dt.Rows[rowIndex][columnName].ToString();
            double tmp = 0;
            double.TryParse(value, out tmp);
            return tmp;
        }

        public int funcGetIntValue(int rowIndex, String columnName)
        {
            string value = dt.Rows[rowIndex][columnName].ToString();
            int tmp = 0;
            int.TryParse(value, out tmp);
            return tmp;
        }

        /// <summary>
        /// Contains search like `funcGetStringValue`. It returns 0 both when nothing matches and
        /// when the first row's cell is not an integer.
        /// </summary>
        public int funcGetIntValue(string key, string value, string columnName)
        {
            funcReadLikeString(key, value);

            if (funcGetDataRows() > 0)
            {
                string cellValue = dt.Rows[0][columnName].ToString();
                int tmp = 0;
                int.TryParse(cellValue, out tmp);

                return tmp;
            }

            return 0;
        }

        /// <summary>
        /// `newTable` must already exist with compatible columns. `union` drops duplicate rows, so
        /// rows present in both tables are inserted once.
        /// </summary>
        public void funcUnionTable(string oldTable2, string newTable)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();

            cmd.CommandText = "insert into " + newTable + " select t.* from (select * from " + tableName + " union select * from " + oldTable2 + ") as t";

            cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Appends every row of this table to the existing `newTable`. Columns are matched by
        /// position through `select *`.
        /// </summary>
        public void funcCopyTable(string newTable)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();

            cmd.CommandText = "insert into " + newTable + " select * from " + tableName;

            cmd.ExecuteNonQuery();
            conn.Close();            
        }

        public void funcCopyTableStructure(string newTable)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();

            // `1=2` is never true, so `select into` creates `newTable` with this table's columns
            // but copies no rows.
            cmd.CommandText = "select * into " + newTable + " from " + tableName+" where 1=2";

            cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Column names come from `lstKey`, and values are bound as parameters in `lstValue` order.
        /// For example, `[a,b]` with `["1","x"]` gives `insert into T (a,b) values (?,?)`. Both
        /// lists must have the same length.
        /// </summary>
        public void funcWriteValue(List<string> lstKey, List<string> lstValue)
        {
            conn.Open();

            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "insert into " + tableName + " (";

            for (int i = 0; i < lstKey.Count; i++)
            {
                cmd.CommandText += (lstKey[i]);
                if (i < lstKey.Count - 1)
                {
                    cmd.CommandText += ",";
                }
            }
            cmd.CommandText += (") values (");

            for (int i = 0; i < lstValue.Count; i++)
            {
                cmd.CommandText += "?";
                cmd.Parameters.AddWithValue("?", lstValue[i]);
                if (i < lstValue.Count - 1)
                {
                    cmd.CommandText += ",";
                }
            }
            cmd.CommandText += (")");

            cmd.ExecuteNonQuery();

            conn.Close();
        }

        public void funcUpdateString(string keyColumn, string keyValue, string column, string value)
        {
            conn.Open();

            OleDbCommand cmd = conn.CreateCommand();
            // The new value's placeholder comes before the key's, so the parameters are added as
            // `value` then `keyValue`. Every row whose key matches is updated.
            cmd.CommandText = "update " + tableName + " set " + column + "=? where " + keyColumn + "=?";
            cmd.Parameters.AddWithValue("?", value);
            cmd.Parameters.AddWithValue("?", keyValue);

            cmd.ExecuteNonQuery();

            conn.Close();
        }

        /// <summary>
        /// Builds and runs the same update as `funcUpdateString`.
        /// </summary>
        public void funcUpdate(string keyColumn, string keyValue, string column, string value)
        {
            conn.Open();

            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "update " + tableName + " set " + column + "= ? where " + keyColumn + "=?";
            cmd.Parameters.AddWithValue("?", value);
            cmd.Parameters.AddWithValue("?", keyValue);

            cmd.ExecuteNonQuery();

            conn.Close();
        }
        public void funcDropTable()
        {
            conn.Open();

            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "drop table " + tableName;
            // Errors are discarded, so dropping a table that does not exist does nothing.
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {

            }
            conn.Close();
        }

        /// <summary>
        /// Removes every row but keeps the table and its columns.
        /// </summary>
        public void funcDeleteAll()
        {
            conn.Open();

            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "delete from " + tableName;

            cmd.ExecuteNonQuery();

            conn.Close();
        }

        /// <summary>
        /// `sql` is the condition after `where`, sent as written.
        /// </summary>
        public void funcDelete(string sql)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "delete from " + tableName + " where " + sql;
            
            cmd.ExecuteNonQuery();

            conn.Close();
        }

        public void funcDelete(string key, string value)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            // `[` and `]` become `%`. For example, "[abc]" becomes "%abc%", a contains match. A
            // value without brackets matches only the whole value.
            string pattern = value.Replace('[', '%');
            pattern = pattern.Replace(']', '%');
            cmd.CommandText = "delete from " + tableName + " where " + key + " like ?";//需要通配符%
            cmd.Parameters.AddWithValue("?", pattern);

            cmd.ExecuteNonQuery();

            conn.Close();
        }

        /// <summary>
        /// Deletes rows matching every key/value LIKE pair, using the same pairing and wildcard
        /// rules as the list overload of `funcRead`.
        /// </summary>
        public void funcDelete(List<string> lstKey, List<string> lstValue)
        {
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "delete from " + tableName + " where (";


            for (int i = 0; i < lstKey.Count; i++)
            {
                cmd.CommandText += (lstKey[i] + " like ?");
                cmd.Parameters.AddWithValue("?", lstValue[i]);

                if (i < lstKey.Count - 1)
                {
                    cmd.CommandText += " and ";
                }
                else
                {
                    cmd.CommandText += ")";
                }
            }

            cmd.ExecuteNonQuery();

            conn.Close();
        }


    }
}
