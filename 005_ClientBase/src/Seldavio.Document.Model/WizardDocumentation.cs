/*
 * Holds the answers gathered by a documentation step of the wizard: question text and description,
 * several free-text fields such as name, serial number, year, participants, date and descriptions,
 * and a map of page notes keyed by string.
 */
using System.Collections.Generic;

using Seldavio.Toolbox;

namespace Seldavio.Document.Model
{
    namespace Wizard
    {
        public class WizardDocumentation : IWizardDocumentation
        {
            public TString Question            { get; set; }
            public TString QuestionDescription { get; set; }
            public string  Name                { get; set; }
            public string  SerialNo            { get; set; }
            public string  ManufacturedYear    { get; set; }
            public string  Participants        { get; set; }
            public string  DocumentationDate   { get; set; }
            public string  GeneralDescription  { get; set; }
            public string  RebuildDescription  { get; set; }
            /// <summary>
            /// The dictionary is created once and has no setter, so callers add or remove entries
            /// rather than replacing it.
            /// </summary>
            public IDictionary<string, IPageNote> PageNotes { get; } = new Dictionary<string, IPageNote>();
        }
    }
}
