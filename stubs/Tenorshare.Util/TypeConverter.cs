// Stand-in for Tenorshare.Util's TypeConverter: turns the rows of a DataTable into objects,
// column to property by name in any letter case.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Tenorshare.Util
{
    public static class TypeConverter
    {
        public static List<T> DataTableToList<T>(DataTable table) where T : new()
        {
            PropertyInfo[] properties = typeof(T).GetProperties();
            List<T> list = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                T item = new T();
                foreach (DataColumn column in table.Columns)
                {
                    PropertyInfo property = properties.FirstOrDefault(p => p.CanWrite && p.Name.Equals(column.ColumnName, StringComparison.OrdinalIgnoreCase));
                    if (property != null && row[column] != DBNull.Value)
                    {
                        property.SetValue(item, Convert.ChangeType(row[column], property.PropertyType));
                    }
                }
                list.Add(item);
            }
            return list;
        }
    }
}
