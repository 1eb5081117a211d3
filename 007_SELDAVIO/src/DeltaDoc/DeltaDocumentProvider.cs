/*
 * Provides the open, import, save-as, copy and relocate flows for .seldavio documents, plus a
 * persisted recent-files list and cached preview details. The real opening, importing and
 * migration are done by DeltaDocumentProviderBase. The user-facing methods share one two-pass
 * pattern: look up an answer by its id; if it is missing, fail in silent mode or return a question
 * that uses that id; fail on a blank answer; otherwise act on the chosen path. The recent-files
 * list is one string array stored under a single user host variable key, read through
 * GetRecentFiles, and AddToRecentFiles and ReplaceInRecentFiles notify the registered callbacks
 * when they change it. Preview details come from opening a file read-only with in-memory
 * migration, and they are cached by full path together with the file size.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Document.Model.Schema;
using Seldavio.Services;
using Seldavio.Services.FileSystem;
using Seldavio.Services.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.Resources;
using static Seldavio.Document.Model.FileFormat.DeltaDocumentConstants;

namespace Seldavio.DeltaDoc;

/// <summary>
/// Supplies file-selection questions, recent-file storage and previews on top of the base class,
/// which performs the opening and importing itself through base.OpenFile, base.Import and
/// base.OpenValidatedFile.
/// </summary>
[AutoRegister]
public sealed class DeltaDocumentProvider : DeltaDocumentProviderBase
{
    private static readonly ILogger logger = Logger.GetLogger<DeltaDocumentProvider>();
    /// <summary>
    /// These fields keep constructor arguments for later use through their Instance property;
    /// several of the same arguments are also handed to the base constructor.
    /// </summary>
    private IC<IFileDataTransctionAdapterFactory> fileDataTransactionAdapterFactoryService;
    private IC<IDispatcher> dispatcherService;
    private IC<IMessageViewer> messageViewer;
    private IC<IUserHostVariableService> userHostVariableService;
    private IC<IRiskItemsSchemaManager> riskItemsSchemaManagerService;
    private IC<IUserPathService> userPathService;
    private IC<IRiskItemsSchemaVisibleSupportManager> riskItemsSchemaVisibleSupportManagerService;
    private IC<IPersistenceModeSettings> persistenceModeSettingsService;
    private IC<IQueryService> queryService;

    /// <summary>
    /// The recent-file paths are stored as one string array object under this key, ordered oldest
    /// first and newest last.
    /// </summary>
    private const string RECENT_FILES_VARIABLE_KEY = "DeltaDocumentProvider_recentFiles";
    /// <summary>
    /// The cap applied by AddToRecentFiles, which keeps only the newest five entries.
    /// </summary>
    private const int MAX_RECENT_FILES = 5;

    /// <summary>
    /// Guarded by locking the set itself. Because it is a set, registering the same callback twice
    /// still produces one notification per change.
    /// </summary>
    private readonly HashSet<IRecentFilesChangedCallback> recentFilesChangedCallbacks;
    /// <summary>
    /// Maps a full path to the preview built for it and the file size at that moment, so a changed
    /// size forces a rebuild.
    /// </summary>
    private readonly ConcurrentDictionary<string, PreviewDetailsContainer> previewByFileName;

    public DeltaDocumentProvider(
        IC<IFileDataTransctionAdapterFactory> fileDataTransactionAdapterFactoryService,
        IC<IDispatcher> dispatcherService,
        IC<IMessageViewer> messageViewer,
        IC<IUserHostVariableService> userHostVariableService,
        IC<IRiskItemsSchemaManager> riskItemsSchemaManagerService,
        IC<IUserPathService> userPathService,
        IC<IRiskItemsSchemaVisibleSupportManager> riskItemsSchemaVisibleSupportManagerService,
        IC<IPersistenceModeSettings> persistenceModeSettingsService,
        IC<IQueryService> queryService,
        IC<IWorkManager> workManager,
        IC<Seldavio.Toolbox.Binary.IBinaryCache> binaryCache,
        IC<IRiskItemCollectionFactory> riskItemCollectionFactory,
        IC<Seldavio.Data.Meta.IDataMetaResolverManager> dataMetaResolverManager)
        : base(fileDataTransactionAdapterFactoryService, workManager, dispatcherService, binaryCache, riskItemsSchemaManagerService, riskItemCollectionFactory, dataMetaResolverManager, riskItemsSchemaVisibleSupportManagerService)
    {
        this.fileDataTransactionAdapterFactoryService = fileDataTransactionAdapterFactoryService;
        this.dispatcherService = dispatcherService;
        this.messageViewer = messageViewer;
        this.userHostVariableService = userHostVariableService;
        this.riskItemsSchemaManagerService = riskItemsSchemaManagerService;
        this.userPathService = userPathService;
        this.riskItemsSchemaVisibleSupportManagerService = riskItemsSchemaVisibleSupportManagerService;
        this.persistenceModeSettingsService = persistenceModeSettingsService;
        this.queryService = queryService;
        this.recentFilesChangedCallbacks = new HashSet<IRecentFilesChangedCallback>();
        // The case-insensitive comparer makes "C:\A.seldavio" and "c:\a.seldavio" share one cache
        // entry, matching the case-insensitive comparisons used on the recent-files list.
        this.previewByFileName = new ConcurrentDictionary<string, PreviewDetailsContainer>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Asks for a source file and imports it through the base class. The question and the later
    /// lookup use the same answer id, so a second call with the answered collection gets past the
    /// first branch.
    /// </summary>
    public override OperationResult<IEditorContent> ImportFile(IAnswerCollection answers)
    {
        var answerId = "qid_fileToImport";
        var fileToImportResult = answers.TryGetAnswer(answerId);
        if (!fileToImportResult.Success)
        {
            // In silent mode no dialog can be shown, so a missing answer becomes a failure instead
            // of a question.
            if (answers.SilentMode)
            {
                return OperationResult<IEditorContent>.AsFail("Cannot select file in silent mode".DontTranslate());
            }
            return
                OpenFileQuestionResolver.GetQuestion(
                    id: answerId,
                    title: "Välj fil för import¤".ToTranslatable(),
                    filter: "SELDAVIO 3.4-fil (*.ced)|*.ced|Alla files (*.*)|*.*¤".ToTranslatable(".seldavio"),
                    defaultFileName: string.Empty,
                    defaultDirectory: string.Empty,
                    directoryType: UserDirectoryType.Standard).AsQuestion<IEditorContent>();
        }

        // A chosen but empty or whitespace path fails here, before any file object is built on it.
        if (string.IsNullOrWhiteSpace(fileToImportResult.Value.AnswerData))
        {
            return OperationResult<IEditorContent>.AsFail("Ingen fil är vald¤".ToTranslatable());
        }
        var src = new FileSystemDocumentFile(fileToImportResult.Value.AnswerData);
        // Migration is not offered as a question during import; any target file is requested later
        // through GetImportTargetFile.
        return base.Import(src, promptMigrateQuestion: false, answers);
    }

    /// <summary>
    /// Opens the chosen file read-write, adds it to the recent files and uses
    /// ContentMigrationMode.MigrateFile, unlike the preview path, which migrates only in memory.
    /// </summary>
    public override OperationResult<IEditorContent> SelectAndOpenFile(IAnswerCollection answers)
    {
        var answerId = "qid_pathForExistingFile";
        var fileToOpenResult = answers.TryGetAnswer(answerId);

        if (!fileToOpenResult.Success)
        {
            if (answers.SilentMode)
            {
                return OperationResult<IEditorContent>.AsFail("Cannot select file in silent mode".DontTranslate());
            }
            return
                OpenFileQuestionResolver.GetQuestion(
                    id: answerId,
                    title: "Öppna SELDAVIO-dokumentfil¤".ToTranslatable(),
                    filter: (
                        "SELDAVIO-filer (*[ARG0])|*[ARG0]|Alla filer (*.*)|*.*¤".ToTranslatable(".seldavio")
                    ),
                    defaultFileName: string.Empty,
                    defaultDirectory: string.Empty,
                    directoryType: UserDirectoryType.Standard).AsQuestion<IEditorContent>();
        }

        if (string.IsNullOrWhiteSpace(fileToOpenResult.Value.AnswerData))
        {
            return OperationResult<IEditorContent>.AsFail("Ingen fil är vald¤".ToTranslatable());
        }
        var docHandle = DeltaDocumentConstants.GetHandle(fileToOpenResult.Value.AnswerData);
        return base.OpenFile(docHandle, accessType: AccessTypeEnum.ReadWrite, addToRecentFiles: true,
            migrationMode: ContentMigrationMode.MigrateFile, answers: answers);
    }

    /// <summary>
    /// Shares the answer id and question with SelectAndOpenFile, but only turns the chosen path
    /// into a handle without opening anything.
    /// </summary>
    public override OperationResult<DocumentHandle> SelectAndGetDocumenthandle(IAnswerCollection answers)
    {
        var answerId = "qid_pathForExistingFile";
        var fileToOpenResult = answers.TryGetAnswer(answerId);

        if (!fileToOpenResult.Success)
        {
            if (answers.SilentMode)
            {
                return OperationResult<DocumentHandle>.AsFail("Cannot select file in silent mode".DontTranslate());
            }
            return
                OpenFileQuestionResolver.GetQuestion(
                    id: answerId,
                    title: "Öppna SELDAVIO-dokumentfil¤".ToTranslatable(),
                    filter: (
                        "SELDAVIO-filer (*[ARG0])|*[ARG0]|Alla filer (*.*)|*.*¤".ToTranslatable(".seldavio")
                    ),
                    defaultFileName: string.Empty,
                    defaultDirectory: string.Empty,
                    directoryType: UserDirectoryType.Standard).AsQuestion<DocumentHandle>();
        }

        if (string.IsNullOrWhiteSpace(fileToOpenResult.Value.AnswerData))
        {
            return OperationResult<DocumentHandle>.AsFail("Ingen fil är vald¤".ToTranslatable());
        }

        var doc = DeltaDocumentConstants.GetHandle(fileToOpenResult.Value.AnswerData);
        return OperationResult<DocumentHandle>.AsSuccess(doc);
    }

    /// <summary>
    /// Save dialog for a new document: overwriting an existing file is denied and ".seldavio" is
    /// the default extension.
    /// </summary>
    protected override OperationResult<string> QueryFilename(IAnswerCollection answers)
    {
        var answerId = "qid_pathForNewFile";
        var fileToOpenResult = answers.TryGetAnswer(answerId);
        if (!fileToOpenResult.Success)
        {
            if (answers.SilentMode)
            {
                return OperationResult<string>.AsFail("Cannot select file in silent mode".DontTranslate());
            }

            return
                SaveFileQuestionResolver.GetQuestion(
                    id: answerId,
                    title: "Var vill du placera ditt nya SELDAVIO-dokument?¤".ToTranslatable(),
                    filter: (
                        "SELDAVIO-filer (*[ARG0])|*[ARG0]|Alla filer (*.*)|*.*¤".ToTranslatable(".seldavio")
                    ),
                    defaultFileName: "Nytt SELDAVIO-dokument¤".ToTranslatable(),
                    overwritePrompt: SaveFileQuestionResolver.OverwritePromptEnum.Deny,
                    defaultExtension: ".seldavio",
                    defaultDirectory: string.Empty,
                    directoryType: UserDirectoryType.Standard).AsQuestion<string>();
        }

        return OperationResult<string>.AsSuccess(fileToOpenResult.Value.AnswerData);
    }

    /// <summary>
    /// Asks where an imported document should be written, proposing the source's folder and base
    /// name with the .seldavio extension.
    /// </summary>
    protected override OperationResult<IDocumentFile> GetImportTargetFile(IDocumentFile sourceFile, IAnswerCollection answers)
    {
        var answerId = "qid_targetFileForImport";
        var fileResult = answers.TryGetAnswer(answerId);
        if (!fileResult.Success)
        {
            if (answers.SilentMode)
            {
                return OperationResult<IDocumentFile>.AsFail("Cannot select file in silent mode".DontTranslate());
            }

            FileInfo sourceFileInfo = new FileInfo(sourceFile.FullFileName);
            // Strips the extension from the name, for example "C:\work\plant.ced" gives "plant" in
            // "C:\work", so "plant.seldavio" is proposed. A name without an extension has an empty
            // Extension and is kept whole.
            var rootFilename = sourceFileInfo.Name.Substring(0, sourceFileInfo.Name.Length - sourceFileInfo.Extension.Length);
            var initialTargetDirectory = sourceFileInfo.DirectoryName;
            var initialTargetFileName = $"{rootFilename}.seldavio";

            return
                SaveFileQuestionResolver.GetQuestion(
                    id: answerId,
                    title: "Var vill du skapa ditt konverterade CEDCO-dokument?¤".ToTranslatable(),
                    filter: (
                        "SELDAVIO-filer (*[ARG0])|*[ARG0]|Alla filer (*.*)|*.*¤".ToTranslatable(".seldavio")
                    ),
                    defaultFileName: initialTargetFileName.DontTranslate(),
                    overwritePrompt: SaveFileQuestionResolver.OverwritePromptEnum.Deny,
                    defaultExtension: ".seldavio",
                    defaultDirectory: initialTargetDirectory,
                    directoryType: UserDirectoryType.Standard).AsQuestion<IDocumentFile>();
        }

        var filename = fileResult.Value.AnswerData;
        if (string.IsNullOrWhiteSpace(filename))
        {
            return OperationResult<IDocumentFile>.AsFail("Ingen fil är vald¤".ToTranslatable());
        }
        return OperationResult<IDocumentFile>.AsSuccess(
            new FileSystemDocumentFile(filename)
        );
    }

    /// <summary>
    /// Moves the file to the newest end of the stored list, trims the list to the cap, remembers
    /// its folder and notifies the callbacks. Files that are not real files are ignored entirely.
    /// </summary>
    protected override void AddToRecentFiles(IDocumentFile documentFile)
    {
        if (documentFile.IsRealFile)
        {
            var uhvs = userHostVariableService.Instance;
            var filename = documentFile.FullFileName;
            var currentFiles = GetRecentFiles(uhvs);
            // Any earlier entry for the same path, compared case-insensitively, is dropped before
            // the path is appended, so reopening a file moves it to the end instead of duplicating
            // it.
            var newFiles = currentFiles
                .Where(x => !StringComparer.OrdinalIgnoreCase.Equals(x, filename))
                .Append(filename)
                .ToArray();

            // With [a,b,c,d,e] stored and f added there are six entries; Skip(1) keeps
            // [b,c,d,e,f]. Skip removes any excess, however large.
            if (newFiles.Length > MAX_RECENT_FILES)
            {
                newFiles = newFiles.Skip(newFiles.Length - MAX_RECENT_FILES).ToArray();
            }

            uhvs.SetObject(RECENT_FILES_VARIABLE_KEY, newFiles);
            // The file's folder becomes the current Standard directory, which affects where later
            // dialogs of that type start.
            UserPathServiceExtensions.SetCurrentDirectoryFromFile(userPathService.Instance, filename, UserDirectoryType.Standard);
            CallRecentFilesChanged();
        }
    }

    /// <summary>
    /// Removes every entry whose path matches one of the handles, compared case-insensitively, and
    /// drops the whole preview cache, not only the entries that were removed.
    /// </summary>
    public override void RemoveFromRecent(IReadOnlyList<DocumentHandle> handles)
    {
        var hash = handles.Select(x => x.FileHandle.FullFileName).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var uhvs = userHostVariableService.Instance;
        var currentFiles = GetRecentFiles(uhvs);
        var newFiles = currentFiles.Where(x => !hash.Contains(x)).ToArray();
        this.previewByFileName.Clear();
        uhvs.SetObject(RECENT_FILES_VARIABLE_KEY, newFiles);
    }

    /// <summary>
    /// Replaces each case-insensitive match in place, so the entry keeps its position in the order.
    /// With no match the list is written back unchanged and the callbacks still run.
    /// </summary>
    private void ReplaceInRecentFiles(string filename, string newFilename)
    {
        var uhvs = userHostVariableService.Instance;
        var currentFiles = GetRecentFiles(uhvs);
        var newFiles = currentFiles.ToArray();
        for (int idx = 0; idx < newFiles.Length; idx++)
        {
            var curr = newFiles[idx];
            if (StringComparer.OrdinalIgnoreCase.Equals(curr, filename))
            {
                newFiles[idx] = newFilename;
            }
        }

        uhvs.SetObject(RECENT_FILES_VARIABLE_KEY, newFiles);
        CallRecentFilesChanged();
    }

    /// <summary>
    /// Takes a copy of the set under the lock and calls the callbacks outside it, so a callback can
    /// add or remove callbacks without changing the set while it is being enumerated.
    /// </summary>
    private void CallRecentFilesChanged()
    {
        IRecentFilesChangedCallback[] cbs;
        lock (this.recentFilesChangedCallbacks)
        {
            cbs = this.recentFilesChangedCallbacks.ToArray();
        }

        foreach (var x in cbs)
        {
            x.OnRecentFilesChanged();
        }
    }

    /// <summary>
    /// Returns handles in stored order, oldest first.
    /// </summary>
    public override IReadOnlyList<DocumentHandle> GetRecent()
    {
        return GetRecentFiles(userHostVariableService.Instance).EnsureList()
                                                                .Select(x => DeltaDocumentConstants.GetHandle(x))
                                                                .ToList();
    }

    /// <summary>
    /// An unset variable yields an empty array, and blank entries are filtered out, so callers
    /// never get null or whitespace paths.
    /// </summary>
    private static string[] GetRecentFiles(IUserHostVariableService variableService)
    {
        var current = variableService.GetObjectOrDefault(RECENT_FILES_VARIABLE_KEY, () => Array.Empty<string>());
        return current.Where(x => !String.IsNullOrWhiteSpace(x)).ToArray();
    }

    /// <summary>
    /// Only EditorContent is handled; any other type, or null, gives a failure that names the type
    /// found ("[null]" for null).
    /// </summary>
    public override OperationResult<IEditorContent> SaveAs(IEditorContent editorContent, IAnswerCollection answers, bool addToRecentFiles = true)
    {
        if (editorContent is EditorContent editorHandle)
        {
            var answerId = "saveAsFileName";
            var file = answers.TryGetAnswer(answerId);
            if (!file.Success)
            {
                if (answers.SilentMode)
                {
                    return OperationResult<IEditorContent>.AsFail("Cannot select file in silent mode".DontTranslate());
                }

                // The default name applies when the current file does not exist. For an existing
                // "C:\docs\pump.seldavio" the proposal becomes "pump" joined by " - " to the
                // translated copy label, in "C:\docs".
                TString initialFileName = "SELDAVIO-dokument¤".ToTranslatable();

                string directoryName = string.Empty;
                if (editorHandle.Handle.FileHandle.Exists)
                {
                    var currentFileInfo = new FileInfo(editorHandle.Handle.FileHandle.FullFileName);
                    var rootFilename = currentFileInfo.Name.Substring(0, currentFileInfo.Name.Length - currentFileInfo.Extension.Length);
                    initialFileName = TString.Join(" - ", new[] { rootFilename.DontTranslate(), "Kopia¤en kopia av något".ToTranslatable() });
                    directoryName = currentFileInfo.DirectoryName;
                }

                return
                    SaveFileQuestionResolver.GetQuestion(
                        id: answerId,
                        title: "Spara som¤".ToTranslatable(),
                        filter: (
                            "SELDAVIO-filer (*[ARG0])|*[ARG0]|Alla filer (*.*)|*.*¤".ToTranslatable(".seldavio")
                        ),
                        defaultFileName: initialFileName,
                        overwritePrompt: SaveFileQuestionResolver.OverwritePromptEnum.Deny,
                        defaultExtension: ".seldavio",
                        defaultDirectory: directoryName,
                        directoryType: UserDirectoryType.Standard).AsQuestion<IEditorContent>();
            }

            if (string.IsNullOrWhiteSpace(file.Value.AnswerData))
            {
                return OperationResult<IEditorContent>.AsFail("Ingen fil är vald¤".ToTranslatable());
            }

            // An answer marked CancelOperation gives a cancel failure even when a path was
            // supplied.
            if (!file.Value.CancelOperation)
            {
                // Calls the overload that takes a file name, then converts its EditorContent
                // result to IEditorContent.
                return SaveAs(editorHandle, answers, file.Value.AnswerData, addToRecentFiles).As<IEditorContent>();
            }
            return OperationResult<IEditorContent>.AsFail("Avbryt¤".ToTranslatable());
        }

        var foundType = editorContent == null ? "[null]" : editorContent.GetType().FullName;

        return OperationResult<IEditorContent>.AsFail(
        ("Unexpected type of " + typeof(IEditorContent).FullName + " (" + foundType + ", while " + typeof(EditorContent).FullName + " was expected)").DontTranslate());
    }

    /// <summary>
    /// Writes a history-free snapshot to the new path, opens it, moves the unsaved edits into it,
    /// commits them, and opens it again for the caller.
    /// </summary>
    public override OperationResult<EditorContent> SaveAs(EditorContent editorContent, IAnswerCollection answers, string fileName, bool addToRecentFiles = true)
    {
        try
        {
            // The stored state as a new file without the history; int.MaxValue: after the last block, images added since the last transaction included
            File.WriteAllBytes(fileName, ((IEditorContent)editorContent).DocumentHistory.ExportPointInTimeState(int.MaxValue));
        }
        catch (Exception e)
        {
            // When the write fails, nothing has been opened, so the failure carries the path and
            // the exception message.
            return OperationResult<EditorContent>.AsFail("Det gick inte att spara som [ARG0]: [ARG1]¤".ToTranslatable(fileName, e.Message));
        }

        // A local function, so both opens below use the same handle, access type, migration mode
        // and answers.
        OperationResult<IEditorContent> Open() => base.OpenFile(DeltaDocumentConstants.GetHandle(fileName), accessType: AccessTypeEnum.ReadWrite, addToRecentFiles: addToRecentFiles,
            migrationMode: ContentMigrationMode.MigrateFile, answers: answers);
        var opened = Open();
        // OperationResult converts to bool here; a failed first open is returned as is and no
        // edits are moved.
        if (!opened)
        {
            return opened.As<EditorContent>();
        }

        // The edits not yet saved (persistence "on save") move to the new file and are saved there; the original file keeps its state.
        // The editor handed back is opened on the file with them, as its collections don't learn of items set here
        using (var saved = (EditorContent)opened.Value)
        {
            // Order matters: the edits must be set before Commit, and the using block disposes
            // this first editor before the file is opened again.
            saved.dataroot.dataSource.SetUntyped(editorContent.dataroot.dataSource.DequeueAll());
            saved.dataroot.Commit();
        }
        opened = Open();
        return opened ? ((EditorContent)opened.Value).AsSuccess() : opened.As<EditorContent>();
    }

    /// <summary>
    /// Shared save-path question for new files, also used by Copy with the source's base name as
    /// the default file name.
    /// </summary>
    internal static OperationResult<string> AnswerPathForNewFile(IAnswerCollection answers, string defaultFileName)
    {
        var answerId = "qid_pathForNewFile";
        var fileToOpenResult = answers.TryGetAnswer(answerId);
        if (!fileToOpenResult.Success)
        {
            return
                SaveFileQuestionResolver.GetQuestion(
                    id: answerId,
                    title: "Var vill du placera ditt nya SELDAVIO-dokument?¤".ToTranslatable(),
                    filter: (
                        "SELDAVIO-filer (*[ARG0])|*[ARG0]|Alla filer (*.*)|*.*¤".ToTranslatable(".seldavio")
                    ),
                    defaultFileName: defaultFileName.DontTranslate() ?? "Nytt SELDAVIO-dokument¤".ToTranslatable(),
                    overwritePrompt: SaveFileQuestionResolver.OverwritePromptEnum.Deny,
                    defaultExtension: ".seldavio",
                    defaultDirectory: string.Empty,
                    directoryType: UserDirectoryType.Standard).AsQuestion<string>();
        }

        if (string.IsNullOrWhiteSpace(fileToOpenResult.Value.AnswerData))
        {
            return OperationResult<string>.AsFail("Ingen fil är vald¤".ToTranslatable());
        }

        return OperationResult<string>.AsSuccess(fileToOpenResult.Value.AnswerData);
    }

    /// <summary>
    /// Only the byte size decides whether cached details are stale; a change that keeps the file
    /// length reuses the cached preview.
    /// </summary>
    private sealed record PreviewDetailsContainer(long FileSize, IDocumentPreviewDetails Details);

    /// <summary>
    /// Registration and removal take the same lock that CallRecentFilesChanged uses for its
    /// snapshot.
    /// </summary>
    public override void AddRecentFilesChangeCallback(IRecentFilesChangedCallback callback)
    {
        lock (this.recentFilesChangedCallbacks)
        {
            this.recentFilesChangedCallbacks.Add(callback);
        }
    }

    public override void RemoveRecentFilesChangeCallback(IRecentFilesChangedCallback callback)
    {
        lock (this.recentFilesChangedCallbacks)
        {
            this.recentFilesChangedCallbacks.Remove(callback);
        }
    }

    /// <summary>
    /// Only existing real files are cached. For example, if a cached file grows from 10 240 to 10
    /// 300 bytes, the sizes differ, so the preview is rebuilt and stored again under the same key.
    /// </summary>
    public override IDocumentPreviewDetails GetPreviewDetails(DocumentHandle handle)
    {
        if (handle.FileHandle.IsRealFile && handle.FileHandle.Exists)
        {
            var fileName = handle.FileHandle.FullFileName;
            var fileSize = new FileInfo(fileName).Length;
            if (!this.previewByFileName.TryGetValue(fileName, out var container) || container.FileSize != fileSize)
            {
                container = new PreviewDetailsContainer(fileSize, CreatePreviewDetails(handle));
                this.previewByFileName[fileName] = container;
            }

            return container.Details;
        }

        // A missing or non-real file gets a new unavailable result each time; it is not cached.
        return new DocumentPreviewDetails(
            false,
            UnavailableMessage: "Filens sökväg går inte att hitta¤".ToTranslatable(),
            ContentSchemaType: TString.Empty,
            SchemaId: RiskItemsSchemaId.Empty,
            LastEdit: null,
            LastEditBy: string.Empty,
            handle.FileHandle.FullFileName,
            null
        );
    }

    /// <summary>
    /// Runs a series of checks: readable file information, the expected file type, known content
    /// versions, then a read-only open. Only a fully opened document yields schema type, last edit
    /// and progress.
    /// </summary>
    private DocumentPreviewDetails CreatePreviewDetails(DocumentHandle handle)
    {
        var fileName = handle.FileHandle.FullFileName;
        logger.Debug("Resolve preview details for " + fileName);

        // Extract file information from document
        var fileInfoCheck = this.fileDataTransactionAdapterFactoryService.Instance.TryGetFileInformation(handle.FileHandle);

        if (!fileInfoCheck.Success)
        {
            return new DocumentPreviewDetails(
                false,
                UnavailableMessage: "Kunde inte bestämma filtyp¤".ToTranslatable(),
                ContentSchemaType: TString.Empty,
                SchemaId: RiskItemsSchemaId.Empty,
                LastEdit: null,
                LastEditBy: string.Empty,
                fileName,
                null
            );
        }

        var fileInfo = fileInfoCheck.Value;
        // Both the provider id and the item id must match the delta document file type; a mismatch
        // reports both ids in the message.
        if (fileInfo.FileType.ProviderId != DeltaDocumentConstants.FILE_TYPE_ID.ProviderId ||
            fileInfo.FileType.ItemId != DeltaDocumentConstants.FILE_TYPE_ID.ItemId)
        {
            return new DocumentPreviewDetails(
                false,
                UnavailableMessage: ("Unexpected file type " + fileInfo.FileType.ProviderId + "." + fileInfo.FileType.ItemId).DontTranslate(),
                ContentSchemaType: TString.Empty,
                SchemaId: RiskItemsSchemaId.Empty,
                LastEdit: null,
                LastEditBy: string.Empty,
                fileName,
                null
            );
        }

        // Old file version, can't open, tell user
        if (fileInfo.ContentVersion == FileContentVersionEnum.DdDocSchemaVersion2)
        {
            // Marked available so it is listed, but with only a version label and no schema, edit
            // data or progress.
            return new DocumentPreviewDetails(
                true,
                UnavailableMessage: TString.Empty,
                ContentSchemaType: "Äldre filversion¤".ToTranslatable(),
                SchemaId: RiskItemsSchemaId.Empty,
                LastEdit: null,
                LastEditBy: string.Empty,
                fileName,
                null
            );
        }

        // Unknown version, should never happen, but...
        if (fileInfo.ContentVersion == FileContentVersionEnum.NoVersionInformation)
        {
            return new DocumentPreviewDetails(
                true,
                UnavailableMessage: TString.Empty,
                ContentSchemaType: "(okänd version)¤".ToTranslatable(),
                SchemaId: RiskItemsSchemaId.Empty,
                LastEdit: null,
                LastEditBy: string.Empty,
                fileName,
                null
            );
        }

        // Can open and extract down to date
        var docCheck = base.OpenValidatedFile(
            handle,
            addToRecentFiles: false,
            accessType: AccessTypeEnum.ReadOnly,
            migrationMode: ContentMigrationMode.MigrateInMemory,
            answers: AnswerCollection.Empty); // Attemt to migrate

        // No document was opened, so there is nothing to dispose; the open result's message
        // becomes the unavailable text.
        if (!docCheck)
        {
            return new DocumentPreviewDetails(
                false,
                UnavailableMessage: docCheck.Message,
                ContentSchemaType: TString.Empty,
                SchemaId: RiskItemsSchemaId.Empty,
                LastEdit: null,
                LastEditBy: string.Empty,
                fileName,
                null
            );
        }

        // Stays null when the schema cannot be resolved or no applicable question exists, so those
        // previews show no progress.
        double? progress = null;
        /*
         * Calculate progress
         */
        var schemaResult = this.riskItemsSchemaManagerService.Instance.GetSchema(docCheck.Value.Document.RiskItemsSchema);
        if (schemaResult.Success)
        {
            // Only collections of risk item types that are visible for this schema and document
            // are counted.
            var riskTypes = this.riskItemsSchemaVisibleSupportManagerService.Instance.GetVisibleRiskItemTypes(schemaResult.Value, docCheck.Value);
            var riskItemCollections = docCheck.Value.Document.RiskItemCollections
                                              .Where(x => riskTypes.Contains(x.Type))
                                              .EnsureList();
            var allApplicableQuestions = new List<IQuestion>();
            foreach (var x in riskItemCollections)
            {
                /*
                 * Based on headers, resolve which items are questions
                 */
                var activeHeaders = x.Headers
                                     .Where(x => x.Applicable)
                                     .ToDictionary(x => x.SchemaHeader.Id, x => x, IdComparer<SchemaHeaderId>.Instance);

                // Each pass removes headers whose parent is not in the dictionary, working from a
                // snapshot taken at the start of that pass. For a chain A→B→C with A inapplicable,
                // pass one removes B, pass two removes C, and pass three removes nothing and
                // breaks. At most five passes run.
                for (int idx = 0; idx < 5; idx++)
                {
                    var idsWithDeadParent = activeHeaders
                        .Where(x => x.Value.SchemaHeader.ParentId.IsNullOrEmpty() == false && !activeHeaders.ContainsKey(x.Value.SchemaHeader.ParentId))
                        .Select(x => x.Key)
                        .ToArray();
                    foreach (var y in idsWithDeadParent)
                    {
                        activeHeaders.Remove(y);
                    }

                    if (idsWithDeadParent.Length == 0)
                    {
                        break;
                    }
                }

                /*
                 * Extract questions from items with active headers
                 */
                allApplicableQuestions.AddRange(
                    x.Items.Where(x => activeHeaders.ContainsKey(x.SchemaItem.HeaderId))
                           .SelectMany(x => x.Questions.Where(a => !a.IsHeader)));
            }

            // Any state other than NoAnswerGiven counts as answered.
            var answeredQuestionsCount = allApplicableQuestions.Where(x => x.AnswerState != AnswerState.NoAnswerGiven).Count();
            if (allApplicableQuestions.Count > 0)
            {
                // 100 is reported only when every applicable question is answered.
                if (answeredQuestionsCount >= allApplicableQuestions.Count)
                {
                    progress = 100;
                }
                else
                {
                    // 1 of 3 answered gives 99.5*1/3 ≈ 33.2. 199 of 200 gives 99.0025, capped to
                    // 99, so an unfinished document never shows 100.
                    progress = Math.Min(99, (99.5 * answeredQuestionsCount) / allApplicableQuestions.Count);
                }
            }
        }

        /*
         * Extract the type of job 
         */
        var type = schemaResult.Success ? schemaResult.Value.Name : schemaResult.Message;
        // The legal framework name replaces the schema name only when the machinery directive is
        // off, work equipment use is set, the framework is defined and its name is not empty.
        if (!docCheck.Value.Document.MachineryDirective
            && docCheck.Value.Document.UseOfWorkEquipment //Ifall arbetsmaskinen används av yrkespersoner
            && docCheck.Value.Document.UseOfWorkEquipmentLegalFramework != UseOfWorkEquipmentLegalFrameworkType.Undefined)
        {
            var legaleFramework = docCheck.Value.Document.UseOfWorkEquipmentLegalFramework.GetName();
            if (!legaleFramework.IsNullOrEmpty())
            {
                type = legaleFramework;
            }
        }

        var riskItemsSchemaId = schemaResult.Success ? schemaResult.Value.Id : RiskItemsSchemaId.Empty;


        // Only the most recent history entry is considered, and only if it holds changes;
        // otherwise LastEdit is null and LastEditBy is empty.
        var dataT = docCheck.Value.DocumentHistory.GetLast(1)
                            .Where(x => x.Changes.Count > 0)
                            .ToArray();

        var res = new DocumentPreviewDetails(
            true,
            UnavailableMessage: TString.Empty,
            ContentSchemaType: type,
            SchemaId: riskItemsSchemaId,
            LastEdit: dataT.Length == 0 ? null : dataT[0].DateAndTime,
            LastEditBy: dataT.Length == 0 ? string.Empty : dataT[0].User,
            fileName,
            progress
        );

        // Disposed only after all the values above have been read from the document.
        docCheck.Value.Dispose(); //Not used anymore, release resources

        return res;
    }

    /// <summary>
    /// Runs on the dispatcher and completes the returned deferred when done. A missing source shows
    /// a warning and completes normally instead of reporting an error.
    /// </summary>
    public override IDeferred<ZenonEmpty> Copy(DocumentHandle handle)
    {
        var deferred = new Deferred<ZenonEmpty>();
        this.dispatcherService.Instance.Invoke(() =>
        {
            if (!handle.FileHandle.IsRealFile || !handle.FileHandle.Exists)
            {
                CeMessageBox.Show("Filen hittades inte [ARG0]¤".ToTranslatable(handle.FileHandle.FullFileName), SeldavioServices.Get<IUITranslator>(), IconEnum.Warning);
                deferred.Complete(ZenonEmpty.Empty);
                return;
            }

            var queryService = this.queryService.Instance;
            // The default name is the source name without its extension. File.Copy without an
            // overwrite flag throws when the target exists, and that exception reaches the
            // deferred as an error.
            queryService.TryCompleteOperation(
                answers => AnswerPathForNewFile(answers, defaultFileName: System.IO.Path.GetFileNameWithoutExtension(handle.FileHandle.FullFileName))
            ).AddCallback(
                res =>
                {
                    // A failed or cancelled answer copies nothing but still completes the
                    // deferred.
                    if (res.Success)
                    {
                        try
                        {
                            System.IO.File.Copy(handle.FileHandle.FullFileName, res.Value);
                            // The copy becomes the newest recent file, and its folder becomes the
                            // current Standard directory.
                            this.AddToRecentFiles(new FileSystemDocumentFile(res.Value));
                        }
                        catch (Exception e)
                        {
                            deferred.Error(e);
                            return;
                        }
                    }
                    deferred.Complete(ZenonEmpty.Empty);
                });
        });
        return deferred;
    }

    /// <summary>
    /// Lets the user point a handle at a different existing file; on success, its recent-files
    /// entry is replaced by the new path.
    /// </summary>
    public override IDeferred<ZenonEmpty> ChangeFile(DocumentHandle handle)
    {
        var deferred = new Deferred<ZenonEmpty>();
        this.dispatcherService.Instance.Invoke(() =>
        {
            var queryService = this.queryService.Instance;
            queryService.TryCompleteOperation(answers =>
            {
                var answerId = "qid_newPathForFile";
                var fileToOpenResult = answers.TryGetAnswer(answerId);
                if (!fileToOpenResult.Success)
                {
                    return OpenFileQuestionResolver.GetQuestion(
                        id: answerId,
                        title: "Peka ut en annan sökväg till filen¤".ToTranslatable(),
                        filter: (
                            "SELDAVIO-filer (*[ARG0])|*[ARG0]|Alla filer (*.*)|*.*¤".ToTranslatable(".seldavio")
                        ),
                        defaultFileName: handle.FileHandle.FullFileName,
                        defaultDirectory: new FileInfo(handle.FileHandle.FullFileName).DirectoryName,
                        directoryType: UserDirectoryType.Standard).AsQuestion<string>();
                }
                if (string.IsNullOrWhiteSpace(fileToOpenResult.Value.AnswerData))
                {
                    return OperationResult<string>.AsFail("Ingen fil är vald¤".ToTranslatable());
                }
                // Existence is checked while answering, so a missing path fails inside the query.
                if (!System.IO.File.Exists(fileToOpenResult.Value.AnswerData))
                {
                    return OperationResult<string>.AsFail("Filen [ARG0] finns inte¤".ToTranslatable(fileToOpenResult.Value.AnswerData));
                }
                return OperationResult<string>.AsSuccess(fileToOpenResult.Value.AnswerData);
            }).AddCallback(res =>
            {
                if (res.Success)
                {
                    try
                    {
                        // Checked again in the callback. Problems here are shown to the user and
                        // the deferred still completes normally; only exceptions become errors.
                        if (!System.IO.File.Exists(res.Value))
                        {
                            this.messageViewer.Instance.ShowMessage("Filen [ARG0] finns inte¤".ToTranslatable(res.Value));
                        }
                        else if (!this.fileDataTransactionAdapterFactoryService.Instance.TryGetFileInformation(new FileSystemDocumentFile(res.Value)).Success)
                        {
                            this.messageViewer.Instance.ShowMessage("Okänd filtyp, kan inte importera¤".ToTranslatable(res.Value));
                        }
                        else if (handle.FileHandle.IsRealFile)
                        {
                            this.ReplaceInRecentFiles(handle.FileHandle.FullFileName, res.Value);
                        }
                    }
                    catch (Exception e)
                    {
                        deferred.Error(e);
                        return;
                    }
                }
                deferred.Complete(ZenonEmpty.Empty);
            });
        });
        return deferred;
    }

    /// <summary>
    /// Read from the settings service on every call, so a changed setting applies to the next
    /// operation.
    /// </summary>
    protected override PersistenceModeEnum GetPersistenceMode()
        => this.persistenceModeSettingsService.Instance.GetSettings();
}
