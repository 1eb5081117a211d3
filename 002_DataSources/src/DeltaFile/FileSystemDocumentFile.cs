/*
 * Exposes a file on disk through IDocumentFile, known only by its full file name. Name, Length and
 * DirectoryName build a fresh FileInfo on each access, so they reflect the disk at the time of the
 * call. GetStream opens the file through FileStreamFactory and hands it back wrapped in
 * StreamWrapper, which forwards each IStream member to that FileStream. GetStatus reports Online
 * or Offline after timed existence checks on the folder and the file.
 */
namespace Seldavio.Data.DeltaFile
{
    using System;
    using System.IO;

    using Seldavio.Data.Contract;
    using Seldavio.Toolbox;
    using Seldavio.Toolbox.FileSystem;

    public sealed class FileSystemDocumentFile : IDocumentFile
    {
        string fullFileName;
        public FileSystemDocumentFile(string fullFileName)
        {
            this.fullFileName = fullFileName;
        }

        public string FullFileName => this.fullFileName;
        string IDocumentFile.Name => new FileInfo(this.fullFileName).Name;
        /// <summary>
        /// FileInfo.Length throws if the file does not exist, so check Exists first.
        /// </summary>
        long IDocumentFile.Length => new FileInfo(this.fullFileName).Length;

        string IDocumentFile.DirectoryName => new FileInfo(this.fullFileName).DirectoryName;

        IStream IDocumentFile.GetStream(AccessTypeEnum accessType, FileMode fileMode, FileShare fileShare)
        {
            // Any access type other than ReadOnly opens the file for both reading and writing.
            return new StreamWrapper(FileStreamFactory.Open(this.fullFileName, fileMode, accessType == AccessTypeEnum.ReadOnly ? FileAccess.Read : FileAccess.ReadWrite, fileShare));
        }

        /// <summary>
        /// Checks without a timeout, unlike GetStatus.
        /// </summary>
        bool IDocumentFile.Exists => File.Exists(fullFileName);

        bool IDocumentFile.IsRealFile => true;

        AdapterStatusInformation IDocumentFile.GetStatus(TimeSpan checkFileExistTimeout)
        {
            var fileInfo = new FileInfo(this.fullFileName);
            // The directory is checked before the file, so an unreachable folder is reported as
            // such rather than as a missing file; each check gets the caller's timeout.
            if (FileSystemUtil.CheckDirectoryExists(fileInfo.DirectoryName, checkFileExistTimeout))
            {
                if (FileSystemUtil.CheckFileExists(this.fullFileName, checkFileExistTimeout))
                {
                    return new AdapterStatusInformation(DataTransactionAdapterStatus.Online, TString.Empty, true);
                }
                else
                {
                    // Only this branch passes false as the last argument; the message carries the
                    // full file name.
                    return new AdapterStatusInformation(DataTransactionAdapterStatus.Offline, "Filen hittades inte [ARG0]¤".ToTranslatable(this.fullFileName), false);
                }
            }
            else
            {
                return new AdapterStatusInformation(DataTransactionAdapterStatus.Offline, "Kan inte nå data-mappen¤".ToTranslatable(new FileInfo(this.fullFileName).DirectoryName), true);
            }
        }

        /// <summary>
        /// Holds the FileStream it is given; Close and Dispose act on that same stream.
        /// </summary>
        private sealed class StreamWrapper : IStream
        {
            private FileStream fileStream;
            public StreamWrapper(FileStream fileStream)
            {
                this.fileStream = fileStream;
            }

            long IStream.Position { get => fileStream.Position; set => fileStream.Position = value; }
            long IStream.Length => fileStream.Length;

            int IStream.ReadByte()
            {
                return fileStream.ReadByte();
            }

            void IStream.Close()
            {
                fileStream.Close();
            }

            void IStream.CopyTo(Stream destination)
            {
                fileStream.CopyTo(destination);
            }

            void IDisposable.Dispose()
            {
                fileStream.Dispose();
            }

            void IStream.Flush()
            {
                fileStream.Flush();
            }

            int IStream.Read(byte[] array, int offset, int count)
            {
                return fileStream.Read(array, offset, count);
            }

            long IStream.Seek(long offset, SeekOrigin origin)
            {
                return fileStream.Seek(offset, origin);
            }

            void IStream.SetLength(long value)
            {
                fileStream.SetLength(value);
            }

            void IStream.Write(byte[] array, int offset, int count)
            {
                fileStream.Write(array, offset, count);
            }
        }
    }
}
