using System;

namespace Seldavio.Toolbox
{
	/// <summary>
	/// A record, so two results with equal Success and Value compare equal.
	/// </summary>
	public sealed record TryResult<T>(bool Success, T Value) : ITryResult<T>
	{
		/// <summary>
		/// One shared failure instance whose Value is default(T).
		/// </summary>
		public static readonly ITryResult<T> Fail = new TryResult<T>(false, default(T));

		public static ITryResult<T> GetSuccess(T value)
		{
			return new TryResult<T>(true, value);
		}
	}

	public static class TryResultExtensions
	{
		/// <summary>
		/// Gets result value if successful or default value.
		/// </summary>
		/// <param name="result">
		/// <see cref="ITryResult{TType}"/> instance to get <see cref="ITryResult{TType}.Value"/> from.
		/// </param>
		/// <param name="factory">
		/// Factory used to create default value in case <paramref name="result"/> was unsuccessfull.
		/// </param>
		/// <remarks>
		/// Note: factory is only invoked if needed. defaultValue overload is prefered for better perf. if possible,
		/// however there are cases where defaultvalue can not be created without incurring significant overhead,
		/// and hence this overload is favorable.
		/// </remarks>
		public static T GetValueOrDefault<T>(this ITryResult<T> result, Func<T> factory)
		{
			// The factory is called only on failure; on success it is never touched.
			if (!result.Success)
			{
				return factory();
			}

			// Returned whenever Success is true, even if Value is null.
			return result.Value;
		}

		/// <summary>
		/// Gets result value if successful or default value.
		/// </summary>
		/// <param name="result">
		/// <see cref="ITryResult{TType}"/> instance to get <see cref="ITryResult{TType}.Value"/> from.
		/// </param>
		/// <param name="defaultValue">
		/// Default value to return in case <paramref name="result"/> was unsuccessfull.
		/// </param>
		public static T GetValueOrDefault<T>(this ITryResult<T> result, T defaultValue)
		{
			// defaultValue is evaluated by the caller even when the result succeeds.
			if (!result.Success)
			{
				return defaultValue;
			}

			return result.Value;
		}

		/// <summary>
		/// Gets result value if successful or the default of <typeparamref name="T"/>.
		/// </summary>
		public static T GetValueOrDefault<T>(this ITryResult<T> result) => result.GetValueOrDefault(default(T)!);
	}
}
