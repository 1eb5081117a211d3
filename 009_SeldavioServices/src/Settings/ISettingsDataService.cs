using Seldavio.Toolbox;

namespace Seldavio.Services.Settings;

public interface ISettingsDataService
{
    ITryResult<string> TryGet(string key);

    OperationResult Set(IReadOnlyList<SettingsDataItem> items);

    OperationResult Clear(IReadOnlyList<string> keys);
}
