/*
 * Maps each AnswerState to a translatable display name, and returns TString.Empty for a value that
 * is not in the table.
 */
using Seldavio.Toolbox;
using System.Collections.Generic;

namespace Seldavio.Document.Model.SeldavioDocument
{
    public static class AnswerStateExtensions
    {
        private static readonly IReadOnlyDictionary<AnswerState, TString> stateNames = new Dictionary<AnswerState, TString>
        {
            { AnswerState.NA, "Ej akt¤".ToTranslatable()},
            { AnswerState.NoAnswerGiven, "Inte satt¤".ToTranslatable()},
            { AnswerState.Yes, "Ja¤".ToTranslatable()},
            { AnswerState.No, "Nej¤".ToTranslatable()},
        };

        public static TString GetName(this AnswerState answerState)
        {
            // A state without an entry, such as an integer cast to AnswerState, gives an empty
            // name instead of throwing.
            if (!stateNames.TryGetValue(answerState, out TString state))
            {
                return TString.Empty;
            }
            return state;
        }
    }
}
