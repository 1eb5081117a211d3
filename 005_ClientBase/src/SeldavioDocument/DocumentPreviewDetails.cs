/*
 * Immutable preview status of a document: whether it can be shown, why not, its schema, last edit,
 * link and progress.
 */
using System;

using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.SeldavioDocument
{
    public sealed record DocumentPreviewDetails(
        bool IsAvailable,
        TString UnavailableMessage,
        TString ContentSchemaType,
        IRiskItemsSchemaId SchemaId,
        DateTime? LastEdit,
        string LastEditBy,
        string Url,
        double? PercentDone)
        : IDocumentPreviewDetails;
}
