/*
 * Immutable pair of two integers with value equality from the record struct.
 */
namespace Seldavio.Document.Model.SeldavioDocument
{
    public record struct SILValues(int S, int K);
}
