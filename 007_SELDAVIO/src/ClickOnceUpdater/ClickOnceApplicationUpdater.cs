/*
 * Wraps ApplicationDeployment from System.Deployment, and both methods return false at once when
 * the program is not network-deployed. IsUpdateAvailable asks the current deployment and raises
 * UpdateIsAvailable only when an update exists. InstallUpdate forwards progress percentages and
 * raises UpdateCompleted once the update call returns.
 */
using System;
using System.Deployment.Application;
using Seldavio.Toolbox.IOC;

namespace Seldavio.ClickOnceUpdater
{
    /// <summary>
    /// Uppdateringar via ClickOnce; ett program som inte är installerat via ClickOnce har inga uppdateringar.
    /// </summary>
    [AutoRegister]
    public sealed class ClickOnceApplicationUpdater : IClickOnceUpdater
    {
        public event EventHandler UpdateIsAvailable;
        public event EventHandler<int> UpdateProgressChanged;
        public event EventHandler UpdateCompleted;

        public bool IsUpdateAvailable()
        {
            if (!ApplicationDeployment.IsNetworkDeployed)
                return false;

            try
            {
                var available = ApplicationDeployment.CurrentDeployment.CheckForUpdate();
                if (available)
                    UpdateIsAvailable?.Invoke(this, EventArgs.Empty);
                return available;
            }
            catch (DeploymentException)
            {
                return false;
            }
        }

        public bool InstallUpdate()
        {
            if (!ApplicationDeployment.IsNetworkDeployed)
                return false;

            var deployment = ApplicationDeployment.CurrentDeployment;
            // Progress is forwarded as a bare percentage, so listeners need no System.Deployment
            // types.
            deployment.UpdateProgressChanged += (s, e) => UpdateProgressChanged?.Invoke(this, e.ProgressPercentage);
            // Exceptions from Update are not caught here, so UpdateCompleted is then not raised.
            var updated = deployment.Update();
            UpdateCompleted?.Invoke(this, EventArgs.Empty);
            return updated;
        }
    }
}
