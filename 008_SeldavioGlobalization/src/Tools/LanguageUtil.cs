/*
 * Scans every .cs file under a root folder, skipping paths that contain \obj\, and collects quoted
 * string literals that contain the TString.SUN character. FindPhrases reads each file line by
 * line, drops any text after "//" and passes the rest to FindQuotesTaggedForTranslation. Each
 * phrase is recorded with the namespace last seen, the file path and a zero-based row, and
 * progress is reported through the feedback object.
 */
using Seldavio.Toolbox.IOC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Seldavio.Globalization.Tools;

public static class LanguageUtil
{
	/// <summary>
	/// Escaped quotes are swapped for this GUID text during scanning so they don't toggle the
	/// in-quote state, then turned back into plain quotes.
	/// </summary>
	private static readonly string QUOTE_IN_QUOTE = new Guid(new byte[]
{
0xFF,0x13,0x50,0x64, 0xAA,0x78, 0xCD,0x47, 0x92,0x40, 0xEC,0xD0, 0xE3,0x9C, 0xE1,0xF5
}).ToString();
	private static readonly string SUN_STRING = new string(Toolbox.TString.SUN, 1);

	public sealed record PhraseInCode(string Phrase, string AssumedNamespace, string FileName, int Row);

	public static IReadOnlyList<PhraseInCode> FindPhrases(string rootPath, IFeedback feedback)
	{
		List<PhraseInCode> phrases = new List<PhraseInCode>();
		string[] subfoldersToSkip = new string[]
		{
@"\obj\",
		}.Select(x => x.ToLower()).ToArray();
		var sw = Stopwatch.StartNew();
		string[] files = Directory.GetFiles(rootPath, "*.cs", SearchOption.AllDirectories)
			.Where(x => !subfoldersToSkip.Any(z => x.ToLower().Contains(z)))
			.ToArray();
		feedback.SetText($"Found {files.Length} files to search");
		int searchProgress = 0;
		int currentCount = 0;
		foreach (string file in files)
		{
			// The percentage uses integer division, so file 3 of 8 reports 37.
			feedback.SetText($"Searching in {file}", 100 * searchProgress / files.Length);
			string[] lines = File.ReadAllLines(file);
			string ns = string.Empty;
			int lineNumber = 0;
			foreach (string line in lines)
			{
				string trimmedLine = line.Trim();
				// Handles both the block and the file-scoped form, for example "namespace A.B;"
				// gives "A.B".
				if (trimmedLine.StartsWith("namespace "))
					ns = trimmedLine
						.Substring("namespace ".Length).Trim()
						.Split(' ')[0]
						.Split('{')[0]
						.Split(';')[0];
				// Only the text before the first "//" is searched, so literals in trailing
				// comments are ignored.
				string[] codes = trimmedLine.Split(new string[] { "//" }, StringSplitOptions.None);
				if (!string.IsNullOrWhiteSpace(codes[0]))
				{
					IReadOnlyList<string> finds = FindQuotesTaggedForTranslation(codes[0]);
					phrases.AddRange(finds.Select(x => new PhraseInCode(x, ns, file, lineNumber)));
				}
				lineNumber++;
			}
			if (phrases.Count > currentCount)
			{
				currentCount = phrases.Count;
				feedback.SetText($"{phrases.Count} phrases found");
			}
			searchProgress++;
		}
		sw.Stop();
		feedback.SetText($"Completed in {Math.Round(sw.Elapsed.TotalSeconds, 1)} seconds. {phrases.Count} phrases found", 100);
		return phrases;
	}


	public static IReadOnlyList<string> FindQuotesTaggedForTranslation(string text)
	{
		text = text.Replace(@"\""", QUOTE_IN_QUOTE);
		List<string> finds = new List<string>();
		List<char> buffer = new List<char>();
		bool inQuotes = false;
		foreach (char c in text)
		{
			if (c == '"')
			{
				if (inQuotes)
				{
					finds.Add(new string(buffer.ToArray()));
					buffer.Clear();
				}
				// Each pair of quotes closes one literal, so the text "A" + "B" yields A and then
				// B.
				inQuotes = !inQuotes;
			}
			else if (inQuotes)
			{
				buffer.Add(c);
			}
		}
		// Only literals containing the marker character are kept, and their escapes are turned
		// back into plain characters.
		return finds
			.Where(x => x.Contains(SUN_STRING))
			.Select(x => x.Replace(QUOTE_IN_QUOTE, "\"").Replace(@"\\", @"\"))
			.ToArray();
	}
}
