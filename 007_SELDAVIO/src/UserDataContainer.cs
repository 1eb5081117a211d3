/*
 * Keeps per-language user word lists (risk sources, zones, causes, damages and verified directives
 * and standards) plus a set of links and their assignments to named risk items, and stores them as
 * XML in two files, one under the user profile and one in the application's settings folder. The
 * container's constructor builds a single UserData from those files, upgrades it, writes it back
 * when needed, and wraps it in one object that serves both reading and writing. The editor window
 * and import go through that wrapper, while export works on a separately loaded UserData. List
 * writes touch only the current UI language, and changes reach disk through Commit or the save
 * registered for process exit.
 */
using Seldavio.Globalization.Tools;
using Seldavio.Services.FileSystem;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf;
using Seldavio.Toolbox.Threads;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Seldavio
{
	/// <summary>
	/// Exposes the shared user data through the legacy container and editor interfaces; apart from
	/// the exporter, every reader and writer it hands out is the same wrapper instance, so a change
	/// made through one is seen by every other holder.
	/// </summary>
	[AutoRegister]
	[RefactorNote("Det finns en referns till sökväg med 'velderen' (alltså, velderen med k) i denna klass")]
	public sealed class UserDataContainer : ILegacyUserDataContainer, IUserDataEditor
	{
		/// <summary>
		/// Path of the profile copy of the lists file, in a subfolder of the user profile; it is
		/// computed once per process and passed to UserData as the primary Filename, while the
		/// settings-folder copy is passed as the new file.
		/// </summary>
		private static readonly string localFilepath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Velderen"), "SELDAVIO_lists.xml");

		private readonly object lockObject = new object();

		/// <summary>
		/// The single wrapper around the loaded data; it is both the local reader and the local
		/// writer, and the edit window receives it in both roles.
		/// </summary>
		private readonly UserDataReaderAndWriter localUserData;

		/// <summary>
		/// The injected services are stored and only read through Instance when a method needs
		/// them, except the path service, which the constructor reads at once.
		/// </summary>
		private readonly IC<IDispatcher> dispatcher;

		private readonly IC<IRiskViewUISettings> userUIPreferences;

		private readonly IC<IUITranslator> translator;

		private readonly IC<IPathService> pathService;

		/// <summary>
		/// Order matters here: the data is loaded, upgraded and possibly written before the fields
		/// are assigned, and the wrapper is created last, which is also when its exit-time save is
		/// registered.
		/// </summary>
		public UserDataContainer(
			IC<IDispatcher> dispatcher,
			IC<IRiskViewUISettings> userUIPreferences,
			IC<IUITranslator> translator,
			IC<IPathService> pathService)
		{
			// Builds the settings folder from the application-data directory given by the path
			// service; the file inside it is the preferred source when both copies exist.
			var folder = FileSystemUtil.BuildFolderPath(pathService.Instance.GetDirectoryName(DirectoryType.SeldavioApplicationData), "settings");
			var filename = Path.Combine(folder, "SELDAVIO_lists.xml");

			// Loads from the settings copy when present, merging in the profile copy; otherwise
			// from the profile copy; otherwise from the embedded defaults, since the last argument
			// is true.
			var loaded = new UserData(localFilepath, filename, true);
			// BringUserListsUpToDate sits on the left of the || so it runs on every start, even
			// when loading already flagged a version upgrade; its result is folded into the same
			// flag that decides the save below.
			loaded.VersionWasUpdatedUponLoad = loaded.BringUserListsUpToDate() || loaded.VersionWasUpdatedUponLoad;
			// Writes both files after any upgrade or change from the default lists, and also when
			// either file is missing, so a missing copy is recreated from what was loaded. For
			// example, a first run with neither file present loads the defaults, and the second
			// branch writes them to both paths.
			if(loaded.VersionWasUpdatedUponLoad)
				loaded.SaveToXml();
			else if(!File.Exists(localFilepath) || !File.Exists(filename))
				loaded.SaveToXml();

			this.dispatcher = dispatcher;
			this.userUIPreferences = userUIPreferences;
			this.translator = translator;
			this.pathService = pathService;
			// Creating the wrapper with the one-argument constructor registers a save through
			// ProcessMonitor.AddOnExitAction, so edits not yet committed are still written at
			// exit.
			localUserData = new UserDataReaderAndWriter(loaded);
		}

		/// <summary>
		/// Returns the shared wrapper; reading through it reflects the current UI language's lists
		/// at the moment of each read.
		/// </summary>
		IUserDataReader ILegacyUserDataContainer.GetLocalReader() => localUserData;

		IUserDataWriter ILegacyUserDataContainer.GetLocalWriter() => localUserData;

		/// <summary>
		/// Shows the modal edit window owned by the caller's window; the returned deferred is
		/// completed with success whether the dialog was accepted or cancelled, so callers cannot
		/// tell the two apart from the result.
		/// </summary>
		IDeferred<ITryResult<ZenonEmpty>> IUserDataEditor.OpenEditUserData(bool switchToLinks, Window owner)
		{
			var deferred = new Deferred<ITryResult<ZenonEmpty>>();
			// The window is built and shown inside the dispatcher callback, so it runs on the
			// thread that dispatcher serves.
			dispatcher.Instance.Invoke(() =>
			{
				// The same wrapper is passed as both reader and writer, so anything the window
				// writes lands directly in the live data shared by all readers.
				var win = new UserDataWindow(false, userUIPreferences.Instance, translator.Instance, localUserData, localUserData, switchToLinks);
				win.Owner = owner;
				
				// ShowDialog returns a nullable bool; only an explicit true triggers SaveAll,
				// while false or null closes without it.
				if(win.ShowDialog() ?? false)
					win.SaveAll();

				win = null;
				// Completion comes after the dialog has closed, since ShowDialog blocks until
				// then.
				deferred.Complete(TryResult<ZenonEmpty>.GetSuccess(ZenonEmpty.Empty));
			});
			return deferred;
		}

		/// <summary>
		/// Replaces the live lists with the contents of the given file without merging, then
		/// returns the same shared wrapper. A missing file is ignored and the current data stays; a
		/// file whose root element is not SELDAVIOUserData yields a null root, and reading its
		/// version then throws. Nothing is written to disk here.
		/// </summary>
		IUserDataReader ILegacyUserDataContainer.ImportAndMakeActive(string filename)
		{
			localUserData.Source.LoadFromXml(filename);

			return localUserData;
		}

		/// <summary>
		/// Loads a fresh, independent copy from the same two files, so the exporter sees what is on
		/// disk rather than uncommitted edits in the live data, and its changes never reach the
		/// live wrapper.
		/// </summary>
		IUserDataExporter ILegacyUserDataContainer.GetExporter()
		{
			var folder = Path.Combine(FileSystemUtil.BuildFolderPath(pathService.Instance.GetDirectoryName(DirectoryType.SeldavioApplicationData), "settings"), "SELDAVIO_lists.xml");

			// The exporter's wrapper registers no exit-time save, so this copy is only written
			// when SaveAs is called.
			return new Exporter(new UserData(localFilepath, folder, true));
		}

		/// <summary>
		/// Adapts one UserData to the reader and writer interfaces. List getters and setters act on
		/// CurrentUserLists, so they follow the UI language in effect at each call, while links are
		/// shared across all languages.
		/// </summary>
		private sealed class UserDataReaderAndWriter : IUserDataReader, ICommonUserDataReader, IUserDataWriter
		{
			public UserData Source { get; }

			public UserDataReaderAndWriter(UserData source) : this(source, true) { }

			/// <summary>
			/// When saveOnExit is true, a save of this source to both of its files is registered
			/// with ProcessMonitor as an exit action; each wrapper built this way adds its own
			/// action.
			/// </summary>
			public UserDataReaderAndWriter(UserData source, bool saveOnExit)
			{
				Source = source;
				if(saveOnExit)
					ProcessMonitor.AddOnExitAction(() => { source.SaveToXml(); }, order: 0);
			}

			/// <summary>
			/// CurrentUserLists does not yield null here, because every language's lists are
			/// created in the UserData constructor; a language code missing from the map throws
			/// KeyNotFoundException instead.
			/// </summary>
			IReadOnlyList<string> ICommonUserDataReader.RiskSources => Source.CurrentUserLists?.RiskSources.EnsureList();

			IReadOnlyList<string> ICommonUserDataReader.Zones => Source.CurrentUserLists?.Zones.EnsureList();

			IReadOnlyList<string> ICommonUserDataReader.Causes => Source.CurrentUserLists?.Causes.EnsureList();

			IReadOnlyList<string> ICommonUserDataReader.Damages => Source.CurrentUserLists?.Damages.EnsureList();

			IReadOnlyList<string> ICommonUserDataReader.VerifiedDirectives => Source.CurrentUserLists?.VerifiedDirectives.EnsureList();

			IReadOnlyList<string> ICommonUserDataReader.VerifiedHarmonizedStandards => Source.CurrentUserLists?.VerifiedHarmonizedStandards.EnsureList();

			IReadOnlyList<string> ICommonUserDataReader.VerifiedNonharmonizedStandardsAndSpecifications => Source.CurrentUserLists?.VerifiedNonharmonizedStandardsAndSpecifications.EnsureList();

			IReadOnlyList<UserDataLink> IUserDataReader.AllLinks => Source.AllLinks.EnsureList();
			/// <summary>
			/// Hands out the live dictionary itself, so a caller changing it or its collections
			/// changes the stored data directly; SetLinks swaps in a new dictionary, after which
			/// earlier references point at the old one.
			/// </summary>
			Dictionary<string, ObservableCollection<UserDataLink>> IUserDataReader.RiskItemLinks => Source.RiskItemLinks;

			/// <summary>
			/// Copies into the existing list object instead of replacing it, so references held
			/// elsewhere see the new content. value must be a different list from target, because
			/// clearing first would empty it before the copy; a null value throws after the list
			/// has already been cleared.
			/// </summary>
			private void ReplaceList(List<string> target, IReadOnlyList<string> value)
			{
				target.Clear();
				target.AddRange(value);
			}

			/// <summary>
			/// Each setter replaces only the current language's list; the other languages keep
			/// their entries, and nothing is saved until Commit or exit.
			/// </summary>
			void IUserDataWriter.SetRiskSources(IReadOnlyList<string> value) => ReplaceList(Source.CurrentUserLists.RiskSources, value);

			void IUserDataWriter.SetZones(IReadOnlyList<string> value) => ReplaceList(Source.CurrentUserLists.Zones, value);

			void IUserDataWriter.SetCauses(IReadOnlyList<string> value) => ReplaceList(Source.CurrentUserLists.Causes, value);

			void IUserDataWriter.SetDamages(IReadOnlyList<string> value) => ReplaceList(Source.CurrentUserLists.Damages, value);

			void IUserDataWriter.SetVerifiedDirectives(IReadOnlyList<string> value) => ReplaceList(Source.CurrentUserLists.VerifiedDirectives, value);

			void IUserDataWriter.SetVerifiedHarmonizedStandards(IReadOnlyList<string> value) => ReplaceList(Source.CurrentUserLists.VerifiedHarmonizedStandards, value);

			void IUserDataWriter.SetVerifiedNonharmonizedStandardsAndSpecifications(IReadOnlyList<string> value) => ReplaceList(Source.CurrentUserLists.VerifiedNonharmonizedStandardsAndSpecifications, value);

			/// <summary>
			/// Reconciles the links with the given set, matching by Id. Existing link objects with
			/// a matching Id are updated in place, so bindings to them see the new title, URL and
			/// AllowRemove flag.
			/// </summary>
			void IUserDataWriter.SetLinks(IReadOnlyList<UserDataLink> value)
			{
				// ToDictionary throws ArgumentException if the current links contain two entries
				// with the same Id; the same holds for the incoming list at the second
				// ToDictionary below.
				var linksMap = Source.AllLinks.ToDictionary(x => x.Id, x => x);

				var newLinks = new List<UserDataLink>();

				// newLinks keeps the incoming order and holds the existing object for each known
				// Id and the incoming object for each new Id. For example, current links with Ids
				// 5 and 7 and incoming Ids 7 and 9 give newLinks of the old 7, updated, followed
				// by the new 9; 5 is dropped.
				foreach(var link in value)
				{
					if (linksMap.TryGetValue(link.Id, out var oldLink))
					{
						oldLink.Title = link.Title;
						oldLink.AllowRemove = link.AllowRemove;
						oldLink.Url = link.Url;
						newLinks.Add(oldLink);
					}
					else
						newLinks.Add(link);
				}

				// Lookup from Id to the reconciled link, used to rebuild the risk item references.
				var linksById = newLinks.ToDictionary(x => x.Id);

				// Rebuilds each risk item's collection as a new ObservableCollection, keeping the
				// order of its references and dropping any whose Id is not in the incoming set; in
				// the example above, a risk item holding 5 and 7 ends up holding only the updated
				// 7. Risk items left empty keep their key and are skipped on save.
				var newLinksInRiskItems = Source.RiskItemLinks.ToDictionary(
					x => x.Key,
					x => new ObservableCollection<UserDataLink>(x.Value.Where(l => linksById.ContainsKey(l.Id)).Select(l => linksById[l.Id])));

				Source.AllLinks = value.ToList();
				Source.RiskItemLinks = newLinksInRiskItems;
			}

			/// <summary>
			/// Writes the whole source, all languages and links, to both of its files.
			/// </summary>
			void IUserDataWriter.Commit() => Source.SaveToXml();
		}

		/// <summary>
		/// Export wrapper over a UserData separate from the live data; edits made through Writer
		/// change only that copy, and SaveAs writes it to one chosen file.
		/// </summary>
		private sealed class Exporter : IUserDataExporter
		{
			private readonly UserDataReaderAndWriter udrw;

			public Exporter(UserData userData) => udrw = new UserDataReaderAndWriter(userData, false);

			/// <summary>
			/// Passing false as the last UserData argument means the embedded defaults are never
			/// loaded for this exporter.
			/// </summary>
			public Exporter() => udrw = new UserDataReaderAndWriter(new UserData(string.Empty, string.Empty, false));

			IUserDataWriter IUserDataExporter.Writer => udrw;

			/// <summary>
			/// Writes to the given path only, leaving both of the source's own files untouched; an
			/// existing file at that path is overwritten.
			/// </summary>
			void IUserDataExporter.SaveAs(string filename) => udrw.Source.SaveToXml(filename);
		}

		private sealed record CommonUserDataState(DateTime CreatedAt, string FileName, long FileSize, DateTime LastWriteTime, UserDataReaderAndWriter Instance);

		/// <summary>
		/// Holds one UserLists per legacy language code plus the links and their risk item
		/// assignments, and handles reading, merging, upgrading and writing the XML format.
		/// </summary>
		private class UserData : INotifyPropertyChanged
		{
			/// <summary>
			/// Entries removed from the verified lists at every start by BringUserListsUpToDate.
			/// The set is built with an ignore-case comparer, so repeated entries in the
			/// initializer collapse to one; the removal itself looks each entry up in the target
			/// list with ordinary case-sensitive string equality.
			/// </summary>
			private static HashSet<string> deprecated = new HashSet<string>(new string[]
			{
				"EN 1088:1995+A2:2008 Maskinsäkerhet - Förreglingsanordningar för kombinering med skydd - Principer för konstruktion och urval",
				"EN 1088:1995+A2:2008 Safety of machinery - Interlocking devices associated with guards - Principles for design and selection",
				"EN 1088:1995+A2:2008 Koneturvallisuus. Suojusten kytkentä koneen toimintaan. Suunnittelu ja valinta",
				"EN 1088:1995+A2:2008 Maskinsikkerhet - Forriglingsinnretninger i forbindelse med vern - Prinsipper for konstruksjon og utvelging",
				"EN 1088:1995+A2:2008 Sicherheit von Maschinen - Verriegelungseinrichtungen in Verbindung mit trennenden Schutzeinrichtungen - Leitsätze für Gestaltung und Auswahl",
				"EN 60439-1:1999 Kopplingsutrustningar för högst 1 000 V växelspänning eller 500 V likspänning - Del 1: Fordringar på typkontrollerade och delvis typkontrollerade utrustningar",
				"EN 60439-1:1999 Low-voltage switchgear and controlgear assemblies - Part 1: Type-tested and partially type-tested assemblies",
				"EN 60439-1:1999 Jakokeskukset - Osa 1: Tyyppitestattujen ja osittain tyyppitestattujen keskusten vaatimukset",
				"EN 60439-1:1999 Lavspennings koblings- og kontrollanlegg -- Del 1: Krav til typeprøvede og delvis typeprøvede anlegg",
				"EN 60439-1:2004 Niederspannungs-Schaltgerätekombinationen - Teil 1: Typgegrüfte und partiell typgeprüfte Kombinationen",
				"EN 1088:1995+A2:2008 Maskinsäkerhet - Förreglingsanordningar för kombinering med skydd - Principer för konstruktion och urval",
				"EN 1088:1995+A2:2008 Safety of machinery - Interlocking devices associated with guards - Principles for design and selection",
				"EN 1088:1995+A2:2008 Koneturvallisuus. Suojusten kytkentä koneen toimintaan. Suunnittelu ja valinta",
				"EN 1088:1995+A2:2008 Maskinsikkerhet - Forriglingsinnretninger i forbindelse med vern - Prinsipper for konstruksjon og utvelging",
				"EN 1088:1995+A2:2008 Sicherheit von Maschinen - Verriegelungseinrichtungen in Verbindung mit trennenden Schutzeinrichtungen - Leitsätze für Gestaltung und Auswahl",
				"EN 60439-1:1999 Kopplingsutrustningar för högst 1 000 V växelspänning eller 500 V likspänning - Del 1: Fordringar på typkontrollerade och delvis typkontrollerade utrustningar",
				"EN 60439-1:1999 Low-voltage switchgear and controlgear assemblies - Part 1: Type-tested and partially type-tested assemblies",
				"EN 60439-1:1999 Jakokeskukset - Osa 1: Tyyppitestattujen ja osittain tyyppitestattujen keskusten vaatimukset",
				"EN 60439-1:1999 Lavspennings koblings- og kontrollanlegg -- Del 1: Krav til typeprøvede og delvis typeprøvede anlegg",
				"EN 60439-1:2004 Niederspannungs-Schaltgerätekombinationen - Teil 1: Typgegrüfte und partiell typgeprüfte Kombinationen",
				"EN ISO 13850:2008 Maskinsäkerhet - Nödstoppsutrustning - Konstruktionsprinciper",
				"EN ISO 13850:2008 Safety of machinery - Emergency stop - Principles for design",
				"EN ISO 13850:2008 Koneturvallisuus. Hätäpysäytys. Suunnitteluperiaatteet",
				"EN ISO 13850:2008 Maskinsikkerhet - Nødstopp - Hovedprinsipper for konstruksjon",
				"EN ISO 13850:2008 Sicherheit von Maschinen - Not-Halt - Gestaltungsleitsätze",
				"EN 953:1997+A1:2009 Maskinsäkerhet - Skydd - Allmänna krav för konstruktion och tillverkning av fasta och öppningsbara skydd",
				"EN 953:1997+A1:2009 Safety of machinery - Guards - General requirements for the design and construction of fixed and movable guards",
				"EN 953:1997+A1:2009 Koneturvallisuus. Suojukset. Kiinteiden ja avattavien suojusten suunnittelun ja rakenteen yleiset periaatteet",
				"EN 953:1997+A1:2009 Maskinsikkerhet - Vern - Generelle krav til konstruksjon og bygging av faste og bevegelige vern",
				"EN 953:1997+A1:2009 Sicherheit von Maschinen - Trennende Schutzeinrichtungen - Allgemeine Anforderungen an Gestaltung und Bau von feststehenden und beweglichen trennenden Schutzeinrichtungen",
				"EN 1088:1995+A2:2008 Maskinsäkerhet - Förreglingsanordningar för kombinering med skydd - Principer för konstruktion och urval",
				"EN 1088:1995+A2:2008 Safety of machinery - Interlocking devices associated with guards - Principles for design and selection",
				"EN 1088:1995+A2:2008 Koneturvallisuus. Suojusten kytkentä koneen toimintaan. Suunnittelu ja valinta",
				"EN 1088:1995+A2:2008 Maskinsikkerhet - Forriglingsinnretninger i forbindelse med vern - Prinsipper for konstruksjon og utvelging",
				"EN 1088:1995+A2:2008 Sicherheit von Maschinen - Verriegelungseinrichtungen in Verbindung mit trennenden Schutzeinrichtungen - Leitsätze für Gestaltung und Auswahl",
				"EN 60439-1:1999 Kopplingsutrustningar för högst 1 000 V växelspänning eller 500 V likspänning - Del 1: Fordringar på typkontrollerade och delvis typkontrollerade utrustningar",
				"EN 60439-1:1999 Low-voltage switchgear and controlgear assemblies - Part 1: Type-tested and partially type-tested assemblies",
				"EN 60439-1:1999 Jakokeskukset - Osa 1: Tyyppitestattujen ja osittain tyyppitestattujen keskusten vaatimukset",
				"EN 60439-1:1999 Lavspennings koblings- og kontrollanlegg -- Del 1: Krav til typeprøvede og delvis typeprøvede anlegg",
				"EN 60439-1:2004 Niederspannungs-Schaltgerätekombinationen - Teil 1: Typgegrüfte und partiell typgeprüfte Kombinationen",
				"EN ISO 13850:2008 Maskinsäkerhet - Nödstoppsutrustning - Konstruktionsprinciper",
				"EN ISO 13850:2008 Safety of machinery - Emergency stop - Principles for design",
				"EN ISO 13850:2008 Koneturvallisuus. Hätäpysäytys. Suunnitteluperiaatteet",
				"EN ISO 13850:2008 Maskinsikkerhet - Nødstopp - Hovedprinsipper for konstruksjon",
				"EN ISO 13850:2008 Sicherheit von Maschinen - Not-Halt - Gestaltungsleitsätze",
				"EN 953:1997+A1:2009 Maskinsäkerhet - Skydd - Allmänna krav för konstruktion och tillverkning av fasta och öppningsbara skydd",
				"EN 953:1997+A1:2009 Safety of machinery - Guards - General requirements for the design and construction of fixed and movable guards",
				"EN 953:1997+A1:2009 Koneturvallisuus. Suojukset. Kiinteiden ja avattavien suojusten suunnittelun ja rakenteen yleiset periaatteet",
				"EN 953:1997+A1:2009 Maskinsikkerhet - Vern - Generelle krav til konstruksjon og bygging av faste og bevegelige vern",
				"EN 953:1997+A1:2009 Sicherheit von Maschinen - Trennende Schutzeinrichtungen - Allgemeine Anforderungen an Gestaltung und Bau von feststehenden und beweglichen trennenden Schutzeinrichtungen",
				"2004/108/EG, EMC",
				"2004/108/EC, EMC",
				"2004/108/EY, EMC",
				"2004/108/EF, EMC",
				"2004/108/EG, EMV",
				"2004/108/EF, EMC",
				"2006/95/EG, LVD",
				"2006/95/EC, LVD",
				"2006/95/EY, LVD",
				"2006/95/EF, LVD",
				"2006/95/EG, NSR",
				"2006/95/EG, LVD",
				"94/9/EG, ATEX",
				"94/9/EC, ATEX",
				"94/9/EY, ATEX",
				"94/9/EF, ATEX",
				"94/9/EG, ATEX",
				"94/9/EF, ATEX",
				"EN 1088:1995+A2:2008 Maskinsäkerhet - Förreglingsanordningar för kombinering med skydd - Principer för konstruktion och urval",
				"EN 1088:1995+A2:2008 Safety of machinery - Interlocking devices associated with guards - Principles for design and selection",
				"EN 1088:1995+A2:2008 Koneturvallisuus. Suojusten kytkentä koneen toimintaan. Suunnittelu ja valinta",
				"EN 1088:1995+A2:2008 Maskinsikkerhet - Forriglingsinnretninger i forbindelse med vern - Prinsipper for konstruksjon og utvelging",
				"EN 1088:1995+A2:2008 Sicherheit von Maschinen - Verriegelungseinrichtungen in Verbindung mit trennenden Schutzeinrichtungen - Leitsätze für Gestaltung und Auswahl",
				"EN 60439-1:1999 Kopplingsutrustningar för högst 1 000 V växelspänning eller 500 V likspänning - Del 1: Fordringar på typkontrollerade och delvis typkontrollerade utrustningar",
				"EN 60439-1:1999 Low-voltage switchgear and controlgear assemblies - Part 1: Type-tested and partially type-tested assemblies",
				"EN 60439-1:1999 Jakokeskukset - Osa 1: Tyyppitestattujen ja osittain tyyppitestattujen keskusten vaatimukset",
				"EN 60439-1:1999 Lavspennings koblings- og kontrollanlegg -- Del 1: Krav til typeprøvede og delvis typeprøvede anlegg",
				"EN 60439-1:2004 Niederspannungs-Schaltgerätekombinationen - Teil 1: Typgegrüfte und partiell typgeprüfte Kombinationen",
				"EN ISO 13850:2008 Maskinsäkerhet - Nödstoppsutrustning - Konstruktionsprinciper",
				"EN ISO 13850:2008 Safety of machinery - Emergency stop - Principles for design",
				"EN ISO 13850:2008 Koneturvallisuus. Hätäpysäytys. Suunnitteluperiaatteet",
				"EN ISO 13850:2008 Maskinsikkerhet - Nødstopp - Hovedprinsipper for konstruksjon",
				"EN ISO 13850:2008 Sicherheit von Maschinen - Not-Halt - Gestaltungsleitsätze",
				"EN 953:1997+A1:2009 Maskinsäkerhet - Skydd - Allmänna krav för konstruktion och tillverkning av fasta och öppningsbara skydd",
				"EN 953:1997+A1:2009 Safety of machinery - Guards - General requirements for the design and construction of fixed and movable guards",
				"EN 953:1997+A1:2009 Koneturvallisuus. Suojukset. Kiinteiden ja avattavien suojusten suunnittelun ja rakenteen yleiset periaatteet",
				"EN 953:1997+A1:2009 Maskinsikkerhet - Vern - Generelle krav til konstruksjon og bygging av faste og bevegelige vern",
				"EN 953:1997+A1:2009 Sicherheit von Maschinen - Trennende Schutzeinrichtungen - Allgemeine Anforderungen an Gestaltung und Bau von feststehenden und beweglichen trennenden Schutzeinrichtungen",
				"2004/108/EG, EMC",
				"2004/108/EC, EMC",
				"2004/108/EY, EMC",
				"2004/108/EF, EMC",
				"2004/108/EG, EMV",
				"2004/108/EF, EMC",
				"2006/95/EG, LVD",
				"2006/95/EC, LVD",
				"2006/95/EY, LVD",
				"2006/95/EF, LVD",
				"2006/95/EG, NSR",
				"2006/95/EG, LVD",
				"94/9/EG, ATEX",
				"94/9/EC, ATEX",
				"94/9/EY, ATEX",
				"94/9/EF, ATEX",
				"94/9/EG, ATEX",
				"94/9/EF, ATEX",
				"EN ISO 13849-1:2008 Maskinsäkerhet - Styrsystem - Säkerhetsrelaterade delar i styrsystem - Del 1: Allmänna konstruktionsprinciper",
				"EN ISO 13849-1:2008 Safety of machinery - Safety-related parts of control systems - Part 1: General principles for design",
				"EN ISO 13849-1:2008 Koneturvallisuus. Turvallisuuteen liittyvät ohjausjärjestelmien osat. Osa 1: Yleiset suunnitteluperiaatteet",
				"EN ISO 13849-1:2008 Maskinsikkerhet - Sikkerhetsrelaterte deler i styresystemer - Del 1: Hovedprinsipper for konstruksjon",
				"EN ISO 13849-1:2008 Sicherheit von Maschinen - Sicherheitsbezogene Teile von Steuerungen - Teil 1: Allgemeine Gestaltungsleitsätze",
				"EN ISO 13849-1:2008 Maskinsikkerhed - Styringssystem - Sikkerhedsrelaterede dele i styresystem - Del 1: Generelle konstruktionsprincipper",
				"EN ISO 14122-1:2001 Maskinsäkerhet - Fasta konstruktioner för tillträde till maskiner - Del 1: Val av fasta konstruktioner för tillträde mellan två nivåer",
				"EN ISO 14122-1:2001 Safety of machinery - Permanent means of access to machinery - Part 1: Choice of fixed means of access between two levels",
				"EN ISO 14122-1:2001 Maskinsikkerhet - Permanent atkomst til maskiner - Del 1: Valg av fast atkomst mellom to nivåer",
				"EN ISO 14122-1:2001 Koneturvallisuus. Koneiden kiinteät kulkutiet. Osa 1: Kahden tason välisen kiinteän kulkutien valinta",
				"EN ISO 14122-1:2001 Sicherheit von Maschinen - Ortsfeste Zugänge zu maschinellen Anlagen, Teil 1: Wahl eines ortsfesten Zugangs zwischen zwei Ebenen",
				"EN ISO 14122-1:2001 Maskinsikkerhed - Faste konstruktioner til adgang til maskiner - Del 1: Valg af faste konstruktioner til adgang mellem to niveauer",
				"EN ISO 14122-2:2001 Maskinsäkerhet - Fasta konstruktioner för tillträde till maskiner - Del 2: Arbetsplattformar och gångbryggor",
				"EN ISO 14122-2:2001 Safety of machinery - Permanent means of access to machinery - Part 2: Working platforms and walkways",
				"EN ISO 14122-2:2001 Maskinsikkerhet - Permanent atkomst til maskiner - Del 2: Arbeidsplattformer og gangveier",
				"EN ISO 14122-2:2001 Koneturvallisuus. Koneiden kiinteät kulkutiet. Osa 2: Työskentelytasot ja kulkutiet",
				"EN ISO 14122-2:2001 Sicherheit von Maschinen - Ortsfeste Zugänge zu maschinellen Anlagen, Teil 2: Arbeitsbühnen und Laufstege",
				"EN ISO 14122-2:2001 Maskinsikkerhed - Faste konstruktioner til adgang til maskiner - Del 2: Arbejdsplatforme og gangbroer",
				"EN ISO 14122-3:2001 Maskinsäkerhet - Fasta konstruktioner för tillträde till maskiner - Del 3: Trappor, trappstegar och skyddsräcken",
				"EN ISO 14122-3:2001 Safety of machinery - Permanent means of access to machinery - Part 3: Stairs, stepladders and guard-rails",
				"EN ISO 14122-3:2001 Maskinsikkerhet - Permanent atkomst til maskiner - Del 3: Trapper, trappestiger og rekkverk",
				"EN ISO 14122-3:2001 Koneturvallisuus. Koneiden kiinteät kulkutiet. Osa 3: Portaat, porrastikkaat ja suojakaiteet",
				"EN ISO 14122-3:2001 Sicherheit von Maschinen - Ortsfeste Zugänge zu maschinellen Anlagen, Teil 3: Treppen, Treppenleitern und Geländer",
				"EN ISO 14122-3:2001 Maskinsikkerhed - Faste konstruktioner til adgang til maskiner - Del 3: Trapper, trappetrin og sikkerhedsrækværk",
				"EN ISO 14122-4:2004 Maskinsäkerhet - Fasta konstruktioner för tillträde till maskiner - Del 4: Fasta stegar",
				"EN ISO 14122-4:2004 Safety of machinery - Permanent means of access to machinery - Part 4: Fixed ladders",
				"EN ISO 14122-4:2004 Maskinsikkerhet - Permanent atkomst til maskiner - Del 4: Faste stiger",
				"EN ISO 14122-4:2004 Koneturvallisuus. Koneiden kiinteät kulkutiet. Osa 4: Kiinteät tikkaat",
				"EN ISO 14122-4:2004 Sicherheit von Maschinen - Ortsfeste Zugänge zu maschinellen Anlagen, Teil 4: Ortsfeste Steigleitern",
				"EN ISO 14122-4:2004 Maskinsikkerhed - Faste konstruktioner til adgang til maskiner - Del 4: Faste trin",
				"97/23/EG, PED",
				"97/23/EC, PED",
				"97/23/EY, PED",
				"97/23/EF, PED",
				"97/23/EG, PED",
				"97/23/EF, PED",
				"EN 1037:1995+A1:2008 Maskinsäkerhet - Förhindrande av oväntad start",
				"EN 1037:1995+A1:2008 Safety of machinery - Prevention of unexpected start-up)",
				"EN 1037:1995+A1:2008 Koneturvallisuus.Odottamattoman käynnistymisen estäminen",
				"EN 1037:1995+A1:2008 Maskinsikkerhet - Sikring mot uventet start",
				"EN 1037:1995+A1:2008 Sicherheit von Maschinen - Vermeidung von unerwartetem Anlauf",
				"EN 1037:1995+A1:2008 Maskinsikkerhed - Forhindring af utilsigtet start",
				"EN 1037:1995+A1:2008 Sécurité des machines - Prévention de démarrage inattendu",
				"EN 1037:1995+A1:2008 Seguridad de las máquinas. Prevención de arranque involuntario",
				"3491993+A12008 Maskinsäkerhet - Minimiutrymmen för att undvika att kroppsdelar krossasitem",
				"3491993+A12008 Safety of machinery - Minimum gaps to avoid crushing of parts of the human bodyitem",
				"3491993+A12008 Koneturvallisuus. Vähimmäisetäisyydet kehonosien puristumisvaaran välttämiseksiitem",
				"3491993+A12008 Maskinsikkehet – Minsteavstand for å unngå knusing av kroppsdeleritem",
				"3491993+A12008 Sicherheit von Maschinen - Mindestabstände zur Vermeidung des Quetschens von Körperteilenitem",
				"3491993+A12008 Maskinsikkerhed - Mindsteafstand for undgåelse af knusning af kropsdeleitem",
				"3491993+A12008 Sécurité des machines - Espaces minimaux pour éviter l’écrasement de parties du corpsitem",
				"3491993+A12008 Seguridad de las máquina, Distancias mínimas para evitar el aplastamiento de partes del cuerpo humanoitem",
				"EN ISO 13857:2008 Maskinsäkerhet - Skyddsavstånd för att hindra att armar och ben når in i riskområden",
				"EN ISO 13857:2008 Safety of machinery - Safety distances to prevent hazard zones being reached by upper and lower limbs",
				"EN ISO 13857:2008 Koneturvallisuus. Turvaetäisyydet yläraajojen ja alaraajojen ulottumisen estämiseksi vaaravyöhykkeille",
				"EN ISO 13857:2008 Maskinsikkerhet – Sikre avstander til faresoner for de nedre kroppsdeler",
				"EN ISO 13857:2008 Sicherheit von Maschinen - Sicherheitsabstände gegen das Erreichen von Gefährdungsbereichen mit den oberen und unteren Gliedmaßen",
				"EN ISO 13857:2008 Maskinsikkerhed - Beskyttelsesafstand til forhindring af, at arme og ben kommer ind i risikoområdet",
				"EN ISO 13857:2008 Sécurité des machines - Espacement de garde pour éviter que les bras et les jambes pénètrent les zones à risque",
				"EN ISO 13857:2008 Seguridad de las máquinas. Distancias de seguridad para prevenir que los miembros superiores e inferiores accedan a zonas de riesgo",
				"EN 349:1993+A1:2008 Maskinsäkerhet - Minimiutrymmen för att undvika att kroppsdelar krossas",
				"EN 349:1993+A1:2008 Safety of machinery - Minimum gaps to avoid crushing of parts of the human body",
				"EN 349:1993+A1:2008 Koneturvallisuus. Vähimmäisetäisyydet kehonosien puristumisvaaran välttämiseksi",
				"EN 349:1993+A1:2008 Maskinsikkehet – Minsteavstand for å unngå knusing av kroppsdeler",
				"EN 349:1993+A1:2008 Sicherheit von Maschinen - Mindestabstände zur Vermeidung des Quetschens von Körperteilen",
				"EN 349:1993+A1:2008 Maskinsikkerhed - Mindsteafstand for undgåelse af knusning af kropsdele",
				"EN 349:1993+A1:2008 Sécurité des machines - Espaces minimaux pour éviter l’écrasement de parties du corps",
				"EN 349:1993+A1:2008 Seguridad de las máquina, Distancias mínimas para evitar el aplastamiento de partes del cuerpo humano",
				"EN 60204-1:2006 Maskinsäkerhet - Maskiners elutrustning - Del 1: Allmänna fordringar",
				"EN 60204-1:2006 Safety of machinery - Electrical equipment of machines - Part 1: General requirements",
				"EN 60204-1:2006 Koneturvallisuus - Koneiden sähkölaitteisto - Osa 1: Yleiset vaatimukset",
				"EN 60204-1:2006 Maskinsikkerhet – Maskiners elektriske utrustning. Del 1: Generelle krav",
				"EN 60204-1:2006 Sicherheit von Maschinen – Elektrische Ausrüstung von Maschinen – Teil 1: Allgemeine Anforderungen",
				"EN 60204-1:2006 Maskinsikkerhed - Maskiners el-udstyr - Del 1: Generelle krav",
				"EN 60204-1:2006 Sécurité des machines - Matériel électrique des machines - 1ère partie : Exigences à caractère général",
				"EN 60204-1:2006 Seguridad de las máquinas. Equipo eléctrico de las máquinas. Parte 1: Requisitos generales",
				"EN 1672-2:2005+A1:2009 Livsmedelsmaskiner - Grundläggande begrepp - Del 2: Hygienkrav",
				"EN 1672-2:2005+A1:2009 Food processing machinery - Basic concepts - Part 2: Hygiene requirements",
				"EN 1672-2:2005+A1:2009 Nahrungsmittelmaschinen - Allgemeine Gestaltungsleitsätze - Teil 2: Hygieneanforderungen",
				"EN 1672-2:2005+A1:2009 Elintarvikekoneet. Perusteet. Osa 2: Hygieniavaatimukset",
				"EN 1672-2:2005+A1:2009 Næringsmiddelmaskiner - Grunnleggende begreper - Del 2: Hygienekrav",
				"EN 1672-2:2005+A1:2009 Levnedsmiddelmaskiner - Grundlæggende begreb - Del 2: Hygiejnekrav",
				"EN 1672-2:2005+A1:2009 Machines alimentaires - Concepts fondamentaux - 2ème partie : Exigences d’hygiène",
				"EN 1672-2:2005+A1:2009 Maquinaria para procesado de alimentos. Conceptos básicos Parte 2: Requisitos de higiene",
				"EN 60204-1:2006+A1:2009 Maskinsäkerhet - Maskiners elutrustning - Del 1: Allmänna fordringar",
				"EN 60204-1:2006+A1:2009 Safety of machinery - Electrical equipment of machines - Part 1: General requirements",
				"EN 60204-1:2006+A1:2009 Sicherheit von Maschinen – Elektrische Ausrüstung von Maschinen – Teil 1: Allgemeine Anforderungen",
				"EN 60204-1:2006+A1:2009 Koneturvallisuus - Koneiden sähkölaitteisto - Osa 1: Yleiset vaatimukset",
				"EN 60204-1:2006+A1:2009 Maskinsikkerhet – Maskiners elektriske utrustning. Del 1: Generelle krav",
				"EN 60204-1:2006+A1:2009 Maskinsikkerhed - Maskiners el-udstyr - Del 1: Generelle krav",
				"EN 60204-1:2006+A1:2009 Sécurité des machines - Matériel électrique des machines - 1ère partie : Exigences à caractère général",
				"EN 60204-1:2006+A1:2009 Seguridad de las máquinas. Equipo eléctrico de las máquinas. Parte 1: Requisitos generales",
				"EN 619:2002+A1:2010 Transportörer och transportsystem - Säkerhets- och EMC-krav för utrustning för mekanisk hantering av enhetslaster",
				"EN 619:2002+A1:2010 Continuous handling equipment and systems - Safety and EMC requirements for equipment for mechanical handling of unit loads",
				"EN 619:2002+A1:2010 Kuljetinlaitteet ja -järjestelmät. Turvallisuusvaatimukset ja sähkömagneettista yhteensopivuutta koskevat vaatimukset. Kappaletavarakuljettimet ja -laitteistot",
				"EN 619:2002+A1:2010 Utstyr og systemer for kontinuerlig transport - Krav til sikkerhet og EMC til utstyr for mekanisk håndtering av stykkgods",
				"EN 619:2002+A1:2010 Stetigförderer und Systeme. Sicherheits- und EMV-Anforderungen an mechanische Fördereinrichtungen für Stückgut",
				"EN 619:2002+A1:2010 Transportører og transportsystemer - Sikkerheds- og EMC-krav til udstyr til mekanisk håndtering af enhedslast",
				"EN 619:2002+A1:2010 Transporteurs et systèmes de transport - Exigences de sécurité et EMC pour le matériel de manutention mécanique d’unités de charge",
				"EN 619:2002 +A1:2010 Equipos y sistemas de manutención continua. Requisitos de seguridad y de CEM para los equipos mecánicos de manutención de cargas aisladas"
				}
				, StringComparer.OrdinalIgnoreCase);

			/// <summary>
			/// Keys are the legacy codes of every language in LanguageHelper.AllLanguages, all
			/// created by the constructor; load, save and CurrentUserLists index it with those
			/// codes, and the upgrade routines index it with fixed codes that must be among them.
			/// </summary>
			private Dictionary<string, UserLists> Language2UserLists = new Dictionary<string, UserLists>();
			/// <summary>
			/// Master list of links in stored order; a link's Id is what the risk item references
			/// in the XML point to.
			/// </summary>
			public List<UserDataLink> AllLinks = new List<UserDataLink>();
			/// <summary>
			/// Maps a risk item name to the links assigned to it; after a load the collections hold
			/// the same objects as AllLinks, and a key exists only once some reference for it
			/// resolved.
			/// </summary>
			public Dictionary<string, ObservableCollection<UserDataLink>> RiskItemLinks = new Dictionary<string, ObservableCollection<UserDataLink>>();

			/// <summary>
			/// filename is the profile copy and newFilename the settings copy. The lists for every
			/// language are created before any loading, so later code can index any legacy code
			/// without checking.
			/// </summary>
			public UserData(string filename, string newFilename, bool loadDefaultsIfFileIsMissing)
			{
				Filename = filename;
				FilenameNew = newFilename;

				foreach(var language in LanguageHelper.AllLanguages)
					Language2UserLists[LanguageHelper.GetLegacyLanguageCode(language)] = new UserLists();

				// Preference order: settings copy with the profile copy merged in; else the
				// profile copy alone; else the embedded defaults when allowed, otherwise the lists
				// stay empty.
				if(File.Exists(newFilename))
				{
					LoadFromXml(newFilename);
					// The merge adds list entries from the profile copy that are missing, but
					// links and link references are rebuilt from whichever file is read, so after
					// this step they come from the profile copy whenever it exists.
					MergeFromXml(filename);
				}
				else if(File.Exists(filename))
					LoadFromXml(filename);
				else if(loadDefaultsIfFileIsMissing == true)
				{
					// No file was found, so the lists come from the resource embedded in the
					// assembly.
					LoadDefaultsFromXml();
				}
			}

			/// <summary>
			/// Empties every list of every language, the link list and each risk item collection,
			/// but keeps the language keys and risk item names, so the dictionaries keep their
			/// shape.
			/// </summary>
			public void Clear()
			{
				foreach(var key in Language2UserLists.Keys)
				{
					Language2UserLists[key].RiskSources.Clear();
					Language2UserLists[key].Causes.Clear();
					Language2UserLists[key].Damages.Clear();
					Language2UserLists[key].Zones.Clear();
					Language2UserLists[key].VerifiedDirectives.Clear();
					Language2UserLists[key].VerifiedHarmonizedStandards.Clear();
					Language2UserLists[key].VerifiedNonharmonizedStandardsAndSpecifications.Clear();
				}

				AllLinks.Clear();
				foreach(var key in RiskItemLinks.Keys)
					RiskItemLinks[key].Clear();
			}

			/// <summary>
			/// Creates a link with a fresh random Id and blank title and URL, appends it to
			/// AllLinks and attaches it to no risk item.
			/// </summary>
			public UserDataLink AddLink()
			{
				long generatedNumber = 0;
				UserDataLink l;
				do
				{
					// NextDouble is in [0, 1), so doubling and subtracting one gives [-1, 1), and
					// scaling by Int64.MaxValue spreads the Id over almost the whole signed 64-bit
					// range; for example 0.75 gives 0.5 times Int64.MaxValue.
					generatedNumber = (long)((new Random().NextDouble() * 2 - 1) * Int64.MaxValue);
					// Zero serves as the retry marker: a collision with an existing Id resets the
					// candidate to 0, and a candidate that is 0 itself also repeats the loop, so
					// no link gets Id 0 from here.
					foreach(var link in AllLinks)
					{
						if(link.Id == generatedNumber)
							generatedNumber = 0;
					}
				} while(generatedNumber == 0);
				l = new UserDataLink(generatedNumber, "", "");
				AllLinks.Add(l);

				return l;
			}

			/// <summary>
			/// Removes the link from AllLinks and from every risk item's collection; collections
			/// emptied this way stay in the dictionary and are skipped on save.
			/// </summary>
			public void RemoveLink(UserDataLink l)
			{
				AllLinks.Remove(l);
				foreach(var key in RiskItemLinks.Values)
					key.Remove(l);
			}

			/// <summary>
			/// Picks the lists for the translator's current language by its legacy code, resolved
			/// through SeldavioServices on each access, so a language switch changes which lists
			/// every reader and writer sees.
			/// </summary>
			public UserDataContainer.UserData.UserLists CurrentUserLists => Language2UserLists[LanguageHelper.GetLegacyLanguageCode(SeldavioServices.Get<IUITranslator>().Language)];

			public string Filename { get; }

			private string FilenameNew { get; }

			/// <summary>
			/// Merge keeps existing entries and adds missing ones; both of these overloads expect
			/// the root element SELDAVIOUserData.
			/// </summary>
			public void MergeFromXml(string filepath)
				=> LoadFromXml(filepath, XMLRootNodeName, true);

			public void LoadFromXml(string filepath)
				=> LoadFromXml(filepath, XMLRootNodeName, false);

			/// <summary>
			/// A missing file returns without change. The root is found by an absolute path, so a
			/// document with a different root name gives null, and the XmlElement overload then
			/// throws on its first use of the root.
			/// </summary>
			public void LoadFromXml(string filepath, string XMLRootElementName, bool merge = false)
			{
				if (!File.Exists(filepath)) return; 

				var doc = new XmlDocument();
				doc.Load(filepath);
				var root = doc.SelectSingleNode("/" + XMLRootElementName);
				LoadFromXml((XmlElement)root, merge);
			}

			/// <summary>
			/// Reads a file whose root element is velderenSettings, replacing rather than merging.
			/// </summary>
			public void LoadFromXmlOfOldSettingsFile(string filepath)
			{
				LoadFromXml(filepath, "velderenSettings", false);
			}

			/// <summary>
			/// The resource name must match the embedded file exactly, or GetManifestResourceStream
			/// returns null and the StreamReader constructor throws; the stream is read as UTF-8.
			/// </summary>
			public void LoadDefaultsFromXml()
			{
				var doc = new XmlDocument();
				using(var sr = new StreamReader(this.GetType().Assembly.GetManifestResourceStream("Seldavio.Resources.data.SELDAVIO_lists.xml"), Encoding.UTF8))
					doc.Load(sr);
				var root = doc.SelectSingleNode("/SELDAVIOUserData");
				LoadFromXml((XmlElement)root, false);
			}

			/// <summary>
			/// Steps run in a fixed order: lists per language, then links, then references, then
			/// the version upgrade, because the upgrade routines rewrite lists that must already be
			/// loaded.
			/// </summary>
			public void LoadFromXml(XmlElement root, bool merge = false)
			{
				// The version read here is passed to UpdateUserListsIfNecessary at the end;
				// compareVersions needs it to have three numeric parts.
				var version = root.GetAttribute("version");

				foreach(var l in LanguageHelper.AllLanguages)
				{
					var languageCode = LanguageHelper.GetLegacyLanguageCode(l);
					// Each language's lists live under lists/ plus the legacy code; for the
					// Swedish and English codes, the element names swedish and english are tried
					// when the code element is absent.
					var xmlList = root.SelectSingleNode($"lists/{languageCode}") as XmlElement;
					if(xmlList == null && languageCode == LanguageHelper.LEGACY_LANGUAGE_CODE_SV)
						xmlList = root.SelectSingleNode("lists/swedish") as XmlElement;
					else if(xmlList == null && languageCode == LanguageHelper.LEGACY_LANGUAGE_CODE_EN)
						xmlList = root.SelectSingleNode("lists/english") as XmlElement;

					// A language with no matching element keeps its current lists, even when merge
					// is false.
					if(xmlList != null)
						Language2UserLists[languageCode].FromXml(xmlList, merge);
				}

				// Links and references are cleared and rebuilt from this root whether merging or
				// not.
				AllLinks.Clear();
				RiskItemLinks.Clear();

				foreach(XmlElement l in root.SelectNodes("links/link"))
				{
					// long.Parse throws on a missing or non-numeric id, stopping the load after
					// the lists have already been replaced.
					var i = long.Parse(l.GetAttribute("id"));
					var t = l.GetAttribute("title");
					var u = l.GetAttribute("url");

					var link = new UserDataLink(i, t, u);
					AllLinks.Add(link);
				}


				// Each linkRef names a link Id and takes the risk item name from its parent
				// element.
				foreach(XmlElement lr in root.SelectNodes("linkRefs/riskItem/linkRef"))
				{
					var r = (lr.ParentNode as XmlElement).GetAttribute("name");
					var l = long.Parse(lr.GetAttribute("linkId"));
					// A reference adds every link in AllLinks with that Id, so an Id absent from
					// the links section adds nothing, and a risk item gets no entry unless at
					// least one of its references resolves.
					foreach(var link in AllLinks)
					{
						if(link.Id == l)
							RiskItemLinks.GetOrAdd(r, () => new ObservableCollection<UserDataLink>()).Add(link);
					}
				}

				// Runs the per-version upgrades with the version read from this root, which can
				// set VersionWasUpdatedUponLoad.
				UpdateUserListsIfNecessary(version);
			}

			/// <summary>
			/// Returns -1, 0 or 1 after packing major, minor and patch into one number.
			/// </summary>
			private int compareVersions(string v1, string v2)
			{
				var v1s = v1.Split('.');
				var v2s = v2.Split('.');


				// The packing is major*10000 + minor*100 + patch; for example 1.0.2 gives 10002,
				// 1.0.5 gives 10005 and the saved format 1.0.10 gives 10010, so files written by
				// this code pass both upgrade checks untouched. Minor and patch must stay below
				// 100 for the ordering to hold, and fewer than three parts throws.
				var v1n = int.Parse(v1s[0]) * 10000 + int.Parse(v1s[1]) * 100 + int.Parse(v1s[2]);
				var v2n = int.Parse(v2s[0]) * 10000 + int.Parse(v2s[1]) * 100 + int.Parse(v2s[2]);

				return Math.Sign(v1n - v2n);
			}

			/// <summary>
			/// Updaterar listorna om sparad data råkar vara gammal.
			/// </summary>
			/// <returns>Sant om update behövde göras</returns>
			public bool UpdateUserListsIfNecessary(string version)
			{
				//Senaste uppdatering kom i 1.0.5
				if(compareVersions(version, "1.0.2") < 0)
				{
					// Files older than 1.0.2 get their Danish lists reset from the defaults; such
					// files are also older than 1.0.5, so the next check runs as well.
					UpdateUserListsFrom102();
					VersionWasUpdatedUponLoad = true;
				}

				// Files older than 1.0.5 get their French and Spanish lists reset from the
				// defaults.
				if(compareVersions(version, "1.0.5") < 0)
				{
					UpdateUserListsFrom105();
					VersionWasUpdatedUponLoad = true;
				}

				// This method only ever sets the flag to true, so the result also reflects
				// upgrades from earlier loads into this instance.
				return VersionWasUpdatedUponLoad;
			}

			/// <summary>
			/// Read by the container's constructor to decide whether to write the upgraded data
			/// back.
			/// </summary>
			public bool VersionWasUpdatedUponLoad;

			/// <summary>
			/// Creates any missing parent folders, then writes the same content to the profile copy
			/// and the settings copy, in that order.
			/// </summary>
			public void SaveToXml()
			{
				if(!Directory.Exists(Path.GetDirectoryName(this.Filename)))
					Directory.CreateDirectory(Path.GetDirectoryName(this.Filename));
				if(!Directory.Exists(Path.GetDirectoryName(this.FilenameNew)))
					Directory.CreateDirectory(Path.GetDirectoryName(this.FilenameNew));

				SaveToXml(Filename);
				SaveToXml(FilenameNew);
			}

			/// <summary>
			/// Version stamped on every saved file; at 10010 in compareVersions terms it is above
			/// both upgrade thresholds.
			/// </summary>
			private const string formatVersion = "1.0.10";
			private const string XMLRootNodeName = "SELDAVIOUserData";

			/// <summary>
			/// Builds a complete document for all languages, links and references and replaces
			/// whatever is at filepath.
			/// </summary>
			public void SaveToXml(string filepath)
			{
				var doc = new XmlDocument();
				var xmldeclaration = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
				doc.AppendChild(xmldeclaration);

				var root = doc.CreateElement(XMLRootNodeName);
				root.SetAttribute("version", formatVersion);
				doc.AppendChild(root);

				var lists = doc.CreateElement("lists");
				root.AppendChild(lists);
				// Every language in AllLanguages is written, including those with empty lists,
				// under the same legacy codes that LoadFromXml reads back.
				foreach(var l in LanguageHelper.AllLanguages)
				{
					var languageCode = LanguageHelper.GetLegacyLanguageCode(l);
					lists.AppendChild(Language2UserLists[languageCode].ToXml(doc, languageCode));
				}

				// Spara länkarna
				var xmllinks = doc.CreateElement("links");

				// Ids are written in their decimal string form, which long.Parse reads back on
				// load.
				foreach(var link in AllLinks)
				{
					var xmlParent = doc.CreateElement("link");
					xmlParent.SetAttribute("id", link.Id.ToString());
					xmlParent.SetAttribute("title", link.Title);
					xmlParent.SetAttribute("url", link.Url);
					xmllinks.AppendChild(xmlParent);
				}

				root.AppendChild(xmllinks);

				var xmlreferences = doc.CreateElement("linkRefs");
				foreach(var riskItemLinksPair in RiskItemLinks)
				{
					// Risk items with no links are omitted, so a key left empty by RemoveLink or
					// SetLinks disappears from the file and is not recreated on the next load.
					if(riskItemLinksPair.Value.Count > 0)
					{
						var xmlriskitem = doc.CreateElement("riskItem");
						xmlriskitem.SetAttribute("name", riskItemLinksPair.Key);
						xmlreferences.AppendChild(xmlriskitem);

						foreach(var link in riskItemLinksPair.Value)
						{
							var xmllinkref = doc.CreateElement("linkRef");
							xmllinkref.SetAttribute("linkId", link.Id.ToString());
							xmlriskitem.AppendChild(xmllinkref);
						}
					}
				}
				root.AppendChild(xmlreferences);

				doc.Save(filepath);
			}


			/// <summary>
			/// Resets the Danish lists of every category except Zones to the embedded defaults,
			/// discarding user entries in them.
			/// </summary>
			private void UpdateUserListsFrom102()
			{
				// A separate instance holds the defaults, so they can be read without touching
				// this instance's data.
				var newLists = new UserDataContainer.UserData(string.Empty, string.Empty, true);
				newLists.LoadDefaultsFromXml();

				// Rensa listor
				Language2UserLists["da"].VerifiedHarmonizedStandards.Clear();
				Language2UserLists["da"].VerifiedDirectives.Clear();
				Language2UserLists["da"].VerifiedNonharmonizedStandardsAndSpecifications.Clear();
				Language2UserLists["da"].RiskSources.Clear();
				Language2UserLists["da"].Causes.Clear();
				Language2UserLists["da"].Damages.Clear();

				// The cleared lists are refilled from the separate default instance, keeping the
				// default order.
				Language2UserLists["da"].VerifiedHarmonizedStandards.AddRange(newLists.Language2UserLists["da"].VerifiedHarmonizedStandards);
				Language2UserLists["da"].VerifiedDirectives.AddRange(newLists.Language2UserLists["da"].VerifiedDirectives);
				Language2UserLists["da"].VerifiedNonharmonizedStandardsAndSpecifications.AddRange(newLists.Language2UserLists["da"].VerifiedNonharmonizedStandardsAndSpecifications);
				Language2UserLists["da"].RiskSources.AddRange(newLists.Language2UserLists["da"].RiskSources);
				Language2UserLists["da"].Causes.AddRange(newLists.Language2UserLists["da"].Causes);
				Language2UserLists["da"].Damages.AddRange(newLists.Language2UserLists["da"].Damages);
			}

			/// <summary>
			/// Same reset as for 1.0.2, applied to the French and then the Spanish lists; Zones are
			/// again left alone.
			/// </summary>
			private void UpdateUserListsFrom105()
			{
				var newLists = new UserDataContainer.UserData(string.Empty, string.Empty, true);
				newLists.LoadDefaultsFromXml();

				// Töm listorna
				Language2UserLists["fr"].VerifiedHarmonizedStandards.Clear();
				Language2UserLists["fr"].VerifiedDirectives.Clear();
				Language2UserLists["fr"].VerifiedNonharmonizedStandardsAndSpecifications.Clear();
				Language2UserLists["fr"].RiskSources.Clear();
				Language2UserLists["fr"].Causes.Clear();
				Language2UserLists["fr"].Damages.Clear();

     			//Lägg till på nytt
				Language2UserLists["fr"].VerifiedHarmonizedStandards.AddRange(newLists.Language2UserLists["fr"].VerifiedHarmonizedStandards);
				Language2UserLists["fr"].VerifiedDirectives.AddRange(newLists.Language2UserLists["fr"].VerifiedDirectives);
				Language2UserLists["fr"].VerifiedNonharmonizedStandardsAndSpecifications.AddRange(newLists.Language2UserLists["fr"].VerifiedNonharmonizedStandardsAndSpecifications);
				Language2UserLists["fr"].RiskSources.AddRange(newLists.Language2UserLists["fr"].RiskSources);
				Language2UserLists["fr"].Causes.AddRange(newLists.Language2UserLists["fr"].Causes);
				Language2UserLists["fr"].Damages.AddRange(newLists.Language2UserLists["fr"].Damages);

				/*
				 * Spanskan är samma som Franskan i inställningarna, ändringarna i Användarlistan som gjordes i konstruktionsappen, 
				 * påverkade Franskan i seldavio
				 * 
				 * Detta drabbade ingen sedan Spanskan saknats i 1.0.15 tills nuvarande version 1.0.25
				 */
				Language2UserLists["es"].VerifiedHarmonizedStandards.Clear();
				Language2UserLists["es"].VerifiedDirectives.Clear();
				Language2UserLists["es"].VerifiedNonharmonizedStandardsAndSpecifications.Clear();
				Language2UserLists["es"].RiskSources.Clear();
				Language2UserLists["es"].Causes.Clear();
				Language2UserLists["es"].Damages.Clear();

				Language2UserLists["es"].VerifiedHarmonizedStandards.AddRange(newLists.Language2UserLists["es"].VerifiedHarmonizedStandards);
				Language2UserLists["es"].VerifiedDirectives.AddRange(newLists.Language2UserLists["es"].VerifiedDirectives);
				Language2UserLists["es"].VerifiedNonharmonizedStandardsAndSpecifications.AddRange(newLists.Language2UserLists["es"].VerifiedNonharmonizedStandardsAndSpecifications);
				Language2UserLists["es"].RiskSources.AddRange(newLists.Language2UserLists["es"].RiskSources);
				Language2UserLists["es"].Causes.AddRange(newLists.Language2UserLists["es"].Causes);
				Language2UserLists["es"].Damages.AddRange(newLists.Language2UserLists["es"].Damages);
			}

			/// <summary>
			/// Applied on every start by the container: for each language, drops deprecated entries
			/// and adds default entries not yet present, touching only the three verified lists.
			/// For example, a directives list of A and X, with X deprecated and defaults A and B,
			/// becomes A then B and returns true.
			/// </summary>
			public bool BringUserListsUpToDate()
			{
				var listsUpdated = false;

				var newLists = new UserDataContainer.UserData(string.Empty, string.Empty, true);
				newLists.LoadDefaultsFromXml();
				// Iterates the defaults' keys, which are the same legacy codes this instance
				// created, so the lookup two lines down finds each key.
				foreach(var key in newLists.Language2UserLists.Keys)
				{
					var newLanguageList = newLists.Language2UserLists[key];
					var languageList = Language2UserLists[key];

					// Each call is on the left of the || so it always runs; the flag only records
					// whether any call changed something.
					listsUpdated = RemoveItemsFromStringList(languageList.VerifiedDirectives, deprecated) || listsUpdated;
					listsUpdated = RemoveItemsFromStringList(languageList.VerifiedHarmonizedStandards, deprecated) || listsUpdated;
					listsUpdated = RemoveItemsFromStringList(languageList.VerifiedNonharmonizedStandardsAndSpecifications, deprecated) || listsUpdated;

					// Removal runs before extension, so an entry that is both deprecated and in
					// the defaults ends up present again, at the end of its list.
					listsUpdated = ExtendStringListWithNewItems(languageList.VerifiedDirectives, newLanguageList.VerifiedDirectives) || listsUpdated;
					listsUpdated = ExtendStringListWithNewItems(languageList.VerifiedHarmonizedStandards, newLanguageList.VerifiedHarmonizedStandards) || listsUpdated;
					listsUpdated = ExtendStringListWithNewItems(languageList.VerifiedNonharmonizedStandardsAndSpecifications, newLanguageList.VerifiedNonharmonizedStandardsAndSpecifications) || listsUpdated;
				}
				return listsUpdated;
			}

			/// <summary>
			/// Checks each entry of the set against the list and removes only its first matching
			/// occurrence.
			/// </summary>
			private static bool RemoveItemsFromStringList(List<string> list, HashSet<string> itemsToRemove)
			{
				var changeMade = false;
				foreach(var itemToRemove in itemsToRemove)
				{
					if(list.Contains(itemToRemove))
					{
						list.Remove(itemToRemove);
						changeMade = true;
					}
				}
				return changeMade;
			}

			/// <summary>
			/// Appends missing items in the order of newItems; existing entries keep their
			/// positions.
			/// </summary>
			private static bool ExtendStringListWithNewItems(List<string> list, List<string> newItems)
			{
				var changeMade = false;
				foreach(var newItem in newItems)
				{
					if(!list.Contains(newItem))
					{
						list.Add(newItem);
						changeMade = true;
					}
				}
				return changeMade;
			}

			public event PropertyChangedEventHandler PropertyChanged;

			private void NotifyPropertyChanged(string info)
			{
				if(PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs(info));
			}

			/// <summary>
			/// The seven lists of one language; all start empty and non-null.
			/// </summary>
			public class UserLists
			{
				public List<string> RiskSources { get; set; }

				public List<string> Zones { get; set; }

				public List<string> Causes { get; set; }

				public List<string> Damages { get; set; }

				public List<string> VerifiedDirectives { get; set; }

				public List<string> VerifiedHarmonizedStandards { get; set; }

				public List<string> VerifiedNonharmonizedStandardsAndSpecifications { get; set; }

				public UserLists()
				{
					RiskSources = new List<string>();
					Zones = new List<string>();
					Causes = new List<string>();
					Damages = new List<string>();
					VerifiedDirectives = new List<string>();
					VerifiedHarmonizedStandards = new List<string>();
					VerifiedNonharmonizedStandardsAndSpecifications = new List<string>();
				}

				/// <summary>
				/// Without merge, the four basic lists are cleared first; entries already present
				/// are skipped, so the lists stay free of ordinal duplicates, for example items a,
				/// b, a load as a, b.
				/// </summary>
				public void FromXml(XmlElement xml, bool merge = false)
				{
					if(!merge)
					{
						RiskSources.Clear();
						Zones.Clear();
						Causes.Clear();
						Damages.Clear();
					}
					foreach(XmlElement e in xml.SelectNodes("riskSources/item"))
						if(!RiskSources.Contains(e.InnerText))
							RiskSources.Add(e.InnerText);
					foreach(XmlElement e in xml.SelectNodes("causes/item"))
						if(!Causes.Contains(e.InnerText))
							Causes.Add(e.InnerText);
					foreach(XmlElement e in xml.SelectNodes("damages/item"))
						if(!Damages.Contains(e.InnerText))
							Damages.Add(e.InnerText);
					foreach(XmlElement e in xml.SelectNodes("zones/item"))
						if(!Zones.Contains(e.InnerText))
							Zones.Add(e.InnerText);
					// The three verified lists are touched only when a verifiedDirectives element
					// exists, so a file without it keeps the current verified lists even when not
					// merging.
					if(xml.SelectSingleNode("verifiedDirectives") != null)
					{
						if(!merge)
						{
							VerifiedDirectives.Clear();
							VerifiedHarmonizedStandards.Clear();
							VerifiedNonharmonizedStandardsAndSpecifications.Clear();
						}
						foreach(XmlElement e in xml.SelectNodes("verifiedDirectives/item"))
							if(!VerifiedDirectives.Contains(e.InnerText))
								VerifiedDirectives.Add(e.InnerText);
						foreach(XmlElement e in xml.SelectNodes("verifiedHarmonizedStandards/item"))
							if(!VerifiedHarmonizedStandards.Contains(e.InnerText))
								VerifiedHarmonizedStandards.Add(e.InnerText);
						foreach(XmlElement e in xml.SelectNodes("verifiedNonharmonizedStandardsAndSpecifications/item"))
							if(!VerifiedNonharmonizedStandardsAndSpecifications.Contains(e.InnerText))
								VerifiedNonharmonizedStandardsAndSpecifications.Add(e.InnerText);
					}
				}

				/// <summary>
				/// Writes the seven lists as child elements of an element named after the language
				/// code, each entry as an item element, using the element names FromXml looks for.
				/// </summary>
				public XmlElement ToXml(XmlDocument doc, string elementName)
				{
					var xml = doc.CreateElement(elementName);
					XmlElement e;

					var xmlRiskSources = doc.CreateElement("riskSources");
					foreach(var v in this.RiskSources)
					{
						e = doc.CreateElement("item");
						e.InnerText = v;
						xmlRiskSources.AppendChild(e);
					}
					xml.AppendChild(xmlRiskSources);

					var xmlCauses = doc.CreateElement("causes");
					foreach(var v in this.Causes)
					{
						e = doc.CreateElement("item");
						e.InnerText = v;
						xmlCauses.AppendChild(e);
					}
					xml.AppendChild(xmlCauses);

					var xmlDamages = doc.CreateElement("damages");
					foreach(var v in this.Damages)
					{
						e = doc.CreateElement("item");
						e.InnerText = v;
						xmlDamages.AppendChild(e);
					}
					xml.AppendChild(xmlDamages);

					var xmlZones = doc.CreateElement("zones");
					foreach(var v in this.Zones)
					{
						e = doc.CreateElement("item");
						e.InnerText = v;
						xmlZones.AppendChild(e);
					}
					xml.AppendChild(xmlZones);



					var xmlVerifiedDirectives = doc.CreateElement("verifiedDirectives");
					foreach(var v in this.VerifiedDirectives)
					{
						e = doc.CreateElement("item");
						e.InnerText = v;
						xmlVerifiedDirectives.AppendChild(e);
					}
					xml.AppendChild(xmlVerifiedDirectives);

					var xmlVerifiedHarmonizedStandards = doc.CreateElement("verifiedHarmonizedStandards");
					foreach(var v in this.VerifiedHarmonizedStandards)
					{
						e = doc.CreateElement("item");
						e.InnerText = v;
						xmlVerifiedHarmonizedStandards.AppendChild(e);
					}
					xml.AppendChild(xmlVerifiedHarmonizedStandards);

					var xmlVerifiedNonharmonizedStandardsAndSpecifications = doc.CreateElement("verifiedNonharmonizedStandardsAndSpecifications");
					foreach(var v in this.VerifiedNonharmonizedStandardsAndSpecifications)
					{
						e = doc.CreateElement("item");
						e.InnerText = v;
						xmlVerifiedNonharmonizedStandardsAndSpecifications.AppendChild(e);
					}
					xml.AppendChild(xmlVerifiedNonharmonizedStandardsAndSpecifications);

					return xml;
				}
			}
		}
	}
}
