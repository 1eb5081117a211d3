/*
 * Translate picks the text, or its translation from an ITStringPhraseLookup, and then fills each
 * [ARGn] placeholder, translating TString arguments with the same lookup. Join builds a phrase
 * made only of placeholders, so each joined part keeps its own translation. TStringComparer
 * compares phrase, flag and arguments ordinally. The nested Serializer stores the phrase, the flag
 * and the arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.Toolbox
{
	/// <summary>
	/// Översättningsbar text: originalfrasen (svenska, markerad med ¤ och ev. kommentar efter ¤)
	/// och dess argument ([ARG0], [ARG1], ...). Översätts först när den visas, genom <see cref="ITStringPhraseLookup"/>.
	/// </summary>
	[BinarySerializer(typeof(Serializer))]
	public sealed class TString
	{
		/// <summary>As a document stores it (a question's notes): the phrase, whether it is translated, and the arguments as TString (others by their text).</summary>
		private sealed class Serializer : BinarySerializer.ITypeSerializer
		{
			/// <summary>
			/// Arguments that are not TString are written as untranslated TStrings of their
			/// ToString text, with null written as empty. After reading back, every argument is a
			/// TString whose text is fixed as it was when written.
			/// </summary>
			byte[] BinarySerializer.ITypeSerializer.GetBytes(object? value)
			{
				var text = (TString)value!;
				var args = text.args.Select(x => x as TString ?? CreateUntranslated(x?.ToString() ?? string.Empty)).ToArray();
				return new[] { text.phrase.ToBytes(), text.translatable.ToBytes(), args.ToBytes() }.Merge();
			}

			/// <summary>
			/// Reads the three parts in the order GetBytes writes them: phrase, flag, arguments.
			/// </summary>
			object BinarySerializer.ITypeSerializer.GetInstance(byte[] data)
			{
				var parts = data.Split();
				return new TString(parts[0].FromBytes<string>(), parts[1].FromBytes<bool>(), parts[2].FromBytes<TString[]>());
			}
		}

		public const char SUN = '¤';

		public static readonly TString Empty = new TString(string.Empty, false, new object[0]);

		private readonly string phrase;
		private readonly bool translatable;
		private readonly object[] args;

		/// <summary>
		/// A null phrase becomes empty and null arguments become an empty array, so no member below
		/// checks these fields for null.
		/// </summary>
		private TString(string phrase, bool translatable, object[] args)
		{
			this.phrase = phrase ?? string.Empty;
			this.translatable = translatable;
			this.args = args ?? new object[0];
		}

		public static TString Create(string phrase, params object[] args) => new TString(phrase, true, args);

		internal static TString CreateUntranslated(string text, params object[] args) => new TString(text, false, args);

		public static TString Join(string separator, params TString[] values) => Join(separator, (IEnumerable<TString>)values);

		public static TString Join(string separator, IEnumerable<TString> values)
		{
			var parts = values.Where(x => x != null).ToArray();
			// Example: separator ", " and values a, null, b give the phrase "[ARG0], [ARG1]" with
			// arguments a and b. The result is untranslatable, so the separator shows as written
			// while each part translates itself.
			var placeholders = string.Join(separator, Enumerable.Range(0, parts.Length).Select(i => "[ARG" + i + "]"));
			return new TString(placeholders, false, parts);
		}

		public bool IsEmpty => phrase.Length == 0 && args.Length == 0;

		/// <summary>The phrase as written (the key its translation is looked up by).</summary>
		public string Value => phrase;

		/// <summary>The text before ¤: what is shown when no translation exists.</summary>
		private string OriginalText
		{
			get
			{
				// Untranslated text keeps any ¤ it holds. A translatable "Licensnyckel¤" shows
				// "Licensnyckel", and a phrase without ¤ shows whole.
				if (!translatable) return phrase;
				var i = phrase.IndexOf(SUN);
				return i < 0 ? phrase : phrase.Substring(0, i);
			}
		}

		public string Translate(ITStringPhraseLookup? lookup)
		{
			string text = OriginalText;
			// The lookup key is the full phrase, ¤ and any comment after it included. A missing or
			// null translation leaves the text before ¤.
			if (translatable && lookup != null && phrase.Length > 0 && lookup.TryGetTranslation(phrase, out var translation) && translation != null)
				text = translation;
			// Placeholders are replaced from the last argument down. Example: "[ARG0] of [ARG1]"
			// with "a" and "b" becomes "[ARG0] of b", then "a of b".
			for (int i = args.Length - 1; i >= 0; --i)
			{
				var arg = args[i];
				var argText = arg is TString t ? t.Translate(lookup) : arg?.ToString() ?? string.Empty;
				text = text.Replace("[ARG" + i + "]", argText);
			}
			return text;
		}

		public override string ToString() => Translate(null);

		/// <summary>
		/// The caller passes a non-null other. TString arguments compare recursively, and all other
		/// arguments through object.Equals.
		/// </summary>
		internal bool EqualsOrdinal(TString other)
		{
			if (ReferenceEquals(this, other)) return true;
			if (translatable != other.translatable || !string.Equals(phrase, other.phrase, StringComparison.Ordinal) || args.Length != other.args.Length) return false;
			for (int i = 0; i < args.Length; ++i)
			{
				if (args[i] is TString a && other.args[i] is TString b)
				{
					if (!a.EqualsOrdinal(b)) return false;
				}
				else if (!Equals(args[i], other.args[i])) return false;
			}
			return true;
		}

		/// <summary>
		/// Uses only the phrase and the argument count, both of which EqualsOrdinal requires to
		/// match, so equal values hash alike.
		/// </summary>
		internal int OrdinalHashCode() => StringComparer.Ordinal.GetHashCode(phrase) ^ args.Length;
	}

	public interface ITStringPhraseLookup
	{
		bool TryGetTranslation(string keyString, out string translation);
	}

	public static class TStringExtensions
	{
		/// <summary>Marks a phrase (with ¤) for translation.</summary>
		public static TString ToTranslatable(this string phrase, params object[] args) => TString.Create(phrase, args);

		/// <summary>Text shown as it is, in every language.</summary>
		public static TString DontTranslate(this string text) => TString.CreateUntranslated(text);

		public static bool IsNullOrEmpty(this TString? value) => value == null || value.IsEmpty;
	}

	public sealed class TStringComparer : IEqualityComparer<TString>
	{
		public static readonly TStringComparer Ordinal = new TStringComparer();

		private TStringComparer() { }

		public bool Equals(TString? x, TString? y)
		{
			if (x == null || y == null) return ReferenceEquals(x, y);
			return x.EqualsOrdinal(y);
		}

		public int GetHashCode(TString obj) => obj?.OrdinalHashCode() ?? 0;
	}
}
