/*
 * A singleton that turns a question into an answer, which arrives later through a deferred.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf.QuestionResolvers
{
    /// <summary>
    /// Manages multiple question resolvers
    /// </summary>
    [SingletonService]
    public interface IQuestionResolverManager
    {
        IDeferred<Answer> Resolve(Question question);
    }
}
