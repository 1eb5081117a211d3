/*
 * Asks each injected declaration form provider, in list order, for a form for the given document
 * and returns the first successful one. If none succeeds, it returns a failed result carrying a
 * fixed message.
 */
namespace Seldavio.UI.Wpf.ReadModel;

using System.Collections.Generic;

using Seldavio.UI.Wpf.GenericForms;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.Document.Model;

[AutoRegister]
public sealed class DeclarationFormManager : IDeclarationFormManager
{
    private readonly IReadOnlyList<IDeclarationFormProvider> providers;

    public DeclarationFormManager(IReadOnlyList<IDeclarationFormProvider> providers)
    {
        this.providers = providers;
    }

    OperationResult<IForm> IDeclarationFormManager.GetDeclarationForm(SeldavioDocument.ISeldavioDocument document)
    {
        // The first success wins, so the order of the provider list decides which form is used
        // when several providers could supply one.
        foreach (var provider in providers)
        {
            var result = provider.GetDeclarationForm(document);

            if (result.Success)
            {
                return result.Value.AsSuccess(); 
            }
        }

        FixLater.Do("What is the correct response here?");
        
        // Also reached when the provider list is empty.
        return "Det går inte att skapa försäkran för detta dokument".DontTranslate().AsFail<IForm>(); 
    }
}
