/*
 * Pairs a string key with an opaque byte payload of saved state.
 */
namespace Seldavio.UI.Wpf.Controls;

public sealed record ControlUIState(string Key, byte[] StateData);
