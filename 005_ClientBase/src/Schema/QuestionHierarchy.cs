using System.Diagnostics.CodeAnalysis;

namespace Seldavio.Document.Model.Schema
{
    /// <summary>
    /// Representerar en fråga med hela dess hierarki.
    /// </summary>
    [SuppressMessage(
        "ReSharper",
        "ConvertToPrimaryConstructor",
        Justification = "Gör inte denna typen till en primary constructor"
    )]
    public sealed record QuestionHierarchy(
        IRiskItemsSchema Schema,
        ISchemaRiskItem RiskItem,
        int QuestionIndex,
        ISchemaQuestion Question
    );
}
