/*
 * Adds start-page menu entries that turn a risk assessment on the "md2006" schema into a new
 * document on the first creatable "EU2023" schema. A click runs DoMigration on the dispatcher. It
 * checks the license and the source schema and asks for confirmation. It then creates the target
 * document, opens the source for export and hands both to Migrate while a progress window is
 * shown. Migrate runs off the UI thread: it copies image data, flushes, copies document-level
 * data, then copies each risk item's sources and carries question answers across using the static
 * mapping tables below. On success the target opens in an editor; on failure the result's message
 * is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.EU2023;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization;
using Seldavio.Globalization.Text;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.UserFunctions;
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.DeltaDoc;

[AutoRegister]
public sealed class MigrateFromMD2006To2023 : IWpfMenuProvider<SeldavioDocument.DocumentHandle>
{
	/// <summary>
	/// Returned as this provider's ProviderId.
	/// </summary>
	private const string ID = "MigrateFromMD2006To2023";

	/// <summary>
	/// 2023 question numbers whose wording keeps the meaning of their 2006 counterpart. When
	/// exactly one answered or unanswered source question maps to one of these, its answer state is
	/// copied instead of being written as notes. Repeated entries collapse in the set, and lookups
	/// trim and ignore case.
	/// </summary>
	private static readonly HashSet<string> SAME_MEANING_QUESTIONS =
		new HashSet<string>(
			new string[]
			{
				"MF1", "MF1.1.1", "MF1.1.2", "MF1.1.2.1", "MF1.1.2.3",
				"MF1.1.2.4", "MF1.1.3", "MF1.1.3.1", "MF1.1.3.2", "MF1.1.3.3", "MF1.1.4",
				"MF1.1.5", "MF1.1.5.2", "MF1.1.5.3", "MF1.1.5.4", "MF1.1.6.3",
				"MF1.1.6.4", "MF1.1.6.5", "MF1.1.7.1", "MF1.1.7.2", "MF1.1.8.1", "MF1.1.8.3",
				"MF1.2.1", "MF1.2.1.1", "MF1.2.1.3", "MF1.2.1.4", "MF1.2.1.7", "MF1.2.1.13",
				"MF1.2.1.16", "MF1.2.1.17", "MF1.2.1.18", "MF1.2.1.19", "MF1.2.1.20", "MF1.2.2",
				"MF1.2.2.1", "MF1.2.2.2", "MF1.2.2.3", "MF1.2.2.4", "MF1.2.2.5", "MF1.2.2.6",
				"MF1.2.2.7", "MF1.2.2.9", "MF1.2.2.10", "MF1.2.2.11", "MF1.2.2.14",
				"MF1.2.3.1", "MF1.2.3.2", "MF1.2.3.3", "MF1.2.3.4", "MF1.2.4.1.1", "MF1.2.4.1.2",
				"MF1.2.4.1.3", "MF1.2.4.1.4", "MF1.2.4.2.1", "MF1.2.4.3.1", "MF1.2.4.3.2",
				"MF1.2.4.3.3", "MF1.2.4.3.4", "MF1.2.4.3.5", "MF1.2.4.3.6", "MF1.2.4.3.7",
				"MF1.2.4.3.8", "MF1.2.4.3.9", "MF1.2.4.4.1", "MF1.2.4.4.2", "MF1.2.5.1", "MF1.2.5.2",
				"MF1.2.5.3", "MF1.2.5.4", "MF1.2.5.5", "MF1.2.5.6", "MF1.2.5.7", "MF1.2.5.8", "MF1.2.5.9",
				"MF1.2.6.1", "MF1.2.6.3", "MF1.2.6.4", "MF1.2.6.5",
				"MF1.3.1", "MF1.3.1.1", "MF1.3.1.2", "MF1.3.2.1", "MF1.3.2.2", "MF1.3.2.3", "MF1.3.2.4",
				"MF1.3.2.5", "MF1.3.2.6", "MF1.3.2.7", "MF1.3.2.8", "MF1.3.2.9", "MF1.3.3.1",
				"MF1.3.4.1", "MF1.3.5.1", "MF1.3.6.1", "MF1.3.8.1", "MF1.3.8.1.1", "MF1.3.8.1.2", "MF1.3.8.2.1",
				"MF1.3.8.2.2", "MF1.3.8.2.3", "MF1.3.8.2.4", "MF1.3.9.1",
				"MF1.4.1.1", "MF1.4.1.2", "MF1.4.1.3", "MF1.4.1.4", "MF1.4.1.5", "MF1.4.1.6",
				"MF1.4.1.7", "MF1.4.1.9", "MF1.4.2.1.1", "MF1.4.2.1.2", "MF1.4.2.2.1", "MF1.4.2.2.2",
				"MF1.4.2.2.3", "MF1.4.2.2.4", "MF1.4.2.2.5", "MF1.4.2.2.7", "MF1.4.2.2.8",
				"MF1.4.2.3.1", "MF1.4.2.3.2", "MF1.4.3.1", "MF1.4.3.2", "MF1.4.3.3", "MF1.4.3.4",
				"MF1.5.1.1", "MF1.5.1.2", "MF1.5.3.1", "MF1.5.10.1", "MF1.5.11.1", "MF1.5.13.1",
				"MF1.5.14.1", "MF1.5.15.1", "MF1.5.2.1", "MF1.5.2.2", "MF1.5.6.1", "MF1.5.8.1", "MF1.5.9.1",
				"MF1.6.1.1", "MF1.6.1.2", "MF1.6.1.5", "MF1.6.1.6", "MF1.6.2.1", "MF1.6.3.1", "MF1.6.3.2",
				"MF1.6.3.4", "MF1.6.3.5", "MF1.6.3.6", "MF1.6.4.1", "MF1.6.5.1",
				"MF1.7.1.1.1", "MF1.7.1.1.2", "MF1.7.1.2.3", "MF1.7.3.4", "MF1.7.3.5", "MF1.7.3.6",
				"MF1.7.4.1.1", "MF1.7.4.1.2",
				"MF1.7.4.2.2", "MF1.7.4.2.4", "MF1.7.4.2.6", "MF1.7.4.2.9", "MF1.7.4.2.10",
				"MF1.7.4.2.11", "MF1.7.4.2.13", "MF1.7.4.2.14", "MF1.7.4.2.15", "MF1.7.4.2.19",
				"MF10.1",
				"MF2", "MF2.1", "MF2.1.1", "MF2.1.1", "MF2.1.1", "MF2.1.1.1", "MF2.1.1.2", "MF2.1.1.3",
				"MF2.1.1.4", "MF2.1.1.5", "MF2.1.1.6", "MF2.1.1.8", "MF2.1.1.9", "MF2.1.1.10", "MF2.1.1.11",
				"MF2.1.2", "MF2.1.3", "MF2.1.4", "MF2.1.5", "MF2.1.6", "MF2.10.1", "MF2.10.1", "MF2.11.1",
				"MF2.11.1", "MF2.12.1", "MF2.12.1", "MF2.13.1", "MF2.13.1", "MF2.13.2", "MF2.13.2",
				"MF2.13.3", "MF2.13.3", "MF2.13.4", "MF2.13.5", "MF2.13.6", "MF2.13.7", "MF2.13.8",
				"MF2.14.1", "MF2.14.1", "MF2.14.2", "MF2.14.3", "MF2.15.1", "MF2.15.1",
				"MF2.16.1", "MF2.16.1", "MF2.16.2", "MF2.16.3", "MF2.16.4", "MF2.17.1",
				"MF2.17.1", "MF2.17.2", "MF2.18.1", "MF2.18.1", "MF2.19.1", "MF2.19.1", "MF2.2", "MF2.2.1",
				"MF2.2.1", "MF2.2.1", "MF2.2.1.1", "MF2.2.1.2", "MF2.2.1.3", "MF2.2.1.4",
				"MF2.2.2", "MF2.2.2.1.1", "MF2.2.2.1.2", "MF2.2.2.1.3", "MF2.2.2.1.4",
				"MF2.2.2.1.5", "MF2.2.2.2.1", "MF2.2.2.2.2", "MF2.2.2.2.3", "MF2.20.1",
				"MF2.21.1", "MF2.21.2", "MF2.21.3", "MF2.22.1", "MF2.22.2", "MF2.22.3",
				"MF2.23.1", "MF2.24.1", "MF2.24.2", "MF2.24.3", "MF2.25.1", "MF2.25.2",
				"MF2.26.1", "MF2.27.1", "MF2.3", "MF2.3.4", "MF2.3.5", "MF2.4", "MF2.4.1", "MF2.4.1",
				"MF2.4.1", "MF2.4.2", "MF2.4.2", "MF2.4.2", "MF2.4.3.1", "MF2.4.3.2", "MF2.4.4.1", "MF2.4.4.2",
				"MF2.4.4.3", "MF2.4.5.1.1", "MF2.4.5.2.1", "MF2.4.5.3.1", "MF2.4.5.4.1", "MF2.4.6.1.1", "MF2.4.6.2.1",
				"MF2.4.10.1", "MF2.4.10.2", "MF2.4.10.3", "MF2.4.10.4", "MF2.4.10.6",
				"MF2.4.10.7", "MF2.4.10.8", "MF2.4.10.9", "MF2.4.10.10", "MF2.5", "MF2.5.1", "MF2.5.1",
				"MF2.5.1", "MF2.5.2", "MF2.5.2", "MF2.6", "MF2.6.1", "MF2.6.1", "MF2.6.2", "MF2.6.3",
				"MF2.6.4", "MF2.7", "MF2.7.1", "MF2.7.1", "MF2.7.2", "MF2.7.3", "MF2.7.4", "MF2.7.5",
				"MF2.7.6", "MF2.8", "MF2.8.1", "MF2.8.1", "MF2.8.2", "MF2.8.2", "MF2.8.3", "MF2.8.4",
				"MF2.8.5", "MF2.8.6", "MF2.8.7", "MF2.9", "MF2.9.1", "MF2.9.1",
				"MF3", "MF3.1", "MF3.1", "MF3.1.1", "MF3.1.1", "MF3.1.1.1", "MF3.1.1.2", "MF3.1.10", "MF3.1.10",
				"MF3.1.11", "MF3.1.11", "MF3.1.12", "MF3.1.12", "MF3.1.13", "MF3.1.13", "MF3.1.14", "MF3.1.14",
				"MF3.1.15", "MF3.1.15", "MF3.1.16", "MF3.1.16", "MF3.1.17", "MF3.1.17", "MF3.1.18", "MF3.1.18",
				"MF3.1.19", "MF3.1.19", "MF3.1.2", "MF3.1.2", "MF3.1.2.1", "MF3.1.2.2", "MF3.1.2.3",
				"MF3.1.2.4", "MF3.1.20", "MF3.1.21", "MF3.1.22", "MF3.1.23", "MF3.1.3", "MF3.1.3", "MF3.1.3.1",
				"MF3.1.3.2", "MF3.1.4", "MF3.1.4", "MF3.1.4.1", "MF3.1.4.2", "MF3.1.4.3", "MF3.1.4.4", "MF3.1.4.5",
				"MF3.1.5", "MF3.1.5", "MF3.1.5.1", "MF3.1.6", "MF3.1.6", "MF3.1.7", "MF3.1.7", "MF3.1.8",
				"MF3.1.8", "MF3.1.9", "MF3.1.9", "MF3.2", "MF3.2", "MF3.2.1", "MF3.2.1", "MF3.2.10", "MF3.2.11",
				"MF3.2.12", "MF3.2.2", "MF3.2.2", "MF3.2.3", "MF3.2.3",
				"MF3.2.4", "MF3.2.4", "MF3.2.4.1", "MF3.2.5", "MF3.2.5.1", "MF3.2.6", "MF3.2.6.1",
				"MF3.2.6.2", "MF3.2.6.3", "MF3.2.7", "MF3.2.7.1", "MF3.2.8", "MF3.2.9", "MF3.3",
				"MF3.3", "MF3.3.1", "MF3.3.1", "MF3.3.2", "MF3.4", "MF3.4.1.1", "MF3.5", "MF3.5.2.1", "MF3.6",
				"MF3.6.3.2.1", "MF3.7", "MF3.8", "MF4", "MF4.1", "MF4.1", "MF4.1.1.1", "MF4.1.1.2", "MF4.1.1.3",
				"MF4.1.2.1", "MF4.1.2.1.1", "MF4.1.2.1.2", "MF4.1.2.2.1",
				"MF4.1.2.2.2", "MF4.1.2.3.1", "MF4.1.2.4.3", "MF4.1.2.4.4",
				"MF4.1.2.4.5", "MF4.1.2.5.1", "MF4.1.2.5.2", "MF4.1.2.6.1", "MF4.1.2.6.1", "MF4.1.2.6.3",
				"MF4.1.2.6.4", "MF4.1.2.6.5", "MF4.1.2.6.6", "MF4.1.2.7.1", "MF4.1.2.7.2", "MF4.1.2.8.1.1",
				"MF4.1.2.8.2.1", "MF4.1.2.8.2.2", "MF4.1.2.8.3.1", "MF4.1.2.8.3.2", "MF4.1.2.8.3.3",
				"MF4.1.2.8.3.4", "MF4.1.2.8.4.1", "MF4.1.2.8.5.1", "MF4.1.4.1", "MF4.1.4.2", "MF4.1.5.1",
				"MF4.1.6.1",
				"MF4.2", "MF4.2", "MF4.2.1.1", "MF4.2.1.2", "MF4.2.2.1", "MF4.2.2.1", "MF4.2.2.2", "MF4.2.2.3",
				"MF4.2.3.1", "MF4.2.3.1", "MF4.2.3.2", "MF4.3", "MF4.3", "MF4.3.1.1", "MF4.3.1.1", "MF4.3.1.2",
				"MF4.3.3.1", "MF4.3.3.1", "MF4.3.3.2", "MF4.3.3.3", "MF4.3.3.3", "MF4.3.4.1", "MF4.3.4.2", "MF4.3.4.3",
				"MF4.3.4.4", "MF4.3.5.1", "MF4.3.6.1", "MF4.3.6.2", "MF4.3.6.3", "MF4.3.6.4", "MF4.3.6.5", "MF4.3.6.6",
				"MF4.3.6.7", "MF4.4", "MF4.4.1", "MF4.4.1.1", "MF4.4.1.4", "MF4.4.2", "MF4.4.2.1", "MF4.4.2.2", "MF4.4.2.3",
				"MF4.4.2.4", "MF4.4.2.5", "MF4.4.2.6", "MF4.4.2.7", "MF4.4.3", "MF4.4.4", "MF4.4.5", "MF4.4.6", "MF4.5", "MF4.6",
				"MF5", "MF5.1", "MF5.1", "MF5.2", "MF5.2.1", "MF5.3", "MF5.4", "MF5.4.1", "MF5.5", "MF5.5.1", "MF5.5.2",
				"MF5.6", "MF5.6.1", "MF6", "MF6.1", "MF6.1", "MF6.2",
				"MF6.3.1.1", "MF6.3.3.1", "MF6.4.1.1", "MF6.4.3.1", "MF6.5.1", "MF7", "MF7.1", "MF7.2",
				"MF8", "MF8.1", "MF8.2", "MF8.3", "MF8.4", "MF8.5", "MF8.6",
				"MF9", "MF9.1", "MF9.2",
			}, TrimStringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// Each entry has the form "MD a, MD b -&gt; MF c": two or more 2006 questions feed one 2023
	/// question. Entries are parsed after RENUMBERED, so a shared MF key here replaces the
	/// renumbered mapping.
	/// </summary>
	private static IReadOnlyList<string> MERGED_QUESTIONS = new[]
	{
		"MD1.1.4.1, MD1.1.4.2 -> MF1.1.4.1",
		"MD1.1.4.4, MD1.1.4.5, MD1.1.4.6 -> MF1.1.4.2",
		"MD1.1.5.1, MD1.1.5.3, MD1.1.5.6 -> MF1.1.5.1",
		"MD1.2.2.8, MD1.2.2.9 -> MF1.2.2.8",
		"MD1.2.2.13, MD1.2.2.14 -> MF1.2.2.12",
		"MD1.3.7.1, MD1.3.7.2 -> MF1.3.7.1",
		"MD1.5.4.1, MD1.5.4.2, MD1.5.4.3, MD1.5.4.4, MD1.5.4.5 -> MF1.5.4.1",
		"MD1.5.5.1, MD1.5.5.2 -> MF1.5.5.1",
		"MD1.5.7.1, MD1.5.7.2 -> MF1.5.7.1",
		"MD1.5.12.1, MD1.5.12.2 -> MF1.5.12.1",
		"MD1.6.5.3, MD1.6.5.4 -> MF1.6.5.3",
		"MD1.7.2.1, MD1.7.2.2 -> MF1.7.2.1",
		"MD1.7.4.2.13, MD1.7.4.2.14 -> MF1.7.4.2.12",
		"MD2.3.3, MD2.3.4 -> MF2.3.2",
		"MD2.3.5, MD2.3.6 -> MF2.3.3",
		"MD4.1.2.5.3, MD4.1.2.5.4 -> MF4.1.2.5.10",
		"MD4.1.2.8.5.2, MD4.1.2.8.5.3 -> MF4.1.2.8.5.2",
		"MD4.1.3.1, MD4.1.3.2, MD4.1.3.3 -> MF4.1.3.1",
	};

	private static IReadOnlyList<string> RENUMBERED =
	[
		"MD1.1.5.4 -> MF1.1.5.3",
		"MD1.1.5.5 -> MF1.1.5.4",
		"MD1.1.6.2 -> MF1.1.6.1",
		"MD1.1.6.1 -> MF1.1.6.2",
		"MD1.2.1.5 -> MF1.2.1.7",
		"MD1.2.1.6 -> MF1.2.1.13",
		"MD1.2.1.8 -> MF1.2.1.16",
		"MD1.2.1.9 -> MF1.2.1.17",
		"MD1.2.1.10 -> MF1.2.1.18",
		"MD1.2.1.11 -> MF1.2.1.19",
		"MD1.2.1.12 -> MF1.2.1.20",
		"MD1.2.1.13 -> MF1.2.1.21",
		"MD1.2.2.10 -> MF1.2.2.9",
		"MD1.2.2.11 -> MF1.2.2.10",
		"MD1.2.2.12 -> MF1.2.2.11",
		"MD1.2.2.15 -> MF1.2.2.13",
		"MD1.2.2.16 -> MF1.2.2.14",
		"MD1.3.7.3 -> MF1.3.7.2",
		"MD1.3.7.4 -> MF1.3.7.3",
		"MD1.7.3.1 -> MF1.7.3.2",
		"MD1.7.3.2 -> MF1.7.3.4",
		"MD1.7.3.3 -> MF1.7.3.5",
		"MD1.7.3.4 -> MF1.7.3.6",
		"MD1.7.4.2 -> MF1.7.4.4",
		"MD1.7.4.2.2 -> MF1.7.4.2.1",
		"MD1.7.4.2.3 -> MF1.7.4.2.2",
		"MD1.7.4.2.4 -> MF1.7.4.2.3",
		"MD1.7.4.2.5 -> MF1.7.4.2.4",
		"MD1.7.4.2.6 -> MF1.7.4.2.5",
		"MD1.7.4.2.7 -> MF1.7.4.2.6",
		"MD1.7.4.2.8 -> MF1.7.4.2.7",
		"MD1.7.4.2.9 -> MF1.7.4.2.8",
		"MD1.7.4.2.10 -> MF1.7.4.2.9",
		"MD1.7.4.2.11 -> MF1.7.4.2.10",
		"MD1.7.4.2.12 -> MF1.7.4.2.11",
		"MD1.7.4.2.15 -> MF1.7.4.2.13",
		"MD1.7.4.2.16 -> MF1.7.4.2.14",
		"MD1.7.4.2.17 -> MF1.7.4.2.15",
		"MD1.7.4.2.18 -> MF1.7.4.2.16",
		"MD1.7.4.2.19 -> MF1.7.4.2.17",
		"MD1.7.4.2.20 -> MF1.7.4.2.18",
		"MD1.7.4.2.21 -> MF1.7.4.2.19",
		"MD1.7.4.2.22 -> MF1.7.4.2.23",
		"MD1.7.4.3.1 -> MF1.7.5.1",
		"MD2.1.1.7 -> MF2.1.1.8",
		"MD2.1.1.8 -> MF2.1.1.9",
		"MD2.1.1.9 -> MF2.1.1.10",
		"MD2.1.1.10 -> MF2.1.1.11",
		"MD2.2.2.1.4 -> MF2.2.2.1.5",
		"MD2.2.2.1.5 -> MF2.2.2.1.4",
		"MD2.3.2 -> MF2.3.1",
		"MD2.3.7 -> MF2.3.4",
		"MD2.3.8 -> MF2.3.5",
		"MD2.4.2.1 -> MF2.4.2.2",
		"MD4.1.2.3.4 -> MF4.1.2.3.5",
		"MD4.1.2.3.5 -> MF4.1.2.3.6",
		"MD4.1.2.6.2 -> MF4.1.2.6.3",
		"MD4.1.2.6.3 -> MF4.1.2.6.4",
		"MD4.1.2.6.4 -> MF4.1.2.6.5",
		"MD4.1.2.6.5 -> MF4.1.2.6.6",
		"MD4.3.2.2 -> MF4.3.2.3",
		"MD4.3.2.3 -> MF4.3.2.4",
		"MD4.4.2.1a -> MF4.4.2.1",
		"MD4.4.2.1b -> MF4.4.2.2",
		"MD4.4.2.1c -> MF4.4.2.3",
		"MD4.4.2.2 -> MF4.4.2.4",
		"MD4.4.2.3 -> MF4.4.2.5",
		"MD4.4.2.4 -> MF4.4.2.6",
		"MD4.4.2.5 -> MF4.4.2.7",
	];
	/// <summary>
	/// 2006 questions whose answers are never carried over, even when a mapping or an identical
	/// number points at them.
	/// </summary>
	private static IReadOnlyList<string> IGNORED_IN_SOURCE =
	[
		"MD4.3.1.3",
		"MD4.3.2.1",
		"MD5.3.1",
		"MD6.1.1.1",
		"MD6.2.1",
	];

	/// <summary>
	/// 2023 question numbers to skip entirely. The list is empty, so the ignoredInTarget check in
	/// Migrate skips nothing.
	/// </summary>
	private static IReadOnlyList<string> IGNORED_IN_TARGET =
	[
	];

	/// <summary>
	/// Maps each 2006 risk item type to its 2023 type. The USE_OF_WE_* types map to themselves.
	/// Types missing here are dropped from the selected-type list, and their risk item collections
	/// are not migrated.
	/// </summary>
	private static Dictionary<RiskItemTypeId, RiskItemTypeId> typeFrom2006to2023Mapping =
		new Dictionary<RiskItemTypeId, RiskItemTypeId>(IdComparer<RiskItemTypeId>.Instance)
	{
		{ DefaultRiskItemTypes.MD1, EU2023SchemaProvider.GetRiskItemTypeId("1") },
		{ DefaultRiskItemTypes.MD2, EU2023SchemaProvider.GetRiskItemTypeId("2") },
		{ DefaultRiskItemTypes.MD3, EU2023SchemaProvider.GetRiskItemTypeId("3") },
		{ DefaultRiskItemTypes.MD4, EU2023SchemaProvider.GetRiskItemTypeId("4") },
		{ DefaultRiskItemTypes.MD5, EU2023SchemaProvider.GetRiskItemTypeId("5") },
		{ DefaultRiskItemTypes.MD6, EU2023SchemaProvider.GetRiskItemTypeId("6") },
		{ DefaultRiskItemTypes.USE_OF_WE_AFS_A, DefaultRiskItemTypes.USE_OF_WE_AFS_A },
		{ DefaultRiskItemTypes.USE_OF_WE_AFS_B, DefaultRiskItemTypes.USE_OF_WE_AFS_B },
		{ DefaultRiskItemTypes.USE_OF_WE_AFS_IA, DefaultRiskItemTypes.USE_OF_WE_AFS_IA },
		{ DefaultRiskItemTypes.USE_OF_WE_DIR_1, DefaultRiskItemTypes.USE_OF_WE_DIR_1 },
		{ DefaultRiskItemTypes.USE_OF_WE_DIR_2, DefaultRiskItemTypes.USE_OF_WE_DIR_2 },
		{ DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES, DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES },
	};

	/// <summary>
	/// Menu item for a recent-project entry; it is shown only when the referenced document uses the
	/// md2006 schema.
	/// </summary>
	private sealed class MigrateHandleItem
		: WpfContextMenuItemBase<SeldavioDocument.DocumentHandle>
	{
		private SeldavioDocument.IDocumentService documentService;

		public MigrateHandleItem(
			SeldavioDocument.IDocumentService documentService,
			TString text,
			MenuGroupId groupId,
			int sortOrder,
			TString description,
			Action<SeldavioDocument.DocumentHandle> action)
				: base(text, groupId, sortOrder, description, action)
		{
			this.documentService = documentService;
		}

		/// <summary>
		/// A null handle, or any provider id other than "md2006", hides the item rather than
		/// disabling it. This reads preview details on every visibility query.
		/// </summary>
		public override WpfMenuVisibilityEnum GetVisibility(SeldavioDocument.DocumentHandle dataContext)
		{
			if (dataContext != null)
			{
				SeldavioDocument.IDocumentPreviewDetails ddetails = documentService.GetPreviewDetails(dataContext);
				if (ddetails.SchemaId?.ProviderId == "md2006")
				{
					return WpfMenuVisibilityEnum.Enabled;
				}
			}
			return WpfMenuVisibilityEnum.Hidden;
		}
	}

	private IC<IQueryService> queryService;
	private IC<SeldavioDocument.IDocumentService> documentService;
	private IC<IDispatcher> dispatcher;
	private IC<IUITranslator> translator;
	private IC<IEditorWindowService> editorService;
	private IC<IMessageViewer> messageViewer;
	private IC<Document.Model.Schema.IRiskItemTypeManager> riskItemTypeManager;
	/// <summary>
	/// Resolved once, on first use, to the first creatable schema whose provider id is "EU2023".
	/// GetItems checks Success before offering the recent-projects item, and DoMigration reads
	/// Value.Value when it creates the target.
	/// </summary>
	private Lazy<ITryResult<Document.Model.Schema.IRiskItemsSchema>> createableSchema;



	public MigrateFromMD2006To2023(
		IC<IQueryService> queryService,
		IC<SeldavioDocument.IDocumentService> documentService,
		IC<IDispatcher> dispatcher,
		IC<Document.Model.Schema.IRiskItemsSchemaManager> schemaManager,
		IC<IUITranslator> translator,
		IC<IEditorWindowService> editorService,
		IC<IMessageViewer> messageViewer,
		IC<Document.Model.Schema.IRiskItemTypeManager> riskItemTypeManager)
	{
		this.queryService = queryService;
		this.documentService = documentService;
		this.dispatcher = dispatcher;
		this.translator = translator;
		this.editorService = editorService;
		this.messageViewer = messageViewer;
		this.riskItemTypeManager = riskItemTypeManager;
		// Defers the schema manager query so that constructing the provider does not touch the
		// schema manager.
		this.createableSchema = new Lazy<ITryResult<Document.Model.Schema.IRiskItemsSchema>>(
			() =>
			{
				Document.Model.Schema.IRiskItemsSchema[] schemas =
					schemaManager.Instance.GetCreatable().Where(x => x.Id.ProviderId == "EU2023").ToArray();
				if (schemas.Length > 0)
				{
					return TryResult<Document.Model.Schema.IRiskItemsSchema>.GetSuccess(schemas[0]);
				}
				return TryResult<Document.Model.Schema.IRiskItemsSchema>.Fail;
			});
	}

	/// <summary>
	/// Explicit interface implementation, so the id is only reachable through IProvider.
	/// </summary>
	string IProvider.ProviderId => ID;

	/// <summary>
	/// Entry point for both menu items. It runs every UI step on the dispatcher and chains
	/// asynchronous operations: create the target, open the source, then migrate. If creating or
	/// opening fails, the chain stops without showing a message.
	/// </summary>
	private void DoMigration(SeldavioDocument.DocumentHandle source)
	{
		dispatcher.Instance.Invoke(() =>
		{
			// The license check comes first, so nothing is created or opened without a verified
			// lock.
			if (!SeldavioServices.Get<Seldavio.Services.License.ILockVerificationService>().LockVerified)
			{
				messageViewer.Instance.ShowMessage("Den här funktionen är inte tillgänglig utan giltig licens. Kontakta Seldavio för att uppdatera din licensinformation.¤".ToTranslatable());
				return;
			}
			// Repeated here because the start-page item picks a document without the visibility
			// filter that MigrateHandleItem applies.
			if (documentService.Instance.GetPreviewDetails(source).SchemaId?.ProviderId != "md2006")
			{
				messageViewer.Instance.ShowMessage("Dokumentet är redan konfigurerat för [ARG0]¤".ToTranslatable("Maskinförordningen EU 2023/1230¤"));
				return;
			}

			// Anything other than Yes, including closing the box, cancels before any document is
			// created.
			if (CeMessageBox.ShowYesCancel(
				"SELDAVIO kommer nu att migrera vald riskbedömning i syfte att efterleva (EU) 2023/1230.\n\nRiskbedömningen bibehåller tidigare ställningstaganden till frågeställningar i den mån dessa bedöms oförändrade eller ha samma innebörd.\n\nSyftet med denna funktion är att reducera extra arbetsmoment samt tillhandahålla kontext där nya ställningstaganden krävs. Du rekommenderas att alltid granska det nya innehållet.\n\nOperationen skapar en ny dokumentfil (den ursprungliga filen ändras inte).¤".ToTranslatable(),
				"Jag förstår¤".ToTranslatable(),
				translator.Instance,
				IconEnum.ShieldQuestion) != CeMessageBox.MessageBoxResult.Yes)
			{
				return;
			}

			queryService.Instance.TryCompleteOperation<Document.Model.SeldavioDocument.IEditorContent>(
				_ =>
				{
					// Creates an empty target on the EU2023 schema with its initial schema state;
					// res.Value is the target's editor content.
					return documentService.Instance.New(
							this.createableSchema.Value.Value.Id,
							_,
							this.createableSchema.Value.Value.InitialSchemaState);
				}).AddCallback(
				res =>
				{
					if (res.Success)
					{
						queryService.Instance.TryCompleteOperation<Document.Model.SeldavioDocument.IEditorContent>(
							_ =>
							{
								// The source is opened only after the target exists. It uses
								// Export access and is disposed in the final step below.
								return documentService.Instance.Open(
									source,
									AccessTypeEnum.Export,
									_);
							}).AddCallback(
							s =>
							{
								if (s.Success)
								{
									// Back on the dispatcher because the progress window is a WPF
									// window that Migrate updates as its IFeedback.
									dispatcher.Instance.Invoke(() =>
									{
										// show progress window

										ProgressWindow progress = new ProgressWindow(
											"Migrerar projekt från [ARG0] till [ARG1]¤".ToTranslatable(AppLang._2006_42_EC.ToTranslatable(), EU2023SchemaProvider.EU2023_Name).Translate(translator.Instance));
										progress.Show();
										Document.Model.SeldavioDocument.IEditorContent content = s.Value;
										// Migrate returns a deferred that completes from a
										// background thread, which is why the callbacks below
										// marshal back to the dispatcher.
										Migrate(translator.Instance, content, riskItemTypeManager.Instance, res.Value, progress)
											.AddCallback(mres =>
											{
												dispatcher.Instance.Invoke(() =>
													{
														if (mres)
														{
															// The new document opens in an editor only when the
															// migration result is truthy.
															editorService.Instance.CreateAndShow(res.Value);
														}
														else
														{
															messageViewer.Instance.ShowMessage(mres.Message);
														}
													});
											})
											.AddFinal(() =>
											{
												// Releases the opened source content once migration
												// has finished, whatever its outcome.
												s.Value.Dispose();
												// The progress window stays open 1200 ms after
												// completion so its last text, such as the
												// completion message at 100, can be read.
												Async.DoWithDelay(
													1200,
													() =>
													{
														dispatcher.Instance.Invoke(() =>
														{
															progress.Close();
														});
													});
											});
									});
								}
							});
					}
				});
		});
	}

	/// <summary>
	/// Links the 2006 question numbers (with "MD" prefix) that feed one 2023 question (with "MF"
	/// prefix).
	/// </summary>
	private sealed record QuestionRemapping(string[] MDQuestions, string MFQuestion);

	/// <summary>
	/// Copies everything migratable from source into target on a background thread and reports
	/// through a deferred result. Progress runs 1–31 for images, 30–98 for risk collections, then
	/// 99 and 100 for the final flush. The two flushes order the work: image data is written before
	/// document content that refers to it, and the content is written before success is reported.
	/// </summary>
	public static IDeferred<OperationResult> Migrate(Globalization.ITranslator translator, SeldavioDocument.IEditorContent source, Document.Model.Schema.IRiskItemTypeManager riskItemTypeManager, SeldavioDocument.IEditorContent target, IFeedback feedback)
	{
		Deferred<OperationResult> result = new Deferred<OperationResult>();

		Async.FireAndForget(
						() =>
						{
							// migrate all fields

							// images

							List<ImmutableDataId> srcImages = new List<ImmutableDataId>();

							feedback.SetText("Resolving images", 1);

							// Walks the whole source document by reflection, starting from the
							// ISeldavioDocument interface, collecting every ImmutableDataId it
							// reaches.
							FindAllImages(typeof(ISeldavioDocument), source.Document, srcImages, 0);

							// The same image can be referenced from many places; deduplication
							// means each one is added to the target only once.
							ImmutableDataId[] distinctImages = srcImages.Distinct(ImmutableDataIdComparer.Instance).ToArray();

							int i = 1;
							foreach (ImmutableDataId image in distinctImages)
							{
								// Integer progress: with 3 images, i = 1, 2, 3 gives 1+10=11,
								// 1+20=21 and 1+30=31.
								feedback.SetText("Inserting image data into new file", 1 + 30 * i / distinctImages.Length);
								i++;

								ITryResult<IImmutableDataReader> tres = source.ImmutableDataManager.TryGetReader(image);
								// Images the source cannot read are skipped silently; properties
								// that reference them are still copied later.
								if (tres.Success)
								{
									target.ImmutableDataManager.Add(image, tres.Value);
								}
							}

							target.Flush().AddCallback(
								(tb) =>
								{
									// A failed first flush completes the result with that failure
									// and skips all document copying.
									if (!tb)
									{
										result.Complete(tb);
										return;
									}

									GenerousStringComparer generousQuestionEqualityComparer =
										new GenerousStringComparer();

									// document level
									target.Document.CopyPropertiesFrom<ISeldavioDocument>(source.Document);
									// Sub-objects are copied one by one after the top-level copy,
									// which suggests the top-level copy does not reach into them.
									target.Document.ControlReport.CopyPropertiesFrom<IControlReport>(source.Document.ControlReport);
									target.Document.LogoImage.CopyPropertiesFrom<IImageView>(source.Document.LogoImage);
									target.Document.LiftingEquipmentTestReport.CopyPropertiesFrom<ILiftingEquipmentTestReport>(source.Document.LiftingEquipmentTestReport);
									// Copies every IDocumentInfo-typed property of the document
									// reference, found by reflection, so new properties of that
									// type are included without code changes.
									foreach (PropertyInfo p in typeof(IDocumentReference).GetProperties().Where(x => x.PropertyType == typeof(IDocumentInfo)))
									{
										((IDocumentInfo)p.GetValue(target.Document.DocumentReference)).CopyPropertiesFrom((IDocumentInfo)p.GetValue(source.Document.DocumentReference));
									}
									target.Document.Signatures.CopyElementsFrom<ISignatureInfo>(source.Document.Signatures);
									target.Document.LayoutImages.CopyElementsFrom<IImageView>(source.Document.LayoutImages);
									target.Document.LogoImages.CopyElementsFrom<IImageView>(source.Document.LogoImages);
									target.Document.PartRequirements.CopyElementsFrom<IPartRequirement>(source.Document.PartRequirements);

									// Only types present in typeFrom2006to2023Mapping survive. For
									// example, a selection of MD1 and MD3 becomes the EU2023 ids
									// for "1" and "3".
									RiskItemTypeId[] selectedTypes = SelectedRiskItemTypeHandler.GetSelectedTypeIds(source.Document.SelectedRiskItemTypeIdsJson)
										.Where(x => typeFrom2006to2023Mapping.ContainsKey(x))
										.Select(x => typeFrom2006to2023Mapping[x])
										.ToArray();

									target.Document.SelectedRiskItemTypeIdsJson = SelectedRiskItemTypeHandler.GetSelectedTypeIdsString(selectedTypes);

									// Keyed by the mapped 2023 type so the target's collections
									// can find their source. ToDictionary throws if two source
									// collections map to the same type.
									Dictionary<RiskItemTypeId, SeldavioDocument.IRiskItemCollection> sourceRiskItemCollectionByType =
										source.Document.RiskItemCollections.Where(x => typeFrom2006to2023Mapping.ContainsKey(x.Type))
											.ToDictionary(
												x => typeFrom2006to2023Mapping[x.Type],
												x => x,
												IdComparer<RiskItemTypeId>.Instance);

									int j = 1;

									Dictionary<string, QuestionRemapping> questionMappings =
										new Dictionary<string, QuestionRemapping>();

									HashSet<string> allSourceQuestions = new HashSet<string>();

									// Builds the lookup from MF number to source MD numbers,
									// together with the set of every MD number consumed by a
									// mapping. Each entry needs "->" with text on both sides;
									// otherwise indexing mappingParts[1] fails.
									foreach (string mapping in RENUMBERED.Concat(MERGED_QUESTIONS).Where(x => !string.IsNullOrWhiteSpace(x)))
									{
										string[] mappingParts = mapping.Split(["->"], StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
										// Holds the right-hand MF number, which must carry the
										// "MF" prefix.
										string sourceQuestion = mappingParts[1];
										if (!sourceQuestion.StartsWith("MF"))
										{
											throw new Exception($"Target {mappingParts[1]} does not start with MF");
										}

										string[] targetQuestion = mappingParts[0].Split([','], StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
										if (targetQuestion.Length == 0)
										{
											throw new Exception($"no sources to target {mappingParts[1]}");
										}
										if (targetQuestion.Any(x => !x.StartsWith("MD")))
										{
											throw new Exception($"At least one source to target {mappingParts[1]} does not start with MD");
										}

										foreach (string tqs in targetQuestion)
										{
											// Recording every consumed MD number stops the
											// identity fallback below from reusing a question that
											// has moved elsewhere.
											allSourceQuestions.Add(tqs);
										}

										QuestionRemapping qr = new QuestionRemapping(targetQuestion, sourceQuestion);

										// Indexer assignment, so a later entry with the same MF
										// key replaces an earlier one instead of throwing.
										questionMappings[qr.MFQuestion] = qr;
									}

									// The prefix is checked here so that the Contains test against
									// "MD"-prefixed candidates can match.
									HashSet<string> ignoredInSource = IGNORED_IN_SOURCE.Select(x =>
									{
										if (!x.StartsWith("MD"))
										{
											throw new Exception($"IGNORED_IN_SOURCE is expected to begin with 'MD' ({x} does not)");
										}
										return x.Trim();
									}).ToHashSet();
									
									HashSet<string> ignoredInTarget = IGNORED_IN_TARGET.Select(x =>
									{
										if (!x.StartsWith("MF"))
										{
											throw new Exception($"IGNORED_IN_TARGET is expected to begin with 'MF' ({x} does not)");
										}
										return x.Trim();
									}).ToHashSet();

									// risk level
									foreach (SeldavioDocument.IRiskItemCollection riskItemCollection in target.Document.RiskItemCollections)
									{
										// Used only for the progress text; an unnamed type shows
										// an empty title.
										string title = riskItemTypeManager.GetName(riskItemCollection.Type).GetValueOrDefault(TString.Empty).Translate(translator);
										// Integer progress over the target's collections. With 6
										// collections, j = 1 gives 30+68/6 = 41 and j = 6 gives
										// 98.
										feedback.SetText($"Converting risk assessments {title}", 30 + 68 * j / target.Document.RiskItemCollections.Count());
										j++;
										// Target collections with no mapped source collection keep
										// the content of the newly created document.
										if (sourceRiskItemCollectionByType.TryGetValue(riskItemCollection.Type, out SeldavioDocument.IRiskItemCollection sourceRiskItemCollection))
										{
											// Risk items are matched by schema item number,
											// ignoring case and surrounding whitespace. Duplicate
											// numbers in one source collection make ToDictionary
											// throw.
											var sourceRiskItemByNr = sourceRiskItemCollection.Items.ToDictionary(
												x => x.SchemaItem.Number,
												x => x,
												TrimStringComparer.OrdinalIgnoreCase);

											foreach (var riskItem in riskItemCollection.Items)
											{
												// Risk items that are new in 2023 have no source, so
												// they are left as created.
												if (!sourceRiskItemByNr.TryGetValue(riskItem.SchemaItem.Number, out SeldavioDocument.IRiskItem sourceRiskItem))
												{
													continue;
												}

												// Risk sources are copied as elements first.
												// Assessments, measures and images are then copied
												// pairwise by index, relying on both arrays having
												// the same order and length.
												riskItem.RiskSources.CopyElementsFrom<IRiskSource>(sourceRiskItem.RiskSources);

												IRiskSource[] items = riskItem.RiskSources.ToArray();
												IRiskSource[] sources = sourceRiskItem.RiskSources.ToArray();

												for (int k = 0; k < items.Length; k++)
												{

													items[k].BeforeAssessment.CopyPropertiesFrom<IRiskAssessment>(sources[k].BeforeAssessment);
													items[k].AfterAssessment.CopyPropertiesFrom<IRiskAssessment>(sources[k].AfterAssessment);
													foreach (IMeasure m in sources[k].Measures)
													{
														// Each measure is created from the target
														// collection, filled, added, and only then given its
														// images.
														IMeasure measure = items[k].Measures.New();
														measure.CopyPropertiesFrom<IMeasure>(m);
														items[k].Measures.Add(measure);
														measure.Images.CopyElementsFrom<IImageView>(m.Images);
													}
													items[k].Images.CopyElementsFrom(sources[k].Images);
												}

												// Header questions carry no answers, so they are
												// left out of the lookup and of the loop below.
												// Numbers here have no prefix.
												Dictionary<string, SeldavioDocument.IQuestion> sourceQuestionsByNumber =
													sourceRiskItem.Questions.Where(x => !x.IsHeader).ToDictionary(
														x => x.Number,
														x => x,
														TrimStringComparer.OrdinalIgnoreCase);


												foreach (SeldavioDocument.IQuestion addedQuestion in riskItem.Questions.Where(x => !x.IsHeader))
												{
													// start from the top... does the 2023 question exist in the 2006 risk assessment
													string sourceNumber = "MF" + addedQuestion.Number;
													if (ignoredInTarget.Contains(sourceNumber))
													{
														continue;
													}

													List<string> sourceNumbers = new List<string>();
													if (questionMappings.TryGetValue(sourceNumber, out QuestionRemapping mappedNumber))
													{
														sourceNumbers.AddRange(mappedNumber.MDQuestions);
													}
													else
													{
														string candidate = "MD" + addedQuestion.Number;
														if (!allSourceQuestions.Contains(candidate))
														{
															sourceNumbers.Add(candidate);
														}
													}

													
													SeldavioDocument.IQuestion[] sourceQuestions = sourceNumbers
														.Where(x => !ignoredInSource.Contains(x)).Select(
															x =>
															{
																if (!sourceQuestionsByNumber.TryGetValue(x.Substring(2), out SeldavioDocument.IQuestion qnum))
																{
																	return null;
																}
																return qnum;
															}).Where(x => x != null).ToArray();

													// Target questions with no surviving source keep
													// their default state and notes.
													if (sourceQuestions.Length == 0)
													{
														continue;
													}

													// in case answer has been provided in the source risk item

													if (sourceQuestions.Any(x => x.AnswerState != SeldavioDocument.AnswerState.NoAnswerGiven))
													{
														// are we dealing with a mapping where only one source question maps to the new question?

														// if only 1 question was mapped
														//      and the old and new question have the same meaning
														//			-> copy the old answer state
														// otherwise mark PreAnswerNotes with the provided answers

														if (SAME_MEANING_QUESTIONS.Contains(sourceNumber))
														{
															if (sourceQuestions.Length == 1)
															{
																addedQuestion.AnswerState = sourceQuestions[0].AnswerState;
															}
														}
														else
														{
															List<TString> notes = new List<TString>();
															foreach (SeldavioDocument.IQuestion sq in sourceQuestions)
															{
																notes.Add("Ursprunglig formulering: \"[ARG0]\"¤".ToTranslatable(sq.Text));
																notes.Add("Tidigare svar: [ARG0]¤".ToTranslatable(sq.AnswerState.GetName()));
															}
															// Assigning a new list replaces any notes the
															// question had.
															addedQuestion.PreAnswerNotes = notes;
														}
													}
												}
											}
										}
									}

									feedback.SetText("Writing pending changes to disk", 99);

									// The second flush persists all property and question changes;
									// only its success yields OperationResult.Success.
									target.Flush().AddCallback(
										tb =>
										{
											if (!tb)
											{
												result.Complete(tb);
												return;
											}

											feedback.SetText("Migration successfully completed", 100);

											result.Complete(OperationResult.Success);
										}).AddErrback(
										ex =>
										{
											// Errors from either flush are forwarded to the
											// caller's errback.
											result.Error(ex);
										});
								}).AddErrback(
								ex =>
								{
									result.Error(ex);
								});
						},
				priority: ThreadPriority.Normal);

		// Returned at once; the work completes later on a background thread.
		return result;
	}

	/// <summary>
	/// Compares strings after dropping spacing, common punctuation, quotes and bullet characters
	/// and converting to upper case. For example, "A-B. c" and "abc" are equal. Null, empty or
	/// whitespace-only strings all normalise to "".
	/// </summary>
	private sealed class GenerousStringComparer
		: EqualityComparerBase<string>
	{
		private static HashSet<char> ignoredChars = [' ', '.', ',', ';', '"', '\'', '´', '\n', '\r', '\t', '-', '·', '•'];

		protected override bool AreNonNullEqual(string x, string y)
		{
			return GetMeaingBearingString(x) == GetMeaingBearingString(y);
		}

		protected override int GetNonNullHashCode(string obj)
		{
			// Hashes the same normalised string that equality compares, so equal strings always
			// hash equally.
			return GetMeaingBearingString(obj).GetHashCode();
		}

		private static string GetMeaingBearingString(string source)
		{
			if (string.IsNullOrWhiteSpace(source))
			{
				return "";
			}
			// Uses ToUpper, which depends on the current culture, not an invariant one.
			return new string(source.ToArray().Where(x => !ignoredChars.Contains(x)).ToArray()).ToUpper();
		}
	}

	/// <summary>
	/// Recursively collects ImmutableDataId values from an object graph. It descends through
	/// readable properties using their declared types, not runtime types. Generic enumerables are
	/// walked element by element; other value types and strings end the branch.
	/// </summary>
	private static void FindAllImages(Type type, object instance, List<ImmutableDataId> target, int stack)
	{
		const int MAX_STACK_DEPTH = 100;
		// Reference cycles or nesting deeper than 100 levels end in an exception instead of a
		// stack overflow.
		if (stack > MAX_STACK_DEPTH)
		{
			throw new Exception("too deep stack FindAllImages");
		}
		if (instance == null)
		{
			return;
		}
		// An id is a leaf: it is collected and not inspected further.
		if (instance is ImmutableDataId imageId)
		{
			target.Add(imageId);
		}
		else
		{
			if (instance.GetType().IsValueType || instance is string)
			{
				return;
			}
			if (instance is IEnumerable e)
			{
				// Elements are visited only when the declared type is generic. They get its first
				// type argument as their declared type, so arrays and non-generic collections are
				// not searched.
				if (type.IsGenericType)
				{
					Type et = type.GetGenericArguments()[0];

					IEnumerator i = e.GetEnumerator();
					while (i.MoveNext())
					{
						FindAllImages(et, i.Current, target, stack + 1);
					}
					return;
				}
				return;
			}
			// Properties come from the declared type passed in, so members only present on the
			// runtime class are not visited.
			foreach (PropertyInfo p in type.GetPropertiesWithInheritance().Where(x => x.CanRead))
			{
				FindAllImages(p.PropertyType, p.GetValue(instance), target, stack + 1);
			}
		}
	}

	/// <summary>
	/// Offers the per-document item only in the recent-projects list, and the document-picking item
	/// only on the start page. Other contexts get an empty list.
	/// </summary>
	IReadOnlyList<IWpfMenuItem<SeldavioDocument.DocumentHandle>> IWpfMenuProvider<SeldavioDocument.DocumentHandle>.GetItems(ApplicationMenuContextId applicationMenuContext)
	{
		List<IWpfMenuItem<SeldavioDocument.DocumentHandle>> results = new List<IWpfMenuItem<SeldavioDocument.DocumentHandle>>();

		if (ApplicationMenuContextIdComparer.Instance.Equals(applicationMenuContext, CommonApplicationContext.START_PAGE_RECENT_PROJECTS))
		{
			// The recent-projects item is withheld when no EU2023 schema can be created, since
			// DoMigration needs it to create the target.
			if (createableSchema.Value.Success)
			{
				results.Add(new MigrateHandleItem(
						documentService.Instance,
						"Migrera till EU 2023/1230¤".ToTranslatable(),
						CommonMenuGroups.FILE_MIGRATE.Id,
						2000,
						"".ToTranslatable(),
						DoMigration
					));
			}

		}

		if (ApplicationMenuContextIdComparer.Instance.Equals(applicationMenuContext, CommonApplicationContext.START_PAGE))
		{
			// The start-page item has no document context, so it asks the user to pick a document
			// and then runs the same DoMigration path.
			results.Add(new WpfMenuItemNoDataContext<SeldavioDocument.DocumentHandle>(
				TString.Join(
					string.Empty,
					[
						"Migrera till EU 2023/1230¤".ToTranslatable(),
						"...".DontTranslate()
					]),
				CommonMenuGroups.FILE_IMPORT.Id,
				1,
				WpfMenuVisibilityEnum.Enabled,
				new WpfMenuAction(
				() =>
				{
					Deferred<ZenonEmpty> result = new Deferred<ZenonEmpty>();

					queryService.Instance.TryCompleteOperation<SeldavioDocument.DocumentHandle>(_ =>
					documentService.Instance.SelectAndGetDocumenthandle(_))
					.AddCallback(
					dres =>
					{
						if (dres.Success)
						{
							DoMigration(dres.Value);
						}
						// The menu action completes whether or not a document was picked.
						// Migration itself continues asynchronously after this point.
						result.Complete(ZenonEmpty.Empty);
					})
					.AddErrback(
						ex =>
						{
							result.Error(ex);
						});
					return result;
				}),
				"Migrera existerande 2006/42/EG riskbedömning till att efterleva EU 2023/1230¤".ToTranslatable(),
				null
				));
		}

		return results;
	}

	/// <summary>
	/// No default action in any context, so activating a document never triggers migration
	/// implicitly.
	/// </summary>
	ITryResult<IWpfMenuAction> IWpfMenuProvider<SeldavioDocument.DocumentHandle>.GetDefaultAction(ApplicationMenuContextId applicationMenuContext, SeldavioDocument.DocumentHandle dataContext)
	{
		return TryResult<IWpfMenuAction>.Fail;
	}
}
