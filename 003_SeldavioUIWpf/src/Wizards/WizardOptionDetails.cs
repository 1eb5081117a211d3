/*
 * Immutable record of a wizard option's text and description, where groupKey may be omitted and
 * defaults to null.
 */
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.Wizards;
public sealed record WizardOptionDetails(TString Text, TString Description, TString? groupKey = null);
