/*
 * Keeps application settings as a flat string-to-string map in a JSON file. If that file is
 * missing, it first builds it from an older XML settings file. Set, Clear and TryGet each take one
 * lock and resolve the lazily built file path, which runs the migration once. They then go through
 * CommitToFile, which reads the whole file, applies removals and then additions, rewrites the file
 * sorted by key and returns the merged map. That map is kept as lastKnownState, so TryGet can
 * answer from memory and Set and Clear can skip writes that would change nothing.
 */
using Seldavio.Services.FileSystem;
using Seldavio.Services.Settings;

using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.FileSystem;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Serialization;
using Seldavio.Toolbox.WorkInProgress;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Seldavio.Settings
{
    [AutoRegister]
    public sealed class FileSettingsData : ISettingsDataService
    {
        /// <summary>
        /// Used only by the XML migration, to log a load that failed.
        /// </summary>
        private static readonly ILogger logger = Logger.GetLogger<FileSettingsData>();

        /// <summary>
        /// Resolving Value has a side effect: if the JSON file is missing, the XML migration runs
        /// and the file is written. Lazy runs this once per instance, on the first Set, Clear or
        /// TryGet, and each of those reads Value inside the lock.
        /// </summary>
        private readonly Lazy<string> settingsFileName;
        private readonly object lockObject = new object();

        /// <summary>
        /// Copy of the file's contents as of this instance's last read or write, null until the
        /// first call. Changes made to the file by anything else after that are not seen by TryGet
        /// or by the change checks in Set and Clear.
        /// </summary>
        private IReadOnlyDictionary<string, string> lastKnownState;

        public FileSettingsData(IC<IPathService> pathService)
        {
            settingsFileName = new Lazy<string>(() =>
            {
                // can not use IDirectoryService, this will cause an endless loop!
                var fn = Path.Combine(FileSystemUtil.BuildFolderPath(pathService.Instance.GetDirectoryName(DirectoryType.SeldavioApplicationData), "settings"), "settingsdata.json");

                // Migration happens only when the JSON file is absent; an existing file, even an
                // empty one, is used as it is.
                if (!File.Exists(fn))
                {
                    // before version 3.4.0, the settings were written to xml documents
                    // first we have to see if such a file exists, read the correct values and then create the new stuff
                    var migrationData = SettingsMigrator.TryLoadXmlSettings();

                    // Writes the migrated entries as the initial file. If no XML settings were
                    // found the list is empty, nothing is committed, and the OpenOrCreate in
                    // CommitToFile leaves an empty file that later reads treat as no settings.
                    CommitToFile(fn, migrationData.Select(x => new SettingsDataItem(x.Key, x.Value)).ToArray(), EmptyList<string>.Value);
                }

                return fn;
            });
        }

        /// <summary>
        /// Reads the whole file into a dictionary, applies remove and then addOrUpdate, rewrites
        /// the file when either list is non-empty, and returns the merged dictionary. Example: the
        /// file holds a=1 and b=2; addOrUpdate b=3, c=4 with remove a leaves b=3, c=4 in key order.
        /// A key that is in both lists ends up present, because removals run first.
        /// </summary>
        private static IReadOnlyDictionary<string, string> CommitToFile(string filename, IReadOnlyList<SettingsDataItem> addOrUpdate, IReadOnlyList<string> remove)
        {
            var hasAnythingToCommit = !addOrUpdate.IsNullOrEmpty() || !remove.IsNullOrEmpty();
            // Write access is requested only when something will be written, so a pure read opens
            // the file read-only.
            var access = hasAnythingToCommit ? FileAccess.Write | FileAccess.Read : FileAccess.Read;

            var dict = new Dictionary<string, string>();// don't want to use the IReadOnlyDictionary

            // FileShare.None keeps other handles to the file, including those of other processes,
            // out between the read and the rewrite.
            using (var fs = FileStreamFactory.Open(filename, FileMode.OpenOrCreate, access, FileShare.None))
            {
                var bytes = fs.ReadAllBytes();
                // A new or empty file yields an empty dictionary instead of being parsed as JSON.
                if (!bytes.IsNullOrEmpty())
                {
                    foreach (var item in JSon.FromJson<SettingsDataItem[]>(System.Text.Encoding.UTF8.GetString(bytes)))
                    {
                        // Indexer assignment means a key that appears twice in the file keeps its
                        // last value instead of throwing.
                        dict[item.Key] = item.Value;
                    }
                }
                if (hasAnythingToCommit)
                {
                    // EnsureList is applied to both lists because Clear passes addOrUpdate as null
                    // and Set passes remove as null.
                    foreach (var key in CollectionUtil.EnsureList(remove))
                    {
                        dict.TryRemove(key);
                    }
                    foreach (var value in CollectionUtil.EnsureList(addOrUpdate))
                    {
                        dict[value.Key] = value.Value;
                    }
                    // Sorting by key keeps the file order stable from one write to the next,
                    // whatever the dictionary order is.
                    var output = dict.Select(x => new SettingsDataItem(x.Key, x.Value)).OrderBy(x => x.Key).ToArray();
                    var newBytes = System.Text.Encoding.UTF8.GetBytes(JSon.ToJson(output, JsonIndent.Indent));
                    // Rewrite from the start of the file, since reading left the position at its
                    // end.
                    fs.Seek(0, SeekOrigin.Begin);
                    fs.SetLength(newBytes.Length);// truncate file to the new length - to make json data shrink
                    fs.Write(newBytes, 0, newBytes.Length);
                }
                fs.Flush();
            }

            // The returned dictionary becomes the caller's cache, so it holds the state as
            // written, not as read.
            return dict;
        }

        OperationResult ISettingsDataService.Clear(IReadOnlyList<string> keys)
        {
            if (!keys.IsNullOrEmpty())
            {
                lock (lockObject)
                {
                    // With a cache, the write is skipped when none of the keys is present, because
                    // removing them would change nothing. Without a cache the file is always
                    // rewritten.
                    if (lastKnownState == null || keys.Any(x => lastKnownState.ContainsKey(x)))
                    {
                        lastKnownState = CommitToFile(settingsFileName.Value, null, keys);
                    }
                }
            }
            return OperationResult.Success;
        }

        OperationResult ISettingsDataService.Set(IReadOnlyList<SettingsDataItem> items)
        {
            if (!items.IsNullOrEmpty())
            {
                lock (lockObject)
                {
                    // Write only if at least one item is new or differs from the cached value.
                    // Example: with x=1 cached, Set(x=1) writes nothing, while Set(x=1, y=2)
                    // rewrites the file.
                    var hasChanged = false;
                    if (lastKnownState != null)
                    {
                        foreach (var item in items)
                        {
                            if (lastKnownState.TryGetValue(item.Key, out var value) == false || value != item.Value)
                            {
                                hasChanged = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        hasChanged = true;
                    }
                    if (hasChanged)
                    {
                        lastKnownState = CommitToFile(settingsFileName.Value, items, null);
                    }
                }
            }
            return OperationResult.Success;
        }

        ITryResult<string> ISettingsDataService.TryGet(string key)
        {
            lock (lockObject)
            {
                // The first TryGet reads the file with both lists null, which opens it read-only
                // and writes nothing; later calls answer from the cache.
                lastKnownState = lastKnownState ?? CommitToFile(settingsFileName.Value, null, null);
                return lastKnownState.TryGetResult(key);
            }
        }

        /// <summary>
        /// Builds the first contents of the JSON file from the old XML settings file. Its keys are
        /// the public property names of XmlSeldavioSettings, minus SerialNumber and plus
        /// LicenseSettings.
        /// </summary>
        private static class SettingsMigrator
        {
            /// <summary>
            /// Returns an empty dictionary when no XML file could be loaded.
            /// </summary>
            public static IReadOnlyDictionary<string, string> TryLoadXmlSettings()
            {
                var migrationSettings = new Dictionary<string, string>();
                var xmlSettings = XmlSeldavioSettings.TryLoadFromDefaultPath();
                if (xmlSettings.Success)
                {
                    // Each public property becomes one entry keyed by its name, for example
                    // FontSize, Language or DirectiveTextLanguage.
                    var props = typeof(XmlSeldavioSettings)
                        .GetProperties();

                    foreach (var prop in props)
                    {
                        var value = prop.GetValue(xmlSettings.Value);
                        if (prop.PropertyType == typeof(string))
                        {
                            // dont quote strings
                            migrationSettings[prop.Name] = value as string ?? string.Empty;
                        }
                        else
                        {
                            // Non-string values are stored as JSON text, for example a bool as
                            // true or false, so readers must deserialize them. String values are
                            // stored as they are and can be read back without parsing.
                            migrationSettings[prop.Name] = JSon.ToJson(value, prop.PropertyType, JsonIndent.Indent);
                        }
                    }

                    // The serial number moves into a LicenseSettings entry with its first two
                    // characters dropped; an empty or missing serial gives an empty serial.
                    var serial = string.Empty;
                    if (!string.IsNullOrEmpty(xmlSettings.Value.SerialNumber))
                    {
                        serial = xmlSettings.Value.SerialNumber.Substring(2);
                    }
                    migrationSettings["LicenseSettings"] = JSon.ToJson(new LicenseSettings(serial, true, "licensekey"), JsonIndent.Indent);

                    // Drops the raw serial-number entry added by the property loop, so the serial
                    // is kept only inside LicenseSettings.
                    migrationSettings.Remove("SerialNumber");
                }

                return migrationSettings;
            }

            /// <summary>
            /// Read-only holder for the values of the old XML file. Fields start at the defaults
            /// below, and LoadFromXml overwrites those found in the file.
            /// </summary>
            private sealed class XmlSeldavioSettings
            {
                private XmlSeldavioSettings()
                {
                    networkLicenseFilePath = string.Empty;
                }

                private const string formatVersion = "1.0.8";

                private bool viewRiskAssessmentView;
                private bool viewDetailedView;
                private bool viewImages = true;
                private bool printRiskAssessmentView;
                private bool printDetailedView;
                private bool printImages = true;
                private string directiveTextLanguage = Globalization.Tools.LanguageHelper.LEGACY_LANGUAGE_CODE_SV;
                private string language = Globalization.Tools.LanguageHelper.LEGACY_LANGUAGE_CODE_EN;
                private string previousLanguage = Globalization.Tools.LanguageHelper.LEGACY_LANGUAGE_CODE_EN;
                private bool includeHeaderFooterOnDeclaration = true;
                private double fontSize = 13.333333333333332;
                private bool plrInfoShown;
                private string serialNumber = "";
                private string networkLicenseFilePath = "";
                private string proxyServer = "";

                // list settings

                private string listsCommonFilePath = "";
                private bool listsUseLocal = true;
                private bool listsUseCommon;
                /// <summary>
                /// The three candidate XML files, all under the roaming application-data folder;
                /// GetEffectiveFilePath checks them newest name first.
                /// </summary>
                [RefactorNote("dessa sökvägar hamnar i applicationdata...velderen (alltså, velderen med k). av historiska skäl ligger inställningar från 3.4 där")]
                private static readonly string oldFilepath1 = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Velderen"), "seldavio_settings.xml");
                private static readonly string oldFilepath2 = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Velderen"), "seldavio_settings_1.0.1.xml");
                private static readonly string filepath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Velderen"), "SELDAVIO settings 1.0.2.xml");

                /// <summary>
                /// Any exception while finding or parsing the file is logged and reported as Fail,
                /// so a malformed XML file leads to no migration instead of an exception.
                /// </summary>
                public static ITryResult<XmlSeldavioSettings> TryLoadFromDefaultPath()
                {
                    try
                    {
                        var eff = GetEffectiveFilePath();
                        if (File.Exists(eff))
                        {
                            var migSet = new XmlSeldavioSettings();
                            migSet.LoadFromXml(eff);
                            return TryResult<XmlSeldavioSettings>.GetSuccess(migSet);
                        }
                    }
                    catch (Exception x)
                    {
                        logger.Error(x);
                    }
                    return TryResult<XmlSeldavioSettings>.Fail;
                }

                /// <summary>
                /// Picks the first existing file among filepath, oldFilepath2 and oldFilepath1.
                /// When none exists it returns oldFilepath1, which the caller's File.Exists check
                /// then rejects.
                /// </summary>
                public static string GetEffectiveFilePath()
                {
                    var file = filepath;
                    if (!File.Exists(file))
                    {
                        file = oldFilepath2;
                    }
                    if (!File.Exists(file))
                    {
                        file = oldFilepath1;
                    }
                    return file;
                }

                /// <summary>
                /// Does nothing when the file is missing, leaving every field at its default.
                /// </summary>
                public void LoadFromXml(string filepath)
                {
                    if (File.Exists(filepath))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(filepath);
                        LoadFromXml(xmlDoc);
                    }
                }

                public void LoadFromXml(XmlDocument doc)
                {
                    // Only the exact lower-case text true reads as true; True, 1 or anything else
                    // reads as false.
                    bool stringToBool(string s) { return s == bool.TrueString.ToLowerInvariant(); }

                    // Accepts either of the two root element names, trying SELDAVIOSettings first.
                    XmlElement xmlSettings = (XmlElement)doc.SelectSingleNode("/SELDAVIOSettings");
                    if (xmlSettings == null)
                    {
                        xmlSettings = (XmlElement)doc.SelectSingleNode("/velderenSettings");
                    }

                    var formatVer = xmlSettings.GetAttribute("version");

                    // These six nodes and networkLicenseFilePath are read without a null check. A
                    // file missing any of them throws, and TryLoadFromDefaultPath turns that into
                    // Fail.
                    this.viewRiskAssessmentView = stringToBool(xmlSettings.SelectSingleNode("viewRiskAssessmentView").InnerText);
                    this.viewDetailedView = stringToBool(xmlSettings.SelectSingleNode("viewDetailedView").InnerText);
                    this.viewImages = stringToBool(xmlSettings.SelectSingleNode("viewImages").InnerText);
                    this.printRiskAssessmentView = stringToBool(xmlSettings.SelectSingleNode("printRiskAssessmentView").InnerText);
                    this.printDetailedView = stringToBool(xmlSettings.SelectSingleNode("printDetailedView").InnerText);
                    this.printImages = stringToBool(xmlSettings.SelectSingleNode("printImages").InnerText);
                    this.networkLicenseFilePath = xmlSettings.SelectSingleNode("networkLicenseFilePath").InnerText;

                    // From here on each node is optional, and a missing one keeps the field's
                    // default.
                    if (xmlSettings.SelectSingleNode("includeHeaderFooterOnDeclaration") != null)
                    {
                        this.includeHeaderFooterOnDeclaration = stringToBool(xmlSettings.SelectSingleNode("includeHeaderFooterOnDeclaration").InnerText);
                    }

                    if (xmlSettings.SelectSingleNode("plrInfoShown") != null)
                    {
                        this.plrInfoShown = stringToBool(xmlSettings.SelectSingleNode("plrInfoShown").InnerText);
                    }
                    if (xmlSettings.SelectSingleNode("fontSize") != null)
                    {
                        this.fontSize = double.Parse(xmlSettings.SelectSingleNode("fontSize").InnerText);
                    }

                    if (xmlSettings.SelectSingleNode("serialNumber") != null)
                    {
                        this.serialNumber = xmlSettings.SelectSingleNode("serialNumber").InnerText;
                    }

                    if (xmlSettings.SelectSingleNode("proxyServer") != null)
                    {
                        this.proxyServer = xmlSettings.SelectSingleNode("proxyServer").InnerText;
                    }

                    // The two list flags are read only when the common path node is present, and
                    // in that case they must exist too.
                    if (xmlSettings.SelectSingleNode("listsCommonFilePath") != null)
                    {
                        this.listsCommonFilePath = xmlSettings.SelectSingleNode("listsCommonFilePath").InnerText;

                        this.listsUseLocal = stringToBool(xmlSettings.SelectSingleNode("listsUseLocal").InnerText);
                        this.listsUseCommon = stringToBool(xmlSettings.SelectSingleNode("listsUseCommon").InnerText);
                    }

                    var directiveTextLanguageNode = xmlSettings.SelectSingleNode("directiveTextLanguage");
                    if (directiveTextLanguageNode != null)
                    {
                        this.directiveTextLanguage = directiveTextLanguageNode.InnerText;
                    }

                    // english and swedish map to the legacy codes. Any other text is taken only if
                    // it parses as a LanguageEnum found in SupportedLanguages. An unmatched value,
                    // or a missing node whose exception is swallowed, keeps the default.
                    try
                    {
                        var lang = xmlSettings.SelectSingleNode("language").InnerText;

                        if (lang == "english")
                        {
                            this.language = Globalization.Tools.LanguageHelper.LEGACY_LANGUAGE_CODE_EN;
                        }
                        else if (lang == "swedish")
                        {
                            this.language = Globalization.Tools.LanguageHelper.LEGACY_LANGUAGE_CODE_SV;
                        }
                        else if (Enum.TryParse<Globalization.LanguageEnum>(lang, out var value) && Globalization.Tools.LanguageHelper.SupportedLanguages.Contains(value))
                        {
                            this.language = value.ToString();
                        }
                    }
                    catch (Exception)
                    {
                    }

                    XmlNode previousLanguageNode = xmlSettings.SelectSingleNode("previousLanguage");
                    if (previousLanguageNode != null)
                    {
                        this.previousLanguage = previousLanguageNode.InnerText;
                    }
                }

                /// <summary>
                /// Each public getter below becomes one migration entry named after the property,
                /// so adding or renaming a property changes the keys written to the new settings
                /// file.
                /// </summary>
                public bool ViewRiskAssessmentView
                {
                    get { return viewRiskAssessmentView; }
                }

                public bool ViewDetailedView
                {
                    get { return viewDetailedView; }
                }

                public bool ViewImages
                {
                    get { return viewImages; }
                }

                /// <summary>
                /// This getter and PreviousLanguage fall back to en when the stored text does not
                /// parse as a LanguageEnum name.
                /// </summary>
                public Globalization.LanguageEnum Language
                {
                    get
                    {
                        return Enum.TryParse<Globalization.LanguageEnum>(language, out var value) ? value : Globalization.LanguageEnum.en;
                    }
                }

                public Globalization.LanguageEnum PreviousLanguage
                {
                    get
                    {
                        return Enum.TryParse<Globalization.LanguageEnum>(previousLanguage, out var value) ? value : Globalization.LanguageEnum.en;
                    }
                }

                public string DirectiveTextLanguage
                {
                    get
                    {
                        return directiveTextLanguage;
                    }
                }

                public bool PrintRiskAssessmentView
                {
                    get { return printRiskAssessmentView; }
                }

                public bool PrintDetailedView
                {
                    get { return printDetailedView; }
                }

                public bool PrintImages
                {
                    get { return printImages; }
                }

                public bool IncludeHeaderFooterOnDeclaration
                {
                    get { return includeHeaderFooterOnDeclaration; }
                }

                public bool PLrInfoShown
                {
                    get { return plrInfoShown; }
                }

                public double FontSize
                {
                    get { return fontSize; }
                }

                public string SerialNumber
                {
                    get { return serialNumber; }
                }

                public string ListsCommonFilePath
                {
                    get { return listsCommonFilePath; }
                }

                public bool ListsUseLocal 
                {   
                    get { return listsUseLocal; } 
                }

                public bool ListsUseCommon 
                {   
                    get { return listsUseCommon; } 
                }
            }
        }
    }
}
