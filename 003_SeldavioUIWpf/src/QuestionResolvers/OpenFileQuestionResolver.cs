using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Serialization;
using Seldavio.Toolbox.Threads;
using Seldavio.Services.FileSystem;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Seldavio.UI.Wpf.QuestionResolvers;

/// <summary>
/// Visar dialogen för att välja fil att öppna. 
/// </summary>
[AutoRegister]
public sealed class OpenFileQuestionResolver : IQuestionResolverProvider
{
    #region Constants
    /// <summary>
    /// ID på provider. 
    /// </summary>
    public const string
        ID = "OpenFileQuestionResolver";
    #endregion

    #region Fields
    private IC<IUITranslator>
        m_Translator;
    private IC<IUserPathService>
        m_UserPathService;
    #endregion

    #region Constructor
    /// <summary>
    /// Skapar en instans av <see cref="OpenFileQuestionResolver"/>. 
    /// </summary>
    /// <param name="translator">Översättningsfunktion.</param>
    /// <param name="userPathService">Tjänsten som håller reda på sökvägar.</param>
    public OpenFileQuestionResolver(IC<IUITranslator> translator, IC<IUserPathService> userPathService)
    {
        m_Translator = translator;
        m_UserPathService = userPathService;
    }
    #endregion

    #region IQuestionResolverProvider
    /// <inheritdoc />
    IReadOnlyList<string> IQuestionResolverProvider.HandledProviders =>
        CollectionUtil.ToSingleElementArray(ID);

    /// <inheritdoc />
    IDeferred<Answer> IQuestionResolverProvider.Resolve(Question question)
    {
        var ret = new Deferred<Answer>();
        // The question data is the Model as JSON, written by GetQuestion. Both sides must use the
        // same Model shape.
        var mod = JSon.FromJson<Model>(question.ProviderData);
        var translator = m_Translator.Instance;

        // A given directory is used only if it exists. The existence check gives up after one
        // second, so a slow path cannot stall the dialog for long. Otherwise the directory last
        // remembered for this directory type is used.
        var directory = (!string.IsNullOrEmpty(mod.DefaultDirectory) && FileSystemUtil.CheckDirectoryExists(mod.DefaultDirectory, TimeSpan.FromSeconds(1)))
            ? mod.DefaultDirectory
            : m_UserPathService.Instance.GetCurrentDirectory(mod.DirectoryType);

        using var dialog = new OpenFileDialog
        {
            Title = mod.Title.Translate(translator),
            Filter = mod.Filter.Translate(translator),
            InitialDirectory = directory,
            FileName = mod.DefaultFileName ?? string.Empty
        };

        // ShowDialog blocks, so the deferred is already complete when it is returned.
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            ret.Complete(new Answer(question.Id, dialog.FileName, false));
            // The chosen file's folder is stored only on OK, and becomes the start folder for the
            // next dialog of this directory type.
            m_UserPathService.Instance.SetCurrentDirectoryFromFile(dialog.FileName, mod.DirectoryType);
        }
        else
        {
            // Cancelling gives an empty file name with the cancel flag set, which makes
            // QueryService abort the operation.
            ret.Complete(new Answer(question.Id, string.Empty, true));
        }
        return ret;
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
        // The filter format is "description|pattern". Only the description is translated, and then
        // the whole string is marked so it is not translated again.
        return (translator.Translate("SELDAVIO-dokument¤") + " (.ced)|*.ced").DontTranslate();
    }

    /// <summary>
    /// Genererar frågan som skall besvaras för att välja en fil att öppna.
    /// </summary>
    /// <param name="id">ID på frågan.</param>
    /// <param name="title">Titeln på dialogen.</param>
    /// <param name="filter">Filter för vilka filer som visas och är valbara.</param>
    /// <param name="defaultFileName">Förvalt filnamn.</param>
    /// <param name="defaultDirectory">Förvald mappsökväg.</param>
    /// <param name="directoryType">Typ av mapp - om frågan inte har specificerat vilken mappsökväg som skall användas (<paramref name="defaultDirectory"/>) så används den som tjänsten <c>IUserPathService</c> har för angiven underhållen för <paramref name="directoryType"/>.</param>
    /// <returns>Genererad fråga.</returns>
    public static Question GetQuestion(string id, TString title, TString filter, string defaultFileName = "", string defaultDirectory = "", UserDirectoryType directoryType = UserDirectoryType.Standard)
    {
        // The provider ID routes the question back to this resolver.
        return new Question(id, ID, JSon.ToJson(new Model(filter, title, defaultFileName, defaultDirectory, directoryType)));
    }

    /// <summary>
    /// Hämtar valt filnamn.
    /// </summary>
    /// <param name="answer">Svaret från din fråga.</param>
    /// <returns>Vald fil.</returns>
    public static string GetFilename(Answer answer)
    {
        return answer.AnswerData;
    }
    #endregion

    #region Nested Types
    private sealed record Model(
        TString Filter,
        TString Title,
        string? DefaultFileName,
        string? DefaultDirectory,
        UserDirectoryType DirectoryType
    );
    #endregion
}
