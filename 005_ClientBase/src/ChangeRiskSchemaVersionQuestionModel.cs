/*
 * Holds the data for a question about changing the risk schema version: caption, description,
 * deltas, answer options and the ids of the accept and cancel options. ToString turns a model into
 * JSON and ToModel reads it back, so the two are used as a pair around the stored question data.
 */
using System.Collections.Generic;

using Seldavio.Globalization;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.Document.Model
{
    public sealed record ChangeRiskSchemaVersionQuestionModel(
        TString Caption,
        TString Description,
        IReadOnlyList<ChangeRiskSchemaVersionDeltaByLanguage> Delta,
        IReadOnlyList<AnswerOption> AnswerOptions,
        string AcceptOptionId,
        string CancelOptionId
        )
    {
        public const string QUESTION_PROVIDER_ID = "ChangeRiskSchemaVersion";

        public static string ToString(ChangeRiskSchemaVersionQuestionModel model)
        {
            return JSon.ToJson(model);
        }

        public static ChangeRiskSchemaVersionQuestionModel ToModel(string questionData)
        {
            return JSon.FromJson<ChangeRiskSchemaVersionQuestionModel>(questionData);
        }
    }

    /// <summary>
    /// Deltas nest three levels: by language, then by risk type header, then as pairs of version
    /// strings.
    /// </summary>
    public sealed record ChangeRiskSchemaVersionDeltaByLanguage(
        LanguageEnum Language,
        IReadOnlyList<ChangeRiskSchemaVersionDeltaHeader> DeltaItems
        );

    public sealed record ChangeRiskSchemaVersionDeltaHeader(
        TString RiskTypeHeader,
        IReadOnlyList<ChangeRiskSchemaVersionQuestionDelta> DeltaQuestions
        );

    public sealed record ChangeRiskSchemaVersionQuestionDelta(
        string PreviousVersion,
        string CurrentVersion
        );
}
