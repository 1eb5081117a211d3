/*
 * Holds the interface zoom factor, clamped to 0.5–3.0 and rounded to two decimals. It passes each
 * real change to a single lazily made ScaleTransform and then to every listener.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.Layout
{
    /// <summary>
    /// The zoom of the user interface: one ScaleTransform that the windows use, and the listeners told of each change.
    /// </summary>
    [AutoRegister]
    public sealed class ScaleTransformService : IScaleTransformService
    {
        private readonly IReadOnlyList<IScaleChangeListner> listners;
        private ScaleTransform? transform;
        private double scale = 1.0;

        public ScaleTransformService(IReadOnlyList<IScaleChangeListner> listners)
        {
            this.listners = listners;
        }

        public double Max => 3.0;
        public double Min => 0.5;
        public double StepSize => 0.1;

        /// <summary>
        /// Created on the first call with the current scale. Later calls return the same object,
        /// which SetScale updates in place.
        /// </summary>
        public ScaleTransform GetScaleTransform() => transform ??= new ScaleTransform(scale, scale);

        public double GetScale() => scale;

        public void Increase(int steps = 1) => SetScale(scale + steps * StepSize);

        public void Decrease(int steps = 1) => SetScale(scale - steps * StepSize);

        public void Reset() => SetScale(1.0);

        public void SetScale(double scale)
        {
            // Rounding removes drift from repeated 0.1 steps: 1.0 + 0.1 + 0.1 gives
            // 1.2000000000000002 in double, which rounds to 1.2, so the equality check below
            // holds.
            scale = Math.Max(Min, Math.Min(Max, Math.Round(scale, 2)));
            // A value that is unchanged after clamping, such as stepping past a limit already
            // reached, tells no listener.
            if (scale == this.scale)
            {
                return;
            }

            this.scale = scale;
            if (transform != null)
            {
                transform.ScaleX = scale;
                transform.ScaleY = scale;
            }

            foreach (var listner in listners)
            {
                listner.ScaleUpdated(scale);
            }
        }
    }
}
