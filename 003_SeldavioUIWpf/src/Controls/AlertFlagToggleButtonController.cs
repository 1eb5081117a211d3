/*
 * Immutable record carrying the owner, the flag and the ring brush for a toggle button.
 */
using Seldavio.Document.Model.SeldavioDocument;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Controls;

public sealed record AlertFlagToggleButtonController(IAlertFlagOwner Owner, AlertFlagEnum Flag, Brush RingBrush) : IAlertFlagToggleButtonController;
