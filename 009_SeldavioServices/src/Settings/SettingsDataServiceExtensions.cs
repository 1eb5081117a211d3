using System;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Logging;

namespace Seldavio.Services.Settings
{
    /// <summary>
    /// Extension methods for SettingsDataService
    /// </summary>
	public static class SettingsDataServiceExtensions
	{
		private static readonly ILogger logger = Logger.GetLogger(typeof(SettingsDataServiceExtensions));

        /// <summary>
        /// Gets a value from the settings directly from JSon
        /// </summary>
        /// <typeparam name="T">Type of the data</typeparam>
        /// <param name="settingsDataService"></param>
        /// <param name="key">Key to data</param>
        /// <returns>TryResult of type T</returns>
		public static Toolbox.ITryResult<T> GetObject<T>(this ISettingsDataService settingsDataService, string key)
		{
			var tryGetResult = settingsDataService.TryGet(key);

			if (tryGetResult.Success)
			{
				try
				{
					return Toolbox.TryResult<T>.GetSuccess(Toolbox.Serialization.JSon.FromJson<T>(tryGetResult.Value));
				}
				catch (Exception err)
				{
					logger.Error(err);
				}
			}

			return Toolbox.TryResult<T>.Fail;
		}

        /// <summary>
        /// Gets the data item.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
		public static SettingsDataItem GetDataItem<T>(string key, T value)
		{
			return new SettingsDataItem(key, Toolbox.Serialization.JSon.ToJson<T>(value, Toolbox.Serialization.JsonIndent.Indent));
		}
		
        /// <summary>
        /// Sets the object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="settingsDataService"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
		public static void SetObject<T>(this ISettingsDataService settingsDataService, string key, T value)
		{
			settingsDataService.Set(GetDataItem(key, value).ToSingleElementArray());
		}

        /// <summary>
        /// Sets a string value.
        /// </summary>
        /// <param name="settingsDataService"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
		public static void Set(this ISettingsDataService settingsDataService, string key, string value)
		{
			settingsDataService.Set(new SettingsDataItem(key, value).ToSingleElementArray());
		}
    }
}
