/*
 * Runs the start window. It shows either the navigable pages gathered from the content providers,
 * with a navigation bar, or the top entry of a stack of stackable content, which hides that bar.
 * Refresh is the central step. It drops disposed stack tops, chooses what to show, rebuilds the
 * navbar only when its data changed, and applies a control only if the state still matches when
 * the control arrives. AddToStack, Back, Refresh and startup run their UI work through the
 * dispatcher. Exit asks the exit services, the stack and the current page in turn before disposing
 * everything and shutting the WPF application down.
 */
using Seldavio.Document.Model;
using Seldavio.Globalization;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Imaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Seldavio.UI.Wpf.StartPage;

[AutoRegister]
public sealed class StartPageContentService : IStartPageContentService, IApplicationEntryPoint, StartPageContentService.IServiceCallback, IApplicationExitPoint, IUserLanguageChangeListner
{
    private readonly static ILogger logger = Logger.GetLogger<StartPageContentService>();

    /// <summary>
    /// Used by NavbarData.IsValidFor to tell whether a page's icon differs from the one its navbar
    /// button was built with.
    /// </summary>
    private readonly static IEqualityComparer<IIcon> iconComparer = InstanceComparer<IIcon>.Instance;

    /// <summary>
    /// Keys the NavButtons dictionary and decides whether the requested page is the one already
    /// shown.
    /// </summary>
    private readonly static IEqualityComparer<IStartPageContent> contentComparer = InstanceComparer<IStartPageContent>.Instance;
    private readonly static IEqualityComparer<IStartPageStackableContent> stackableComparer = InstanceComparer<IStartPageStackableContent>.Instance;

    int IUserLanguageChangeListner.SortOrder => int.MaxValue;

    /// <summary>
    /// Implemented explicitly below, so Back and Close are reachable only through this interface.
    /// </summary>
    internal interface IServiceCallback
    {
        void Back();
        void Close();
    }

    /// <summary>
    /// The top of the stack is the highest key. If its QueryLeave refuses, nothing changes.
    /// Otherwise it is hidden and disposed, and the next-highest entry is shown again.
    /// </summary>
    void IServiceCallback.Back()
    {
        this.dispatcher.Instance.Invoke(() =>
        {
            if (this.contentStack.Count > 0)
            {
                var topLevel = this.contentStack.Keys.OrderByDescending(x => x).First();
                var item = this.contentStack[topLevel];

                if (item.QueryLeave())
                {
                    if (CollectionUtil.TryRemove(this.contentStack, topLevel))
                    {
                        item.OnHide();
                        item.Dispose();
                        if (this.contentStack.Count > 0)
                        {
                            this.contentStack[this.contentStack.Keys.Max()].OnShow();
                        }
                        // Passing the current page keeps the same page selected once the stack
                        // becomes empty and the service returns to navigable mode.
                        this.Refresh(this.state?.Content);
                    }
                }
            }
        });
    }

    void IServiceCallback.Close()
    {
        this.window?.Close();
    }

    bool IApplicationExitPoint.Exit(IApplicationExitParameters parameters)
    {
        return TryExitApplication(parameters);
    }

    /// <summary>
    /// Returns false to veto the exit. Unless ForceShutdown is set, the exit services (ascending
    /// SortOrder), then the stack from the top down, then the current page may each refuse. A
    /// forced exit skips all queries and goes straight to disposal, the ApplicationClosingDown
    /// notifications and Shutdown.
    /// </summary>
    private bool TryExitApplication(IApplicationExitParameters parameters)
    {
        var allExitServices = this.exitServices.OrderBy(x => x.SortOrder).ToArray();

        // Logs and swallows the failure so one failing cleanup step does not stop the remaining
        // ones or the final Shutdown.
        void IgnoreAndContinue(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception ex)
            {
                logger.Error("Exception during shutdown", ex);
            }
        }

        if (!parameters.ForceShutdown)
        {

            foreach (var item in allExitServices)
            {
                if (!item.QueryApplicationCloseDown(parameters))
                {
                    return false;
                }
            }
        }

        if (!parameters.ForceShutdown)
        {
            // Each stack entry that agrees is disposed and removed at once. If an entry lower down
            // then refuses, the entries above it are already gone, and Refresh shows the entry
            // that refused. ToArray takes a snapshot before the removals.
            foreach (var kvp in this.contentStack.OrderByDescending(x => x.Key).ToArray())
            {
                if (!kvp.Value.IsDisposed)
                {
                    if (kvp.Value.QueryLeave())
                    {
                        kvp.Value.Dispose();
                        this.contentStack.Remove(kvp.Key);
                    }
                    else
                    {
                        this.Refresh(this.state?.Content);
                        return false;
                    }
                }
            }

            // The visible page is asked last, and only when no stack entry refused.
            if (this.state is { StateMode: StateMode.NavigatableContent, Content: not null } && !this.state.Content.QueryLeave())
            {
                return false;
            }
        }

        if (this.state is { StateMode: StateMode.NavigatableContent, Content: not null })
        {
            IgnoreAndContinue(() => this.state.Content.Dispose());
        }

        // Cleared before the exit services are told the application is closing down.
        this.state = null;

        foreach (var item in allExitServices)
        {
            IgnoreAndContinue(() => item.ApplicationClosingDown(parameters));
        }

        foreach (var kvp in this.contentStack.OrderByDescending(x => x.Key).ToArray())
        {
            IgnoreAndContinue(() =>
            {
                if (!kvp.Value.IsDisposed)
                {
                    kvp.Value.Dispose();
                    this.contentStack.Remove(kvp.Key);
                }
            });
        }

        Application.Current.Shutdown();


        return true;
    }

    /// <summary>
    /// Closing the window, including through IServiceCallback.Close, goes through the non-forced
    /// exit path, and a veto cancels the close.
    /// </summary>
    private void Window_Closing(object? sender, CancelEventArgs e)
    {
        e.Cancel = !this.TryExitApplication(new ApplicationExitParameters(false));
    }

    /// <summary>
    /// The new entry gets a key one above the current highest, or 0 on an empty stack. For example,
    /// keys {0, 1} give the new entry 2. The previous top gets OnHide, and the returned deferred
    /// completes after Refresh has run on the dispatcher.
    /// </summary>
    IDeferred<ZenonEmpty> IStartPageContentService.AddToStack(IStartPageStackableContent content)
    {
        var def = new Deferred<ZenonEmpty>();

        this.dispatcher.Instance.Invoke(() =>
        {
            int lastLevel = 0;

            if (this.contentStack.Count > 0)
            {
                var current = this.contentStack.OrderByDescending(x => x.Key).First();
                lastLevel = current.Key + 1;
                current.Value.OnHide();
            }

            this.contentStack[lastLevel] = content;
            this.Refresh(this.state?.Content);
            def.Complete(ZenonEmpty.Empty);
        });

        return def;
    }

    private enum StateMode
    {
        NavigatableContent,
        Stack
    }

    /// <summary>
    /// A `with` copy shares the same NavButtons dictionary instance, which Refresh clears and
    /// refills in place.
    /// </summary>
    private record State(StateMode StateMode, IStartPageStackableContent? StackableContent, IStartPageContent? Content, Dictionary<IStartPageContent, NavbarData> NavButtons, LanguageEnum Language);
    /// <summary>
    /// Records the navbar properties a button was built from, so that Refresh can detect a title,
    /// order, alignment, icon or change-indicator change and rebuild the bar.
    /// </summary>
    private record NavbarData(string Title, int SortOrder, NavbarAlignmentEnum Alignment, IIcon? Icon, bool HasChangeIndicator)
    {
        public bool IsValidFor(IStartPageContent content)
        {
            return content.NavbarTitle == this.Title
                && content.NavbarSortOrder == this.SortOrder
                && content.NavbarAlignment == this.Alignment
                && content.HasChangeIndicator == this.HasChangeIndicator
                && StartPageContentService.iconComparer.Equals(this.Icon, content.NavbarIcon);
        }

        public static NavbarData Create(IStartPageContent content)
        {
            return new NavbarData(content.NavbarTitle, content.NavbarSortOrder, content.NavbarAlignment, content.NavbarIcon, content.HasChangeIndicator);
        }
    }

    /// <summary>
    /// Adapts a page to INavbarItem. The callback ignores the navbar data and routes the click to
    /// NavigationClick with this page.
    /// </summary>
    private record ContentNavbarItem(IStartPageContent Content, string Text, IIcon? Icon, bool Selected, bool HasChangeIndicator, NavbarAlignmentEnum Alignment, Action<CeNavigationBar.NavbarCallbackData> Callback) : INavbarItem
    {
        public static ContentNavbarItem Get(IStartPageContent content, bool selected, Action<IStartPageContent> callback)
        {
            return new ContentNavbarItem(content, content.NavbarTitle, content.NavbarIcon, selected, content.HasChangeIndicator, content.NavbarAlignment, _ => callback(content));
        }

        public bool Enabled => true;
    }

    private readonly IC<IDispatcher> dispatcher;
    private IReadOnlyList<IStartPageContentProvider> providers;

    private IReadOnlyList<IApplicationStartupService> startupServices;
    private IReadOnlyList<IApplicationExitService> exitServices;
    private IC<IUserHostVariableService> userHostVariableService;
    private IUITranslator translator;


    /// <summary>
    /// The starting state is navigable mode with no page, an empty button map and the translator's
    /// current language. The window is not created until the first Refresh.
    /// </summary>
    public StartPageContentService(IC<IDispatcher> dispatcher, IReadOnlyList<IStartPageContentProvider> providers, IReadOnlyList<IApplicationStartupService> startupServices, IReadOnlyList<IApplicationExitService> exitServices, IC<IUserHostVariableService> userHostVariableService, IUITranslator translator)
    {
        this.dispatcher = dispatcher;
        this.providers = providers;
        this.startupServices = startupServices;
        this.exitServices = exitServices;
        this.userHostVariableService = userHostVariableService;
        this.translator = translator;
        this.state = new State(StateMode.NavigatableContent, null, null, new(StartPageContentService.contentComparer), this.translator.Language);
    }



    private State? state;

    private void NavigationClick(IStartPageContent content)
    {
        this.Refresh(content);
    }
    /// <summary>
    /// Maps a stack level to its content. The highest key is the entry on top, the one that is
    /// visible.
    /// </summary>
    private readonly Dictionary<int, IStartPageStackableContent> contentStack = new();

    /// <summary>
    /// Disposed entries are pruned from the top down until a live entry is reached, and the live
    /// entry just below a removed one gets OnShow. For keys 0 (live), 1 and 2 (disposed), 2 and
    /// then 1 are removed, and 0 is shown, leaving {0}.
    /// </summary>
    private void Refresh(IStartPageContent? contentToSet)
    {
        var sorted = this.contentStack.OrderByDescending(x => x.Key).ToArray();

        for (var i = 0; i < sorted.Length; i++)
        {
            if (!sorted[i].Value.IsDisposed)
            {
                break;
            }

            this.contentStack.Remove(sorted[i].Key);

            if (i + 1 < sorted.Length && !sorted[i + 1].Value.IsDisposed)
            {
                sorted[i + 1].Value.OnShow();
                break;
            }
        }

        if (this.contentStack.Count > 0)
        {
            var toShow = this.contentStack.OrderByDescending(x => x.Key).First().Value;

            // Re-renders only when entering stack mode or when the top entry changed; otherwise
            // the stack view stays as it is.
            if (this.state is not { StateMode: StateMode.Stack } || !stackableComparer.Equals(this.state.StackableContent, toShow))
            {
                var win = this.GetStartWindow();
                this.state = this.state with { StateMode = StateMode.Stack, StackableContent = toShow };
                // The control may arrive later. The check discards it if another entry or the page
                // view has taken over in the meantime.
                toShow.GetControl().AddCallback(c =>
                {
                    if (this.state is { StateMode: StateMode.Stack } && stackableComparer.Equals(this.state.StackableContent, toShow))
                    {
                        this.state.Content?.OnHide();
                        win.NavigationVisible = false;
                        win.SetContent(c);
                    }
                });
            }
        }
        else
        {
            // Pages are collected from every provider on each refresh, keeping only the ones
            // visible in the navbar, ordered by NavbarSortOrder.
            var allPages = this.providers.SelectMany(x => x.GetContent()).Where(x => x.VisibleInNavBar).OrderBy(x => x.NavbarSortOrder).ToArray();

            // When the requested page is null or no longer offered, the stored last page is used
            // if it was saved by the same application version. Otherwise the first page is used,
            // and the result stays null when there are no pages.
            if (contentToSet is null || !allPages.Contains(contentToSet, contentComparer))
            {
                contentToSet = null;

                var last = this.userHostVariableService.Instance.GetObjectOrDefault<LastSetContentData>(LAST_SETTING_KEY, () => null);

                if (last is not null && last.ApplicationVersion == StartPageContentService.GetVersionKey())
                {
                    contentToSet = allPages.FirstOrDefault(x => IdComparer<StartPageContentId>.Instance.Equals(x.PageId, last.PageId));
                }

                if (contentToSet is null)
                {
                    contentToSet = allPages.FirstOrDefault();
                }
            }

            var window = this.GetStartWindow();
            window.NavigationVisible = true;

            // The current page can veto a switch through QueryLeave, in which case it stays
            // selected.
            if (!contentComparer.Equals(contentToSet, this.state.Content) && this.state.Content is not null && !this.state.Content.QueryLeave())
            {
                contentToSet = this.state.Content;
            }

            var buttons = this.state.NavButtons;

            // The buttons are rebuilt on a change of selection, of the page set or of any page's
            // navbar data, or on a language change, since the titles may be translated.
            if (!contentComparer.Equals(contentToSet, this.state.Content)
                || allPages.Length != buttons.Count
                || allPages.Any(x => !buttons.ContainsKey(x))
                || allPages.Any(x => !buttons[x].IsValidFor(x))
                || this.state.Language != this.translator.Language
                )
            {
                buttons.Clear();


                var navbarItems = new List<INavbarItem>();

                foreach (var item in allPages)
                {
                    buttons[item] = NavbarData.Create(item);
                    navbarItems.Add(ContentNavbarItem.Get(item, contentComparer.Equals(contentToSet, item), this.NavigationClick));
                }

                window.SetNavigation(navbarItems);
            }

            // Coming back from stack mode always re-renders, even for the same page, because the
            // stack callback replaced the window content and hid the page.
            var renderingRequired = !contentComparer.Equals(contentToSet, this.state.Content);

            if (renderingRequired && this.state.StateMode == StateMode.NavigatableContent)
            {
                this.state.Content?.OnHide();
            }

            if (!renderingRequired && this.state.StateMode == StateMode.Stack)
            {
                renderingRequired = true;
            }


            this.state = this.state with { StateMode = StateMode.NavigatableContent, Content = contentToSet, Language = this.translator.Language };

            if (renderingRequired)
            {
                // As with the stack, a late control is applied only if this page is still the one
                // selected. Only then is it remembered under LAST_SETTING_KEY together with the
                // version key, and shown.
                this.state.Content.GetControl().AddCallback(c =>
                {
                    if (this.state.StateMode == StateMode.NavigatableContent && contentComparer.Equals(this.state.Content, contentToSet))
                    {
                        window.SetContent(c);

                        this.userHostVariableService.Instance.SetObject(LAST_SETTING_KEY, new LastSetContentData(StartPageContentService.GetVersionKey(), this.state.Content.PageId));
                        this.state.Content!.OnShow();
                    }
                });
            }
        }
    }

    private StartWindow? window;

    /// <summary>
    /// The window is created lazily on first use. Its Closing event is hooked at creation so that
    /// every window close goes through the exit queries.
    /// </summary>
    private StartWindow GetStartWindow()
    {
        if (this.window is null)
        {
            this.window = new StartWindow(this.userHostVariableService.Instance);
            this.window.Closing += this.Window_Closing;
            this.window.Show();
        }

        return this.window;
    }

    /// <summary>
    /// Keeps the current page. The returned deferred completes after the dispatcher has run the
    /// refresh.
    /// </summary>
    IDeferred<ZenonEmpty> IStartPageContentService.Refresh()
    {
        var def = new Deferred<ZenonEmpty>();

        this.dispatcher.Instance.Invoke(() =>
        {
            this.Refresh(this.state?.Content);
            def.Complete(ZenonEmpty.Empty);
        });

        return def;
    }

    private const string LAST_SETTING_KEY = "startPageLastContent";

    private record LastSetContentData(string ApplicationVersion, StartPageContentId PageId);

    private static string GetVersionKey()
    {
        return ApplicationConstants.APPLICATION_VERSION_FULL;
    }

    /// <summary>
    /// The first Refresh creates and shows the window. The startup services are handed to
    /// Async.FireAndForget in ascending SortOrder, so this method does not wait for them.
    /// </summary>
    void IApplicationEntryPoint.StartApplication(IApplicationStartupParameters parameters)
    {
        this.dispatcher.Instance.Invoke(() =>
        {
            this.Refresh(this.state?.Content);
        });
        Async.FireAndForget(() =>
        {
            foreach (var item in this.startupServices.OrderBy(x => x.SortOrder))
            {
                item.ApplicationStarted(parameters);
            }
        }, ThreadPriority.Normal);
    }

    /// <summary>
    /// Refresh sees that the state's Language differs from the translator and rebuilds the navbar.
    /// In stack mode the navbar is not rebuilt.
    /// </summary>
    void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
    {
        this.Refresh(this.state?.Content);
    }
}
