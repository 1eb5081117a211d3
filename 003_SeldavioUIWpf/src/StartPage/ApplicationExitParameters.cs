/*
 * Immutable record carrying one flag, ForceShutdown, as the application-exit parameters.
 */
namespace Seldavio.UI.Wpf.StartPage;

public sealed record ApplicationExitParameters(bool ForceShutdown) : IApplicationExitParameters;
