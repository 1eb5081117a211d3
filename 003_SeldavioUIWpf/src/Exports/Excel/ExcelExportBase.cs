/*
 * Provides a base for Excel exports: a subclass supplies the columns, optional named subsets and
 * the row data, and this class runs a modal settings window where the user picks columns and a
 * subset and then saves an .xlsx file. Export opens the window through the dispatcher, and the
 * returned deferred completes when the window closes. The window restores the last choices saved
 * for the concrete subclass. On OK it asks the subclass for rows, writes the sheet and stores the
 * new choices.
 */
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Excel;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Seldavio.UI.Wpf.Exports.Excel
{
	/// <summary>
	/// Class to export a Excel file
	/// </summary>
	public abstract class ExcelExportBase : IExport
	{
		private int _sortOrder;
		private IDispatcher _dispatcher;
		private readonly TString title;
		private readonly IUITranslator translator;
		private readonly IUserHostVariableService userVariableService;

		protected ExcelExportBase(int sortOrder, TString title, IDispatcher dispatcher, IUITranslator translator, IUserHostVariableService userVariableService)
		{
			_sortOrder = sortOrder;
			_dispatcher = dispatcher;
			this.title = title;
			this.translator = translator;
			this.userVariableService = userVariableService;
		}

		/// <summary>
		/// Controls the order in which the menu items appear - lower order is earlier
		/// </summary>
		int IExport.SortOrder => _sortOrder;

		TString IExport.Title => title;

		protected abstract IReadOnlyList<ExportColumn> GetAvailableColums();

		protected abstract IReadOnlyList<ExportSubset> GetNamedSubsets();

		protected abstract IExportSet GetExportSet(string subsetKey, IReadOnlyList<string> columns);

		/// <summary>
		/// Starts the export procces 
		/// </summary>
		IDeferred<ZenonEmpty> IExport.Export()
		{
			var d = new Deferred<ZenonEmpty>();
			// The window is created and shown inside the dispatcher call, so it is built on the
			// thread the dispatcher targets.
			_dispatcher.Invoke(() =>
			{
				var exportWindow = new ExportWindow(this);
				// Any way of closing the window completes the deferred, including Cancel and
				// closing after a successful save.
				exportWindow.Closed += (s, e) => d.Complete(ZenonEmpty.Empty);
				exportWindow.ShowDialog();
			});
			return d;
		}

		/// <summary>
		/// Represents a column to display/export
		/// </summary>
		protected sealed record ExportColumn(string Key, TString Title, double Width);

		protected sealed record ExportSubset(string Key, TString Title);

		/// <summary>
		/// Window class
		/// </summary>
		private sealed class ExportWindow : SettingsWindowBase
		{
			private readonly IReadOnlyDictionary<string, System.Windows.Controls.CheckBox> checkboxesByKey;
			private readonly IReadOnlyList<ExportColumn> allColumns;
			private readonly ExcelExportBase parent;
			private string selectedsubset;
			private readonly IReadOnlyList<string> allKnownColumns;
			private readonly string settingKey;

			public ExportWindow(ExcelExportBase parent) : base(parent.translator)
			{
				Title = parent.title.Translate(translator);
				allColumns = parent.GetAvailableColums();
				allKnownColumns = CollectionUtil.EnsureList(allColumns.Select(x => x.Key));
				var subsets = parent.GetNamedSubsets();
				// The saved choices are keyed by the concrete subclass's type name, so each export
				// type remembers its own columns and subset.
				settingKey = $"{parent.GetType().Name}_last";
				// With nothing stored yet, the default checks every column and picks the first
				// subset's key, or an empty string when there are no subsets.
				var previousSettings = parent.userVariableService.GetObjectOrDefault(settingKey, () => new PreviousSettings(allKnownColumns, allKnownColumns, subsets.FirstOrDefault()?.Key ?? string.Empty));

				var checkboxesByKey = new Dictionary<string, System.Windows.Controls.CheckBox>();
				var checkedColumns = new HashSet<string>(CollectionUtil.EnsureList(previousSettings.Columns));
				// Example: stored Columns {A} and AllKnownColumns {A,B}, with A, B and C available
				// now, give checked {A,C}. B stays unchecked because it was known and deselected,
				// while C is new.
				if ((checkedColumns.Count < 1) || CollectionUtil.IsNullOrEmpty(previousSettings.AllKnownColumns))
				{
					// Det finns ingen lista med tidigare kända kolumner, kryssa i alla.
					// Eller de valda kolumnernas kolumnnamn finns inte längre med.
					// Då kryssar vi i alla kolumner
					CollectionUtil.AddRange(checkedColumns, allColumns.Select(x => x.Key));
				}
				else
				{
					// Kryssa även i alla kolumner som inte fanns med i urvalet tidigare
					// För om en ny export-kolumn läggs till så ska den vara kryssad alltid från början
					CollectionUtil.AddRange(checkedColumns, allKnownColumns.Where(x => !previousSettings.AllKnownColumns.Contains(x)));
				}

				var customCss = new List<System.Windows.Controls.CheckBox>();
				foreach (var item in allColumns)
				{
					var cb = new System.Windows.Controls.CheckBox { Content = item.Title.Translate(translator) };
					cb.SetFontAndForegroundToControl(labelStyle);
					cb.IsChecked = checkedColumns.Contains(item.Key);
					// Column keys must be unique, because Add throws on a duplicate key.
					checkboxesByKey.Add(item.Key, cb);
					customCss.Add(cb);
					// Only the first checkbox gets the group label. customCss is used only for its
					// count.
					AddControl(customCss.Count == 1 ? translator.Translate("Välj kolumner¤") : string.Empty, cb, 8);
				}
				this.checkboxesByKey = checkboxesByKey;

				if (subsets.Count > 0)
				{
					var comboItems = subsets.Select(x => new ComboItem(x.Key, x.Title.Translate(parent.translator), null, false)).ToArray();
					// Uses the stored subset if it still exists, otherwise the first one.
					selectedsubset = (comboItems.FirstOrDefault(x => x.Key == previousSettings.Subset) ?? comboItems.First()).Key;

					// With exactly one subset no combo box is shown, and that subset is used.
					if (subsets.Count > 1)
					{
						var comboBox = new CeComboBox(comboItems, false, selectedsubset, s => selectedsubset = s);
						AddControl("Urval¤".ToTranslatable().Translate(translator), comboBox, 8);
					}
				}
				else
				{
					selectedsubset = string.Empty;
				}
				this.parent = parent;
			}

			protected override void OnOk()
			{
				// An empty selection or an empty result shows a message and returns without
				// closing, so the user can change the choices.
				var cols = checkboxesByKey.Where(x => x.Value.IsChecked ?? false).Select(x => x.Key).ToArray();
				if (cols.Length == 0)
				{
					CeMessageBox.Show(translator.Translate("Du har inte valt några kolumner att exportera!"));
					return;
				}

				var colsBykey = allColumns.ToDictionary(x => x.Key, x => x);
				// Maps the chosen keys back to their ExportColumn entries, so header titles and
				// widths follow the same order as the keys passed to GetExportSet.
				var cols2 = cols.Select(x => colsBykey[x]).ToArray();

				var exportSet = parent.GetExportSet(selectedsubset, cols);
				if (exportSet.Rows.Count == 0)
				{
					CeMessageBox.Show(translator.Translate("Urvalet innehåller ingen data¤"));
					return;
				}

				using (var sfd = new System.Windows.Forms.SaveFileDialog())
				{
					sfd.Filter = translator.Translate("Excel-filer|*.xlsx|Alla filer|*.*¤");
					sfd.DefaultExt = ".xlsx";
					sfd.CheckPathExists = true;
					sfd.OverwritePrompt = true;
					if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
						try
						{
							// Row 0 is the translated header with its cell flag set to false.
							// Every data row follows with the flag set to true, and its text comes
							// from GetCellText for each selected key.
							var rows = new List<SimpleExcelRow>(exportSet.Rows.Count + 1)
							{
								new(cols2
									.Select(x => new SimpleExcelCell(x.Title.Translate(translator), false))
									.ToArray())
							};

							foreach (var item in exportSet.Rows)
							{
								rows.Add(new(cols2
									.Select(x => new SimpleExcelCell(item.GetCellText(x.Key), true))
									.ToArray()));
							}
							
							var sheet = new SimpleExcelSheet(cols2.Select(x => new SimpleExcelColumn(x.Width)).EnsureList(), rows);
							// An existing file is deleted before writing, after the dialog has
							// already asked to overwrite it.
							if (File.Exists(sfd.FileName)) File.Delete(sfd.FileName);
							ExcelUtil.WriteDocument(sfd.FileName!, sheet);
							// Opening the written file is best effort, and any failure to start it
							// is ignored.
							try { Process.Start(sfd.FileName); } catch { }

							// Choices are saved only after the file was written. The current full
							// column list is stored so that the next window can spot newly added
							// columns.
							parent.userVariableService.SetObject(settingKey, new PreviousSettings(cols, allKnownColumns, selectedsubset));
							Close();
						}
						catch (Exception ex)
						{
							// Any failure in building or writing shows its message and leaves the
							// window open.
							CeMessageBox.Show(ex.Message);
						}
				}
			}

			private sealed record PreviousSettings(IReadOnlyList<string> Columns, IReadOnlyList<string> AllKnownColumns, string Subset);
		}

		protected interface IExportSet
		{
			/// <summary>
			/// OnOk treats an empty Rows list as no data and writes no file.
			/// </summary>
			IReadOnlyList<IExportRow> Rows { get; }
		}

		protected interface IExportRow
		{
			string GetCellText(string columnKey);
		}
	}
}
