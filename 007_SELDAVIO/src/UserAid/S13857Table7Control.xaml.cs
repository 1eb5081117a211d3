/*
 * Builds the value cells of a lower-limb safety-distance table in code and sets its headings and
 * labels from translations. The constructor adds a bordered label to the XAML grid for each of the
 * 24 entries in a flat string array. Only the "Not admissible" cell is left empty and kept in a
 * field. UpdateLanguage later fills that cell together with the named XAML text blocks, so it must
 * run after construction.
 */
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Seldavio.UserAid;

public partial class S13857Table7Control : UserControl
{
   /// <summary>
   /// Assigned in the constructor when it reaches the "Not admissible" entry, so that
   /// UpdateLanguage can translate that cell's text.
   /// </summary>
   private readonly TextBlock tbNotAdmissible;
   private readonly IUITranslator translator = SeldavioServices.Get<IUITranslator>();

   public S13857Table7Control()
   {
      InitializeComponent();

      // These are eight rows of three cells each: an opening range for e, followed by two
      // distances.
      string[] strs = ["e ≤ 5", "0", "0", "5 < e ≤ 15", "≥ 10", "0", "15 < e ≤ 35", "≥ 80 [a]", "≥ 25", "35 < e ≤ 60", "≥ 180", "≥ 80", "60 < e ≤ 80",
                       "≥ 650 [b]", "≥ 180", "80 < e ≤ 95", "≥ 1 100 [c]", "≥ 650 [b]", "95 < e ≤ 180", "≥ 1 100 [c]", "≥ 1 100 [c]", "180 < e ≤ 240",
                       "Not admissible", "≥ 1 100 [c]"];

      for (int index = 0; index < 24; ++index)
      {
         var tb = new TextBlock() { TextAlignment = TextAlignment.Center };
         // This cell's text stays unset until UpdateLanguage supplies the translated wording.
         if (strs[index].Equals("Not admissible"))
            tbNotAdmissible = tb;
         else
            tb.Text = strs[index].Replace(" [a]", "").Replace(" [b]", "").Replace(" [c]", "");
         var label = new Label()
         {
            Content = tb,
            Margin = new Thickness(2),
            HorizontalAlignment = HorizontalAlignment.Center
         };

         // Rows start at 2 and columns span 2 to 4. For example, index 7 goes to row 7/3+2 = 4 and
         // column 2+7%3 = 3.
         Grid.SetRow(label, index / 3 + 2);
         Grid.SetColumn(label, 2 + index % 3);

         // The negative bottom margin extends the border half a unit below its cell, where it
         // overlaps the top edge of the next row.
         var border = new Border()
         {
            BorderThickness = new Thickness(0.5),
            BorderBrush = new SolidColorBrush(Color.FromRgb(51, 51, 51)),
            Margin = new Thickness(0, 0, 0, -0.5)
         };
         Grid.SetRow(border, index / 3 + 2);
         Grid.SetColumn(border, 2 + index % 3);

         // The border is added before the label, so the label draws on top of it in the same cell.
         grid.Children.Add(border);
         grid.Children.Add(label);
      }
   }

   public void UpdateLanguage()
   {
      tbTable7.Text = translator.Translate("Tabell¤") + " 7";
      tb13857_T7_PART_OF_LOWER_LIMB.Text = translator.Translate("Del av ben eller fot¤");
      tb13857_ILLUSTRATION.Text = translator.Translate("Illustration¤");
      tb13857_OPENING.Text = translator.Translate("Öppning¤");
      runSafetyDistance.Text = translator.Translate("Skyddsavstånd¤") + ":";
      tb13857_T7_SHAPE1.Text = translator.Translate("Spaltformad¤");
      tb13857_T7_SHAPE2.Text = translator.Translate("Kvadratisk eller rund¤");
      tbBodypart1.Text = translator.Translate("Tåspets¤");
      tbBodypart2.Text = translator.Translate("Tå¤");
      tbBodypart3.Text = translator.Translate("Fot¤");
      tbBodypart4.Text = translator.Translate("Ben (tåspets till knä)¤");
      tbBodypart5.Text = translator.Translate("Ben (tåspets till gren)¤");
      tbNotAdmissible.Text = translator.Translate("Inte tillåten¤");
      runSafetyDistance.Text = translator.Translate("Skyddsavstånd¤");
   }
}
