/*
 * Defines what a risk-source editor exposes and provides a factory that builds one as a WPF
 * Border. The factory holds a set of injected service holders. On each Create call it reads each
 * holder's Instance and passes those services, with the caller's controller, to a new
 * RiskSourceBlock. The block is its own visual Element. Its read-only state is pushed to an image
 * bar, an overflow button and a list of lockable controls, but only when IsReadOnly actually
 * changes value.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Services;
using Seldavio.Services.FileSystem;
using Seldavio.Services.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Imaging.ImageBar;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UI.Wpf.UserFunctions;

namespace Seldavio.Risks.Editor
{
    /// <summary>
    /// Callers get the editor's WPF content through Element and lock or unlock editing through
    /// IsReadOnly; disposal comes from IDisposableExt.
    /// </summary>
    public interface IRiskSourceEditor : IDisposableExt
    {
        IRiskSource RiskSource { get; }
        bool IsReadOnly { get; set; }
        FrameworkElement Element { get; }
        void UpdateLanguage();
    }

    [AutoRegister]
    public sealed partial class RiskSourceEditorFactory : IRiskSourceEditorFactory
    {
        private readonly IC<IUITranslator> translator;
        private readonly IC<IWpfDataToContentLookupService> dataLookupService;
        private readonly IC<IImageBarFactory> imageBarFactory;
        private readonly IC<IRiskMeasureEditorFactory> riskMeasureEditorFactory;
        private readonly IC<IWpfMenuManager> wpfMenuManager;
        private readonly IC<IWpfMenuToControlBinderFactory> wpfMenuToControlBinderFactory;
        private readonly IC<IRiskAssessmentButtonFactory> riskAssessmentButtonFactory;
        private readonly IC<IWpfContextMenuService<ContextMenuTextElement>> wpfContextMenuService;
        private readonly IC<ILegacyWpfContextMenuTextItemService> legacyWpfContextMenuTextItemService;
        private readonly IC<IQuestionResolverManager> questionResolver;
        private readonly IC<ISettingsDataService> settingsDataService;

        /// <summary>
        /// Only stores the holders; no Instance is read here, so no service is pulled until Create
        /// runs.
        /// </summary>
        public RiskSourceEditorFactory(
            IC<IUITranslator> translator,
            IC<IWpfDataToContentLookupService> dataLookupService,
            IC<IImageBarFactory> imageBarFactory,
            IC<IRiskMeasureEditorFactory> riskMeasureEditorFactory,
            IC<IWpfMenuManager> wpfMenuManager,
            IC<IWpfMenuToControlBinderFactory> wpfMenuToControlBinderFactory,
            IC<IRiskAssessmentButtonFactory> riskAssessmentButtonFactory,
            IC<IWpfContextMenuService<ContextMenuTextElement>> wpfContextMenuService,
            IC<ILegacyWpfContextMenuTextItemService> legacyWpfContextMenuTextItemService,
            IC<IQuestionResolverManager> questionResolver,
            IC<ISettingsDataService> settingsDataService)
        {
            this.translator = translator;
            this.dataLookupService = dataLookupService;
            this.imageBarFactory = imageBarFactory;
            this.riskMeasureEditorFactory = riskMeasureEditorFactory;
            this.wpfMenuManager = wpfMenuManager;
            this.wpfMenuToControlBinderFactory = wpfMenuToControlBinderFactory;
            this.riskAssessmentButtonFactory = riskAssessmentButtonFactory;
            this.wpfContextMenuService = wpfContextMenuService;
            this.legacyWpfContextMenuTextItemService = legacyWpfContextMenuTextItemService;
            this.questionResolver = questionResolver;
            this.settingsDataService = settingsDataService;
        }

        /// <summary>
        /// Each call builds a separate RiskSourceBlock and reads every holder's Instance again at
        /// that moment, so editors made at different times get whatever instances the holders
        /// return then.
        /// </summary>
        IRiskSourceEditor IRiskSourceEditorFactory.Create(IRiskSourceEditorController controller)
        {
            return new RiskSourceBlock(
                controller,
                translator.Instance,
                dataLookupService.Instance,
                imageBarFactory.Instance,
                riskMeasureEditorFactory.Instance,
                wpfMenuManager.Instance,
                wpfMenuToControlBinderFactory.Instance,
                riskAssessmentButtonFactory.Instance,
                wpfContextMenuService.Instance,
                legacyWpfContextMenuTextItemService.Instance,
                questionResolver.Instance,
                settingsDataService.Instance);
        }

        private sealed partial class RiskSourceBlock : Border, IRiskSourceEditor
        {
            private readonly IUITranslator translator;
            private readonly IImageBar imageBar;
            /// <summary>
            /// Every control in this list has IsEnabled set to the opposite of the read-only flag
            /// whenever the flag changes.
            /// </summary>
            private readonly List<FrameworkElement> lockableControls;
            /// <summary>
            /// Shown while editable and hidden while read-only, through SetVisibility in
            /// UpdateIsReadOnly.
            /// </summary>
            private readonly SmallImageButton overflow;
            private readonly SmallImageButton overflow2;
            /// <summary>
            /// Starts false, so a new block counts as editable, and setting IsReadOnly to false on
            /// it triggers no update.
            /// </summary>
            private bool isReadOnly;

            /// <summary>
            /// Applies the current flag in three places: the image bar gets the same value, the
            /// overflow button is hidden when read-only, and each lockable control is disabled when
            /// read-only.
            /// </summary>
            private void UpdateIsReadOnly()
            {
                this.imageBar.IsReadOnly = this.IsReadOnly;

                this.overflow.SetVisibility(!this.isReadOnly);

                foreach (var control in this.lockableControls)
                {
                    control.IsEnabled = !this.isReadOnly;
                }
            }

            public bool IsReadOnly
            {
                get { return this.isReadOnly; }
                set
                {
                    // Returns early when the value is unchanged, so UpdateIsReadOnly runs only on
                    // a real transition and the controls are not touched again.
                    if (value == this.isReadOnly)
                    {
                        return;
                    }

                    this.isReadOnly = value;
                    this.UpdateIsReadOnly();
                }
            }

            public IRiskSource RiskSource { get; }

            /// <summary>
            /// The block is both the editor and its visual, so hosts place this Border directly in
            /// their layout.
            /// </summary>
            FrameworkElement IRiskSourceEditor.Element => this;

            public void Dispose()
            {
            }

            public void UpdateLanguage()
            {
            }
        }
    }
}
