using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using System;
using System.Collections.Generic;

namespace Seldavio.UI.Wpf.QuestionResolvers;

/// <summary>
/// Hanterar frågor som kan ställas - frågan skickas till den registrerade implementationen av interfacet
/// <see cref="IQuestionResolverProvider"/> som hanterar frågans provider-ID, och dess svar returneras av tjänsten.
/// Finns ingen sådan implementation visas ett meddelande och ett tomt svar returneras.
/// </summary>
[AutoRegister]
public sealed class QuestionResolverManager : IQuestionResolverManager
{
    #region Fields
    private IC<IMessageViewer>
        m_MessageViewer;
    private readonly Lazy<IReadOnlyDictionary<string, IQuestionResolverProvider>>
        providersById;
    #endregion

    #region Constructor
    /// <summary>
    /// Skapar en instans av <see cref="QuestionResolverManager"/>.
    /// </summary>
    /// <param name="providers">Alla kända providers.</param>
    /// <param name="messageViewer">Tjänst som visar meddelanden.</param>
    public QuestionResolverManager(IReadOnlyList<IQuestionResolverProvider> providers, IC<IMessageViewer> messageViewer)
    {
        m_MessageViewer = messageViewer;
        // Built lazily, so the providers' HandledProviders lists are read on the first Resolve,
        // not during construction, and only once.
        providersById = new Lazy<IReadOnlyDictionary<string, IQuestionResolverProvider>>(() =>
        {
            var dict = new Dictionary<string, IQuestionResolverProvider>();
            foreach (var provider in providers)
            {
                foreach (var providerId in provider.HandledProviders.EnsureList())
                {
                    // Indexer assignment rather than Add: if two providers claim the same ID, the
                    // one later in the list wins and no exception is thrown.
                    dict[providerId] = provider;
                }
            }
            return dict;
        });
    }
    #endregion

    #region IQuestionResolverManager
    /// <inheritdoc />
    IDeferred<Answer> IQuestionResolverManager.Resolve(Question question)
    {
        // Dictionary lookup, so a null ProviderId throws instead of falling through to the
        // message.
        if (providersById.Value.TryGetValue(question.ProviderId, out var provider))
        {
            return provider.Resolve(question);
        }
        // The caller gets Answer.Empty, but only after the message's callback runs, not
        // immediately.
        var ret = new Deferred<Answer>();
        m_MessageViewer.Instance.ShowMessage($"Cannot resolve question by provider {question.ProviderId}".DontTranslate())
            .AddCallback(_ =>
            {
                ret.Complete(Answer.Empty);
            });
        return ret;
    }
    #endregion
}
