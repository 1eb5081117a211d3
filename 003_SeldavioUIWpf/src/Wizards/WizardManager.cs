/*
 * Builds step-by-step wizards for a wizard data object from the page providers registered for that
 * data type, walking them in ordinal order. A provider may decline to offer a page for the current
 * data, so moving forward or back skips providers until one yields a page. The index of that
 * provider records the position and drives progress and the back check. Finishing asks the data
 * for a document, then lets every provider finish in turn and stops at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Document.Model;
using Seldavio.Document.Model.Wizard;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Exceptions;
using Seldavio.Toolbox.IOC;
using JetBrains.Annotations;

namespace Seldavio.UI.Wpf.Wizards
{
  [AutoRegister]
  public sealed class WizardManager: IWizardManager
  {
    private readonly IReadOnlyList<IWizardPageProvider> pageProviders;

    public WizardManager(IReadOnlyList<IWizardPageProvider> providers)
    {
      pageProviders = providers;
    }

    #region IWizardManager Members

    IWizard IWizardManager.GetWizard<T>(T data)
    {
      // Only providers implementing the generic interface for T are kept; any other provider is
      // left out of this wizard.
      return new Wizard<T>(pageProviders.OfType<IWizardPageProvider<T>>().ToArray(), data);
    }

    #endregion

    private sealed class Wizard<T>: IWizard
      where T: IWizardData
    {
      private readonly IReadOnlyList<IWizardPageProvider<T>> providers;
      private readonly T data;
      private int index;
      private IWizardProviderPage current;
      private readonly int firstIndex;

      public Wizard(IReadOnlyList<IWizardPageProvider<T>> providers, T data)
      {
        // Sorting by Ordinal fixes the page order, and the assertion requires ordinals to be
        // distinct so that order is unambiguous.
        this.providers = providers.OrderBy(x => x.Ordinal).ToArray();
        Assert.IsTrue(this.providers.Count == providers.Select(x => x.Ordinal).Distinct().Count(), "IWizardPageProvider.Ordinal must be unique");
        this.data = data;
        // Finds the first provider that offers a page; if none does, current stays null and index
        // ends equal to the provider count.
        foreach (var provider in this.providers)
        {
          if (provider.TryGetPage(data, out var page))
          {
            current = page;
            break;
          }
          else
          {
            index++;
          }
        }

        // Stored so AllowPrevious stops at the first page shown, even if an earlier provider would
        // offer a page later.
        firstIndex = index;
      }

      bool IWizard.AllowPrevious => index > firstIndex;

      NextWizardStep IWizard.NextStepType => current.NextStepType;

      OperationResult IWizard.Cancel()
      {
        return OperationResult.Success;
      }

      OperationResult<SeldavioDocument.IEditorContent> IWizard.Finish(IAnswerCollection answers)
      {
        var res = data.GetDocument(answers);
        if (res)
        {
          // Providers finish in ordinal order against the built document; the first failure is
          // converted and returned, and later providers are not called.
          foreach (var provider in providers)
          {
            var finishRes = provider.Finish(data, res.Value.Document);
            if (!finishRes)
            {
              return finishRes.As<SeldavioDocument.IEditorContent>();
            }
          }
        }

        return res;
      }

      IWizardPage IWizard.GetCurrentPage()
      {
        return current.Page;
      }

      double IWizard.GetProgressPercent()
      {
        // Example: with 4 providers and the current page from index 1, progress is 25 percent, so
        // the first page can start above zero when earlier providers were skipped.
        return 100.0 * index / providers.Count;
      }

      OperationResult<IWizardPage> IWizard.Next()
      {
        // A failed result from the current page is passed back unchanged, and the wizard keeps its
        // position.
        var res = current.Next();
        if (!res)
        {
          return res.As<IWizardPage>();
        }

        IWizardProviderPage page = null;
        var nextIndex = index + 1;
        // nextIndex grows with each skipped provider, so it ends on the index of the provider that
        // gave the page.
        foreach (var provider in providers.Skip(nextIndex))
        {
          if (provider.TryGetPage(data, out var candidate))
          {
            page = candidate;
            break;
          }
          else
          {
            nextIndex++;
          }
        }

        if (page == null)
        {
          throw new Exception("no more pages, next should not be enabled!");
        }

        index = nextIndex;
        current = page;
        return current.Page.AsSuccess();
      }

      [NotNull]
      OperationResult<IWizardPage> IWizard.Previous()
      {
        IWizardProviderPage page = null;
        var prevIndex = index - 1;
        while (prevIndex >= 0)
        {
          if (providers[prevIndex].TryGetPage(data, out var candidate))
          {
            page = candidate;
            break;
          }
          else
          {
            prevIndex--;
          }
        }

        if (page == null)
        {
          throw new Exception("no more pages, previous should not be enabled!");
        }

        index = prevIndex;
        current = page;
        // Reset runs on the data after moving back onto a provider that asks for it.
        if (providers[prevIndex].ShouldResetWizardData)
        {
          data.Reset();
        }

        return current.Page.AsSuccess();
      }

      /// <summary>
      /// Runs the same backward search as Previous but changes neither the position, the current
      /// page nor the data.
      /// </summary>
      OperationResult<IWizardPage> IWizard.PeekPrevious()
      {
        IWizardProviderPage page = null;
        var prevIndex = index - 1;
        while (prevIndex >= 0)
        {
          if (providers[prevIndex].TryGetPage(data, out var candidate))
          {
            page = candidate;
            break;
          }
          else
          {
            prevIndex--;
          }
        }

        if (page == null)
        {
          throw new Exception("no more pages, previous should not be enabled!");
        }

        return page.Page.AsSuccess();
      }
    }
  }
}
