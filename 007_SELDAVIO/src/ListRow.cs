/*
 * One list entry with display text and an optional, nullable icon object.
 */
namespace Seldavio;

public sealed record ListRow(
   string Text,
   object? icon
);
