/*
 * Presents a Question as a modal WPF dialog and turns the clicked button into an Answer. As the
 * registered resolver for "Default" questions, Resolve shows the dialog through the dispatcher and
 * completes a Deferred with the result. The static Show is also called directly by CeMessageBox
 * and AskYesOrCancel. QuestionWindow decodes the question's provider data, lays out the text and
 * one button per option, and keeps the chosen Answer in its result field, which Show reads once
 * ShowDialog returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.QuestionResolvers
{
	[AutoRegister]
	public sealed class DefaultOptionQuestionResolver : IQuestionResolverProvider
	{
		private readonly IC<IUITranslator> _translator;
		private readonly IC<IDispatcher> _dispatcher;

		public DefaultOptionQuestionResolver(IC<IUITranslator> translator, IC<IDispatcher> dispatcher)
		{
			this._translator = translator;
			this._dispatcher = dispatcher;
		}

		/// <summary>
		/// Only questions whose provider is "Default" are routed here.
		/// </summary>
		IReadOnlyList<string> IQuestionResolverProvider.HandledProviders => "Default".ToSingleElementArray();

		/// <summary>
		/// The window is built and shown inside the callback given to the dispatcher, and the
		/// deferred is completed with whatever answer the window holds when its dialog returns.
		/// </summary>
		IDeferred<Answer> IQuestionResolverProvider.Resolve(Question question)
		{
			var deferred = new Deferred<Answer>();
			this._dispatcher.Instance.Invoke(() =>
			{
				deferred.Complete(Show(question, this._translator.Instance, IconEnum.Question));
			});
			return deferred;
		}

		/// <summary>
		/// ShowDialog blocks until the window closes, so result is final by the time it is read.
		/// </summary>
		public static Answer Show(Question question, IUITranslator translator, IconEnum icon)
		{
			var window = new QuestionWindow(question, translator, icon);
			window.ShowDialog();
			return window.result;

		}

		/// <summary>
		/// Returns true only when the answer is not a cancel and its data matches the "yes" id. A
		/// null yesText falls back to a default translatable label.
		/// </summary>
		public static bool AskYesOrCancel(TString question, IUITranslator translator, TString yesText = default)
		{
			var answer = DefaultOptionQuestionResolver.Show(DefaultOptionQuestion.GetYesCancelQuestion(
				"defaultQuestion",
				question,
				yesText ?? "Ja¤".ToTranslatable()),
				translator,
				IconEnum.Question);
			return !answer.CancelOperation && answer.AnswerData == DefaultOptionQuestion.GetAnswerData("yes");
		}

		private sealed class QuestionWindow : Window
		{
			/// <summary>
			/// Starts as Answer.Empty. The constructor replaces it with the cancel answer if the
			/// cancel option exists, and a button click replaces it again.
			/// </summary>
			public Answer result = Answer.Empty;

			public QuestionWindow(Question question, IUITranslator uITranslator, IconEnum icon)
			{
				// The first active application window becomes the owner so the dialog centres on
				// it. With no active window, it centres on the screen.
				if (System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive) is Window owner)
				{
					this.Owner = owner;
					this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				}
				else
				{
					this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				}
				var model = DefaultOptionQuestion.FromString(question.ProviderData);
				this.Title = ApplicationConstants.APPLICATION_NAME;
				this.FontFamily = WpfStylist.VisualTheme.DefaultFontFamily;
				var messageBoxStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.MessageBox);
				this.SizeToContent = SizeToContent.Height;

				// Min and max width are both 660 scaled, which fixes the width. For example,
				// ScaleX 1.25 gives 825. The same transform is applied to the border below, so the
				// content grows in step with the window.
				var tr = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform();
				MaxWidth = 660 * tr.ScaleX;
				MinWidth = 660 * tr.ScaleX;
				MinHeight = 280 * tr.ScaleY;

				var mainBorder = new Border()
				{
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalAlignment = VerticalAlignment.Stretch,
					Background = messageBoxStyle.ColorMap.Get(Themes.WpfControlState.Default).Background.ToBrush(),
				};
				mainBorder.LayoutTransform = tr;
				ResizeMode = ResizeMode.NoResize;
				Content = mainBorder;


				// Fixed 20-unit margin columns flank the content. The rows are a star spacer, an
				// auto row for the message, another star spacer, an auto row for the buttons and a
				// fixed 10-unit bottom margin.
				var mainGrid = new Grid();
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition() { MinWidth = 20, MaxWidth = 20 });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition() { MinWidth = 20, MaxWidth = 20 });


                mainGrid.RowDefinitions.Add(new RowDefinition() { MinHeight = 15, Height = new GridLength(10, GridUnitType.Star) });
                mainGrid.RowDefinitions.Add(new RowDefinition() { MinHeight = 50, Height = new GridLength(1, GridUnitType.Auto) });
                mainGrid.RowDefinitions.Add(new RowDefinition() { MinHeight = 5, Height = new GridLength(10, GridUnitType.Star) });
                mainGrid.RowDefinitions.Add(new RowDefinition() { MinHeight = 30, Height = new GridLength(1, GridUnitType.Auto)});
                mainGrid.RowDefinitions.Add(new RowDefinition() { MinHeight = 10, MaxHeight = 10 });
                mainBorder.Child = mainGrid;


				// Presetting the cancel answer with CancelOperation true makes closing by Escape
				// or the title bar report the cancel option.
				var defaultAnswer = model.AnswerOptions.Where(x => x.Id == model.CancelOptionId).ToArray();
				if (defaultAnswer.Length != 0)
				{
					result = new Answer(question.Id, DefaultOptionQuestion.GetAnswerData(defaultAnswer[0].Id), true);
				}

                // Translated once and reused for the text block and the clipboard copy.
                var val = model.Text.Translate(uITranslator);
				var textBlock = mainGrid.AddElement(new CeTextBlock(
					CeVisualElement.MessageBox,
                    val)
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
					TextAlignment = TextAlignment.Left,
					TextWrapping = TextWrapping.Wrap,
					LineHeight = messageBoxStyle.Font.Size * 1.4,
					},
                    2, 1, 1, 1);
                textBlock.SetFontAndForeground(messageBoxStyle);

                // Star columns on both sides of the auto column centre the wrap panel
                // horizontally.
                var buttonGrid = mainGrid.AddElement<Grid>(new Grid(), 2, 3, 1, 1);
                buttonGrid.ColumnDefinitions.Add(new ColumnDefinition() { MinWidth = 0, Width = new GridLength(10, GridUnitType.Star) });
                buttonGrid.ColumnDefinitions.Add(new ColumnDefinition() { MinWidth = 0, Width = new GridLength(10, GridUnitType.Auto) });
                buttonGrid.ColumnDefinitions.Add(new ColumnDefinition() { MinWidth = 0, Width = new GridLength(10, GridUnitType.Star) });

                buttonGrid.RowDefinitions.Add(new RowDefinition());

                var buttonContainer = buttonGrid.AddElement<WrapPanel>(new WrapPanel()
				{
					HorizontalAlignment = HorizontalAlignment.Stretch, // We want teh buttons to locate in the center of the avaiable space
					VerticalAlignment = VerticalAlignment.Stretch,
					Orientation = Orientation.Horizontal,
					FlowDirection = FlowDirection.LeftToRight,
				},
                1, 0, 1, 1);
				// Caps the button panel at the grid width minus the two 20-unit margins, so
				// buttons wrap instead of overflowing.
				this.SizeChanged += (s, e) =>
				{
					buttonContainer.MaxWidth = mainGrid.ActualWidth - 40;
				};
				// Collects the message, a separator and every button label for Ctrl+C.
				var copyText = new List<string>()
				{
                    val,
					"------------------------------------------------",
				};

				foreach (var item in model.AnswerOptions)
				{
                    var itemText = item.Text.Translate(uITranslator);

					// The handler captures this option. It marks the answer as a cancel only when
					// the option's id equals the cancel id, then closes the window.
					var button = new CeButton(item.Text, uITranslator, (b, e) =>
					{
						this.result = new Answer(question.Id, DefaultOptionQuestion.GetAnswerData(item.Id), item.Id == model.CancelOptionId);
						this.Close();
					},
					false);
					button.HorizontalAlignment = HorizontalAlignment.Stretch;
					copyText.Add(itemText);
					if (item.Id == model.DefaultOptionId)
					{
						button.IsDefaultButton = true;
					}
					buttonContainer.Children.Add(button);
					button.UpdateLayout();
				}
				

				// Ctrl+C copies the collected lines. Escape closes the window and leaves result at
				// the preset cancel answer, or Answer.Empty when there is none.
				this.KeyDown += (s, e) =>
				{
					if (e.Key == Key.C && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
					{
						System.Windows.Clipboard.SetText(string.Join(Environment.NewLine, copyText));
						e.Handled = true;
					}

					if (e.Key == Key.Escape)
					{
						this.Close();
					}
				};

			}

		}



	}
}
