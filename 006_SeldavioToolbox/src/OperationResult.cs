using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Toolbox
{
	public sealed class OperationResult<T> : OperationResult, IOperationResultWithValue, ITryResult<T>
	{
		private T _value;
		public OperationResult(ResultTypeEnum result, Question question, TString message, T value) : base(result, question, message)
		{
			_value = value;
			Value = _value;
		}
		public T Value { get; }


		public static OperationResult<T> GetFail(TString message = null)
		{
			// A null message becomes TString.Empty, and Value is default(T).
			return new OperationResult<T>(ResultTypeEnum.Fail, Question.Empty, message ?? TString.Empty, default(T));
		}

		public static OperationResult<T> AsFail(TString message) => message.AsFail<T>();

		public static OperationResult<T> AsSuccess(T value) => value.AsSuccess();

		/// <summary>True when the operation succeeded (callers read it on the result itself).</summary>
		public new bool Success => this.IsSuccess();

		/// <summary>
		/// Lets As&lt;T&gt; read the value without knowing T.
		/// </summary>
		object IOperationResultWithValue.GetValue() => this._value;
	}

	public class OperationResult
	{
		public OperationResult(ResultTypeEnum result, Question question, TString message)
		{
			this.Result = result;
			this.Question = question;
			this.Message = message;
		}

		/// <summary>
		/// One shared instance for every untyped success. It carries no value, so As&lt;T&gt; on it
		/// throws.
		/// </summary>
		public static readonly OperationResult Success = new OperationResult(ResultTypeEnum.Success, Question.Empty, TString.Empty);

		public static OperationResult GetFail(TString message = null)
		{
			return new OperationResult(ResultTypeEnum.Fail, Question.Empty, message ?? TString.Empty);
		}

		public static OperationResult<T> AsFail<T>(TString message) => message.AsFail<T>();

		/// <summary>
		/// Indicates whether the operation was a success.
		/// </summary>
		public static implicit operator bool(OperationResult res)
		{
			// A null result converts to false rather than throwing. Question results are false
			// too.
			return res.IsSuccess();
		}

		public ResultTypeEnum Result { get; }

		public Question Question { get; }

		public TString Message { get; }
	}

	public static class OperationResultExtensions
	{
		#region Generics

		#region Try get value

		public static ITryResult<TValue> TryGetResult<TKey, TValue>(this IReadOnlyDictionary<TKey,TValue> dictionary,TKey key)
		{
			if (dictionary.TryGetValue(key, out var result))
			{
				return new TryResult<TValue>(true, result);
			}
			else
			{
				// A missing key returns the shared TryResult.Fail instance.
				return TryResult<TValue>.Fail;
			}
		}

		#endregion

		public static bool IsSuccess(this OperationResult value)
		{
			// Only Success counts; Fail, Question and null all give false.
			return value != null && value.Result == ResultTypeEnum.Success;
		}

		#region AsSomething

		/// <summary>
		/// Marks an object as a success operation result.
		/// </summary>
		/// <typeparam name="T">
		/// The type of the object,
		/// </typeparam>
		/// <param name="value">
		/// The object to mark as a success operation result.
		/// </param>
		public static OperationResult<T> AsSuccess<T>(this T value)
		{
			return new OperationResult<T>(ResultTypeEnum.Success, Question.Empty, TString.Empty, value);
		}

		public static OperationResult<T> AsQuestion<T>(this Question question)
		{
			return new OperationResult<T>(ResultTypeEnum.Question, question, TString.Empty, default(T));
		}

		public static OperationResult AsQuestion(this Question question)
		{
			return new OperationResult(ResultTypeEnum.Question, question, TString.Empty);
		}

		public static OperationResult AsFail(this TString stringID)
		{
			return new OperationResult(ResultTypeEnum.Fail, Question.Empty, stringID);
		}

		public static OperationResult<T> AsFail<T>(this TString stringID)
		{
			return new OperationResult<T>(ResultTypeEnum.Fail, Question.Empty, stringID, default(T));
		}

		/// <summary>
		/// Marks a string value as failure operation result.
		/// </summary>
		/// <typeparam name="T">
		/// The expected type of the value.
		/// </typeparam>
		/// <param name="failmessage">
		/// The failure message to mark as a failure operation result.
		/// </param>
		/// <returns>
		/// A failure Operation result.
		/// </returns>
		/// <example>
		/// <code>
		/// public OperationResult<int> Add(int valueA, int valueB)
		/// {
		///     OperationResult<int> result;
		///     if (valueA < 0 || valueB < 0)
		///     {
		///         result = "Negative values not supported.".AsFail<int>();
		///     }
		///     else
		///     {
		///         result = (valueA + valueB).AsSuccess();
		///     }
		///
		///     return result; // Note that implicit conversion is performed!
		/// }
		/// </code>
		/// </example>
		public static OperationResult<T> AsFail<T>(this string failmessage)
		{
			return AsFail<T>(TString.Create(failmessage));
		}

		#endregion

		#region Get value

		public static OperationResult AsUntyped<T>(this OperationResult<T> value)
		{
			// Drops Value and keeps Result, Question and Message.
			return new OperationResult(value.Result, value.Question, value.Message);
		}

		/// <summary>
		/// Gets the value wrapped in an instance of <see cref="OperationResult"/> class or throws an exception if
		/// the operation did not complete successfully.
		/// </summary>
		/// <typeparam name="T">
		/// The expected type of this instance.
		/// </typeparam>
		/// <param name="value">
		/// The operation result.
		/// </param>
		/// <exception cref="System.Exception">
		/// Thrown if the operation did not succeed.
		/// </exception>
		/// <returns>
		/// The operation wrapped in an instance of <see cref="OperationResult{T}"/>.
		/// </returns>
		[FixLater("This is probably overused right now... handle message and question results you lazy f#%k!")]
		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public static T GetOrThrow<T>(this OperationResult<T> value)
		{
			// Fail and Question both throw. The exception text includes the result type but not
			// Message.
			if (value)
			{
				return value.Value;
			}

			FixLater.Do("Find a good message");
			throw new Exception(string.Format("Operation result of {0} was not successful ({1})", typeof(T).FullName, value.Result));
		}

		public static T GetValueOrDefault<T>(this OperationResult<T> value, T defaultValue)
		{
			if (value)
			{
				return value.Value;
			}

			return defaultValue;
		}

		public static bool TryGet<T>(this OperationResult<T> value, out T res)
		{
			// res is set even on failure, to whatever Value holds (default(T) for results built by
			// these helpers). Only the return value tells success.
			res = value.Value;
			return value;
		}

		#endregion

		#region As

		public static OperationResult<T> As<T>(this OperationResult result)
		{
			// Same T is returned as is. Failed and question results convert to any T with a
			// default value. A successful result converts only if its value is null or assignable
			// to T: a string success converts to object but throws for int.
			if (result is OperationResult<T> typedResult)
			{
				return typedResult;
			}

			if (IsSuccess(result))
			{
				if (result is IOperationResultWithValue resultWithValue)
				{
					var untypedValue = resultWithValue.GetValue();
					if (untypedValue == null || typeof(T).IsAssignableFrom(untypedValue.GetType()))
					{
						return new OperationResult<T>(result.Result, result.Question, result.Message, (T)untypedValue);
					}
				}

				throw new Exception("Cannot change type of successful operation results");
			}
			else
			{
				return new OperationResult<T>(result.Result, result.Question, result.Message, default(T));
			}
		}

		#endregion
		#endregion

	}
}
