/*
 * Draws an arrow whose length, rotation and brush are dependency properties copied onto named
 * parts of its markup. Each setter stores the value and then pushes it to a dock panel's width, a
 * rotate transform's angle, or two fills and a line stroke. The change callbacks send values set
 * through the property system back into those same setters, so both paths keep the visuals in
 * step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Seldavio.UserAid
{
    public partial class ArrowLine : UserControl
    {
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(double), typeof(ArrowLine),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure,
                new PropertyChangedCallback(OnAnglePropertyChanged)));

        public static readonly DependencyProperty LengthProperty =
            DependencyProperty.Register("Length", typeof(double), typeof(ArrowLine),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsMeasure,
                new PropertyChangedCallback(OnLengthPropertyChanged)));

        public static readonly DependencyProperty BrushProperty =
            DependencyProperty.Register("Brush", typeof(Brush), typeof(ArrowLine),
            new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(OnBrushPropertyChanged)));
        public ArrowLine()
        {
            InitializeComponent();
            // These match the registered defaults, so no change callback fires; calling the
            // setters directly is what first applies them to the transform and the dock panel.
            this.Angle = 0;
            this.Length = 100;
        }

        /// <summary>
        /// Calls the setter so the rotate transform gets values that never went through it; storing
        /// a value equal to the current one does not raise this callback again.
        /// </summary>
        private static void OnAnglePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var arrowLine = source as ArrowLine;
            if (e.OldValue != e.NewValue)
                arrowLine.Angle = (double)e.NewValue;
        }

        private static void OnLengthPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var arrowLine = source as ArrowLine;
            if (e.OldValue != e.NewValue)
                arrowLine.Length = (double)e.NewValue;
        }

        private static void OnBrushPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var arrowLine = source as ArrowLine;
            if (e.OldValue != e.NewValue)
                arrowLine.Brush = (Brush)e.NewValue;
        }

        /// <summary>
        /// Treats zero as horizontal and any other angle as vertical: Angle 0 with Length 100 sets
        /// Width to 100, while Angle 90 or 45 with Length 50 sets Height to 50, leaving the other
        /// dimension unchanged.
        /// </summary>
        public void UpdateSize()
        {
            if (Angle == 0d)
            {
                this.Width = Length;
            }
            else
            {
                this.Height = this.Length;
            }
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set 
            { 
                SetValue(AngleProperty, value); 
                this.transform.Angle = Angle; 
            }
        }

        public double Length
        {
            get { return (double)GetValue(LengthProperty); }
            set
            {
                double length = value;
                // Negative input is clamped, so -5 stores 0 and gives the dock panel a width of 0.
                if (length < 0)
                    length = 0;
                SetValue(LengthProperty, length);
                this.dockPanel.Width = length;
            }
        }

        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set 
            { 
                // One brush is shared by both arrow-head fills and the shaft stroke.
                SetValue(BrushProperty, value);
                this.P1.Fill = value;
                this.P2.Fill = value;
                this.Line.Stroke = value;
            }
        }
    }
}
