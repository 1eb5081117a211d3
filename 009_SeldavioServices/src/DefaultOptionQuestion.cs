using System.Collections.Generic;
using Seldavio.Toolbox;

namespace Seldavio.Services
{
    /// <summary>
    /// A deterministic question model with
    /// some default answer options
    /// </summary>
	public static class DefaultOptionQuestion
    {
        /// <summary>
        /// ID used for to identify a question as this type
        /// </summary>
        public const string PROVIDER_ID = "Default";

        /// <summary>
        /// Default positive option text
        /// </summary>
        public const string YES_TEXT = "Ja¤";

        /// <summary>
        /// Default negative option text
        /// </summary>
        public const string NO_TEXT = "Nej¤";

        /// <summary>
        /// Default cancel option text
        /// </summary>
        public const string CANCEL_TEXT = "Avbryt¤";

        /// <summary>
        /// Default (positive) option id
        /// </summary>
        public const string ID_YES = "yes";

        /// <summary>
        /// Default (negative) option id
        /// </summary>
        public const string ID_NO = "no";

        /// <summary>
        /// Default cancel option id
        /// </summary>
        public const string ID_CANCEL = "cancel";

        /// <summary>
        /// Gets a question to be used as <see href="IQuestionService">Question Service</see>
        /// input.
        /// </summary>
        /// <param name="id">ID used by user of the question</param>
        /// <param name="text">Question text displayed in dialog</param>
        /// <param name="answerOptions">Provides possible answer options and texts to display</param>
        /// <param name="defaultOptionId">Id of the answer to return when user presses Enter</param>
        /// <param name="cancelOptionId">Id of the answer to return when user presses Escape</param>
        /// <returns>A question object</returns>
        public static Question GetQuestion(string id, TString text, IReadOnlyList<AnswerOption> answerOptions, string defaultOptionId, string cancelOptionId)
        {
            // The model travels as JSON in the question data and FromString parses it back, so
            // changing Model's members changes both sides.
            return new Question(
                    id,
                    PROVIDER_ID,
                    Toolbox.Serialization.JSon.ToJson(new Model(text, answerOptions, defaultOptionId, cancelOptionId))
                );
        }

        /// <summary>
        /// Builds a yes/no/cancel question. Enter and Escape both answer cancel, so neither key
        /// alone confirms. A null yesText or noText falls back to the default text. The cancel text
        /// cannot be overridden.
        /// </summary>
        public static Question GetYesNoCancelQuestion(string id, TString text, TString yesText = null, TString noText = null)
        {
            return GetQuestion(
                    id,
                    text,
                    new[] { 
                        new AnswerOption(ID_YES, yesText ?? YES_TEXT.ToTranslatable()),
                        new AnswerOption(ID_NO, noText ?? NO_TEXT.ToTranslatable()),
                        new AnswerOption(ID_CANCEL, CANCEL_TEXT.ToTranslatable())
                    },
                    defaultOptionId: ID_CANCEL,
                    cancelOptionId: ID_CANCEL
                );
        }

        /// <summary>
        /// Same as GetYesNoCancelQuestion but without the no option. Enter and Escape both answer
        /// cancel.
        /// </summary>
        public static Question GetYesCancelQuestion(string id, TString text, TString yesText = null)
        {
            return GetQuestion(
                    id,
                    text,
                    new[] {
                        new AnswerOption(ID_YES, yesText ?? YES_TEXT.ToTranslatable()),
                        new AnswerOption(ID_CANCEL, CANCEL_TEXT.ToTranslatable()),
                    },
                    defaultOptionId: ID_CANCEL,
                    cancelOptionId: ID_CANCEL
                );
        }

        /// <summary>
        /// Inverse of the data built in GetQuestion. It parses that JSON back into a Model.
        /// </summary>
        public static Model FromString(string data)
        {
            return Toolbox.Serialization.JSon.FromJson<Model>(data);
        }

        /// <summary>
        /// Gets answer data that will be used for the completed question.
        /// </summary>
        /// <param name="optionId">Selected option by the user</param>
        /// <returns>Answer data</returns>
        public static string GetAnswerData(string optionId)
        {
            // The answer data is the selected option id unchanged, e.g. "yes", "no" or "cancel"
            // for the questions built here.
            return optionId;
        }

        /// <summary>
        /// The question model
        /// </summary>
        /// <param name="Text">Dialog question text</param>
        /// <param name="AnswerOptions">Answer options available</param>
        /// <param name="DefaultOptionId">Id of default option. (Used when user press ENTER)</param>
        /// <param name="CancelOptionId">Id of the cancel option. (Used when user presses ESC)</param>
        public sealed record Model(TString Text, IReadOnlyList<AnswerOption> AnswerOptions, string DefaultOptionId, string CancelOptionId)
        {

        }
    }
}
