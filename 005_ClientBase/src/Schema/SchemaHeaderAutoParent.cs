/*
 * Builds a schema header from nothing but its dotted number. Resolve works out both the header id
 * and the parent id from that number, so the caller does not need to know whether a parent exists.
 * The results are stored once in read-only properties.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Document.Model.Schema;

/// <summary>
/// Implementations should preffer <see cref="SchemaHeader"/>
/// Only use <see cref="SchemaHeaderAutoParent"/> when the construction code does not every time know
/// if there is a parent item.
/// </summary>
[RefactorNote("Implementationer borde inte ligga i ett namespace som heter .Model")]
public sealed class SchemaHeaderAutoParent : ISchemaHeader
{
    public SchemaHeaderAutoParent( string providerId, string number, TString name,
                                   SchemaPartType partType, SchemaHeaderType headerType)
        
    {
        // Resolve runs before any property is set, and the stored Number is the trimmed form, not
        // the text that was passed in.
        Resolve(providerId, number, out var trimmedNumber, out var id, out var parentId);
        Number = trimmedNumber;
        Id = id;
        Name = name;
        ParentId = parentId;
        PartType = partType;
        HeaderType = headerType;
    }
    
    
    public static void Resolve( string providerId, string originalNumber, out string trimmedNumber, out SchemaHeaderId id, out SchemaHeaderId parentId )
    {
        // Surrounding whitespace is removed first, then every trailing dot. For example " 2.3.1. "
        // becomes "2.3.1", and "2.." becomes "2".
        trimmedNumber = originalNumber.Trim();
        while( trimmedNumber.EndsWith( "." ) )
            trimmedNumber = trimmedNumber.Substring( 0, trimmedNumber.Length - 1 );
        id = new SchemaHeaderId( providerId, trimmedNumber );

        // The parent is the number with its last segment dropped. "2.3.1" gives a parent id with
        // item "2.3", while "2" has only one segment and gets SchemaHeaderId.Empty.
        var split = trimmedNumber.Split( '.' );
        parentId = split.Length > 1
                        ? new SchemaHeaderId( providerId, string.Join( ".", split.Take( split.Length - 1 ) ) )
                        : SchemaHeaderId.Empty;
    }
    

    public string Number { get; }

    public SchemaHeaderId Id { get; }

    public SchemaHeaderId ParentId { get; }

    public TString Name { get; }

    public SchemaPartType PartType { get; }

    public SchemaHeaderType HeaderType { get; }

    public override string ToString()
    {
        return Number + " " + Name.Value + " (" + this.PartType.ToString() + ")";
    }
}
