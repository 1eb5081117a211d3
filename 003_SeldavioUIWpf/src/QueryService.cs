/*
 * Runs an operation with the answers gathered so far, over and over, until it returns something
 * other than a question. Each question goes to the question resolver manager. Its answer is added
 * and the operation runs again, and the final result completes the deferred that the caller holds.
 * If the user cancels, the deferred completes with a failure instead.
 */
using System;
using System.Collections.Generic;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.QuestionResolvers;

namespace Seldavio.UI.Wpf
{
    /// <summary>
    /// Kör en åtgärd; så länge den svarar med en fråga ställs frågan till användaren och åtgärden körs om med svaren.
    /// Ett avbrutet svar avbryter åtgärden.
    /// </summary>
    [AutoRegister]
    public sealed class QueryService : IQueryService
    {
        private readonly IC<IQuestionResolverManager> questionResolverManager;

        public QueryService(IC<IQuestionResolverManager> questionResolverManager)
        {
            this.questionResolverManager = questionResolverManager;
        }

        IDeferred<OperationResult<T>> IQueryService.TryCompleteOperation<T>(Func<IAnswerCollection, OperationResult<T>> operation)
        {
            var result = new Deferred<OperationResult<T>>();
            Run(operation, new List<Answer>(), result);
            return result;
        }

        private void Run<T>(Func<IAnswerCollection, OperationResult<T>> operation, List<Answer> answers, Deferred<OperationResult<T>> result)
        {
            // ToArray copies the answers, so later changes to the list do not reach a collection
            // that was already handed out.
            var res = operation(new AnswerCollection(answers.ToArray(), false));
            if (res.Result != ResultTypeEnum.Question)
            {
                result.Complete(res);
                return;
            }

            // Resolving is asynchronous: Run returns at once, and the next round starts from this
            // callback.
            questionResolverManager.Instance.Resolve(res.Question).AddCallback(answer =>
            {
                if (answer.CancelOperation)
                {
                    result.Complete(OperationResult<T>.GetFail(Answer.CANCELLED_BY_USER));
                    return;
                }

                // A new answer replaces any earlier answer with the same QuestionId, so a question
                // asked twice keeps only its latest answer.
                answers.RemoveAll(x => x.QuestionId == answer.QuestionId);
                answers.Add(answer);
                Run(operation, answers, result);
            });
        }
    }
}
