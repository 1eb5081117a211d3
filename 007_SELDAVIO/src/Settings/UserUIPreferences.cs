/*
 * Stores two UI preferences, the risk-view measure type and the image size, as serialized values
 * under fixed keys of the settings data service. Each setter reads the stored value first and
 * writes only when the new one differs, so an unchanged value never rewrites the settings. Only a
 * change to the risk-view measure type is passed on to listeners; image-size changes are only
 * stored.
 */
using Seldavio.Services.Settings;

using Seldavio.Toolbox;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;

using System.Collections.Generic;

namespace Seldavio.Settings
{
    [AutoRegister]
    public sealed class UserUIPreferences : IRiskViewUISettings, IImageViewSettings
    {
        private const string RISK_VIEW_MEASURE_KEY = "riskViewMeasureType";
        private const string IMAGE_SETTINGS_KEY = "imageSettings";

        private IC<ISettingsDataService> settingsService;
        private IReadOnlyList<IRiskViewUISettingsChangeListner> riskViewChangeListners;

        public UserUIPreferences(IC<ISettingsDataService> settingsDataService, IC<IRuntimeConfigurationManager> runtimeConfigurationManager, IReadOnlyList<IRiskViewUISettingsChangeListner> riskViewUISettingsChangeListners)
        {
            settingsService = settingsDataService;
            riskViewChangeListners = riskViewUISettingsChangeListners;
        }

        /// <summary>
        /// Always true, so GetRiskViewMeasureType returns the stored value.
        /// </summary>
        public bool DetailedViewAvailable 
        { 
            get 
            {
                return true;
            } 
        }

        public ImageSizeSettingEnum GetImageSizeSetting()
        {
            return settingsService.Instance.GetObject<ImageSizeSettingEnum>(IMAGE_SETTINGS_KEY).GetValueOrDefault(ImageSizeSettingEnum.Medium);
        }

        public void SetImageSizeSetting(ImageSizeSettingEnum value)
        {
            // Uses the same Medium default as the getter, so setting Medium when nothing is stored
            // writes nothing.
            var current = settingsService.Instance.GetObject<ImageSizeSettingEnum>(IMAGE_SETTINGS_KEY).GetValueOrDefault(ImageSizeSettingEnum.Medium);
            if (value != current)
            {
                settingsService.Instance.SetObject(IMAGE_SETTINGS_KEY, value);
            }
        }

        RiskViewMeasureTypeEnum IRiskViewUISettings.GetRiskViewMeasureType()
        {
            if (!DetailedViewAvailable)
            {
                return RiskViewMeasureTypeEnum.TitleOnly;
            }
            return GetStoredValue();
        }

        private RiskViewMeasureTypeEnum GetStoredValue()
        {
            return settingsService.Instance.GetObject<RiskViewMeasureTypeEnum>(RISK_VIEW_MEASURE_KEY).GetValueOrDefault(RiskViewMeasureTypeEnum.TitleOnly);
        }

        void IRiskViewUISettings.SetRiskViewMeasureType(RiskViewMeasureTypeEnum value)
        {
            // Example: with nothing stored, a value of TitleOnly equals the default, so nothing is
            // written and no listener is called.
            var current = GetStoredValue();
            if (value != current)
            {
                settingsService.Instance.SetObject(RISK_VIEW_MEASURE_KEY, value);
                // Listeners are called after the write, in list order, with the new value.
                foreach (var l in riskViewChangeListners)
                {
                    l.RiskViewMeasureTypeChanged(value);
                }
            }
        }
    }
}
