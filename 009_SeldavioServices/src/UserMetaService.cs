using System;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Services
{
    /// <summary>
    /// A service that provides meta-information about the user.
    /// </summary>
    [AutoRegister]
    public sealed class UserMetaService : IUserMetaService, IRuntimeConfigurationAction
    {
        private string username;

        public UserMetaService(IRuntimeConfigurationManager runtimeConfigurationManager)
        {
            runtimeConfigurationManager.RegisterAndSet(this);
        }

        string IRuntimeConfigurationAction.Key => "USERNAME";

        /// <summary>
        /// Null until Set has been called at least once.
        /// </summary>
        string IUserMetaService.GetCurrentUsername() => username;

        /// <summary>
        /// Sets the name, falling back to the logged on user's name
        /// </summary>
        void IRuntimeConfigurationAction.Set(Toolbox.ITryResult<string> value)
        {
            // A failed lookup, a null value and an empty value all fall back to
            // Environment.UserName rather than leaving the previous name.
            if (value.Success && !value.Value.IsNullOrEmpty())
            {
                username = value.Value;
            }
            else
            {
                username = Environment.UserName;
            }
        }
    }
}
