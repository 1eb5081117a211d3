using System.Collections.Generic;

namespace Seldavio.Toolbox
{
	/// <summary>
	/// Represents a collection of answers to complex questions.
	/// </summary>
	public interface IAnswerCollection
	{
		/// <summary>
		/// Gets a value indicating whether it should run in interactive mode or not.
		/// </summary>
		bool SilentMode { get; }

		/// <summary>
		/// Gets the collection of answers.
		/// </summary>
		IReadOnlyList<Answer> Answers { get; }

		/// <summary>
		/// Gets an answer by the ID of the question it relates to.  
		/// </summary>
		/// <param name="questionId">
		/// Question ID of the relating question.
		/// </param>
		ITryResult<Answer> TryGetAnswer(string questionId);
	}
}
