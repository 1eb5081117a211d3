/*
 * A text box for integers that clamps values to a bindable MinValue and MaxValue range and steps
 * them with the arrow keys. Value parses Text on read and writes the clamped number back as text
 * on assignment. IsValid reports whether the text parses and lies in range, without throwing.
 * Event handlers keep the text near the range: typing above the maximum replaces the text with the
 * maximum, and losing focus rewrites the text clamped. Up or Down changes the value by one, or by
 * ten with Shift.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Seldavio.UserAid
{
    /// <summary>
    /// NumericalEditControl is a TextBox with a simple number control built in. 
    /// NumericalEditControl uses UpDown arrows to change the value like a slider control.
    /// </summary>
	public partial class NumericalEditControl : TextBox
	{
        /// <summary>
        /// Min Value shown on the Num controller
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = 
            DependencyProperty.Register("MinValue", typeof(int), typeof(NumericalEditControl),
				new FrameworkPropertyMetadata(int.MinValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Max Value shown on the Num controller
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = 
            DependencyProperty.Register("MaxValue", typeof(int), typeof(NumericalEditControl),
                new FrameworkPropertyMetadata(int.MaxValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public int Value
        {
            get
            {
                // int.Parse throws FormatException for empty or non-numeric text; the handlers in
                // this class catch only that exception.
                int result = int.Parse(Text);

                if (result < MinValue) result = MinValue;
                if (result > MaxValue) result = MaxValue;

                return result;

            }
            set
            {
                // The minimum is applied first, so when MinValue exceeds MaxValue the maximum
                // wins. Example: with min 10 and max 5, a value of 7 becomes 10 and then 5.
                if (value < MinValue) value = MinValue;
                if (value > MaxValue) value = MaxValue;

                Text = value.ToString();
            }
        }

        public bool IsValid
        {
            get
            {
                try
                {
                    int p;
                    if (!int.TryParse(Text, out p)) return false;
                    return p >= MinValue && p <= MaxValue;
                }
                catch (System.FormatException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Init control
        /// </summary>
        public NumericalEditControl()
        {
            InitializeComponent();

            PreviewKeyDown += control_PreviewKeyDown;
            TextChanged += NumericalEditControl_TextChanged;
            LostKeyboardFocus += NumericalEditControl_LostKeyboardFocus;
        }

        private void NumericalEditControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // Assigning Value to itself parses and clamps the text; for example, "-3" with
                // MinValue 0 becomes "0". Non-numeric text throws and is left as typed.
                Value = Value;
            }
            catch (System.FormatException)
            {
            }
        }

        private void NumericalEditControl_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Parsing as double lets decimal text reach the check too. Only the upper bound is
                // enforced while typing, so a partly typed number below the minimum is not
                // replaced. Selecting all lets the next keystroke overwrite the capped text.
                double p = double.Parse(Text);
                if (MinValue <= MaxValue) // Intentionally false if min > max
                {
                    if (p > MaxValue)
                    {
                        Text = MaxValue.ToString();
                        SelectAll();
                    }
                }
            }
            catch (System.FormatException)
            {
            }
        }

        private void control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            int incDelta = 1;

            // The modifiers must be exactly Shift, so Ctrl+Shift keeps a step of 1.
            if ((Keyboard.Modifiers == ModifierKeys.Shift))
                incDelta = 10;

            if (e.Key == Key.Down && !IsReadOnly)
            {
                this.Increase(-1 * incDelta);
                // Handled stays false, so the arrow key still reaches the text box after the step.
                e.Handled = false;
            }
            else if (e.Key == Key.Up && !IsReadOnly)
            {
                this.Increase(incDelta);
                e.Handled = false;
            }
            else if (e.Key == Key.Space)
            {
                // Space is swallowed so it is never typed into the number.
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void Increase(int delta)
        {
            try
            {
                // Parsing as float and then truncating accepts decimal text: "2.7" plus 1 gives 3.
                // Results below zero become zero before clamping, so stepping down never goes
                // negative even when MinValue allows it.
                int p = (int)float.Parse(Text) + delta;
                if (p < 0) p = 0;

                Value = p;
            }
            catch (System.FormatException)
            {

            }
        }
    }
}
