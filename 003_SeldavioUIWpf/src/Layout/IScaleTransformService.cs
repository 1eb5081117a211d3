using System.Windows.Media;

namespace Seldavio.UI.Wpf.Layout
{
    /// <summary>
    /// Manage a single scale transform for a GUI. This is used for the start page
    /// and is correct in single window apps, and probably broken in multi-window
    /// apps.
    /// </summary>
    public interface IScaleTransformService
    {
        /// <summary>
        /// The scale transform
        /// </summary>
        ScaleTransform GetScaleTransform();
        /// <summary>
        /// Increase the scale by a step (default 1 step).
        /// </summary>
        /// <param name="steps"> Multiple of the step-size. </param>
        void Increase(int steps = 1);
        /// <summary>
        /// Max value
        /// </summary>
        double Max { get; }
        /// <summary>
        /// Min value
        /// </summary>
        double Min { get; }
        /// <summary>
        /// Step size
        /// </summary>
        double StepSize { get; }
        /// <summary>
        /// Decrease the scale by a step (default 1 step).
        /// </summary>
        /// <param name="steps"> Multiple of the step-size. </param>
        void Decrease(int steps = 1);
        /// <summary>
        /// Reset the scale (10 steps of 10 = 100%)
        /// </summary>
        void Reset();
        /// <summary>
        /// Set a scale value explicitly (normalized to the "step-size")
        /// </summary>
        /// <param name="scale"> Value between 1.0 and 2.0 (or whatever max value) </param>
        void SetScale(double scale);
        /// <summary>
        /// The current scale value
        /// </summary>
        double GetScale();
    }
}
