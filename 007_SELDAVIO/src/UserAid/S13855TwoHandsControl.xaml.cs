/*
 * Sums three typed times into a total, turns it into a distance with a linear formula, shows that
 * distance rounded up, and draws it as a sloped line using the mmPerPixel resource to turn
 * millimetres into pixels. Every text change reruns recalc8, which also shrinks the drawing when
 * the distance is long. Labels are translated once at construction, except in the designer.
 */
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Seldavio.UserAid
{
    public partial class S13855TwoHandsControl : UserControl
    {
        private readonly double mmPerPixel;

        public S13855TwoHandsControl()
        {
            InitializeComponent();

            // This must be set before recalc8 runs, because the drawing divides by it.
            mmPerPixel = (double) FindResource("mmPerPixel");

            recalc8();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                UpdateLanguage();
            }
        }


        public void UpdateLanguage()
        {
            var translator = SeldavioServices.Get<IUITranslator>();

            gbStopTime.Header = translator.Translate("Stopptidsberäkning¤");
            tbTime1.Text = translator.Translate("1. Sensor¤");
            tbTime2.Text = translator.Translate("2. Logik¤");
            tbTime3.Text = translator.Translate("3. Stopptid¤");
            tbTimeTotal.Text = translator.Translate("Total stopptid¤") + ":";

            lbADesc8.Text = translator.Translate("Skyddsavstånd¤") + ":";
        }


        /// <summary>
        /// Empty or non-numeric input counts as 0, so a blank field does not block the total.
        /// </summary>
        private static double stringToDoubleOrZero(string s)
        {
            if (!double.TryParse(s, out double v)) return 0;
            return v;
        }

        private void recalc8()
        {

            if (!IsInitialized) return;

            try
            {
                // For example, 100, 200 and 50 give "350", then 0.35 s, d = 810, and "810" is
                // shown.
                timeTotal.Text = $"{stringToDoubleOrZero(time1.Text) + stringToDoubleOrZero(time2.Text) + stringToDoubleOrZero(time3.Text):0.##}";

                // If the total text does not parse back, the catch below leaves the previous
                // outputs unchanged.
                var sValue = double.Parse(timeTotal.Text) / 1000.0; // sek
                var d = 1600.0 * sValue + 250; // Skyddavstånd mm
                SValue8.Text = ((int)System.Math.Ceiling(d)).ToString();

                // Only the drawing is capped at 12000; the shown distance is not.
                var lengthMM = System.Math.Min(12000, d);

                // For example, d = 5000 gives a scale of 0.7, so the line is drawn at the size of
                // 3500.
                if (lengthMM > 3500)
                {
                    UIScale.ScaleX = 3500.0 / lengthMM;
                    UIScale.ScaleY = 3500.0 / lengthMM;
                }
                else
                {
                    UIScale.ScaleX = 1.0;
                    UIScale.ScaleY = 1.0;
                }


                const double alfa = 0.12; // 7 graders lutning

                var yValue = System.Math.Cos(alfa) * lengthMM;
                var hValue = System.Math.Sin(alfa) * lengthMM;

                // Y is negated because screen Y grows downward, so the line rises.
                SLine8.Y2 = -hValue / mmPerPixel;
                SLine8.X2 = yValue / mmPerPixel;
                twoHandRectA.Height = 100 + hValue / mmPerPixel;
            }
            catch (System.FormatException)
            {
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            recalc8();
        }
    }
}
