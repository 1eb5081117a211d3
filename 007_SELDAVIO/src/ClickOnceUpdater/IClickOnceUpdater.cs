/*
 * Contract for checking for and installing updates; results come back as booleans, while
 * availability, progress and completion are reported through events.
 */
using System;

namespace Seldavio.ClickOnceUpdater
{
    public interface IClickOnceUpdater
    {
        event EventHandler UpdateIsAvailable;

        /// <summary>Procent av uppdateringen som är hämtad.</summary>
        event EventHandler<int> UpdateProgressChanged;

        event EventHandler UpdateCompleted;

        bool IsUpdateAvailable();

        bool InstallUpdate();
    }
}
