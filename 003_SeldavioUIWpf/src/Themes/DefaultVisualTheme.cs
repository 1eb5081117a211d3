/*
 * Supplies the standard color scheme of the WPF UI by mapping visual elements to pairs of palette
 * colors, all looked up by ColorPaletteEnum in the palette given to the constructor, so a
 * different palette recolors the whole theme without touching this mapping. Five members of
 * VisualThemeBase are overridden: a base map built once, a group override, an element override, a
 * border color, and the palette itself. The group and element overrides take an incoming
 * CeColorMap and return a copy with only some states replaced. States a case does not set keep the
 * values of the map passed in, so each result depends on what the caller hands over.
 */
namespace Seldavio.UI.Wpf.Themes
{
    using System.Windows.Media;

    /// <summary>
    /// Its only state is the palette reference and the base map, both set in the constructor.
    /// GetBaseColorMap returns stored values, while the group, element and border overrides call
    /// the palette again on every call.
    /// </summary>
    public class DefaultVisualTheme : VisualThemeBase
    {
        /// <summary>
        /// Every color lookup in the theme goes through this palette, and ColorPalette hands out
        /// this same reference. It is assigned only in the constructor.
        /// </summary>
        private IColorPalette palette;
        /// <summary>
        /// Filled once at construction. Color is a value type, so the colors read here are stored
        /// as values. If the palette later returned other colors, this map would keep the old ones,
        /// unlike the maps the other overrides build on each call.
        /// </summary>
        private readonly CeColorMap baseColorMap;

        /// <summary>
        /// A null palette throws NullReferenceException at the first GetColor call below, because
        /// the base map is built right here rather than on first use.
        /// </summary>
        public DefaultVisualTheme(IColorPalette palette)
        {
            // Must be assigned before the map is built, because the initializer below reads
            // this.palette and not the parameter.
            this.palette = palette;
            // The six pairs are positional arguments to CeColorMap, so their order must match its
            // parameter order. All of them are ColorPair values, so swapping two would compile and
            // silently recolor the wrong state.
            this.baseColorMap = new(
                new(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242)),
                new(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                new(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_089)),
                new(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                new(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                new(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)));
        }

        /// <summary>
        /// Returns the wrapped palette itself. Code that reads colors through the theme and code
        /// that calls the palette directly therefore see the same source.
        /// </summary>
        public override IColorPalette ColorPalette
        {
            get
            {
                return this.palette;
            }
        }

        /// <summary>
        /// Returns the same stored map on every call. The with expressions in this class copy the
        /// map they receive and never alter it.
        /// </summary>
        protected override CeColorMap GetBaseColorMap()
        {
            return this.baseColorMap;
        }

        /// <summary>
        /// Each case copies defaultColor and replaces some states. Any state a case leaves out is
        /// carried over from defaultColor; for example, Disabled and HotAndSelected are left out in
        /// the first four cases. Palette lookups run on every call, so each call builds new pairs.
        /// </summary>
        protected override CeColorMap GetGroupColorMap(CeVisualElement element, CeColorMap defaultColor)
        {
            switch (element)
            {
                case CeVisualElement.RichButton:
                    {
                        // A with expression copies defaultColor and replaces only the listed
                        // properties, leaving defaultColor itself unchanged.
                        return defaultColor with
                        {
                            Default = new(this.palette.GetColor(ColorPaletteEnum.CYAN), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                            Hot = new(this.palette.GetColor(ColorPaletteEnum.CYAN_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_000)),
                            Selected = new(this.palette.GetColor(ColorPaletteEnum.ACCENT_1), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Clicked = new(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                // All four states set here use the identical pair, so hovering, selecting or
                // clicking a wizard element shows no color change. Disabled and HotAndSelected
                // still come from defaultColor and may differ.
                case CeVisualElement.Wizard:
                    {
                        return defaultColor with
                        {
                            Default = new(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                            Hot = new(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                            Selected = new(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                            Clicked = new(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                        };
                    }

                // Uses the same pairs as the RichButton arm but is written out separately, so a
                // change to one arm does not carry over to the other.
                case CeVisualElement.RecentDocumentBlock:
                    {
                        return defaultColor with
                        {
                            Default = new(this.palette.GetColor(ColorPaletteEnum.CYAN), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                            Hot = new(this.palette.GetColor(ColorPaletteEnum.CYAN_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_000)),
                            Selected = new(this.palette.GetColor(ColorPaletteEnum.ACCENT_1), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Clicked = new(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                // Selected and Clicked share one pair that differs from Default only in its second
                // color, BLUE instead of GRAY_SCALE_064. Hot changes both colors.
                case CeVisualElement.Navigation:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.BLUE)),
                            Clicked = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.BLUE))
                        };
                    }

                // Sets all six states, so none of its state pairs come from defaultColor. Hot,
                // Selected and Clicked are identical, and only HotAndSelected switches to
                // BLUE_A_BIT_DARKER.
                case CeVisualElement.Button:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Clicked = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Disabled = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_089), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                // Every state keeps CYAN_LIGHT as its first color, and only the second varies. It
                // is GRAY_SCALE_064 at rest, GRAY_SCALE_000 on Hot, GRAY_SCALE_255 for Selected,
                // Clicked and HotAndSelected, and GRAY_SCALE_140 when Disabled.
                case CeVisualElement.AboutCaption:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_000)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Clicked = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Disabled = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                // Two labels share one arm by falling through an empty case, so any change here
                // applies to both elements.
                case CeVisualElement.RiskCollectionEditor:
                case CeVisualElement.TechnicalDocumentation:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_000)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_000)),
                            Clicked = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Disabled = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_191), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                // Differs from the shared arm above in only two places. Default starts with BLUE
                // instead of GRAY_SCALE_255, and Disabled ends with GRAY_SCALE_140 instead of
                // GRAY_SCALE_038.
                case CeVisualElement.Form:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_000)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_000)),
                            Clicked = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Disabled = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_191), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN_LIGHT), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                // Clicked is not set, so a TextBoxWithLabel keeps defaultColor's Clicked pair.
                // Selected and HotAndSelected are identical, so hovering over a selected box
                // changes nothing. Default and Hot share GRAY_SCALE_166 as their second color.
                case CeVisualElement.TextBoxWithLabel:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_248), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_166)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_166)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_229), this.palette.GetColor(ColorPaletteEnum.BLUE)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_229), this.palette.GetColor(ColorPaletteEnum.BLUE)),
                            Disabled = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_115)),
                        };
                    }


                // Selected and HotAndSelected are the same pair. Clicked reverses Hot:
                // GRAY_SCALE_242 moves from second to first color, and BLUE moves from first to
                // second.
                case CeVisualElement.SearchResult:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242)),
                            Clicked = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242), this.palette.GetColor(ColorPaletteEnum.BLUE)),
                            Disabled = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_191), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242))
                        };
                    }

                // Only Default is replaced. Every other state, including Hot and Disabled, comes
                // from defaultColor.
                case CeVisualElement.ToolTip:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                // Sets all six states. Hot uses BLUE_A_BIT_DARKER, Selected plain BLUE,
                // HotAndSelected BLUE_A_BIT_LIGHTER, and Clicked GRAY_SCALE_000, all paired with
                // GRAY_SCALE_255.
                case CeVisualElement.Tab:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_248), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Clicked = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_000), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Disabled = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_089), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_166)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_LIGHTER), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                default:
                    // Groups without an arm get the incoming map back unmodified, and no palette
                    // lookup is made.
                    return defaultColor;
            }
        }

        /// <summary>
        /// Works like GetGroupColorMap, but unlisted elements go to base.GetElementMap instead of
        /// returning defaultColor, so the base class decides what they get. Several arms read
        /// defaultColor.Default.Background, which makes their result depend on the map passed in.
        /// </summary>
        protected override CeColorMap GetElementMap(CeVisualElement element, CeColorMap defaultColor)
        {
            // No element value with an arm here also has an arm in GetGroupColorMap's switch.
            switch (element)
            {
                // SmallButton and SmallButtonCaption share this arm. Its Selected, Clicked,
                // Disabled and HotAndSelected pairs equal the Button group arm. Default is BLUE
                // with GRAY_SCALE_248, and Hot reuses the Button group's Default pair of CYAN with
                // GRAY_SCALE_038.
                case CeVisualElement.SmallButton:
                case CeVisualElement.SmallButtonCaption:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_248)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.CYAN), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Clicked = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Disabled = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_089), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                // Clicked swaps the two colors of Default, GRAY_SCALE_248 first and BLUE second,
                // so the pair is inverted in that state. Disabled and HotAndSelected repeat the
                // SmallButton arm.
                case CeVisualElement.SmallImageButton:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_248)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Clicked = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_248), this.palette.GetColor(ColorPaletteEnum.BLUE)),
                            Disabled = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_089), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                        };
                    }

                // Follows SmallImageButton with GRAY in place of BLUE, with two exceptions.
                // Clicked pairs GRAY_SCALE_248 with GRAY_SCALE_064, and HotAndSelected starts with
                // GRAY_SCALE_038 where SmallImageButton uses BLUE_A_BIT_DARKER.
                case CeVisualElement.SmallImageButtonSecondary:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_248)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Clicked = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_248), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Disabled = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_089), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                // Colors.Transparent is the WPF constant, not a palette entry. This first color is
                // therefore unaffected by the palette passed in, including any wrapper that
                // adjusts palette colors.
                case CeVisualElement.StartPageSubHeader:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(Colors.Transparent, this.palette.GetColor(ColorPaletteEnum.BLUE)),
                        };
                    }

                // ContextMenu, RiskItemEditor and MeasurePlanItemEditor each replace only Default,
                // all with the same GRAY_SCALE_242 and GRAY_SCALE_064 pair.
                case CeVisualElement.ContextMenu:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                        };
                    }

                // MessageBox, Label and ComboBox get the identical Default pair in separate arms.
                // Their other states come from defaultColor.
                case CeVisualElement.MessageBox:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                        };
                    }

                case CeVisualElement.Label:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                        };
                    }

                case CeVisualElement.ComboBox:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                        };
                    }

                case CeVisualElement.RiskItemEditor:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                        };
                    }

                // Three elements share this arm, and GetBorderColor returns
                // colorMap.Default.Background for the same three. When GetBorderColor is given
                // this map, the header border follows its Default pair. Selected, Disabled and
                // HotAndSelected are not set and come from defaultColor.
                case CeVisualElement.RiskItemEditorHeader:
                case CeVisualElement.MeasurePlanItemEditorHeader:
                case CeVisualElement.TechnicalDocumentationBlockHeader:
                    {
                        return defaultColor with
                        {
                            Default = new(
                                this.palette.GetColor(ColorPaletteEnum.BLUE),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Hot = new(
                                this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_DARKER),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Clicked = new(
                                this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_DARKER),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                        };
                    }

                // Selected and HotAndSelected are left from defaultColor. GetBorderColor gives
                // this element GRAY_SCALE_217, the same entry used as Default's first color here.
                case CeVisualElement.RiskItemEditorLink:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Hot = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_191),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                            Clicked = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.BLUE),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Disabled = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_115)),
                        };
                    }

                case CeVisualElement.MeasurePlanItemEditor:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                        };
                    }

                // This arm and the MeasurePlanMeasureIndex arm below both use GRAY_SCALE_140 for
                // both colors of Default, so the two slots of that pair are equal.
                case CeVisualElement.MeasurePlanMeasureType:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140)),
                        };
                    }

                case CeVisualElement.MeasurePlanMeasureIndex:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140)),
                        };
                    }

                // Only Default is set, to GRAY_SCALE_229 with GRAY_SCALE_166. The other states
                // come from defaultColor.
                case CeVisualElement.ImageBar:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_229), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_166)),
                        };
                    }

                // Both colors are Colors.Transparent, so no palette lookup is made and Default
                // stays fully transparent whatever the palette.
                case CeVisualElement.ImageBarV2:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(Colors.Transparent, Colors.Transparent),
                        };
                    }

                // Hot keeps Default's first color, GRAY_SCALE_217, and changes only the second,
                // from GRAY_SCALE_064 to GRAY_SCALE_255.
                case CeVisualElement.ImageBarElement:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                // Every state set here uses GREEN_A_BIT_DARKER for both colors, so hover and
                // selection never change this label. Clicked and Disabled are not set and come
                // from defaultColor.
                case CeVisualElement.TextBoxWithLabel_Label_Verified_Measure:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GREEN_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GREEN_A_BIT_DARKER)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GREEN_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GREEN_A_BIT_DARKER)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GREEN_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GREEN_A_BIT_DARKER)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GREEN_A_BIT_DARKER), this.palette.GetColor(ColorPaletteEnum.GREEN_A_BIT_DARKER))
                        };
                    }


                // The second color stays GRAY_SCALE_064 in all four states set. Only the first
                // steps from 242 at rest to 217 on Hot, then to 191 when Selected, with or without
                // Hot. Clicked and Disabled come from defaultColor.
                case CeVisualElement.TextBoxWithLabel_Text:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_191), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_191), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064))
                        };
                    }

                // Its first four states repeat TextBoxWithLabel_Text exactly. It adds Clicked,
                // BLUE with GRAY_SCALE_248, and Disabled, GRAY_SCALE_217 with GRAY_SCALE_115, so
                // all six states are set.
                case CeVisualElement.RiskAssessmentButton:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Hot = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Selected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_191), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            HotAndSelected = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_191), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Clicked = new ColorPair(this.palette.GetColor(ColorPaletteEnum.BLUE), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_248)),
                            Disabled = new ColorPair(this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217), this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_115))
                        };
                    }

                // Disabled is not set and comes from defaultColor. The second color is
                // GRAY_SCALE_255 in all five states set, and Selected and Clicked are the same
                // BLUE pair.
                case CeVisualElement.ToggleButton:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_166),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Hot = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_140),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Selected = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.BLUE),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            HotAndSelected = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_DARKER),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Clicked = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.BLUE),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255))
                        };
                    }

                // Sets all six states. Selected and HotAndSelected put BLUE second where Default
                // has it first. Disabled keeps Default's BLUE first but ends with GRAY_SCALE_166.
                case CeVisualElement.TableOfContents:
                    {
                        return defaultColor with
                        {
                            Default = new(
                                this.palette.GetColor(ColorPaletteEnum.BLUE),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_242)),
                            Hot = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_DARKER),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Selected = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_248),
                                this.palette.GetColor(ColorPaletteEnum.BLUE)),
                            HotAndSelected = new(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217),
                                this.palette.GetColor(ColorPaletteEnum.BLUE)),
                            Clicked = new(
                                this.palette.GetColor(ColorPaletteEnum.BLUE),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                            Disabled = new(
                                this.palette.GetColor(ColorPaletteEnum.BLUE),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_166)),
                        };
                    }


                // The Background of the incoming Default pair is passed through as the first
                // color, so only the second color is fixed here. The result depends on the map the
                // caller passes, and all other states are untouched.
                case CeVisualElement.SearchResultContext:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(
                                defaultColor.Default.Background,
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_166)),
                        };
                    }

                // One pair is built here and assigned to five states, Disabled included, so only
                // the resting state differs. Hot, Selected, Clicked, Disabled and HotAndSelected
                // all yield CYAN with GRAY_SCALE_038.
                case CeVisualElement.SearchTextBox:
                    {
                        var hot = new ColorPair(
                            this.palette.GetColor(ColorPaletteEnum.CYAN),
                            this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_038));
                        return defaultColor with
                        {
                            Default = new ColorPair(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_229),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_064)),
                            Hot = hot,
                            Selected = hot,
                            Clicked = hot,
                            Disabled = hot,
                            HotAndSelected = hot,
                        };
                    }

                // Uses the same pattern as SearchResultContext: the incoming Default background is
                // kept, and BLUE becomes the second color.
                case CeVisualElement.FormGroupHeader:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(
                                defaultColor.Default.Background,
                                this.palette.GetColor(ColorPaletteEnum.BLUE)),
                        };
                    }

                // Keeps the incoming Default background like the two arms above, with
                // GRAY_SCALE_089 as the second color.
                case CeVisualElement.FormNoContentLabel:
                    {
                        return defaultColor with
                        {
                            Default = new ColorPair(
                                defaultColor.Default.Background,
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_089)),
                        };
                    }

                case CeVisualElement.RiskAssessmentEN_ISO_Note:
                    {
                        return defaultColor with
                        {
                            Default = new(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_089)),
                        };
                    }

                // This arm and the RiskAssessmentWindowToggleHelpText arm below get the same BLUE
                // with GRAY_SCALE_255 Default pair. Every other state comes from defaultColor.
                case CeVisualElement.RiskAssessmentWindowCaption:
                    {
                        return defaultColor with
                        {
                            Default = new(
                                this.palette.GetColor(ColorPaletteEnum.BLUE),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                        };
                    }

                case CeVisualElement.RiskAssessmentWindowToggleHelpText:
                    {
                        return defaultColor with
                        {
                            Default = new(
                                this.palette.GetColor(ColorPaletteEnum.BLUE),
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255)),
                        };
                    }

                // Disabled is not set. Hot and HotAndSelected are the same pair, and Selected
                // differs from Default only in its first color, GRAY_SCALE_255 instead of
                // GRAY_SCALE_166.
                case CeVisualElement.RiskAssessmentWindowToggleButton:
                    {
                        return defaultColor with
                        {
                            Default = new(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_166),
                                this.palette.GetColor(ColorPaletteEnum.BLUE)),
                            Hot = new(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_229),
                                this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_LIGHTER)),
                            Selected = new(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_255),
                                this.palette.GetColor(ColorPaletteEnum.BLUE)),
                            HotAndSelected = new(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_229),
                                this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_LIGHTER)),
                            Clicked = new(
                                this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217),
                                this.palette.GetColor(ColorPaletteEnum.BLUE)),
                        };
                    }

                case CeVisualElement.TabLine:
                    {
                        // One palette lookup fills both slots of all six states, so the line has a
                        // single color in every state.
                        var color = this.palette.GetColor(ColorPaletteEnum.BLUE_A_BIT_LIGHTER);
                        return defaultColor with
                        {
                            Default = new(color, color),
                            Hot = new(color, color),
                            Selected = new(color, color),
                            Clicked = new(color, color),
                            Disabled = new(color, color),
                            HotAndSelected = new(color, color)
                        };
                    }

                default:
                    // Unlisted elements are resolved by VisualThemeBase with the same
                    // defaultColor.
                    return base.GetElementMap(element, defaultColor);
            }
        }

        /// <summary>
        /// Picks one border color per element. Only the header arm reads colorMap; every other arm
        /// returns a fixed palette entry, so those borders do not change with an element's state
        /// pairs.
        /// </summary>
        protected override Color GetBorderColor(CeVisualElement element, CeColorMap colorMap)
        {
            switch (element)
            {
                // Button, RiskItemEditor and MeasurePlanItemEditor return the same BLUE as the
                // default arm, so they stay blue even if the default arm changes.
                case CeVisualElement.Button:
                    return this.palette.GetColor(ColorPaletteEnum.BLUE);
                case CeVisualElement.RiskItemEditor:
                    // Risk Editor main border is blue
                    return this.palette.GetColor(ColorPaletteEnum.BLUE);
                case CeVisualElement.RiskItemEditorTextbox:
                    // Risk Editor textbox border is gray
                    return this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217);
                // Uses the same GRAY_SCALE_217 as the textbox arm above, which is also the first
                // color of this element's Default pair in GetElementMap.
                case CeVisualElement.RiskItemEditorLink:
                    return this.palette.GetColor(ColorPaletteEnum.GRAY_SCALE_217);
                case CeVisualElement.MeasurePlanItemEditor:
                    // Measures in Risk Editor are blue
                    return this.palette.GetColor(ColorPaletteEnum.BLUE);
                case CeVisualElement.RiskItemEditorHeader:
                case CeVisualElement.MeasurePlanItemEditorHeader:
                case CeVisualElement.TechnicalDocumentationBlockHeader:
                    // These three share an arm in GetElementMap as well. Returning
                    // Default.Background ties the border to whatever map is passed in.
                    return colorMap.Default.Background;
                default:
                    // Any element without an arm here gets BLUE, including every group element
                    // other than Button.
                    return this.palette.GetColor(ColorPaletteEnum.BLUE);
            }
        }
    }
}
