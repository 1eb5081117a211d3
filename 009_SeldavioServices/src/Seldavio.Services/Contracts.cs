using Seldavio.Toolbox;

namespace Seldavio.Services;

/// <summary>
/// Meta-information about the user.
/// </summary>
public interface IUserMetaService
{
    string GetCurrentUsername();
}

/// <summary>
/// Variables stored per user and host (window positions, last print settings, ...).
/// </summary>
public interface IUserHostVariableService
{
    ITryResult<string> Get(string key);

    void Set(string key, string value);
}
