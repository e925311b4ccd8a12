/*
 * Defines an in-memory history table of title, status and date inside a DataSet. Rows are only
 * appended. The table has no primary key, so the same title and status can be added any number of
 * times.
 */
using System;
using System.Data;

namespace Intel.SoftwareManager.Core.LocalStore
{
    /// <summary>
    /// Typed DataSet of the history: one row per downloaded or installed update, oldest first.
    /// </summary>
    public class DataSetHistory : DataSet
    {
        private HistoryDataTable _history;

        public DataSetHistory()
        {
            DataSetName = "DataSetHistory";
            _history = new HistoryDataTable();
            Tables.Add(_history);
        }


        public HistoryDataTable History
        {
            get { return _history; }
        }

        public class HistoryDataTable : DataTable
        {
            public HistoryDataTable() : base("History")
            {
                Columns.Add("title", typeof(string));
                Columns.Add("status", typeof(string));
                Columns.Add("date", typeof(DateTime));
            }

            public void AddHistoryRow(string title, string status, DateTime date)
            {
                // Values go by position (title, status, date) and must match the column order set
                // in the constructor.
                Rows.Add(title, status, date);
            }
        }
    }
}
