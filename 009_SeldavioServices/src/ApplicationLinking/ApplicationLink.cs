using Seldavio.Toolbox;

namespace Seldavio.Services.ApplicationLinking;

/// <summary>
/// A link to content in the application, handled by the handler of its <paramref name="Id"/>.
/// </summary>
/// <param name="Id">Link type.</param>
/// <param name="Data">The serialized target.</param>
/// <param name="NotFoundText">Shown when the target cannot be found.</param>
public sealed record ApplicationLink(string Id, byte[] Data, TString NotFoundText);
