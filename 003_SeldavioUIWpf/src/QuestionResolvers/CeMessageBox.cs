/*
 * Shows translated, message-box-style dialogs by building a DefaultOptionQuestion whose answer
 * options are keyed by the four id constants and passing it to DefaultOptionQuestionResolver.Show.
 * The dialog returns an Answer, and FromAnswer maps it back to a MessageBoxResult by comparing its
 * data with GetAnswerData for each id. Each variant chooses which option is the default button and
 * which counts as cancel. The Show overloads ignore the answer.
 */
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Resources;

namespace Seldavio.UI.Wpf.QuestionResolvers
{
	/// <summary>
	/// Helper class to mimic the WPF MessageBox class, but with translated texts
	/// </summary>
	public static class CeMessageBox
	{
		/// <summary>
		/// These ids are the only link between the options offered and FromAnswer's comparisons, so
		/// each id used in an AnswerOption must also be checked in FromAnswer.
		/// </summary>
		private const string OK = "ok";
		private const string YES = "yes";
		private const string NO = "no";
		private const string CANCEL = "cancel";

		/// <summary>
		/// No is both the default and the cancel option, so closing the window without clicking a
		/// button reports No.
		/// </summary>
		public static MessageBoxResult ShowYesNo(TString message, TString yesText, TString noText, IUITranslator translator, IconEnum icon)
		{
			var answer = DefaultOptionQuestionResolver.Show(
				DefaultOptionQuestion.GetQuestion(
					"aQuestion",
					message,
                    new AnswerOption[]
                    {
						new AnswerOption(YES, yesText),
						new AnswerOption(NO, noText),
                    },
					defaultOptionId: NO,
					cancelOptionId: NO),
				translator,
				icon);
			return FromAnswer(answer);
		}

        /// <summary>
        /// Any answer data that matches none of the four ids falls back to Cancel. For example,
        /// Answer.Empty is returned when the question's cancel id names no option and the window is
        /// closed without a click.
        /// </summary>
        private static MessageBoxResult FromAnswer(Answer answer)
        {
            if (answer.AnswerData == DefaultOptionQuestion.GetAnswerData(CeMessageBox.OK)) return MessageBoxResult.Ok;
			if (answer.AnswerData == DefaultOptionQuestion.GetAnswerData(YES)) return MessageBoxResult.Yes;
			if (answer.AnswerData == DefaultOptionQuestion.GetAnswerData(NO)) return MessageBoxResult.No;
			if (answer.AnswerData == DefaultOptionQuestion.GetAnswerData(CANCEL)) return MessageBoxResult.Cancel;
			return MessageBoxResult.Cancel;
		}

		/// <summary>
		/// Cancel is both the default and the cancel option here, so closing the window reports
		/// Cancel.
		/// </summary>
		public static MessageBoxResult ShowYesNoCancel(TString message, TString yesText, TString noText, IUITranslator translator, IconEnum icon)
		{
			var answer = DefaultOptionQuestionResolver.Show(
				DefaultOptionQuestion.GetQuestion(
					"aQuestion",
					message,
					new AnswerOption[]
					{
						new AnswerOption(YES, yesText),
						new AnswerOption(NO, noText),
						new AnswerOption(CANCEL, "Avbryt¤".ToTranslatable()),
					},
					CANCEL,
					CANCEL),
				translator,
				icon);
			return FromAnswer(answer);

		}

		public static MessageBoxResult ShowYesCancel(TString message, TString yesText, IUITranslator translator, IconEnum icon)
		{
			var answer = DefaultOptionQuestionResolver.Show(
				DefaultOptionQuestion.GetQuestion(
					"aQuestion",
					message,
					new AnswerOption[]
					{
						new AnswerOption(YES, yesText),
						new AnswerOption(CANCEL, "Avbryt¤".ToTranslatable()),
					},
					CANCEL,
					CANCEL),
				translator,
				icon);
			return FromAnswer(answer);
		}

		/// <summary>
		/// The single OK option is also the cancel option, so closing the window still yields an OK
		/// answer. The answer is discarded.
		/// </summary>
		public static void Show(TString message, IUITranslator translator, IconEnum icon = IconEnum.Information)
		{
            var x = DefaultOptionQuestionResolver.Show(
				DefaultOptionQuestion.GetQuestion(
					"notAQuestion",
					message,
					CollectionUtil.ToSingleElementArray(new AnswerOption(CeMessageBox.OK, "OK¤".ToTranslatable())),
					OK,
					CeMessageBox.OK),
				translator,
                icon);
		}

		/// <summary>
		/// Resolves the translator from SeldavioServices and marks the plain text as not to be
		/// translated.
		/// </summary>
		public static void Show(string messageBoxText, IconEnum icon)
		{
			Show(messageBoxText.DontTranslate(), SeldavioServices.Get<IUITranslator>(), icon);
		}

		public static void Show(string messageBoxText)
		{
			Show(messageBoxText.DontTranslate(), SeldavioServices.Get<IUITranslator>(), IconEnum.Information);
		}

        public enum MessageBoxResult
        {
            Yes,
            No,
            Cancel,
            Ok,
        }
    }
}
