/*
 * Immutable records that bind a string key to a wizard input's text, description and group key.
 */
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.Wizards;
public sealed record WizardInput(string Key, WizardInputDetails Details);
public sealed record WizardInputDetails(TString Text, TString Description, TString groupKey);
