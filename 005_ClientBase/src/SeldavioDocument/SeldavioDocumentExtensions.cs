/*
 * Extension helpers on ISeldavioDocument: one looks up the risk item collection for a type id, and
 * two decide from the machinery directive settings whether a declaration or a CE marking can be
 * generated.
 */
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using System;
using System.Linq;

namespace Seldavio.Document.Model.SeldavioDocument
{
    public static class SeldavioDocumentExtensions
    {
        public static IRiskItemCollection GetRiskItemsOfType(this ISeldavioDocument doc, RiskItemTypeId type)
        {
            var cmp = IdComparer<RiskItemTypeId>.Instance;
            doc.RiskItemCollections.ToArray();
            // Collections are matched with the type id comparer, not reference equality.
            var item = doc.RiskItemCollections.FirstOrDefault(x => cmp.Equals(x.Type, type));
            if (item == null)
            {
                // An unknown type throws instead of returning null.
                throw new Exception($"Unknown risk item type: {type}");
            }
            return item;
        }

        public static Boolean CanGenerateDeclaration(this ISeldavioDocument document)
        {
            // A declaration needs the machinery directive together with either new machinery or
            // part of machinery.
            return document.MachineryDirective && (document.MachineryDirectiveOption == MachineryDirectiveType.NewMachinery 
                || document.MachineryDirectiveOption == MachineryDirectiveType.PartOfMachinery);
        }

        public static Boolean CanGenerateCE(this ISeldavioDocument document)
        {
            // CE needs the machinery directive and new machinery only, which is stricter than the
            // declaration check.
            return document.MachineryDirective && document.MachineryDirectiveOption == MachineryDirectiveType.NewMachinery;
        }
    }
}
