/*
 * Holds a configuration key and a callback so the configuration manager can push that key's lookup
 * result, whether success or failure, to the callback.
 */
namespace Seldavio.Toolbox.Configuration;

public sealed class RuntimeConfigurationAction : IRuntimeConfigurationAction
{
	private readonly System.Action<ITryResult<string>> action;

	public string Key { get; }

	public RuntimeConfigurationAction(string key, System.Action<ITryResult<string>> action)
	{
		this.action = action;
		Key = key;
	}

	public void Set(ITryResult<string> value)
	{
		action(value);
	}
}
