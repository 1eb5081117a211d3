namespace Seldavio.Services
{
    /// <summary>
    /// The constants of this application.
    /// </summary>
	public static class ApplicationConstants
	{
        /// <summary>
        /// The name of the application.
        /// </summary>
		public static string APPLICATION_NAME = "SELDAVIO";

        /// <summary>
        /// The version family.
        /// </summary>
		public static string APPLICATION_VERSION_FAMILY = "4";

        /// <summary>
        /// The version number.
        /// </summary>
		public static readonly string APPLICATION_VERSION;

        /// <summary>
        /// The full version number.
        /// </summary>
		public static readonly string APPLICATION_VERSION_FULL;

        /// <summary>
        /// The file extension for .seldavio
        /// </summary>
        public const string FILE_EXT = ".seldavio";

        /// <summary>
        /// The address to the Seldavio website.
        /// </summary>
        public const string SELDAVIO_URL = "www.seldavio.example";

        /// <summary>
        /// Initializes the constants.
        /// </summary>
		static ApplicationConstants()
		{
			// Both version strings come from this assembly's version, not from
			// APPLICATION_VERSION_FAMILY, so the two can drift apart if only one is changed.
			var v = typeof(ApplicationConstants).Assembly.GetName().Version;
			APPLICATION_VERSION = v.Major + "." + v.Minor + "." + v.Build;
			APPLICATION_VERSION_FULL = v.ToString();

		}
	}
}
