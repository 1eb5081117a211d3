using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox.Collections;

namespace Seldavio.Toolbox
{
	/// <summary>
	/// Represents a collection of answers to complex questions.
	/// </summary>
	/// <param name="answers">
	/// Collection of answers.
	/// </param>
	/// <param name="silentMode">
	/// true to indicate a silent provider,
	/// false to indicate non silent provider.
	/// </param>
	public sealed record AnswerCollection(IReadOnlyList<Answer> answers, bool silentMode) : IAnswerCollection
	{
		/// <summary>
		/// Built once when the record is created. Two answers with the same QuestionId make
		/// construction throw, as does a null QuestionId, so each question holds at most one
		/// answer.
		/// </summary>
		private readonly Dictionary<string, Answer> answersById =
			answers.ToDictionary(x => x.QuestionId, x => x);

		/// <summary>
		/// Gets a value indicating whether it should run in interactive mode or not.
		/// </summary>
		bool IAnswerCollection.SilentMode { get; } = silentMode;

		/// <summary>
		/// Gets the collection of answers.
		/// </summary>
		public IReadOnlyList<Answer> Answers { get; } = answers;

		/// <summary>
		/// Gets an answer by the ID of the question it relates to.  
		/// </summary>
		/// <param name="questionId">
		/// Question ID of the relating question.
		/// </param>
		public ITryResult<Answer> TryGetAnswer(string questionId)
		{
			// Lookups go only through this dictionary, which is keyed by QuestionId.
			return this.answersById.TryGetResult(questionId);
		}

		/// <summary>
		/// An empty <see cref="AnswerCollection"/> instance.
		/// </summary>
		public static readonly AnswerCollection Empty =
			new AnswerCollection(EmptyList<Answer>.Value, false);
	}
}
