/*
 * Offers one selectable theme and, when activated, installs the default visual theme built on the
 * Seldavio palette.
 */
using Seldavio.Data;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;

using System.Collections.Generic;

namespace Seldavio.UI.Wpf.Themes;

[AutoRegister] public sealed class DefaultThemeProvider : IVisualThemeProvider
{
	private const string ID = nameof(DefaultThemeProvider);

	string IProvider.ProviderId => ID;

	void IVisualThemeProvider.Activate(VisualThemeID themeId)
	{
		// The theme id is ignored, so every activation installs the same theme.
		WpfStylist.SetTheme(new DefaultVisualTheme(new SeldavioColorPalette()));
	}

	IReadOnlyList<VisualTheme> IVisualThemeProvider.GetThemes()
	{
		return new VisualTheme(new(ID, string.Empty), "Standard¤".ToTranslatable(), true).ToSingleElementArray<VisualTheme>();
	}
}
