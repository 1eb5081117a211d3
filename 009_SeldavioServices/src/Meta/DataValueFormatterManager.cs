/*
 * Turns a DataValue into display text by asking each registered formatter provider in ascending
 * SortOrder and taking the first successful result. When none succeeds, a local fallback renders
 * strings, null, byte arrays or ToString output, and shortens anything longer than 50 characters.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Services.Meta;

[AutoRegister]
public sealed class DataValueFormatterManager : IDataValueFormatterManager
{
	private IReadOnlyList<IDataValueFormatterProvider> providers;

	public DataValueFormatterManager(IReadOnlyList<IDataValueFormatterProvider> providers)
	{
		this.providers = providers;
	}

	TString IDataValueFormatterManager.FormatValue(DataValue value)
	{
		foreach (var provider in providers.OrderBy(x => x.SortOrder))
		{
			var formatResult = provider.FormatValue(value);
			if (formatResult.Success)
			{
				return formatResult.Value;
			}
		}

		return GetFallback(value);
	}

	private const int MAX_STRING_LENTH = 50;

	private TString GetFallback(DataValue value)
	{
		string s;
		if (value.Type == typeof(string))
		{
			s = value.Value as string ?? string.Empty;
		}
		else if (value == default)
		{
			s = "[null]";
		}
		else if (value.Value is byte[] arr)
		{
			s = $"Data ({arr.Length} bytes)";
		}
		else
		{

			s = value.Value.ToString()!;
		}

		// Example: a 60-character string keeps its first 50 characters plus "...", giving 53
		// characters.
		if (s.Length > MAX_STRING_LENTH)
		{
			s = s.Substring(0, MAX_STRING_LENTH) + "...";
		}
		return s.DontTranslate();
	}

}
