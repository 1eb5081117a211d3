/*
 * Opens a document from a byte array entirely in memory, with no files on disk and no user
 * interaction. The constructor builds a private object container from explicit registrations,
 * using no-op or in-memory implementations for work scheduling, queues, caching, configuration and
 * dispatch. It then runs every IStartup in order and keeps the resolved IDocumentReader.
 * ReadDocument wraps the bytes in a BinDocumentFile, opens it read-only, and hands back a result
 * that owns that file. BinDocumentFile gives out stream wrappers that share one MemoryStream, and
 * each wrapper keeps its own position under a lock on that stream.
 */
namespace Seldavio.Document.Model.FileFormat.C4_I397
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Seldavio.Data.Contract;
    using Seldavio.Data.DeltaFile;
    using Seldavio.Data.DeltaFile.Container;
    using Seldavio.Data.Meta;
    using Seldavio.Document.Model;
    using Seldavio.Document.Model.SeldavioDocument;
    using Seldavio.Document.Model.DataMigration;
    using Seldavio.Document.Model.EU2023;
    using Seldavio.Document.Model.MD2006;
    using Seldavio.Document.Model.Schema;
    using Seldavio.Globalization.Translations;
    using Seldavio.Services;
    using Seldavio.Services.FileSystem;
    using Seldavio.Services.Meta;
    using Seldavio.Toolbox;
    using Seldavio.Toolbox.Binary;
    using Seldavio.Toolbox.Collections;
    using Seldavio.Toolbox.Configuration;
    using Seldavio.Toolbox.IOC;
    using Seldavio.Toolbox.Threads;

    public class StandAloneDocumentReader
    {
        public StandAloneDocumentReader()
        {
            var o = new ObjectContainer();
            o.Register<DocumentReader>();
            o.Register<NoopWorkManager>();
            o.Register<NoopQueueService>();
            o.Register<FileDataTransactionAdapterFactory>();
            o.Register<NoopUserMetaService>();
            o.Register<SameThreadDispatcher>();
            o.Register<InMemoryBinaryCache>();
            o.Register<RiskItemsSchemaManager>();
            o.Register<EU2023SchemaProvider>();
            o.Register<MD2006RiskItemsSchema>();
            o.Register<Seldavio.Globalization.TranslatorManager>();
            o.Register<TranslationPhraseProviderFromResource>();
            o.Register<RiskItemCollectionFactory>();
            o.Register<NoopRuntimeConfiguration>();
            o.Register<DataMetaResolverManager>();
            o.Register<DataValueFormatterManager>();
            o.Register<Seldavio.Data.DeltaFile.Migrations.ContentDataMigrationManager>();
            o.Register<RiskItemTypeManager>();
            o.Register<DefaultRiskItemTypes>();

            // Registers each type in the assembly containing
            // V001_ChangePropertyNameGenerateDeclarationMigration that can be assigned to
            // IContentDataMigrationStep, so those steps need not be listed here by name.
            foreach (var type in typeof(V001_ChangePropertyNameGenerateDeclarationMigration).Assembly.GetTypes())
            {
                if (typeof(Seldavio.Data.DeltaFile.Migrations.IContentDataMigrationStep).IsAssignableFrom(type))
                {
                    o.Register(type);
                }
            }

            // The returned services are discarded; this call is made before the startup pass
            // below.
            o.GetAllServices();
            // Startups run in ascending StartupOrder, and OrderBy keeps registration order for
            // ties. EnsureList materialises the sorted sequence before any Start call runs.
            foreach (var startup in o.GetAll<IStartup>()
                                    .OrderBy(x => x.StartupOrder)
                                    .EnsureList())
            {
                startup.Start();
            }

            // Resolved only after all startups have run.
            this.Reader = o.Get<IDocumentReader>();
        }

        public IDocumentReader Reader { get; }

        /// <summary>
        /// On success the caller owns the returned result and must dispose it through IDisposable
        /// to release the in-memory file. On a failed open or an exception, the file is disposed
        /// here and only a failure message comes back. sourceName is used both as the file name and
        /// as the handle name.
        /// </summary>
        public OperationResult<IDocumentReaderResult> ReadDocument(byte[] source, string sourceName)
        {
            // Built before the try block, so a null source throws to the caller instead of
            // becoming a failed result.
            var file = new BinDocumentFile(sourceName, source);
            var documentHandle = new DocumentHandle(sourceName, file);
            try
            {
                // Opened read-only with an empty answer collection.
                var result = this.Reader.Open(documentHandle, AccessTypeEnum.ReadOnly, new AnswerCollection(Seldavio.Toolbox.Collections.EmptyList<Answer>.Value, true));
                if (!result)
                {
                    file.Dispose();
                    // Re-types the failure without changing its content.
                    return result.As<IDocumentReaderResult>();
                }

                // The file is not disposed on this path because the result takes ownership of it.
                return new DocumentReaderResult(result.Value, file).AsSuccess<IDocumentReaderResult>();
            }
            catch (Exception ex)
            {
                file.Dispose();
                return ex.Message.AsFail<IDocumentReaderResult>();
            }
        }

        private sealed class ObjectContainer : ObjectContainerBase
        {
            public ObjectContainer()
                : base(false, Array.Empty<System.Reflection.Assembly>())
            {
            }
        }

        /// <summary>
        /// Exposes the opened content's document and its ImmutableDataManager. Disposing it
        /// releases the BinDocumentFile, which also disposes any attached import file. Dispose is
        /// implemented explicitly, so callers must cast the result to IDisposable.
        /// </summary>
        private sealed class DocumentReaderResult : IDocumentReaderResult, IDisposable
        {
            private IEditorContent editorContent;
            private BinDocumentFile binDocumentFile;

            public DocumentReaderResult(IEditorContent editorContent, BinDocumentFile binDocumentFile)
            {
                this.editorContent = editorContent;
                this.binDocumentFile = binDocumentFile;
            }

            ISeldavioDocument IDocumentReaderResult.Document => this.editorContent.Document;

            IImmutableDataReaderSource IDocumentReaderResult.ImmutableDataReader => this.editorContent.ImmutableDataManager;

            void IDisposable.Dispose()
            {
                this.binDocumentFile.Dispose();
            }
        }

        /// <summary>
        /// Adapts the base reader for use without a UI or disk: no recent-file tracking, import
        /// targets kept in memory, and Memory persistence mode.
        /// </summary>
        private sealed class DocumentReader : DocumentReaderBase
        {
            public DocumentReader(
                IC<IFileDataTransctionAdapterFactory> dataAdapterFactory,
                IC<IWorkManager> workmanager,
                IC<IDispatcher> dispatcher,
                IC<IBinaryCache> binarycache,
                IC<IRiskItemsSchemaManager> schemaManager,
                IC<IRiskItemCollectionFactory> riskItemCollectionFactory,
                IC<IDataMetaResolverManager> dataMetaResolverManager)
                : base(dataAdapterFactory, workmanager, dispatcher, binarycache, schemaManager, riskItemCollectionFactory, dataMetaResolverManager)
            {
            }

            protected override void AddToRecentFiles(IDocumentFile documentFile)
            {
            }

            /// <summary>
            /// For a BinDocumentFile named "a.bin", creates an empty file named "Import from a.bin"
            /// and attaches it to the source, so disposing the source also disposes the import
            /// target. Any other file type, or null, gives a failure naming that type or "[null]".
            /// </summary>
            protected override OperationResult<IDocumentFile> GetImportTargetFile(IDocumentFile sourceFile, IAnswerCollection answers)
            {
                if (sourceFile is BinDocumentFile localFile)
                {
                    var importFile = new BinDocumentFile("Import from " + sourceFile.Name, Array.Empty<byte>());
                    localFile.ImportFile = importFile;
                    return importFile.AsSuccess<IDocumentFile>();
                }

                return $"Unable to cast {sourceFile?.GetType().FullName ?? "[null]"} to {typeof(BinDocumentFile).FullName}".AsFail<IDocumentFile>();
            }

            protected override PersistenceModeEnum GetPersistenceMode()
            {
                return PersistenceModeEnum.Memory;
            }
        }

        /// <summary>
        /// Holds a document's bytes in a private MemoryStream and reports itself as existing,
        /// online and not a real file.
        /// </summary>
        private sealed class BinDocumentFile : IDocumentFile, IDisposable
        {
            private readonly string name;
            private readonly MemoryStream memoryStream;

            public BinDocumentFile(string name, byte[] source)
            {
                this.name = name;
                this.memoryStream = new MemoryStream();

                // Copies the bytes, leaving the stream's own position at the end. Wrappers do not
                // depend on that position because each sets it before every operation.
                this.memoryStream.Write(source, 0, source.Length);
            }

            public BinDocumentFile? ImportFile { get; set; }

            string IDocumentFile.FullFileName => this.name;

            string IDocumentFile.Name => this.name;

            /// <summary>
            /// Returns the same name as Name and FullFileName.
            /// </summary>
            string IDocumentFile.DirectoryName => this.name;

            bool IDocumentFile.Exists => true;

            long IDocumentFile.Length => this.memoryStream.Length;

            bool IDocumentFile.IsRealFile => false;

            /// <summary>
            /// Disposes the stream first, then the import target if one is attached.
            /// </summary>
            public void Dispose()
            {
                this.memoryStream.Dispose();
                this.ImportFile?.Dispose();
            }

            /// <summary>
            /// Always reports Online, whatever timeout is passed.
            /// </summary>
            AdapterStatusInformation IDocumentFile.GetStatus(TimeSpan checkFileExistTimeout)
            {
                return new AdapterStatusInformation(DataTransactionAdapterStatus.Online, TString.Empty, true);
            }

            /// <summary>
            /// Access type, mode and share are ignored. Each call returns a new wrapper at position
            /// 0 over the same stream, so bytes written through one wrapper can be read through
            /// another.
            /// </summary>
            IStream IDocumentFile.GetStream(AccessTypeEnum accessType, FileMode fileMode, FileShare fileShare)
            {
                return new MemoryStreamWrapper(this.memoryStream);
            }

            /// <summary>
            /// Lets several callers use one MemoryStream with independent positions. Each operation
            /// locks the stream, moves it to this wrapper's position, performs the operation, and
            /// saves the new position. For example, if wrapper A reads 10 bytes it moves to
            /// position 10, while wrapper B stays at 0.
            /// </summary>
            private sealed class MemoryStreamWrapper : IStream, IDisposable
            {
                private MemoryStream memoryStream;
                private long position;

                public MemoryStreamWrapper(MemoryStream memoryStream)
                {
                    this.memoryStream = memoryStream;
                }

                /// <summary>
                /// Only the setter takes the lock.
                /// </summary>
                long IStream.Position { get => this.position; set { lock (this.memoryStream) { this.position = value; } } }

                long IStream.Length => this.memoryStream.Length;

                /// <summary>
                /// Does nothing, so the shared stream stays open until the owning BinDocumentFile
                /// is disposed.
                /// </summary>
                void IStream.Close()
                {
                }

                void IStream.CopyTo(Stream destination)
                {
                    lock (this.memoryStream)
                    {
                        this.memoryStream.Position = this.position;
                        this.memoryStream.CopyTo(destination);
                        this.position = this.memoryStream.Position;
                    }
                }

                /// <summary>
                /// Does nothing, for the same reason as Close.
                /// </summary>
                void IDisposable.Dispose()
                {
                }

                void IStream.Flush()
                {
                    lock (this.memoryStream)
                    {
                        this.memoryStream.Flush();
                    }
                }

                int IStream.Read(byte[] array, int offset, int count)
                {
                    lock (this.memoryStream)
                    {
                        this.memoryStream.Position = this.position;
                        var result = this.memoryStream.Read(array, offset, count);
                        this.position = this.memoryStream.Position;
                        return result;
                    }
                }

                int IStream.ReadByte()
                {
                    lock (this.memoryStream)
                    {
                        this.memoryStream.Position = this.position;
                        var result = this.memoryStream.ReadByte();
                        this.position = this.memoryStream.Position;
                        return result;
                    }
                }

                long IStream.Seek(long offset, SeekOrigin origin)
                {
                    lock (this.memoryStream)
                    {
                        this.memoryStream.Position = this.position;
                        var result = this.memoryStream.Seek(offset, origin);
                        this.position = this.memoryStream.Position;
                        return result;
                    }
                }

                /// <summary>
                /// This wrapper's position is not applied before SetLength. Afterwards the wrapper
                /// takes the shared stream's current position, which MemoryStream lowers to the new
                /// length when the position exceeds it.
                /// </summary>
                void IStream.SetLength(long value)
                {
                    lock (this.memoryStream)
                    {
                        this.memoryStream.SetLength(value);
                        this.position = this.memoryStream.Position;
                    }
                }

                /// <summary>
                /// Writes at this wrapper's position and advances it by count. Writing past the end
                /// extends the shared stream for every wrapper.
                /// </summary>
                void IStream.Write(byte[] array, int offset, int count)
                {
                    lock (this.memoryStream)
                    {
                        this.memoryStream.Position = this.position;
                        this.memoryStream.Write(array, offset, count);
                        this.memoryStream.Flush();
                        this.position = this.memoryStream.Position;
                    }
                }
            }
        }

        /// <summary>
        /// Accepted work is discarded and never run.
        /// </summary>
        private sealed class NoopWorkManager : IWorkManager
        {
            void IWorkManager.Add(IWork work)
            {
            }
        }

        /// <summary>
        /// Returns a fixed name for every caller.
        /// </summary>
        private sealed class NoopUserMetaService : IUserMetaService
        {
            string IUserMetaService.GetCurrentUsername()
            {
                return "SELDAVIO Server";
            }
        }

        /// <summary>
        /// Runs the action synchronously on the calling thread before returning.
        /// </summary>
        private sealed class SameThreadDispatcher : IDispatcher
        {
            void IDispatcher.Invoke(Action action)
            {
                action();
            }
        }

        /// <summary>
        /// Keeps byte arrays in a dictionary under a lock. Set overwrites any existing key, and Get
        /// fails for a missing key. The stored arrays are the same ones passed in, so later changes
        /// to them show through Get.
        /// </summary>
        private sealed class InMemoryBinaryCache : IBinaryCache
        {
            private readonly Dictionary<string, byte[]> values = new Dictionary<string, byte[]>();

            void IBinaryCache.Delete(string key)
            {
                lock (this.values)
                {
                    this.values.TryRemove(key);
                }
            }

            ITryResult<byte[]> IBinaryCache.Get(string key)
            {
                lock (this.values)
                {
                    if (this.values.TryGetValue(key, out var result))
                    {
                        return TryResult<byte[]>.GetSuccess(result);
                    }
                }

                return TryResult<byte[]>.Fail;
            }

            void IBinaryCache.Set(string key, byte[] value)
            {
                lock (this.values)
                {
                    this.values[key] = value;
                }
            }
        }

        /// <summary>
        /// Holds no settings: TryGet always fails, and registering or unregistering an action does
        /// nothing.
        /// </summary>
        private sealed class NoopRuntimeConfiguration : IRuntimeConfigurationManager
        {
            void IRuntimeConfigurationManager.RegisterAndSet(IRuntimeConfigurationAction action)
            {
            }

            ITryResult<string> IRuntimeConfigurationManager.TryGet(string key)
            {
                return TryResult<string>.Fail;
            }

            void IRuntimeConfigurationManager.Unregister(IRuntimeConfigurationAction action)
            {
            }
        }

        /// <summary>
        /// GetQueue returns a new in-memory queue on every call and ignores the file and buffer
        /// time; DumpQueueToDisk does nothing.
        /// </summary>
        private sealed class NoopQueueService : IQueueService
        {
            void IQueueService.DumpQueueToDisk<T>(IQueue<T> queue, IDocumentFile streamHandle)
            {
            }

            IQueue<T> IQueueService.GetQueue<T>(AccessTypeEnum requestedAccess, IDocumentFile streamHandle, TimeSpan memoryBuffertTime)
            {
                return new Seldavio.Toolbox.Collections.InMemoryQueue<T>();
            }
        }
    }
}
