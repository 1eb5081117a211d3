using System;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.Services
{
	/// <summary>
	/// Extension methods for VariableService
	/// </summary>
	public static class VariableServiceExtensions
	{
		private static readonly ILogger logger = Logger.GetLogger(typeof(VariableServiceExtensions));

		/// <summary>
		/// Gets an object variable from the vaiable service
		/// </summary>
		/// <typeparam name="T">Type of the object</typeparam>
		/// <param name="variableService">this</param>
		/// <param name="key">Key to object</param>
		/// <param name="defaultValue">Value to be returned if key not set</param>
		/// <returns>Object of type T</returns>
		public static T GetObjectOrDefault<T>(this IUserHostVariableService variableService, string key, Func<T> defaultValue)
		{
			var tryGetResult = variableService.Get(key);

			if (tryGetResult.Success)
			{
				// A stored value that doesn't deserialize to T is logged and treated like a
				// missing key, so the caller gets the default instead of an exception.
				try
				{
					return JSon.FromJson<T>(tryGetResult.Value);
				}
				catch (Exception err)
				{
					logger.Error(err);
				}
			}

			// A null factory yields default(T), e.g. null for reference types and 0 for int. The
			// factory runs only when no stored value was returned.
			return defaultValue == null ? default(T) : defaultValue();
		}

		/// <summary>
		/// Sets and object variable in the variable service
		/// </summary>
		/// <typeparam name="T">Type of the object</typeparam>
		/// <param name="variableService">this</param>
		/// <param name="key">Key to object</param>
		/// <param name="value">Object to be stored</param>
		public static void SetObject<T>(this IUserHostVariableService variableService, string key, T value)
		{
			// Stored as JSON so GetObjectOrDefault can read it back with the same T.
			variableService.Set(key, JSon.ToJson(value));
		}
	}
}
