/*
 * Formats enum T values for the formatter manager: a held T is named by the subclass's GetName, a
 * value typed T but holding no T gives empty text, and anything else fails.
 */
using System;
using Seldavio.Toolbox;

namespace Seldavio.Services.Meta;
public abstract class EnumDataValueFormatterProviderBase<T> : IDataValueFormatterProvider where T : Enum
{

	int IDataValueFormatterProvider.SortOrder => 0;

	protected abstract TString GetName(T value);

	ITryResult<TString> IDataValueFormatterProvider.FormatValue(DataValue value)
	{
		if(value.Value is T t)
		{
			return TryResult<TString>.GetSuccess(GetName(t));
		}
		if (value.Type == typeof(T))
		{
			return TryResult<TString>.GetSuccess(TString.Empty);
		}
		return TryResult<TString>.Fail;
	}
}
