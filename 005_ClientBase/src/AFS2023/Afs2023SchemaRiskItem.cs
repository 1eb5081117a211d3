/*
 * Builds one AFS 2023:11 risk item from a section and its subheader. The constructor derives the
 * ids, name and question list once and keeps them in read-only fields.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.AFS2023
{
    public static partial class Afs2023_11
    {
        /// <summary>
        /// En riskpost per paragrafavsnitt, under sin underrubrik.
        /// </summary>
        private sealed partial class Afs2023SchemaRiskItem
        {
            private readonly SchemaRiskItemId id;
            private readonly TString name;
            private readonly RiskItemTypeId itemTypeId;
            private readonly SchemaHeaderId headerId;
            private readonly IReadOnlyList<ISchemaQuestion> questions;

            public Afs2023SchemaRiskItem(
                AfsSubHeader subHeader,
                AfsSection section,
                RiskItemTypeId itemTypeId,
                IDirectiveInformation directiveInformation,
                bool displayNumber,
                TString description
            )
            {
                this.schema = section;
                this.itemTypeId = itemTypeId;
                this.versionInformation = directiveInformation;
                this.displayNumber = displayNumber;
                this.description = description;
                // Both ids pair ID with a source id: the item with the section's, and its header
                // with the subheader's. Sections under one subheader therefore share a header id.
                this.id = new SchemaRiskItemId(ID, section.Id);
                this.name = section.Text.ToTranslatable();
                this.headerId = new SchemaHeaderId(ID, subHeader.Id);
                // Copied once into an array in section order. Each question's id fills both of the
                // first two arguments, and the third is true when the question isn't answerable.
                this.questions = section.Questions
                    .Select(x => (ISchemaQuestion)new Afs2023Question(x.Id, x.Id, !x.IsAnswerable, x.Text.ToTranslatable()))
                    .ToArray();
            }
        }
    }
}
