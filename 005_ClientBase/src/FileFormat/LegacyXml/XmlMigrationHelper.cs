/*
 * Converts a legacy XML document into the newer file format. MigrateFromXmlDoc first checks the
 * file header, then Open parses the XML, upgrades it to the latest format version and builds an
 * in-memory document while collecting embedded images. The new file is then written through an
 * adapter: the compressed original bytes and each image go in as immutable data, five migration
 * metadata items are added, and the document goes in as one batch of path-keyed values. GetState
 * produces those values by walking the document's interfaces with reflection through Append.
 * Append hands risk collections to MigrateRiskCollection, which uses its own fixed path layout.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Data.Impl;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Compression;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml;
using Seldavio.Toolbox.Binary;

namespace Seldavio.Document.Model.FileFormat.LegacyXml
{
  public sealed partial class XmlMigrationHelper
  {
    private static readonly ILogger logger = Seldavio.Toolbox.Logging.Logger.GetLogger(typeof (XmlMigrationHelper));
    private IFileDataTransctionAdapterFactory fileAdapterFactory;
    private IRiskItemsSchemaManager schemaManager;
    /// <summary>
    /// Turns the parsed SeldavioDocument into the ISeldavioDocument instance that GetState walks;
    /// it is created once, in the constructor.
    /// </summary>
    private readonly XmlMigrationHelper.XmlDocInstanceResolver xmlDocInstanceResolver;
    /// <summary>
    /// Keys for the metadata items that MigrateFromXmlDoc adds to every migrated file, after any
    /// caller-supplied items.
    /// </summary>
    private const string FILE_META_KEY_MIGRATED_FILENAME = "MigrationFromFileName";
    private const string FILE_META_KEY_MIGRATED_IN_VERSION = "MigrationInVersion";
    private const string FILE_META_KEY_MIGRATION_SOURCE_DATA_ID = "MigrationSourceDataId";
    private const string FILE_META_KEY_MIGRATION_HOST = "MigrationHost";
    private const string FILE_META_KEY_MIGRATION_USERNAME = "MigrationUser";

    public XmlMigrationHelper(
      IFileDataTransctionAdapterFactory adapterFactory,
      IDispatcher dispatcher,
      IRiskItemsSchemaManager schemaManager,
      IBinaryCache binaryCache)
    {
      this.fileAdapterFactory = adapterFactory;
      this.schemaManager = schemaManager;
      // The dispatcher and binary cache are used only by the resolver; this class does not keep
      // them itself.
      this.xmlDocInstanceResolver = new XmlMigrationHelper.XmlDocInstanceResolver(dispatcher, this.schemaManager, binaryCache);
    }

    public OperationResult CheckIsPossibleToMigrate(IDocumentFile file)
    {
      using (IStream stream = file.GetStream(AccessTypeEnum.ReadOnly, FileMode.Open, FileShare.Read))
      {
        // Only the first 256 bytes are decoded, so the root marker must appear within them. If the
        // file is shorter, the unread bytes stay zero and decode to NUL characters, which do not
        // stop Contains from finding the marker.
        byte[] buffer = new byte[256];
        stream.Read(buffer, 0, buffer.Length);
        string start = System.Text.Encoding.UTF8.GetString(buffer);
        if (!start.Contains("<seldavioDocument formatVersion="))
        {
          logger.Error("Attempt to open file '" + file + "' failed. The file content starts with: " + start);
          // The failure is returned rather than thrown; MigrateFromXmlDoc hands it straight back
          // to its caller.
          return TStringExtensions.ToTranslatable("Kan inte öppna \"[ARG0]\". Okänt filformat.¤", file.FullFileName).AsFail();
        }
      }
      return OperationResult.Success;
    }

    public OperationResult MigrateFromXmlDoc(
      IDocumentFile sourceFile,
      FileTypeId fileType,
      IReadOnlyList<FileMetaItem> customFileMetaData,
      IDocumentFile targetFile,
      IAnswerCollection answers)
    {
      OperationResult possible = this.CheckIsPossibleToMigrate(sourceFile);
      if (!possible)
        return possible;
      // Open fills this through FromXml with the embedded images, keyed by content id and compared
      // with ImmutableDataIdComparer.
      Dictionary<ImmutableDataId, byte[]> images = new Dictionary<ImmutableDataId, byte[]>(ImmutableDataIdComparer.Instance);
      OperationResult<ISeldavioDocument> document = this.Open(sourceFile, answers, images);
      if (!document)
        return document;
      // The source file is read a second time in full, so its original bytes can be stored
      // compressed in the target file.
      byte[] source;
      using (IStream stream = sourceFile.GetStream(AccessTypeEnum.ReadOnly, FileMode.Open, FileShare.Read))
        source = stream.ReadAllBytes();
      byte[] bytes = ZipUtil.Compress(source, CompressionLevel.Optimal);
      // A target name is derived only when no target was given and the source exists on disk;
      // otherwise the given targetFile is used unchanged.
      if (sourceFile.IsRealFile && targetFile == null)
      {
        FileInfo fileInfo = new FileInfo(sourceFile.FullFileName);
        // Strips the extension, so "plan.xml" gives the name "plan" and the first candidate
        // "plan.seldavio" in the same directory.
        string name = fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);
        string directoryName = fileInfo.DirectoryName;
        targetFile = new FileSystemDocumentFile(System.IO.Path.Combine(directoryName, name + ".seldavio"));
        int index = 1;
        // Probes numbered names until one does not exist. For example, if "plan.seldavio" exists,
        // "plan (1).seldavio" is tried, then "plan (2).seldavio", and so on. The method throws
        // once the counter passes 1000.
        while (targetFile.Exists)
        {
          targetFile = new FileSystemDocumentFile(System.IO.Path.Combine(directoryName, name + " (" + index++.ToString() + ").seldavio"));
          if (index > 1000)
            throw new Exception("Could not resolve new unique filename");
        }
      }
      // The id is computed from the compressed bytes. It serves both as the storage key below and
      // as the value of the source-data-id metadata item.
      ImmutableDataId id = ImmutableDataId.GetId(bytes);
      // Caller metadata comes first, followed by the five migration items: source file name,
      // source data id, this assembly's version, machine name and user name.
      OperationResult<IFileAdapter> adapter = this.fileAdapterFactory.Create(targetFile, fileType, customFileMetaData.Concat(new FileMetaItem[5]
      {
        new FileMetaItem(FILE_META_KEY_MIGRATED_FILENAME, sourceFile.FullFileName),
        new FileMetaItem(FILE_META_KEY_MIGRATION_SOURCE_DATA_ID, id.Id),
        new FileMetaItem(FILE_META_KEY_MIGRATED_IN_VERSION, typeof (XmlMigrationHelper).Assembly.GetName().Version.ToString()),
        new FileMetaItem(FILE_META_KEY_MIGRATION_HOST, Environment.MachineName),
        new FileMetaItem(FILE_META_KEY_MIGRATION_USERNAME, Environment.UserName)
      }).ToArray(), AccessTypeEnum.ReadWrite);
      // If the adapter cannot be created, nothing has been written yet and its failure is
      // returned.
      if (!adapter)
        return adapter;
      // The immutable data is added first: the original source, then every image. The state values
      // are appended afterwards in a single call, and Close ends the adapter's use.
      adapter.Value.ImmutableDataProvider.Add(id, new ByteArrayImmutableDataReader(bytes));
      Dictionary<string, DataValue> state = XmlMigrationHelper.GetState(document.Value);
      foreach (KeyValuePair<ImmutableDataId, byte[]> keyValuePair in images)
        adapter.Value.ImmutableDataProvider.Add(keyValuePair.Key, new ByteArrayImmutableDataReader(keyValuePair.Value));
      adapter.Value.DataTransactionAdapter.Append(CollectionUtil.EnsureList(state.Values));
      adapter.Value.Close();
      return OperationResult.Success;
    }

    private OperationResult<ISeldavioDocument> Open(
      IDocumentFile file,
      IAnswerCollection answers,
      IDictionary<ImmutableDataId, byte[]> imageTarget)
    {
      XmlMigrationHelper.SeldavioDocument document = new XmlMigrationHelper.SeldavioDocument();
      XmlDocument xmlDocument = new XmlDocument();
      // With no resolver, XmlDocument does not fetch external DTDs or entities while loading.
      xmlDocument.XmlResolver = null;
      try
      {
        using (IStream stream = file.GetStream(AccessTypeEnum.ReadOnly, FileMode.Open, FileShare.Read))
        {
          // The whole file is copied into memory, so the parser works on a byte copy and never
          // reads the file stream directly.
          using (MemoryStream memoryStream = new MemoryStream(stream.ReadAllBytes()))
          {
            try
            {
              // Parse errors produce a translatable "damaged file" failure. Any other exception
              // during loading is reported with its raw, untranslated message.
              xmlDocument.Load(memoryStream);
            }
            catch (XmlException ex)
            {
              logger.Error("Exception when parsing file " + file?.ToString() + " - " + ex.Message + ": " + ex.StackTrace);
              return "Filen är skadad eller har oglitigt filformat.¤".ToTranslatable().AsFail<ISeldavioDocument>();
            }
            catch (Exception ex)
            {
              logger.Error("Exception when opening file " + file?.ToString() + " - " + ex.Message + ": " + ex.StackTrace);
              return ("Unexpected error when opening file - " + ex.Message).DontTranslate().AsFail<ISeldavioDocument>();
            }
          }
        }
      }
      catch (IOException)
      {
        // These outer handlers cover opening and reading the stream. Sharing conflicts and denied
        // access both produce the same "file in use" failure.
        return "Filen kunden inte öppnas. Används den av någon annan?¤".AsFail<ISeldavioDocument>();
      }
      catch (UnauthorizedAccessException)
      {
        return "Filen kunden inte öppnas. Används den av någon annan?¤".AsFail<ISeldavioDocument>();
      }
      // GetAttribute returns an empty string when the attribute is missing. Such files are treated
      // as the lowest version, 0.0.0.
      string formatVersion = xmlDocument.DocumentElement.GetAttribute("formatVersion");
      if (formatVersion == "")
        formatVersion = "0.0.0";
      // Only versions above the latest known one are rejected; a version equal to it is accepted.
      // The check runs before Upgrade, so newer files are never altered.
      if (XmlMigrationHelper.DocumentVersionMigrator.VersionToNum(formatVersion) > XmlMigrationHelper.DocumentVersionMigrator.VersionToNum(XmlMigrationHelper.SeldavioDocument.LATEST_FORMAT_VERSION))
        return "Det här dokumentet har skapats med en nyare version av Seldavio. Du behöver uppdatera din Seldavio-installation för att kunna öppna den.¤".ToTranslatable().AsFail<ISeldavioDocument>();
      // Upgrade changes xmlDocument in place, and FromXml must run after it so that it reads the
      // upgraded form.
      XmlMigrationHelper.DocumentVersionMigrator.Upgrade(xmlDocument, this.schemaManager);
      document.FromXml((XmlElement) xmlDocument.SelectSingleNode("seldavioDocument"), imageTarget);
      return this.xmlDocInstanceResolver.GetInstance<ISeldavioDocument>(document).AsSuccess<ISeldavioDocument>();
    }

    private static Dictionary<string, DataValue> GetState(ISeldavioDocument source)
    {
      Dictionary<string, DataValue> values = new Dictionary<string, DataValue>();
      List<string> riskItemTypes = new List<string>();
      // Walking starts at an empty path, so the document's top-level properties become
      // single-segment paths.
      XmlMigrationHelper.Append(values, typeof (ISeldavioDocument), source, DataId.Empty, riskItemTypes, source.RiskItemsSchema);
      return values;
    }

    private static void MigrateRiskCollection(
      Dictionary<string, DataValue> values,
      IReadOnlyList<IRiskItemCollection> risks,
      IRiskItemsSchemaId schemaId)
    {
      // The IRiskSource properties are looked up once and reused for every risk source.
      IReadOnlyList<PropertyInfo> withInheritance = ReflectionUtil.GetPropertiesWithInheritance(typeof (IRiskSource));
      foreach (IRiskItemCollection riskItemCollection in risks)
      {
        foreach (IRiskItem riskItem in riskItemCollection.Items)
        {
          // The index restarts for each risk item, since the item number in the path already keeps
          // sources of different items apart.
          int num = 0;
          foreach (IRiskSource riskSource in riskItem.RiskSources)
          {
            // Element path for one risk source. For example, provider "p", item number "3.1" and
            // the second source give risk/p/md2006/3.1/.e_1. The companion path ending in "#"
            // holds the header value.
            DataId key1 = DataId.Create(new string[5]
            {
              "risk",
              schemaId.ProviderId,
              "md2006",
              riskItem.SchemaItem.Number,
              ".e_" + num.ToString()
            });
            DataId dataId = DataId.Create(new string[5]
            {
              "risk",
              schemaId.ProviderId,
              "md2006",
              riskItem.SchemaItem.Number,
              ".e_" + num.ToString() + "#"
            });
            // The header value records the element index of this source within the collection.
            values[dataId.GetPath()] = new DataValue(dataId, typeof (string), CollectionItemHeaderProperty.ToStringValue(new CollectionItemHeaderProperty(num)));
            foreach (PropertyInfo propertyInfo in withInheritance)
            {
              object value = propertyInfo.GetValue(riskSource);
              // Writable properties are stored as plain values. Read-only properties are kept only
              // if they hold images, measures or an assessment; any other read-only value is
              // dropped.
              if (propertyInfo.CanWrite)
              {
                // Null values and values equal to DefaultValueResolver's default for the type are
                // not written. For example, a false bool or a zero int leaves no entry.
                if (value != null && !value.Equals(Seldavio.Toolbox.DefaultValueResolver.GetDefaultValue(propertyInfo.PropertyType)))
                {
                  DataId key2 = DataId.Join(key1, DataId.Create(propertyInfo.Name));
                  values[key2.GetPath()] = new DataValue(key2, propertyInfo.PropertyType, value);
                }
              }
              else
              {
                if (value is IObservableCollection<IImageView> imageViews)
                {
                  int anImageIndex = 0;
                  foreach (IImageView imageView in imageViews)
                  {
                    // Each image gets an element path under the property name, a "#" header, and
                    // two fields: DataId and Rotation.
                    DataId docFileImageId = DataId.Join(key1, DataId.Create(new string[2]
                    {
                      propertyInfo.Name,
                      ".e_" + anImageIndex.ToString()
                    }));
                    DataId key3 = DataId.Join(key1, DataId.Create(new string[2]
                    {
                      propertyInfo.Name,
                      ".e_" + anImageIndex.ToString() + "#"
                    }));
                    values[key3.GetPath()] = new DataValue(key3, typeof (string), CollectionItemHeaderProperty.ToStringValue(new CollectionItemHeaderProperty(anImageIndex)));
                    DataId key4 = DataId.Join(docFileImageId, DataId.Create("DataId"));
                    values[key4.GetPath()] = new DataValue(key4, typeof (ImmutableDataId), imageView.DataId);
                    DataId key5 = DataId.Join(docFileImageId, DataId.Create("Rotation"));
                    values[key5.GetPath()] = new DataValue(key5, typeof (ImageRotationEnum), imageView.Rotation);
                    ++anImageIndex;
                  }
                }
                else if (value is IObservableCollection<IMeasure> measures)
                {
                  int anMeasureIndex = 0;
                  foreach (IMeasure measure in measures)
                  {
                    // Each measure gets an element path and a "#" header. Its properties are
                    // written under that element path, skipping nulls and defaults.
                    DataId dataId1 = DataId.Join(key1, DataId.Create(new string[2]
                    {
                      propertyInfo.Name,
                      ".e_" + anMeasureIndex.ToString()
                    }));
                    DataId key6 = DataId.Join(key1, DataId.Create(new string[2]
                    {
                      propertyInfo.Name,
                      ".e_" + anMeasureIndex.ToString() + "#"
                    }));
                    values[key6.GetPath()] = new DataValue(key6, typeof (string), CollectionItemHeaderProperty.ToStringValue(new CollectionItemHeaderProperty(anMeasureIndex)));
                    foreach (PropertyInfo propertyInfo1 in ReflectionUtil.GetPropertiesWithInheritance(typeof (IMeasure)))
                    {
                      object measureValue = propertyInfo1.GetValue(measure);
                      if (measureValue != null && !measureValue.Equals(Seldavio.Toolbox.DefaultValueResolver.GetDefaultValue(propertyInfo1.PropertyType)))
                      {
                        DataId key7 = DataId.Join(dataId1, DataId.Create(propertyInfo1.Name));
                        values[key7.GetPath()] = new DataValue(key7, propertyInfo1.PropertyType, measureValue);
                      }
                    }
                    ++anMeasureIndex;
                  }
                }
                else if (value is IRiskAssessment)
                {
                  foreach (PropertyInfo assessmentProperty in ReflectionUtil.GetPropertiesWithInheritance(typeof (IRiskAssessment)))
                  {
                    // Only read-write assessment properties are copied. They are placed one level
                    // below the assessment property's own name.
                    if (assessmentProperty.CanRead && assessmentProperty.CanWrite)
                    {
                      object assessmentValue = assessmentProperty.GetValue(value);
                      if (assessmentValue != null && !assessmentValue.Equals(Seldavio.Toolbox.DefaultValueResolver.GetDefaultValue(assessmentProperty.PropertyType)))
                      {
                        DataId path = DataId.Join(key1, DataId.Create(propertyInfo.Name));
                        path = DataId.Join(path, DataId.Create(assessmentProperty.Name));
                        values[path.GetPath()] = new DataValue(path, assessmentProperty.PropertyType, assessmentValue);
                      }
                    }
                  }
                }
              }
            }
            ++num;
          }
          // Question paths do not include the item number. If the same question id appears in
          // several items, the indexer overwrites the entry and the last one written wins.
          foreach (IQuestion question in riskItem.Questions.Where(x => !x.IsHeader))
          {
            if (question.AnswerState != AnswerState.NoAnswerGiven)
            {
              DataId path = DataId.Create(new string[3]
              {
                "q",
                schemaId.ProviderId,
                question.Id
              });
              values[path.GetPath()] = new DataValue(path, typeof (AnswerState), question.AnswerState);
            }
          }
        }
      }
    }

    private static void Append(
      Dictionary<string, DataValue> values,
      Type type,
      object instance,
      DataId path,
      List<string> riskItemTypes,
      IRiskItemsSchemaId schemaId)
    {
      // A null value produces no entry at all, not even a header.
      if (instance == null)
        return;
      // This check must come before the generic-collection branch, because a risk list is also a
      // generic enumerable. Its values go to fixed "risk" and "q" paths and ignore the path passed
      // in.
      if (instance is IReadOnlyList<IRiskItemCollection> risks)
      {
        XmlMigrationHelper.MigrateRiskCollection(values, risks, schemaId);
      }
      else
      {
        // The branch depends on the declared type being generic, so a string is stored as a single
        // value even though it is enumerable. For example, an IList<string> property Tags with two
        // items gives Tags/e_0#, Tags/e_0, Tags/e_1# and Tags/e_1, each item typed by the first
        // generic argument.
        if (type.GetGenericArguments().Length != 0 && instance is System.Collections.IEnumerable enumerable)
        {
          int num = 0;
          Type itemType = type.GetGenericArguments()[0];
          foreach (object item in enumerable)
          {
            string key = "e_" + num.ToString();
            DataId itemPath = DataId.Join(path, DataId.Create(key));
            DataId dataId = DataId.Join(path, DataId.Create(key + "#"));
            values[dataId.GetPath()] = new DataValue(dataId, typeof (string), CollectionItemHeaderProperty.ToStringValue(new CollectionItemHeaderProperty(num)));
            XmlMigrationHelper.Append(values, itemType, item, itemPath, riskItemTypes, schemaId);
            ++num;
          }
          return;
        }
        // A concrete declared type ends the walk: the value is stored as a single leaf under its
        // declared type, not its runtime type.
        if (!type.IsInterface)
        {
          values[path.GetPath()] = new DataValue(path, type, instance);
        }
        else
        {
          // Every interface property must have a public property with the same name on the runtime
          // type, or the indexer below throws. If two public properties share a name, ToDictionary
          // throws.
          Dictionary<string, PropertyInfo> instanceProperties = instance.GetType().GetProperties().ToDictionary(x => x.Name, x => x);
          foreach (PropertyInfo property in ReflectionUtil.GetPropertiesWithInheritance(type))
          {
            DataId propertyPath = DataId.Join(path, DataId.Create(property.Name));
            // The recursion passes the interface's declared property type, which decides the
            // branch taken at the next level.
            XmlMigrationHelper.Append(values, property.PropertyType, instanceProperties[property.Name].GetValue(instance), propertyPath, riskItemTypes, schemaId);
          }
        }
      }
    }

    private partial class SeldavioDocument : INotifyPropertyChanged
    {
      private bool generateControlReport;
      private bool generateLiftingEquipmentTestReport;
      private bool isLocked;
      private bool isProtected;
      /// <summary>
      /// This field is internal rather than private, so code anywhere in the assembly can read or
      /// set it directly.
      /// </summary>
      internal string questionsVersion;
      private MeasuresSortOrderType measuresSortOrder;

      /// <summary>
      /// A get-only property can be assigned only during construction, so callers fill this
      /// collection in place instead of replacing it.
      /// </summary>
      public ObservableCollection<IImageView> LayoutImages { get; }

      public bool ShowMigrationErrorIssueI365 { get; set; }

      public bool SubstantialEU2023Modification { get; set; }

      public bool LiftingMachineEU2023 { get; set; }

      public ObservableCollection<IImageView> LogoImages { get; }

      public string LicenseeCompany { get; set; }

      public bool isOlderFormatVersion { get; set; }
    }
  }
}
