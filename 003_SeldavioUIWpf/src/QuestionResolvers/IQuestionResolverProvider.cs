/*
 * Answers questions for the providers it names. Its answer arrives through a deferred.
 */
using System.Collections.Generic;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf.QuestionResolvers
{
    /// <summary>
    /// Resolves questions
    /// </summary>
    public interface IQuestionResolverProvider
    {
        /// <summary>
        /// Lists the provider names this resolver handles.
        /// </summary>
        IReadOnlyList<string> HandledProviders { get; }
        IDeferred<Answer> Resolve(Question question);
    }
}
