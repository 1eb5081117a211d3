/*
 * Serializes and deserializes JSON with System.Text.Json. Writing uses one of two option sets that
 * differ only in indentation; reading by Type goes through a cached generic wrapper per type that
 * forwards to FromJson<T>, which uses the library's default options.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Toolbox.Serialization
{
	public static class JSon
	{
		private static readonly JsonSerializerOptions INDENT_OPTIONS = CreateOptions();
		private static readonly JsonSerializerOptions DEFAULT_OPTIONS = CreateOptions();
		private static readonly Dictionary<Type, ITypedWrapper> wrappers = new Dictionary<Type, ITypedWrapper>();

		private static JsonSerializerOptions CreateOptions()
		{
			return new JsonSerializerOptions { IgnoreReadOnlyFields = true, IncludeFields = false };
		}

		[FixLater("Do we need to specify DateTimeKind = unspecified?")]
		static JSon()
		{
			// Set in the static constructor, after the initializers and before any use, because an
			// options instance becomes read-only once it has serialized.
			DEFAULT_OPTIONS.WriteIndented = false;
			INDENT_OPTIONS.WriteIndented = true;
		}

		public static string ToJson(object value, Type type, JsonIndent indent = JsonIndent.None)
		{
			return JsonSerializer.Serialize(value, type, indent == JsonIndent.None ? DEFAULT_OPTIONS : INDENT_OPTIONS);
		}

		public static string ToJson<T>(this T value, JsonIndent indent = JsonIndent.None)
		{
			// Passes typeof(T), so a value typed as a base class other than object serializes only
			// that class's members.
			return ToJson(value, typeof(T), indent);
		}

		public static T FromJson<T>(this string json)
		{
			return JsonSerializer.Deserialize<T>(json);
		}

		public static object FromJson(string json, Type type)
		{
			lock (wrappers)
			{
				// One TypedWrapper<T> is built by reflection per type and reused; the lock also
				// covers deserialization, so these calls run one at a time.
				return wrappers.GetOrAdd(type, () => (ITypedWrapper) typeof(TypedWrapper<>).MakeGenericType(type).GetConstructor(Type.EmptyTypes).Invoke(new object[0])).FromJson(json);
			}
		}

		private interface ITypedWrapper
		{
			object FromJson(string json);
		}

		private sealed class TypedWrapper<T> : ITypedWrapper
		{
			public object FromJson(string json)
			{
				return JSon.FromJson<T>(json);
			}
		}
	}
}
