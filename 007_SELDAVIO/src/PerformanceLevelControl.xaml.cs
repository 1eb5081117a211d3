/*
 * Maps three integers S, F and P, each expected to be 1 or 2, plus a shift flag, to a one-letter
 * string in PLr. The change callbacks for S, F, P and PLrShift all call OnSFPChanged. That method
 * looks the S, F, P triple up in a fixed table and writes the matching letter, or an empty string,
 * into PLr. PLr therefore works as an output: any value set on it is replaced the next time one of
 * the four inputs changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Seldavio
{
    public partial class PerformanceLevelControl : UserControl
    {
        /// <summary>
        /// S, F and P default to 0, which matches no table row, so PLr stays empty until all three
        /// are set to 1 or 2.
        /// </summary>
        public static readonly DependencyProperty SProperty =
            DependencyProperty.Register("S", typeof(int), typeof(PerformanceLevelControl), new PropertyMetadata(0, OnSPropertyChanged));

        public static readonly DependencyProperty FProperty =
            DependencyProperty.Register("F", typeof(int), typeof(PerformanceLevelControl), new PropertyMetadata(0, OnFPropertyChanged));

        public static readonly DependencyProperty PProperty =
            DependencyProperty.Register("P", typeof(int), typeof(PerformanceLevelControl), new PropertyMetadata(0, OnPPropertyChanged));

        public static readonly DependencyProperty PLrProperty =
            DependencyProperty.Register("PLr", typeof(string), typeof(PerformanceLevelControl), new PropertyMetadata("", OnPLrPropertyChanged));

        /// <summary>
        /// Changing only this flag still reruns the lookup, so PLr updates even when S, F and P
        /// stay the same.
        /// </summary>
        public static readonly DependencyProperty PLrShiftProperty =
            DependencyProperty.Register("PLrShift", typeof(bool), typeof(PerformanceLevelControl), new PropertyMetadata(false, OnPLrShiftPropertyChanged));

        public PerformanceLevelControl()
        {
            InitializeComponent();
        }

        public int S
        {
            get { return (int)GetValue(SProperty); }
            set { SetValue(SProperty, value); }
        }

        public int F
        {
            get { return (int)GetValue(FProperty); }
            set { SetValue(FProperty, value); }
        }

        public int P
        {
            get { return (int)GetValue(PProperty); }
            set { SetValue(PProperty, value); }
        }

        public bool PLrShift
        {
            get { return (bool)GetValue(PLrShiftProperty); }
            set { SetValue(PLrShiftProperty, value); }
        }

        public string PLr
        {
            get { return (string)GetValue(PLrProperty); }
            set { SetValue(PLrProperty, value); }
        }

        private static void OnSPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is PerformanceLevelControl control)
            {
                control.OnSFPChanged();
            }
        }

        private static void OnFPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is PerformanceLevelControl control)
            {
                control.OnSFPChanged();
            }
        }

        private static void OnPPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is PerformanceLevelControl control)
            {
                control.OnSFPChanged();
            }
        }

        private static void OnPLrPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnPLrShiftPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is PerformanceLevelControl control)
            {
                control.OnSFPChanged();
            }
        }

        private void OnSFPChanged()
        {
            // Each row holds S, F, P and then an index into sa. All eight 1/2 combinations appear
            // exactly once, so at most one row can match. For example, S=2, F=1, P=2 gives index
            // 3, which is the letter d.
            int[,] na = new int[,] {
                { 1, 1, 1, 0 },
                { 1, 1, 2, 1 },
                { 1, 2, 1, 1 },
                { 1, 2, 2, 2 },
                { 2, 1, 1, 2 },
                { 2, 1, 2, 3 },
                { 2, 2, 1, 3 },
                { 2, 2, 2, 4 }
            };

            string[] sa = new string[] { "a", "b", "c", "d", "e" };

            bool found = false;
            int i = -1;
            for (int j = 0; j <= na.GetUpperBound(0); j++)
            {
                if (S == na[j, 0] && F == na[j, 1] && P == na[j, 2])
                {
                    i = na[j, 3];

                    // The shift lowers the index by one but never below 0. Index 3 becomes 2 (c),
                    // while index 0 stays at a.
                    if (PLrShift && (i > 0))
                    {
                        i--;
                    }

                    found = true;
                }
            }

            // When nothing matches, for example when any input is 0 or 3, i stays at -1 and is
            // never used to index sa, and PLr becomes empty.
            PLr = found ? sa[i] : "";
        }
    }
}
