// Part of the host stand-in (the host's datastore classes): the bases of its typed sets and tables.
using System;
using System.Data;
using System.Reflection;

namespace Velneto.RISr2.Datastore.WebReference
{
    /// <summary>
    /// A typed set; its DataSetName is its class name in capitals (SPSCodes gives SPSCODES).
    /// </summary>
    public class TypedSet : DataSet
    {
        protected TypedSet(params DataTable[] tables)
        {
            DataSetName = GetType().Name.ToUpperInvariant();
            Tables.AddRange(tables);
        }
    }

    /// <summary>
    /// A typed table whose rows are TRow, so Select() returns TRow arrays. A column whose name ends
    /// in _KEY holds a decimal, one ending in _DATE a date, any other a string.
    /// </summary>
    public class TypedTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        public TypedTable()
        {
        }

        public TypedTable(string name, params string[] columns)
        {
            TableName = name;
            foreach (string column in columns)
            {
                Columns.Add(column, column.EndsWith("_KEY") ? typeof(decimal) : column.EndsWith("_DATE") ? typeof(DateTime) : typeof(string));
            }
        }

        public int Count
        {
            get { return Rows.Count; }
        }

        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        public TypedTable<TRow> KeyedOnFirstColumn()
        {
            PrimaryKey = new[] { Columns[0] };
            return this;
        }

        protected TRow Find(decimal key)
        {
            return (TRow)Rows.Find(key);
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return (DataRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { builder }, null);
        }
    }

    /// <summary>
    /// A row of a code table (RP_CODE, SPS_CODE, PROCEDURE_CODE).
    /// </summary>
    public class CodeRow : DataRow
    {
        internal CodeRow(DataRowBuilder builder) : base(builder)
        {
        }

        public string CODE
        {
            get { return (string)this["CODE"]; }
        }
    }
}
