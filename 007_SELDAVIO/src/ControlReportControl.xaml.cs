/*
 * Code-behind for a WPF control report form. It fills the form's labels and numbered checklist
 * panels with translated text, turns each checklist string into indented rows, and lets Ctrl+click
 * clear a radio-button answer. When the data context of the first question's Yes button changes,
 * it registers two handlers with the data-to-content lookup service. One maps data ids to the
 * eleven Yes/No/NA radio-button groups; the other covers the fourteen comment, name and place/date
 * text boxes. The nested handler reads the current answer through reflection on the button's data
 * context to choose which of the three buttons to highlight or focus.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;

namespace Seldavio
{
	/// <summary>
	/// ControlReportControl.xaml 
	/// </summary>
	public partial class ControlReportControl
	{
		/// <summary>
		/// Fetched once in the constructor; used only to register the two handlers after a data
		/// context change.
		/// </summary>
		private readonly IWpfDataToContentLookupService dataToContentLookupService;

		public ControlReportControl()
		{
			InitializeComponent();
			this.dataToContentLookupService = SeldavioServices.Get<IWpfDataToContentLookupService>();
			// Outside the designer the labels get translated text; in design mode they keep what
			// InitializeComponent set.
			if (!DesignerProperties.GetIsInDesignMode(this))
				UpdateLanguage();
			// Dynamically update lbControlIssues font size
			DependencyPropertyDescriptor.FromProperty(TextBlock.FontSizeProperty, typeof(UserControl)).AddValueChanged(mainStackPanel, (a, b) =>
			{
				// Keeps the control-issues heading 17% larger than the control's font whenever the
				// font size changes, e.g. 12 becomes 14.04.
				lbControlIssues.FontSize = this.FontSize * 1.17;
			});


			// Runs on every data context change of this one button, so each change registers a
			// fresh pair of handlers. Nothing is registered if no editor content can be resolved.
			this.chkDisconnectionOfEnergySourcesYes.DataContextChanged += (s, e) =>
			{
				if (this.TryResolveEditorContent(out var ec))
				{
					// Registration happens 50 ms later rather than inside the event. The question
					// handler's constructor binds each Yes button to a data id and throws if one
					// cannot be bound.
					this.DoWithAsyncDelay(50, () =>
					{
						// Register everything
						this.dataToContentLookupService.Register(new ControlReportQuestionDataHandlingContent(this, ec));
						this.dataToContentLookupService.Register(new DataIdHandlingContentForFrameworkElements(ec.Handle, new[]
						{
							this.tbComments,
							this.tbDisconnectionOfEnergySourcesComment,
							this.tbDocumentationComment,
							this.tbEmergencyStopComment,
							this.tbInterlockingMovableGuardsComment,
							this.tbMaintenanceComment,
							this.tbName,
							this.tbOperatorTrainingComment,
							this.tbPlaceDate,
							this.tbProgrammedSafetyComment,
							this.tbProtectiveGuardsComment,
							this.tbSelectionOfOperatingModeComment,
							this.tbSensitiveProtectiveDevicesComment,
							this.tbTestFunctionComment
						}));
					});
				}
			};
		}

		/// <summary>
		/// Lets the editor locate, highlight and focus a checklist question by its data id, based
		/// on the answer the data context currently holds.
		/// </summary>
		private sealed class ControlReportQuestionDataHandlingContent : IDataHandlingContent<DataId>
		{
			/// <summary>
			/// One question's three mutually exclusive answer buttons.
			/// </summary>
			private sealed record RadioButtonContainer(RadioButton Yes, RadioButton No, RadioButton NA);

			private readonly IReadOnlyDictionary<DataId, RadioButtonContainer> byId;
			private readonly ControlReportControl parent;
			private readonly IEditorContent editorContent;

			public ControlReportQuestionDataHandlingContent(ControlReportControl parent, IEditorContent editorContent)
			{
				var rba = new[]
				{
					new RadioButtonContainer(parent.chkDisconnectionOfEnergySourcesYes, parent.chkDisconnectionOfEnergySourcesNo, parent.chkDisconnectionOfEnergySourcesNA),
					new RadioButtonContainer(parent.chkDocumentationYes, parent.chkDocumentationNo, parent.chkDocumentationNA),
					new RadioButtonContainer(parent.chkEmergencyStopYes, parent.chkEmergencyStopNo, parent.chkEmergencyStopNA),
					new RadioButtonContainer(parent.chkInterlockingMovableGuardsYes, parent.chkInterlockingMovableGuardsNo, parent.chkInterlockingMovableGuardsNA),
					new RadioButtonContainer(parent.chkMaintenanceYes, parent.chkMaintenanceNo, parent.chkMaintenanceNA),
					new RadioButtonContainer(parent.chkOperatorTrainingYes, parent.chkOperatorTrainingNo, parent.chkOperatorTrainingNA),
					new RadioButtonContainer(parent.chkProgrammedSafetyYes, parent.chkProgrammedSafetyNo, parent.chkProgrammedSafetyNA),
					new RadioButtonContainer(parent.chkProtectiveGuardsYes, parent.chkProtectiveGuardsNo, parent.chkProtectiveGuardsNA),
					new RadioButtonContainer(parent.chkSelectionOfOperatingModeYes, parent.chkSelectionOfOperatingModeNo, parent.chkSelectionOfOperatingModeNA),
					new RadioButtonContainer(parent.chkSensitiveProtectiveDevicesYes, parent.chkSensitiveProtectiveDevicesNo, parent.chkSensitiveProtectiveDevicesNA),
					new RadioButtonContainer(parent.chkTestFunctionYes, parent.chkTestFunctionNo, parent.chkTestFunctionNA)
				};
				// Keys are compared with DataIdComparer rather than the default equality of
				// DataId.
				var builder = new Dictionary<DataId, RadioButtonContainer>(DataIdComparer.Instance);
				DataId id = default;
				foreach (var btn in rba)
				{
					// Only the Yes button supplies the key. If two groups bind to the same id, the
					// later one overwrites the earlier. One unbindable group makes the whole
					// constructor throw.
					if (btn.Yes.TryBindToId(out id))
					{
						builder[id] = btn;
					}
					else
					{
						throw new Exception("Cannot bind radiobutton to data id");
					}
				}

				this.byId = builder;
				this.parent = parent;
				this.editorContent = editorContent;
			}

			DocumentHandle IDataHandlingContent.Handle => this.editorContent.Handle;

			bool IDataHandlingContent<DataId>.IsHandling(DataId data)
			{
				return this.byId.ContainsKey(data);
			}

			ContentVisibility IDataHandlingContent.GetVisibility()
			{
				// When placed in a window, the second flag is true if any TabItem among the
				// ancestors is not selected. When not placed in a window, both flags are false.
				if (this.parent.IsPlacedInWindow())
					return new ContentVisibility(true, this.parent.GetParentPath().OfType<TabItem>().Any(x => !x.IsSelected));
				return new ContentVisibility(false, false);
			}

			private bool WithElement(DataId dataId, Action<RadioButton> action)
			{
				// Reads the property named by the id's Leaf on the Yes button's data context. An
				// unknown id, a missing property (null through ?.) or a value that is not an
				// AnswerState returns false without calling the action.
				if (this.byId.TryGetValue(dataId, out var answerB) 
				    && answerB.Yes.DataContext.GetType().GetProperty(dataId.Leaf)?.GetValue(answerB.Yes.DataContext) is AnswerState answer)
				{
					// Any AnswerState other than Yes or No targets the NA button.
					var btn = answerB.NA;
					switch (answer)
					{
						case AnswerState.Yes: btn = answerB.Yes; break;
						case AnswerState.No: btn = answerB.No; break;
					}
					action(btn);
					return true;
				}

				return false;
			}

			bool IDataHandlingContent<DataId>.Highlight(DataId data, IContentHighlightInformation highlightInformation)
			{
				return this.WithElement(data, btn => btn.HighlightElement(highlightInformation));
			}

			bool IDataHandlingContent<DataId>.SetFocus(DataId data)
			{
				return this.WithElement(data, btn => btn.FocusAndMakeVisible());
			}
		}

		public void UpdateLanguage()
		{
			// Each label text goes through the translator; the trailing colon on several labels is
			// appended after translation, so it never reaches the translator.
			var translator = SeldavioServices.Get<IUITranslator>();
			lbTitle.Text = translator.Translate("Kontrollrapport¤");
			lbMachineType.Text = translator.Translate("Maskintyp¤") + ":";
			lbMachineNo.Text = translator.Translate("Maskinnr¤") + ":";
			lbControlPerformedBy.Text = translator.Translate("Kontroll utförd av¤") + ":";
			lbControlIssues.Text = translator.Translate("Kontrollpunkter¤");
			lbApproveTitle.Text = translator.Translate("Punkten är kontrollerad och godkänd¤");
			lbYes.Text = translator.Translate("Ja¤");
			lbNo.Text = translator.Translate("Nej¤");
			lbNA.Text = translator.Translate("Ej akt¤");
			lbComment.Text = translator.Translate("Kommentar¤");

			lbSubTitle1.Text = translator.Translate("Maskinfunktion¤");
			lbSubTitle2.Text = translator.Translate("Säkerhetskretsar¤");
			lbSubTitle3.Text = translator.Translate("Skyddsutformning¤");
			lbSubTitle4.Text = translator.Translate("Kraft¤");
			lbSubTitle5.Text = translator.Translate("Information¤");

			// Each checklist string starts with a numbered heading line followed by indented
			// sub-items. FormatText rebuilds the panel's rows from it every time the language is
			// updated.
			FormatText(panelText1, translator.Translate(
				"1. Provkör maskinen\n" +
				"  a. Funktionen överensstämmer med instruktioner (start/stopp/drift).\n" +
				"  b. Manöverdon- placering överblick, oavsiktlig påverkan.\n" +
				"  c. Operatörens säkerhet/exponering\n" +
				"    1. Ergonomi inkl. belysning, buller, vibrationer, lyft.\n" +
				"    2. Fallande och utkastade föremål.\n" +
				"    3. Kläm, kross-, indragningsrisker.\n" +
				"    4. Halkning, snubbling, fall.\n" +
				"    5. Farliga miljöer, ämnen.\n" +
				"    6. Utsug, damm, ånga.\n" +
				"    7. Stabilitet.\n" +
				"    8. Elektriska risker (elchock).\n" +
				"    9. Tillträde, utrymme, instängning.\n" +
				"    10. Annan exponering (heta ytor, laser, etc.).¤"));

			FormatText(panelText2, translator.Translate(
				"2. Styrsättsval\n" +
				"  a) Manuell- auto- och inställningsläge, etc.¤"));

			FormatText(panelText3, translator.Translate(
				"3. Nödstopp\n" +
				"  a. Återställning/återstart (överblickbart riskområde).\n" +
				"  b. Nödstoppsindelning (tydliga zoner).\n" +
				"  c. Avlastning/farlig återstart (el,  pneumatik, hydraulik etc. T.ex. avluftning/mjukstart).¤"));

			FormatText(panelText4, translator.Translate(
				"4. Öppningsbara förreglade skydd\n" +
				"  a. Återställning/återstart (överblickbart riskområde).¤"));

			FormatText(panelText5, translator.Translate(
				"5. Beröringsfria skyddsanordningar (ljusbom, ljusridå, scanner etc.)\n" +
				"  a. Återställning/återstart (överblickbart riskområde).¤"));

			FormatText(panelText6, translator.Translate(
				"6. Mjukvara\n" +
				"  a. Programmerad säkerhet verifierad.¤"));

			FormatText(panelText7, translator.Translate(
				"7. Skyddsutformning\n" +
				"  a. Ej enkelt att kringgå skydd och skyddsanordningar.\n" +
				"  b. Skyddsavstånd på fasta, öppningsbara, och beröringsfria skydd.\n" +
				"  c. Stabilitet.\n" +
				"  d. Vassa kanter.\n" +
				"  e. Räcken till arbetsplattformar och trappor.¤"));

			FormatText(panelText8, translator.Translate(
				"8. Kraft\n" +
				"  a. Identifiering och märkning av frånkopplingsanordningar.\n" +
				"  b. Frånkoppling av kraftkällor.\n" +
				"  c. Avlastning av samtliga energislag.¤"));

			FormatText(panelText9, translator.Translate(
				"9. Information\n" +
				"  a. Dokumentation, manualer, säkerhetsinstruktioner (språk).\n" +
				"  b. Varning, varningsskyltar, varningssystem (språk).\n" +
				"  c. Märkning, info, CE, media etc.¤"));

			FormatText(panelText10, translator.Translate(
				"10. Utbildning\n" +
				"  a. Operatörer (drift, underhåll, lyft, mobil utrustning, höjdarbete etc.).¤"));

			FormatText(panelText11, translator.Translate(
				"11. Underhåll\n" +
				"  a. Instruktioner (rutiner) för säkert underhåll.\n" +
				"  b. Rutiner för bryt och lås (t.ex. LOTO, Lock Out & Tag Out).¤"));

			lbFurtherComments.Text = translator.Translate("Ytterligare kommentarer till punkterna ovan:¤");
			lbApproval.Text = translator.Translate("Härmed intygas att ovan angivna punkter är kontrollerade¤");
			lbDatePlace.Text = translator.Translate("Ort/Datum¤") + ":";
			lbSignature.Text = translator.Translate("Underskrift¤") + ":";
			lbName.Text = translator.Translate("Namnförtydligande¤") + ":";
		}

		private void FormatText(StackPanel sp, string text)
		{
			// Normalises Windows and old Mac line endings so the split yields one entry per visual
			// line.
			text = text.Replace("\r\n", "\n").Replace("\r", "\n");
			string[] lines = text.Split('\n');

			sp.Children.Clear();

			for (int i = 0; i < lines.Length; i++)
			{
				// Count tabs and remove
				int tabs = lines[i].Length - lines[i].TrimStart().Length;
				lines[i] = lines[i].Trim();

				string counter = "";
				// Finds the first "a. " or "12. " style counter. The pattern is not anchored, so
				// the match is taken from the whole trimmed line.
				Match match = Regex.Match(lines[i], @"(([a-z]|[0-9]+)\. )");
				if (match.Success)
				{
					counter = match.Groups[0].Value;
					// Removes as many characters from the start of the line as the matched counter
					// is long. For "a. Funktionen…" the counter is "a. " and the remainder starts
					// at "Funktionen".
					lines[i] = lines[i].Substring(counter.Length);
				}

				// The first line is the item heading and is shown in italics.
				TextBlock tb = new TextBlock()
				{
					Text = lines[i].Trim(),
					TextWrapping = TextWrapping.Wrap,
					FontStyle = i == 0 ? FontStyles.Italic : FontStyles.Normal,
					Margin = new System.Windows.Thickness(0, 1, 0, 1),
				};

				TextBlock tbc = new TextBlock()
				{
					Text = counter,
					VerticalAlignment = VerticalAlignment.Top,
					HorizontalAlignment = HorizontalAlignment.Right,
					Margin = tb.Margin,
				};

				// Indent is 8 units per leading whitespace character, except the heading line,
				// which is never indented.
				DockPanel dp = new DockPanel()
				{
					Margin = new Thickness(i == 0 ? 0 : tabs * 8, 0, 0, 0),
					HorizontalAlignment = HorizontalAlignment.Stretch,
					LastChildFill = true
				};

				// The counter is added first and docked left. The text block, as the last child
				// with LastChildFill, takes the remaining width and wraps within it.
				dp.Children.Add(tbc);
				dp.Children.Add(tb);
				DockPanel.SetDock(tbc, Dock.Left);
				DockPanel.SetDock(tb, Dock.Right);

				sp.Children.Add(dp);

				// Set inside the loop, but since Split always returns at least one entry, every
				// panel passed in ends up with this margin.
				sp.Margin = new Thickness(25, 3, 0, 3);
			}
		}

		private void OnRadioButtonClick(object sender, RoutedEventArgs e)
		{
			// Only Ctrl alone qualifies; Ctrl combined with Shift or Alt makes this a normal
			// click.
			if (Keyboard.Modifiers == ModifierKeys.Control)
			{
				if (sender is RadioButton btn)
				{
					// Clears the visual selection, then asks the report to unset the answer whose
					// name is the IsChecked binding path. The model is updated only when the data
					// context is an IControlReport.
					btn.IsChecked = null;
					var bindingChk = btn.GetBindingExpression(ToggleButton.IsCheckedProperty);
					if (this.TryGetDataContext<IControlReport>(out var crp))
						crp.UnsetAnswer(bindingChk.ParentBinding.Path.Path);
					// Marks the click handled so the normal radio-button click handling does not
					// re-check the button.
					e.Handled = true;
				}
			}
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Attaches the Ctrl+click clearing to every radio button found in the visual tree at
			// load time, skipped in the designer.
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				// Bind radio button clicks to unset function
				foreach (RadioButton btn in this.FindVisualChildren<RadioButton>())
					btn.Click += OnRadioButtonClick;
			}
		}

		private void tbComments_TextChanged(object sender, TextChangedEventArgs e)
		{

		}
	}
}
