/*
 * Serves settings read from config.txt beside the entry assembly as key=value pairs, looked up by
 * case-insensitive key. A background task checks the file every three seconds until
 * ProcessMonitor.HasExit and reloads it when its length or last write time changes. Each completed
 * load replaces all values, or clears them if the file is gone, and raises the generation number
 * that the configuration manager uses to notice changes. Lookups and reloads share the values
 * dictionary under one lock.
 */
using System;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Seldavio.Toolbox.Configuration;

public sealed class FileRuntimeConfigurationProvider : IRuntimeConfigurationProvider
{
	private sealed class FileInfoComparer : EqualityComparerBase<FileInfo>
	{
		protected override bool AreNonNullEqual(FileInfo x, FileInfo y)
		{
			if (x.Length == y.Length)
			{
				return x.LastWriteTime == y.LastWriteTime;
			}
			return false;
		}

		protected override int GetNonNullHashCode(FileInfo obj)
		{
			return obj.Length.GetHashCode() ^ obj.LastWriteTime.GetHashCode();
		}
	}

	private readonly ILogger logger = Logger.GetLogger<FileRuntimeConfigurationProvider>();

	private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// Starts at 1 and grows by one per completed load, including the first load in the
	/// constructor. A load that throws is logged and leaves it unchanged.
	/// </summary>
	private int generation = 1;

	public static readonly FileRuntimeConfigurationProvider Instance = new FileRuntimeConfigurationProvider();

	int IRuntimeConfigurationProvider.SortOrder => 1000;

	int IRuntimeConfigurationProvider.Generation => generation;

	private FileRuntimeConfigurationProvider()
	{
		string filename = Path.Combine(new FileInfo(Assembly.GetEntryAssembly().Location).DirectoryName, "config.txt");
		var comparer = new FileInfoComparer();
		FileInfo fi = (File.Exists(filename) ? new FileInfo(filename) : null);
		void readFile()
		{
			try
			{
				if (File.Exists(filename))
				{
					// Lines are trimmed first. Lines starting with a backslash are skipped, and
					// lines without '=' are dropped.
					string[] lines = (from x in File.ReadAllLines(filename)
									  select x.Trim() into x
									  where !x.StartsWith("\\")
									  where x.Contains("=")
									  select x).ToArray();
					lock (values)
					{
						values.Clear();
						foreach (string line in lines)
						{
							string[] keyAndValue = line.Split(new char[1] { '=' }, StringSplitOptions.None);
							if (keyAndValue.Length > 1 && !string.IsNullOrWhiteSpace(keyAndValue[0]))
							{
								// Only the first '=' splits key from value: "a = b=c" gives key
								// "a" and value "b=c". A line with a blank key, such as "=x", is
								// ignored, and a later duplicate key overwrites an earlier one.
								values[keyAndValue[0].Trim()] = string.Join("=", keyAndValue.Skip(1)).Trim();
							}
						}
					}
				}
				else
				{
					lock (values)
					{
						values.Clear();
					}
				}
				generation++;
			}
			catch (Exception exception)
			{
				logger.Error(exception);
			}
		}
		Task.Run(delegate
		{
			while (!ProcessMonitor.HasExit)
			{
				Thread.Sleep(TimeSpan.FromSeconds(3.0));
				if (!ProcessMonitor.HasExit)
				{
					try
					{
						FileInfo current = (File.Exists(filename) ? new FileInfo(filename) : null);
						// Length and last write time are the only things compared. An edit that
						// keeps both unchanged is not noticed.
						if (!comparer.Equals(current, fi))
						{
							fi = current;
							readFile();
						}
					}
					catch (Exception exception)
					{
						logger.Error(exception);
					}
				}
			}
		});
		// The first load runs synchronously, so values are available as soon as Instance is
		// created. The background task begins polling after three seconds.
		readFile();
	}

	public bool TryGet(string key, out string value)
	{
		lock (values)
		{
			return values.TryGetValue(key, out value);
		}
	}
}
