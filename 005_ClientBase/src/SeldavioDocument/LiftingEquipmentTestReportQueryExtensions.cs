/*
 * Clears one of the report's two nullable answers, chosen by property name, back to null; any
 * other name leaves the report unchanged.
 */
namespace Seldavio.Document.Model.SeldavioDocument
{
    public static class LiftingEquipmentTestReportExtensions
    {
        public static void UnsetAnswer(this ILiftingEquipmentTestReport report, string propertyName)
        {
            switch (propertyName)
            {
                case "DefectsDetectableBeforeTest": report.DefectsDetectableBeforeTest = null; break;
                case "DefectsDetectableAfterTest": report.DefectsDetectableAfterTest = null; break;
            }
        }
    }
}
