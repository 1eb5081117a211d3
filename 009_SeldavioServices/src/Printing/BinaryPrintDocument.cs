using System;

namespace Seldavio.Services.Printing;

/// <summary>
/// A binary print document with a type, used for files that should be printed directly as is.
/// </summary>
/// <param name="Data">Binary data.</param>
/// <param name="Type">Document content type.</param>
public sealed record BinaryPrintDocument(byte[] Data, BinaryPrintDocumentType Type);
