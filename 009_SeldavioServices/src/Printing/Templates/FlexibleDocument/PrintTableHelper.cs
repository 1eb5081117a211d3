using Seldavio.Globalization;
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Services.Printing.Templates.FlexibleDocument;

public static class PrintTableHelper
{
	/// <summary>
	/// Record for defining column properties.
	/// </summary>
	/// <param name="RelativeWidth">Relative width of the column.</param>
	/// <param name="PropertyName">Name of the property.</param>
	/// <param name="Formatter">Function for converting the value of the property to a string.</param>
	/// <param name="CellType">
	/// Cell type. Will be applied to all cells of the column, as well as to the caption.
	/// </param>
	public sealed record PropertyColumn(
		float RelativeWidth,
		string PropertyName,
		Func<object, string> Formatter,
		PrintTableCellType CellType = PrintTableCellType.Text
	);

	/// <summary>
	/// Creates a table based on the data of the nested type.
	/// </summary>
	/// <param name="source">Data</param>
	/// <param name="columns">Column definitions</param>
	/// <param name="printBorderSide">Border definitions for all cells</param>
	public static PrintTable GetTable<T>(
		IEnumerable<T> source,
		IReadOnlyList<PropertyColumn> columns,
		PrintBorderSide printBorderSide,
		IPropertyMetadataResolverManager metaResolverManager,
		ITranslator translator
	)
	{
		// ToDictionary throws if two properties of T share a name.
		var propertyInfos = ReflectionUtil.GetPropertiesWithInheritance(typeof(T))
			.ToDictionary(x => x.Name, x => x);
		var cells = new List<PrintTableCell>();

		// Materialized because it is walked for the caption row and again per data row; Index is
		// the column position.
		var columnsList = columns.WithIndex().EnsureList();
		foreach (var column in columnsList)
		{
			// Without resolved metadata, the caption falls back to metadata built from the
			// property name.
			var caption = (metaResolverManager.ResolveMeta(typeof(T), column.Item.PropertyName)
					.GetValueOrDefault(PropertyMetadata.GetFallback(column.Item.PropertyName)))
					.Name.Translate(translator);

			cells.Add(new PrintTableCell(
				column.Index,
				0,
				new PrintParagraph(caption, PrintTextHorizontalAlignment.Left),
				PrintTableCellType.ColumnCaption
			));
		}

		foreach (var dataItem in source.WithIndex())
		{
			foreach (var column in columnsList)
			{
				// Throws KeyNotFoundException when PropertyName is not a property of T; a null
				// value reaches the formatter as null.
				var propertyValue = propertyInfos[column.Item.PropertyName].GetValue(dataItem.Item);
				var text = column.Item.Formatter(propertyValue);
				cells.Add(new PrintTableCell(
					column.Index,
					dataItem.Index + 1, // +1 because the first row is for captions
					new PrintParagraph(text, PrintTextHorizontalAlignment.Left),
					column.Item.CellType
				));

			}
		}

		// An empty source yields only the caption row.
		return new PrintTable(
			columns.Select(x => new PrintColumn(x.RelativeWidth)).EnsureList(),
			cells,
			printBorderSide
		);
	}
}
