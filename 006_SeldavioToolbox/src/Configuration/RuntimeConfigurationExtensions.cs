/*
 * Offers typed readers over IRuntimeConfigurationManager.TryGet. Flags count as on only when the
 * key exists and its value parses as true. Dates go through DateTime.TryParse, and a missing or
 * unparsable value yields false or null.
 */
using System;

namespace Seldavio.Toolbox.Configuration;

public static class RuntimeConfigurationExtensions
{
	public const string GUIDE = "GUIDE";

	public static bool AllowMultipleInstances(this IRuntimeConfigurationManager configurationManager)
	{
		return configurationManager.ExistsAndIsTrue("MULTIINSTANCE");
	}

	public static bool ShowGuide(this IRuntimeConfigurationManager configurationManager)
	{
		return configurationManager.ExistsAndIsTrue(GUIDE);
	}

	public static bool ExistsAndIsTrue(this IRuntimeConfigurationManager configurationManager, string key)
	{
		var result = configurationManager.TryGet(key);
		return result.Success && TryParseEx(result.Value, out bool num) && num;
	}

	private static bool TryParseEx(string text, out bool value)
	{
		// A null value becomes an empty string, which fails both parse attempts and gives false.
		text = text?.Trim() ?? string.Empty;
		if (bool.TryParse(text, out value))
		{
			return true;
		}
		// The second attempt strips double quotes, so a value written as "true" with the quotes
		// still counts. bool.TryParse itself ignores letter case.
		text = text.Replace("\"", string.Empty);
		if (bool.TryParse(text?.Trim() ?? string.Empty, out value))
		{
			return true;
		}
		value = false;
		return false;
	}

	public static bool Migration2006To2023ToolsEnabled(this IRuntimeConfigurationManager configurationManager)
	{
		return configurationManager.ExistsAndIsTrue("Migration2006To2023Tools");
	}

	public static DateTime? OverrideDate(this IRuntimeConfigurationManager configurationManager)
	{
		var result = configurationManager.TryGet("OverrideDate");
		if (result.Success && DateTime.TryParse(result.Value, out var result2))
		{
			return result2;
		}
		return null;
	}

	public static bool TryGetValue(this IRuntimeConfigurationManager configurationManager, string key, out string value)
	{
		var result = configurationManager.TryGet(key);
		if (result.Success)
		{
			value = result.Value;
			return true;
		}
		value = null;
		return false;
	}
}
