/*
 * Adapts a list of typed records to the untyped Excel export contract, so a subclass only supplies
 * the records for a subset key and a list of column definitions that turn one record into cell
 * text. On first use, the column definitions are turned into a dictionary keyed by a generated
 * string, and each entry carries the column's position, its export metadata and its value getter.
 * Available columns are read back in position order. Each exported row wraps one record and this
 * shared dictionary, and it resolves a cell by looking up the column key and calling that column's
 * getter on the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Threads;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.UI.Wpf.Exports.Excel
{
    [Reuse(
        "Det finns ett abstraktionslager mellan seldavio-domänen och excel-exporten vilket gör att du\r\n" +
        "             kan mata exportem med i princip vilken data du vill. Dessutom bygger den på \r\n" +
        "             Seldavio.Toolbox.Excel.ExcelUtil som i sin tur bygger på DocumentFormat.OpenXml, det går alltså\r\n" +
        "             bra att använda denna även på datorer som inte har Excel installerat")]
    public abstract class ExcelExportBase<TData> : ExcelExportBase
    {
        /// <summary>
        /// Built once and shared by the available-column list and every row of every export set.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<string, Container>> columnsByKey;

        protected ExcelExportBase(int sortOrder, TString title, IDispatcher dispatcher,
                                  IUITranslator translator, IUserHostVariableService userVariableService)
            : base(sortOrder, title, dispatcher, translator, userVariableService)
        {
            // The factory does not run in the constructor, so GetDataColumns is first called on
            // first access, after the subclass is fully constructed.
            this.columnsByKey = new Lazy<IReadOnlyDictionary<string, Container>>(() =>
            {
                Dictionary<string, Container> ret = new Dictionary<string, Container>();
                foreach (var data in GetDataColumns().WithIndex())
                {
                    // Create a unique key.
                    string key = "col" + data.Index + data.Item.Title.Value;
                    ret[key] = new Container(data.Index, new ExportColumn(key, data.Item.Title, data.Item.Width), data.Item);
                }

                return ret;
            });
        }

        protected abstract IReadOnlyList<IDataColumn> GetDataColumns();

        protected override IExportSet GetExportSet(string subsetKey, IReadOnlyList<string> columns)
        {
            var columnsByKey = this.columnsByKey.Value;

            return new ExportSet(
                GetData(subsetKey).Select(x =>
                        new ExportRow(x, columnsByKey))
                    .ToArray());
        }

        /// <summary>
        /// Dictionary order is not relied on; sorting by the stored position restores the order
        /// GetDataColumns returned.
        /// </summary>
        protected override IReadOnlyList<ExportColumn> GetAvailableColums() =>
            this.columnsByKey.Value.Values
                .OrderBy(x => x.Index)
                .Select(x => x.Export)
                .ToArray();

        protected abstract IReadOnlyList<TData> GetData(string subsetKey);

        private sealed record Container(int Index, ExportColumn Export, IDataColumn Data);

        private sealed record ExportSet(IReadOnlyList<IExportRow> Rows) : IExportSet
        {
        }

        private sealed class ExportRow : IExportRow
        {
            private readonly TData data;
            private readonly IReadOnlyDictionary<string, Container> columns;

            public ExportRow(TData data, IReadOnlyDictionary<string, Container> columns)
            {
                this.data = data;
                this.columns = columns;
            }

            string IExportRow.GetCellText(string columnKey)
            {
                // The dictionary indexer throws KeyNotFoundException for a key it does not
                // contain.
                return this.columns[columnKey].Data.GetValue(data);
            }
        }


        protected interface IDataColumn
        {
            TString Title { get; }
            double Width { get; }

            /// <summary>
            /// Produces the cell text for this column from one record.
            /// </summary>
            string GetValue(TData data);
        }
    }
}
