/*
 * A null requirement is not filled in; null strings concatenate as empty, and Approved alone is
 * enough.
 */
namespace Seldavio.Document.Model.SeldavioDocument
{
    public static class PartRequirementExtensions
    {
        public static bool
        IsFilledIn(this IPartRequirement value) =>
        value != null &&
        (value.Part + value.YearOfManufacture + value.Id + value.Subsupplier + value.SubsupplierRequirements != "" || value.Approved);
    }
}
