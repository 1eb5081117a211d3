/*
 * Identifies a menu context by its context id string.
 */
namespace Seldavio.UI.Wpf.UserFunctions;

public sealed record ApplicationMenuContextId(string ContextId);
