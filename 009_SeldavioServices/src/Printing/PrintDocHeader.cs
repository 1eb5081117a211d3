namespace Seldavio.Services.Printing;

/// <summary>
/// Data that is assigned to the PDF metadata.
/// </summary>
/// <param name="Application">Created in application name.</param>
/// <param name="Title">Title of the document.</param>
/// <param name="Subject">Document subject.</param>
/// <param name="Author">Document author.</param>
/// <param name="Producer">Producer name, e.g. library used.</param>
public sealed record PrintDocHeader(string Application, string Title, string Subject, string Author, string Producer);
