/*
 * Gives measures their display texts and state checks. Two fixed tables map each measure type to a
 * short code, used by the measure type formatter, and to a longer name. The remaining extensions
 * test whether a measure is filled in, verified, empty or revised, and reset its fields.
 */
using System.Collections.Generic;

using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;


namespace Seldavio.Document.Model.SeldavioDocument
{
    public static class MeasureExtensions
    {
        /// <summary>
        /// Unspecified maps to empty, the same result GetCode gives for values not listed.
        /// </summary>
        private static readonly IReadOnlyDictionary<MeasureType, TString> codes =
            new Dictionary<MeasureType, TString>
            {
                {MeasureType.Comment, "K¤typ av åtgärd, kommentar".ToTranslatable()},
                {MeasureType.ConstructionSafeguard, "KS¤typ av åtgärd, konstruktion".ToTranslatable()},
                {MeasureType.Documentation, "D¤typ av åtgärd, dokumentation".ToTranslatable()},
                {MeasureType.Marking, "M¤typ av åtgärd, märkning".ToTranslatable()},
                {MeasureType.Other, "Ö¤typ av åtgärd, övrigt".ToTranslatable()},
                {MeasureType.Unspecified, TString.Empty}
            };

        private static readonly IReadOnlyDictionary<MeasureType, TString> names =
            new Dictionary<MeasureType, TString>
            {
                {MeasureType.Comment, "K – Kommentar".ToTranslatable()},
                {MeasureType.ConstructionSafeguard, "KS – Konstruktion/skyddsåtgärd".ToTranslatable()},
                {MeasureType.Documentation, "D – Dokumentationsåtgärd".ToTranslatable()},
                {MeasureType.Marking, "M – Märkning/skyltning".ToTranslatable()},
                {MeasureType.Other, "Ö – Övrigt".ToTranslatable()},
                {MeasureType.Unspecified, TString.Empty}
            };


        /// <summary>
        /// Unlisted enum values, such as numeric casts, give an empty text rather than an
        /// exception.
        /// </summary>
        public static TString GetCode(this MeasureType type)
        {
            if(!codes.TryGetValue(type, out var result))
            {
                return TString.Empty;
            }

            return result;
        }

        public static TString GetName(this MeasureType type)
        {
            if (!names.TryGetValue(type, out var result))
            {
                return TString.Empty;
            }

            return result;
        }


        /// <summary>
        /// Concatenating the strings treats null as empty, so all-null text fields count as blank.
        /// Notes and Images are not looked at, so a measure holding only a note is neither filled
        /// in here nor empty under IsEmpty.
        /// </summary>
        public static bool
        IsFilledIn(this IMeasure measure) =>
        measure.Type != MeasureType.Unspecified ||
        measure.MeasureText + measure.OriginalMeasure + measure.Responsible + measure.DecidedDate + measure.InspectionDate + measure.Signature != "";

        /// <summary>
        /// Only the inspection date decides this; any non-empty text counts, whether or not it
        /// parses as a date.
        /// </summary>
        public static bool
        IsVerified(this IMeasure measure) => measure.InspectionDate.IsNullOrEmpty() is false;

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a null measure is empty, and otherwise the type
        /// must be Unspecified and every listed text and the image collection must be blank.
        /// </summary>
        public static bool
        IsEmpty(this IMeasure measure) =>
        measure == null ||
        measure.Type == MeasureType.Unspecified &&
        string.IsNullOrEmpty(measure.MeasureText) &&
        string.IsNullOrEmpty(measure.Notes) &&
        string.IsNullOrEmpty(measure.OriginalMeasure) &&
        string.IsNullOrEmpty(measure.Responsible) &&
        string.IsNullOrEmpty(measure.DecidedDate) &&
        string.IsNullOrEmpty(measure.InspectionDate) &&
        string.IsNullOrEmpty(measure.Signature) &&
        measure.Images.IsNullOrEmpty();

        /// <summary>
        /// Checks if the <see cref="IMeasure.MeasureText"/> can
        /// safely be considered revised given <see cref="IMeasure.OriginalMeasure"/>.
        /// </summary>
        public static bool
        GetMeasureTextChanged(this IMeasure? measure) =>
        measure != null &&
        measure.OriginalMeasure.IsNullOrEmpty() is false &&
        measure.MeasureText.IsNullOrEmpty() is false &&
        measure.OriginalMeasure != measure.MeasureText;

        /// <summary>
        /// Calls <see cref="GetMeasureTextChanged"/> to produce a <see cref="TString"/> suitable for Ui rendering.
        /// </summary>
        /// <param name="measure">The <see cref="IMeasure"/> to use.</param>
        /// <returns>A <see cref="TString"/> value suitable for Ui rendering.</returns>
        public static TString
        GetMeasureTextHeaderCode(this IMeasure measure) =>
        GetMeasureTextChanged(measure)
        ? "(redigerad)".ToTranslatable()
        : TString.Empty;

        /// <summary>
        /// Returns the <see cref="IMeasure.MeasureText"/> if it has a value.
        /// Otherwise returns <see cref="IMeasure.OriginalMeasure"/> if it has a value.
        /// Otherwise returns <see cref="string.Empty"/>.
        /// </summary>
        public static string
        GetMeasureTextWithOriginalAsFallback(this IMeasure measure) =>
        (measure.MeasureText.IsNullOrEmpty() is false)
        ? measure.MeasureText
        : measure.OriginalMeasure ?? string.Empty;

        /// <summary>
        /// Clears all <see cref="IMeasure.MeasureText"/>
        /// data that <see cref="IMeasure.OriginalMeasure"/>
        /// may make invalid.
        /// </summary>
        public static void
        ResetFieldsUponOriginalTextChanged(this IMeasure measure)
        {
            // With empty text nothing is reset and IsDecided keeps its value. Otherwise the
            // revised text is dropped and the decision withdrawn, so GetMeasureTextChanged then
            // returns false and the fallback text becomes the original.
            if (measure.MeasureText.IsNullOrEmpty() is false)
            {
                measure.MeasureText = string.Empty;
                measure.IsDecided = false;
            }
        }

        /// <summary>
        /// Clears all values of an <see cref="IMeasure"/> instance.
        /// The <see cref="IMeasure.Guid"/> and <see cref="IMeasure.Ordering"/> values are kept intact.
        /// </summary>
        public static void Clear(this IMeasure measure)
        {
            // Notes and Images are not touched, so a measure that had notes or images is still not
            // IsEmpty after Clear.
            measure.Type = MeasureType.Unspecified;
            measure.MeasureText = string.Empty;
            measure.OriginalMeasure = string.Empty;
            measure.Responsible = string.Empty;
            measure.DecidedDate = string.Empty;
            measure.InspectionDate = string.Empty;
            measure.Signature = string.Empty;
            measure.IsDecided = false;
        }
    }
}
