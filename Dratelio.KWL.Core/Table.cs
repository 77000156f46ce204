/*
 * Two-key map holding values in a dictionary of dictionaries, keyed first by row and then by
 * column. Rows and Columns are read from the store on each access, and enumeration yields one Cell
 * per stored value, row by row. ToDictionary returns new dictionaries at both levels while the
 * values themselves are shared. The constructor taking a store uses that dictionary as is, so
 * later changes to it show in the table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

namespace Dratelio.KWL.Core
{
    public class Table<TRow, TColumn, TValue> : IEnumerable<Cell<TRow, TColumn, TValue>>
    {
        private readonly Dictionary<TRow, Dictionary<TColumn, TValue>> _store = new Dictionary<TRow, Dictionary<TColumn, TValue>>();

        public Table()
        {
        }

        public Table(Dictionary<TRow, Dictionary<TColumn, TValue>> store)
        {
            // The passed dictionary is not copied; the table and the caller work on the same
            // object.
            _store = store;
        }

        public IEnumerable<TRow> Rows
        {
            get { return _store.Keys; }
        }

        public IEnumerable<TColumn> Columns
        {
            get
            {
                var columns = new List<TColumn>();
                foreach (var row in _store.Values)
                {
                    // Union drops duplicates and keeps first-seen order: rows with columns [x, y]
                    // and [y, z] give [x, y, z].
                    columns = columns.Union(row.Keys).ToList();
                }

                return columns;
            }
        }

        public void Add(TRow row, TColumn column, TValue value)
        {
            if (!_store.ContainsKey(row))
            {
                _store[row]  = new Dictionary<TColumn, TValue>();
            }

            // Writing to an existing cell overwrites its value, so a cell never holds two values.
            _store[row][column] = value;
        }

        public TValue Get(TRow row, TColumn column)
        {
            // Throws KeyNotFoundException when the row or column is absent; ContainsCell guards
            // this, as FloatMeasurements does.
            return _store[row][column];
        }

        public bool ContainsCell(TRow row, TColumn column)
        {
            return _store.ContainsKey(row) && _store[row].ContainsKey(column);
        }

        public Dictionary<TRow, Dictionary<TColumn, TValue>> ToDictionary()
        {
            // Both levels are rebuilt, so adding or removing keys in the result leaves the table
            // unchanged.
            var result = new Dictionary<TRow, Dictionary<TColumn, TValue>>();

            foreach (var row in _store)
            {
                var columns = new Dictionary<TColumn, TValue>();
                foreach (var column in row.Value)
                {
                    columns.Add(column.Key, column.Value);
                }

                result.Add(row.Key, columns);
            }

            return result;
        }

        public IEnumerator<Cell<TRow, TColumn, TValue>> GetEnumerator()
        {
            // A row with an empty inner dictionary, possible through the store constructor, shows
            // in Rows but yields no cells.
            foreach (var row in _store)
            {
                foreach (var column in row.Value)
                {
                    yield return new Cell<TRow, TColumn, TValue>(row.Key, column.Key, column.Value);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Cell<TRow, TColumn, TValue>
    {
        public TRow Row { get; private set; }
        public TColumn Column { get; private set; }
        public TValue Value { get; private set; }

        public Cell(TRow row, TColumn column, TValue value)
        {
            Row = row;
            Column = column;
            Value = value;
        }
    }
}
