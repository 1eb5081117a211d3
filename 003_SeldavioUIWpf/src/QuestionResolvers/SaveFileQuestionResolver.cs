using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Serialization;
using Seldavio.Toolbox.Threads;
using Seldavio.Services;
using Seldavio.Services.FileSystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Seldavio.UI.Wpf.QuestionResolvers;

/// <summary>
/// Visar dialogen för att välja fil att spara till. 
/// </summary>
[AutoRegister]
public sealed class SaveFileQuestionResolver : IQuestionResolverProvider
{
    #region Constants
    /// <summary>
    /// ID på provider. 
    /// </summary>
    public const string
        ID = "SaveFileQuestionResolver";
    #endregion

    #region Fields
    private IC<IUITranslator>
        m_Translator;
    private IC<IUserPathService>
        m_UserPathService;
    private IC<IMessageViewer>
        m_MessageViewer;
    #endregion

    #region Constructor
    /// <summary>
    /// Skapar en instans av <see cref="SaveFileQuestionResolver"/>. 
    /// </summary>
    /// <param name="translator">Översättningsfunktion.</param>
    /// <param name="userPathService">Tjänsten som håller reda på sökvägar.</param>
    /// <param name="messageViewer">Tjänst som visar meddelanden.</param>
    public SaveFileQuestionResolver(IC<IUITranslator> translator, IC<IUserPathService> userPathService, IC<IMessageViewer> messageViewer)
    {
        m_Translator = translator;
        m_UserPathService = userPathService;
        m_MessageViewer = messageViewer;
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Hämtar strängen som definierar standardfilter för dokumentfiler.
    /// </summary>
    /// <param name="translator">Översättningsfunktion.</param>
    /// <returns>Sträng som innehåller filterdefinitionen.</returns>
    public static TString GetDefaultFilter(IUITranslator translator)
    {
        return OpenFileQuestionResolver.GetDefaultFilter(translator);
    }
    #endregion

    #region IQuestionResolverProvider
    /// <inheritdoc />
    IReadOnlyList<string> IQuestionResolverProvider.HandledProviders =>
        CollectionUtil.ToSingleElementArray(ID);

    /// <inheritdoc />
    public IDeferred<Answer> Resolve(Question question)
    {
        var ret = new Deferred<Answer>();
        var mod = JSon.FromJson<Model>(question.ProviderData);
        var translator = m_Translator.Instance;
        // The extension is normalised: null becomes empty, surrounding whitespace is trimmed and a
        // leading dot is added, so "ced" and ".ced" both give ".ced".
        string defaultExtension = (mod.DefaultExtension ?? string.Empty).Trim();
        if (!string.IsNullOrWhiteSpace(defaultExtension) && !defaultExtension.StartsWith("."))
        {
            defaultExtension = "." + defaultExtension;
        }

        // This follows the same rule as the open dialog, except that a whitespace-only directory
        // also counts as not given.
        var directory = (!string.IsNullOrWhiteSpace(mod.DefaultDirectory) && FileSystemUtil.CheckDirectoryExists(mod.DefaultDirectory, TimeSpan.FromSeconds(1)))
            ? mod.DefaultDirectory
            : m_UserPathService.Instance.GetCurrentDirectory(mod.DirectoryType);

        // The dialog is not created in a using block; the finally block below disposes it.
        var dialog = new SaveFileDialog
        {
            Title = mod.Title.Translate(translator),
            Filter = mod.Filter.Translate(translator),
            CheckPathExists = true,
            OverwritePrompt = mod.OverwritePrompt == OverwritePromptEnum.Ask,
            DefaultExt = defaultExtension,
            InitialDirectory = directory,
        };

        try
        {
            // The extension is stripped from the default name so a counter can go before it:
            // "Report.ced" becomes "Report", and a suggestion can become "Report (2).ced".
            var defaultFileName = (mod.DefaultFileName ?? TString.Empty).Translate(translator);
            if (!string.IsNullOrWhiteSpace(defaultExtension) && defaultFileName.EndsWith(defaultExtension, StringComparison.OrdinalIgnoreCase))
            {
                defaultFileName = defaultFileName.Substring(0, defaultFileName.Length - defaultExtension.Length);
            }

            var available = defaultFileName;
            // A free name is searched for only when the directory exists. Otherwise the default
            // name is offered unchanged.
            if (Directory.Exists(directory))
            {
                // Counting starts at 2: "Report", then "Report (2)", "Report (3)" and so on,
                // checking both the bare name and the name with the extension.
                for (int i = 2; (i < 256 && File.Exists(Path.Combine(directory, available))) || File.Exists(Path.Combine(directory, available + defaultExtension)); ++i)
                {
                    available = defaultFileName + " (" + i + ")";
                }
            }

            dialog.FileName = available + defaultExtension;

            // ShowDialog blocks, so the retries below start only after this dialog has closed.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // With Deny, the user is told the name is taken and the dialog is shown again.
                    // ret follows that new round, so it completes only once a free name is picked
                    // or the user cancels.
                    if (mod.OverwritePrompt == OverwritePromptEnum.Deny && File.Exists(dialog.FileName))
                    {
                        m_MessageViewer.Instance.ShowMessage("Det finns redan en fil med samma namn som du valt. Var god välj ett unikt filnamn.¤".ToTranslatable())
                            .AddFinal(() =>
                            {
                                ret.Follow(Resolve(question));
                            });
                    }
                    else
                    {
                        // The folder is remembered only for an accepted name, never for a denied
                        // or failed one.
                        m_UserPathService.Instance.SetCurrentDirectoryFromFile(dialog.FileName, mod.DirectoryType);
                        ret.Complete(new Answer(question.Id, dialog.FileName, false));
                    }
                }
                catch (Exception e)
                {
                    // Only this message is handled, by showing an error and reopening the dialog.
                    // Any other exception propagates out of Resolve.
                    if (string.Equals(e.Message, "The given path's format is not supported.", StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_MessageViewer.Instance.ShowMessage("Incorrect file path. Path may be to long or contain invalid characters.".ToTranslatable())
                            .AddFinal(() =>
                            {
                                ret.Follow(Resolve(question));
                            });
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            else
            {
                // Cancelling gives an empty file name with the cancel flag set.
                ret.Complete(new Answer(question.Id, string.Empty, true));
            }
        }
        finally
        {
            dialog?.Dispose();
        }

        return ret;
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Genererar frågan som skall besvaras för att välja en fil att skriva till.
    /// </summary>
    /// <param name="id">ID på frågan.</param>
    /// <param name="title">Titeln på dialogen.</param>
    /// <param name="filter">Filter för vilka filer som visas och är valbara.</param>
    /// <param name="defaultFileName">Förvalt filnamn.</param>
    /// <param name="overwritePrompt">Indikerar om filväljaren själv skall fråga om en redan existerande fil ska skrivas över, om sådana filer ska nekas, eller om hanteraren själv hanterar den frågan.</param>
    /// <param name="defaultExtension">Eventuell default extension. Standard filtypen ska visa en fil med denna extension valbar. Kan vara <see langword="null"/>.</param>
    /// <param name="defaultDirectory">Förvald mappsökväg.</param>
    /// <param name="directoryType">Typ av mapp - om frågan inte har specificerat vilken mappsökväg som skall användas (<paramref name="defaultDirectory"/>) så används den som tjänsten <c>IUserPathService</c> har för angiven underhållen för <paramref name="directoryType"/>.</param>
    /// <returns>Genererad fråga.</returns>
    public static Question GetQuestion(string id, TString title, TString filter, TString defaultFileName, OverwritePromptEnum overwritePrompt, string defaultExtension = "", string defaultDirectory = "", UserDirectoryType directoryType = UserDirectoryType.Standard)
    {
        return new Question(id, ID, JSon.ToJson(new Model(filter, title, defaultFileName, overwritePrompt, defaultExtension, defaultDirectory, directoryType)));
    }

    /// <summary>
    /// Hämtar valt filnamn.
    /// </summary>
    /// <param name="answer">Svaret från din fråga.</param>
    /// <returns>Valt filnamn.</returns>
    public static string GetFilename(Answer answer)
    {
        return answer.AnswerData;
    }
    #endregion

    #region Nested Types
    /// <summary>
    /// Indikerar vad som ska hända när en fil som redan finns i målmappen väljs.
    /// </summary>
    public enum OverwritePromptEnum
    {
        /// <summary>
        /// Filväljaren frågar inte om filen ska skrivas över - den som hanterar svaret ansvarar för det.
        /// </summary>
        Silent,

        /// <summary>
        /// Filväljaren själv ska fråga om filen ska skrivas över.
        /// </summary>
        Ask,

        /// <summary>
        /// Filvalet ska inte låta filnamn som redan används väljas.
        /// </summary>
        Deny
    }

    /// <summary>
    /// The default file name is a TString, translated when the dialog opens, unlike the plain
    /// string in OpenFileQuestionResolver's Model.
    /// </summary>
    private sealed record Model(
        TString Filter,
        TString Title,
        TString? DefaultFileName,
        OverwritePromptEnum OverwritePrompt,
        string? DefaultExtension,
        string? DefaultDirectory,
        UserDirectoryType DirectoryType
    );
    #endregion
}
