namespace Seldavio.Toolbox.Configuration;

public interface IRuntimeConfigurationManager
{
	ITryResult<string> TryGet(string key);
	void RegisterAndSet(IRuntimeConfigurationAction action);
	void Unregister(IRuntimeConfigurationAction action);
}

public interface IRuntimeConfigurationAction
{
	string Key { get; }
	void Set(ITryResult<string> value);
}

public interface IRuntimeConfigurationProvider
{
	int SortOrder { get; }
	int Generation { get; }
	bool TryGet(string key, out string value);
}
