using Seldavio.Document.Model;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Seldavio
{
    /// <summary>
    /// Frågan om dokumentet ska byta riskschemats version: visar vad som ändras (i användarens språk) och svarsalternativen.
    /// Stängs fönstret utan val blir svaret avbryt-alternativet.
    /// </summary>
    public sealed class UpdateOverviewWindow : Window
    {
        public UpdateOverviewWindow(IUITranslator translator, Question question, Deferred<Answer> answer)
        {
            var model = ChangeRiskSchemaVersionQuestionModel.ToModel(question.ProviderData);
            this.Title = model.Caption.Translate(translator);
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var panel = new StackPanel { Margin = new Thickness(20) };
            panel.Children.Add(new TextBlock { Text = model.Description.Translate(translator), TextWrapping = TextWrapping.Wrap, MaxWidth = 600 });
            var delta = model.Delta.FirstOrDefault(x => x.Language == translator.Language) ?? model.Delta.FirstOrDefault();
            foreach (var header in delta?.DeltaItems ?? [])
            {
                panel.Children.Add(new TextBlock { Text = header.RiskTypeHeader.Translate(translator), FontWeight = FontWeights.Bold, Margin = new Thickness(0, 10, 0, 0) });
                foreach (var q in header.DeltaQuestions)
                {
                    panel.Children.Add(new TextBlock { Text = $"{q.PreviousVersion} → {q.CurrentVersion}" });
                }
            }

            var buttons = new WrapPanel { Margin = new Thickness(0, 20, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            foreach (var option in model.AnswerOptions)
            {
                buttons.Children.Add(new CeButton(option.Text, translator, (b, e) =>
                {
                    answer.Complete(new Answer(question.Id, option.Id, option.Id == model.CancelOptionId));
                    this.Close();
                }, false));
            }
            panel.Children.Add(buttons);
            this.Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };

            this.Closed += (s, e) =>
            {
                if (!answer.IsCompleted)
                {
                    answer.Complete(new Answer(question.Id, model.CancelOptionId, true));
                }
            };
        }
    }
}
