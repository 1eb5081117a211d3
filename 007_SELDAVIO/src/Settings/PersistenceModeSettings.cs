/*
 * Stores the persistence mode as one serialized value under a fixed key of the settings data
 * service and reads it back, returning PersistChangeImmediatly when no stored value is returned.
 */
using Seldavio.Data.Contract;
using Seldavio.Services.Settings;

using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;


namespace Seldavio.Settings
{
    [AutoRegister]
    public sealed class PersistenceModeSettings : IPersistenceModeSettings
    {
        private const string KEY = "PersistenceModeSettings";

        private IC<ISettingsDataService> settingsService;

        public PersistenceModeSettings(IC<ISettingsDataService> settingsDataService)
        {
            settingsService = settingsDataService;
        }

        PersistenceModeEnum IPersistenceModeSettings.GetSettings()
        {
            // Read from the settings service on every call; nothing is cached here.
            return settingsService.Instance.GetObject<PersistenceModeEnum>(KEY).GetValueOrDefault(PersistenceModeEnum.PersistChangeImmediatly); 
        }

        void IPersistenceModeSettings.SaveSettings(PersistenceModeEnum value)
        {
            settingsService.Instance.SetObject(KEY, value);
        }
    }
}
