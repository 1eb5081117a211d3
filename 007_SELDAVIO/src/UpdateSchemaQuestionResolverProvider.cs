/*
 * Answers questions from the "ChangeRiskSchemaVersion" provider by showing a modal update overview
 * window through the dispatcher. The returned deferred answer is created first and handed to the
 * window, so completing it is left to the window.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.QuestionResolvers;
using System;
using System.Collections.Generic;

namespace Seldavio
{
    [AutoRegister]
    public sealed class UpdateSchemaQuestionResolverProvider : IQuestionResolverProvider
    {
        /// <summary>
        /// The only provider id this resolver handles, exposed as a read-only list.
        /// </summary>
        private static readonly IReadOnlyList<string> PROVIDER_IDS = Array.AsReadOnly(new string[] { "ChangeRiskSchemaVersion" });

        private IC<IUITranslator> translator;
        private IC<IDispatcher> dispatcher;

        public UpdateSchemaQuestionResolverProvider(IC<IUITranslator> translator, IC<IDispatcher> dispatcher)
        {
            this.translator = translator;
            this.dispatcher = dispatcher;
        }

        IReadOnlyList<string> IQuestionResolverProvider.HandledProviders => PROVIDER_IDS;

        IDeferred<Answer> IQuestionResolverProvider.Resolve(Question question)
        {
            // Returned to the caller unresolved; the window receives it so it can supply the
            // answer.
            Deferred<Answer> answer = new Deferred<Answer>();

            // The window is created and shown through the dispatcher rather than on the calling
            // thread.
            dispatcher.Instance.Invoke(() =>
            {
                UpdateOverviewWindow window = new UpdateOverviewWindow(translator.Instance, question, answer);
                window.ShowDialog();
            });

            return answer;
        }
    }
}
