using System;
using System.IO;
using System.Threading;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Toolbox.FileSystem
{
	public static class FileStreamFactory
	{
		private static readonly ILogger logger = Logger.GetLogger(typeof(FileStreamFactory));


		[FixLater("verify constant values below")]
		private static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(10);
		private static readonly TimeSpan LOG_TIMEOUT = TimeSpan.FromSeconds(1);
		private static readonly TimeSpan WAIT_SLEEP = TimeSpan.FromMilliseconds(100);

		// FileMode.CreateNew leads to an exception anyway
		public static FileStream Open(string filename, FileMode mode, FileAccess access, FileShare share)
		{
			// Creating modes open directly without retry; any other mode fails at once instead of
			// waiting out the timeout.
			if (!File.Exists(filename))
			{
				switch (mode)
				{
					case FileMode.Create:
					case FileMode.OpenOrCreate:
					case FileMode.CreateNew:
					case FileMode.Append:
						return new FileStream(filename, mode, access, share);
					default:
						throw new FileNotFoundException("File does not exist: " + filename);
				}
			}

			// Earlier, we have observed the behavior of concurrent opening of files: One thread write while another read it (i.e. share read/write).
			// The effect we observed is that the open succeeds but the operation on the file IO is blocked.
			// To fix this we set a timeout: The thread will attempt to open, catching exception from the stream. If it times out it will throw IO exception

			DateTime startTime = DateTime.Now;
			// Retries for up to TIMEOUT, sleeping WAIT_SLEEP between tries; an open slower than
			// LOG_TIMEOUT succeeds but is logged as a warning.
			DateTime endTime = DateTime.Now.Add(TIMEOUT);

			while (true)
			{
				try
				{
					var result = new FileStream(filename, mode, access, share);
					DateTime end = DateTime.Now;
					TimeSpan duration = end.Subtract(startTime);
					if (duration > LOG_TIMEOUT)
					{
						logger.Warning($"'{filename}' took a long time to open: {duration.TotalSeconds} s.");
					}

					return result;
				}
				catch (IOException e)
				{
					// Only IOException is retried; once the deadline has passed the last one is
					// rethrown. Any other exception propagates on the first try.
					if (DateTime.Now > endTime)
					{
						logger.Error($"File '{filename}' cannot be opened for {DateTime.Now.Subtract(startTime).TotalSeconds} s.", e);
						throw;
					}
				}
				catch
				{
					throw;
				}

				Thread.Sleep(WAIT_SLEEP);
			}
		}
	}
}
