// Stand-in for Tenorshare.Util's SQLiteHelper: runs a query into a DataTable and inserts a row
// with parameters, on the command it is given.
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace Tenorshare.Util.SQLite
{
    public class SQLiteHelper
    {
        private readonly SQLiteCommand command;

        public SQLiteHelper(SQLiteCommand command)
        {
            this.command = command;
        }

        /// <summary>
        /// Each column keeps the .NET type that the provider reads for it.
        /// </summary>
        public DataTable Select(string sql)
        {
            command.CommandText = sql;
            command.Parameters.Clear();
            DataTable table = new DataTable();
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                }
                object[] values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
            }
            return table;
        }

        /// <summary>
        /// The field names become the columns; the values are passed as parameters.
        /// </summary>
        public int Insert(string table, Dictionary<string, object> fields)
        {
            command.CommandText = "INSERT INTO " + table + " (" + string.Join(", ", fields.Keys) + ") VALUES ("
                + string.Join(", ", fields.Keys.Select(key => "@" + key)) + ")";
            command.Parameters.Clear();
            foreach (KeyValuePair<string, object> field in fields)
            {
                command.Parameters.AddWithValue("@" + field.Key, field.Value);
            }
            return command.ExecuteNonQuery();
        }
    }
}
