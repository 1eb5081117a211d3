using System;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;

namespace Seldavio.Tests
{
    /// <summary>A service handed over as the container's late lookup (IC&lt;T&gt;) does.</summary>
    internal sealed record C<T>(T Instance) : IC<T>;

    /// <summary>The dispatcher's work done at once on the calling thread (no WPF dispatcher here).</summary>
    internal sealed class SameThread : IDispatcher
    {
        /// <summary>
        /// Runs the action synchronously, so handlers such as PropertyChanged have run by the time
        /// the caller continues.
        /// </summary>
        public void Invoke(Action action) => action();
    }
}
