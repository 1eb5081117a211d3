using System;
using System.IO;
using System.Linq;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Threads;
using System.Collections.Generic;

namespace Seldavio.Toolbox
{
	public static class FileSystemUtil
	{
		/// <summary>
		/// Creates (if it doesnt already exist) two subdirectories with <paramref name="folder"/> and <paramref name="nextFolder"/>
		/// respectively.
		/// </summary>
		/// <param name="folder">
		/// Folder to create.
		/// </param>
		/// <param name="nextFolder">
		/// A folder in the future subfolder relationship that must be possible to create.
		/// </param>
		public static string BuildFolderPath(string folder, string nextFolder)
		{
			return BuildFolderPath(new[] { folder, nextFolder });
		}

		/// <summary>
		/// Creates (if they dont already exist) as many new directories as <paramref name="parts"/> and returns a valid path.
		/// </summary>
		/// <param name="parts">
		/// Each part of the path should be represented by a <see cref="string"/> element.
		/// </param>
		public static string BuildFolderPath(IReadOnlyList<string> parts)
		{
			// Path up to and including part index, e.g. parts {"a","b","c"} with index 1 gives "a"
			// combined with "b".
			string GetFolderName(int index)
			{
				return Path.Combine(parts.Take(index + 1).ToArray());
			}

			// Rejected before the loop so that no directory is created when there are no parts.
			if (parts.IsNullOrEmpty())
			{
				throw new Exception("Parameter parts cannot be empty");
			}

			// Prefixes are visited shortest first, so each parent exists before its child is
			// checked.
			for (int i = 0; i < parts.Count; i++)
			{
				string name = GetFolderName(i);
				if (!Directory.Exists(name))
				{
					Directory.CreateDirectory(name);
				}
			}

			// Same path as the last prefix built in the loop, i.e. the deepest folder created.
			return Path.Combine(parts.ToArray());
		}

		/// <summary>
		/// Checks whether a specific directory exists or not and returns an effect based on whether it exists or not.
		/// </summary>
		/// <param name="directory">
		/// The directory to check for existence.
		/// </param>
		/// <param name="timeout">
		/// The timeout for the check.
		/// </param>
		/// <remarks>
		/// This is only appropriate for situations where the directory existence must be checked against a server domain
		/// that might be inaccessible due to a temporary network disconnect, or in the chance that it is no longer mapped. 
		/// </remarks>
		public static bool CheckDirectoryExists(string directory, TimeSpan timeout)
		{
			// True only when the check finishes within the timeout and finds the directory. A
			// timed-out check returns false, the same as a missing directory.
			var result = Async.DoWithTimeout(() => Directory.Exists(directory), timeout);
			return result.Success && result.Value;
		}

		/// <summary>
		/// Checks whether a specific file exists or not and returns an effect based on whether it exists or not.
		/// </summary>
		/// <param name="file">
		/// The file to check for existence.
		/// </param>
		/// <param name="timeout">
		/// The timeout for the check.
		/// </param>
		/// <remarks>
		/// This is only appropriate for situations where the directory existence must be checked against a server domain
		/// that might be inaccessable due to a temporary network disconnect, or in the chance that it is no longer mapped. 
		/// </remarks>
		public static bool CheckFileExists(string file, TimeSpan timeout)
		{
			// As with directories, a timeout gives false, so callers cannot tell a missing file
			// from an unreachable one.
			var result = Async.DoWithTimeout(() => File.Exists(file), timeout);
			return result.Success && result.Value;
		}
	}
}
