/*
 * Positional records describe a machine resource: its type, id, attributes, and one relation for
 * each linked resource.
 */
namespace Seldavio.Keygen.API.Data
{
  public record Machine(
    string Type,
    string Id,
    MachineAttributes Attributes,
    MachineRelationships Relationships
  );
  
  public record MachineRelationships(
    Relation account,
    Relation product,
    Relation license,
    Relation group,
    Relation user,
    Relation components,
    Relation processes
  );
}
