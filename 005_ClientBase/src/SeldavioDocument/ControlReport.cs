/*
 * Builds a generic, sectioned view of an IControlReport in which every element reads and writes
 * one report property through reflection and re-raises the report's PropertyChanged under its own
 * property name. ToGenericControlReport wraps the same controlReport instance in header, section,
 * comment and signature elements, so an edit made through any element lands directly on that
 * report. All property lookups go through one static name-to-PropertyInfo dictionary, which
 * UnsetAnswer also uses to reset a single answer. DocumentHandle and its comparer identify a
 * document by its file name, ignoring case.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Objects;
using System.Reflection;

namespace Seldavio.Document.Model.SeldavioDocument
{
    /// <summary>
    /// Pairs a display name with its file handle; ToString shows the name followed by the full file
    /// name in parentheses.
    /// </summary>
    public sealed record DocumentHandle(string FriendlyName, IDocumentFile FileHandle)
    {
        public override string ToString() => $"{FriendlyName} ({FileHandle.FullFileName})";
    }

    /// <summary>
    /// Two handles are equal when their IsRealFile flags match and their full file names match
    /// ignoring case; FriendlyName plays no part in the comparison.
    /// </summary>
    public sealed class DocumentHandleComparer : EqualityComparerBase<DocumentHandle>
    {
        /// <summary>
        /// Private, so callers share the single Instance.
        /// </summary>
        private DocumentHandleComparer()
            : base(default)
        {
        }

        protected override bool AreNonNullEqual(DocumentHandle x, DocumentHandle y)
        {
            return
                x.FileHandle.IsRealFile == y.FileHandle.IsRealFile &&
                StringComparer.OrdinalIgnoreCase.Equals(x.FileHandle.FullFileName, y.FileHandle.FullFileName);
        }

        /// <summary>
        /// Hashes only the file name, ignoring case, so handles that compare equal always hash
        /// alike; a missing FileHandle or file name hashes as the empty string.
        /// </summary>
        protected override int GetNonNullHashCode(DocumentHandle obj)
        {
            return
                StringComparer.OrdinalIgnoreCase.GetHashCode(obj?.FileHandle?.FullFileName ?? string.Empty);
        }

        public static readonly IEqualityComparer<DocumentHandle> Instance = new DocumentHandleComparer();
    }

    /// <summary>
    /// A titled group of checklist elements, kept in display order.
    /// </summary>
    public sealed record ControlReportSection(
        TString Title,
        IReadOnlyList<IControlReportElement> Elements);

    public static class ControlReportExtensions
    {
        /// <summary>
        /// Built once, when the type is first used; ToDictionary throws if two returned properties
        /// share a name, and every later indexer lookup throws KeyNotFoundException for a name that
        /// is not in it.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, PropertyInfo> propertiesByName = typeof(IControlReport).GetPropertiesWithInheritance()
            .ToDictionary(x => x.Name, x => x);

        /// <summary>
        /// Every element created here holds controlReport and subscribes to its PropertyChanged, so
        /// the returned view stays in step with that one report.
        /// </summary>
        public static IGenericControlReport ToGenericControlReport(this IControlReport controlReport, string typeOfMachinery, string machineNumber)
        {
            // Place/date and name are bound to report properties and can be edited; the signature
            // entry is fixed, with empty text.
            var signatureElements =
                new IControlReportTextElement[]
                {
                    new EditableTextElement("Ort/Datum¤".ToTranslatable(),
                        propertiesByName[nameof(IControlReport.PlaceDate)],
                        controlReport),
                    new FixedTextElement("Underskrift¤".ToTranslatable(),string.Empty),
                    new EditableTextElement("Namnförtydligande¤".ToTranslatable(),
                        propertiesByName[nameof(IControlReport.Name)],
                        controlReport),
                };

            // Machine type and number come from the arguments and are read-only; only ControlledBy
            // is stored on the report.
            var headerElements =
                new IControlReportTextElement[]
                {
                    new FixedTextElement("Maskintyp¤".ToTranslatable(),typeOfMachinery),
                    new FixedTextElement("Maskinnr¤".ToTranslatable(),machineNumber),
                    new EditableTextElement("Kontroll utförd av¤".ToTranslatable(),
                        propertiesByName[nameof(IControlReport.ControlledBy)],
                        controlReport),
                };

            // Both property arguments are plain strings, so the comment property name must come
            // before the answer property name; swapping them would bind the answer to the comment.
            ControlReportElement GetElement(string untranslatedName, string commentProperty, string answerProperty)
            {
                return new ControlReportElement(untranslatedName.ToTranslatable(),
                    propertiesByName[commentProperty], propertiesByName[answerProperty], controlReport);
            }

            // Five sections holding 1, 5, 1, 1 and 3 elements, eleven in all, matching the
            // numbering 1 to 11 in the question texts.
            var sections =
                new[]
                {
                    new ControlReportSection( "Maskinfunktion¤".ToTranslatable(),
                        new ControlReportElement[]
                        {
                            GetElement(
@"1. Provkör maskinen
  a. Funktionen överensstämmer med instruktioner (start/stopp/drift).
  b. Manöverdon- placering överblick, oavsiktlig påverkan.
  c. Operatörens säkerhet/exponering
    1. Ergonomi inkl. belysning, buller, vibrationer, lyft.
    2. Fallande och utkastade föremål.
    3. Kläm, kross-, indragningsrisker.
    4. Halkning, snubbling, fall.
    5. Farliga miljöer, ämnen.
    6. Utsug, damm, ånga.
    7. Stabilitet.
    8. Elektriska risker (elchock).
    9. Tillträde, utrymme, instängning.
    10. Annan exponering (heta ytor, laser, etc.).¤",
                            nameof(IControlReport.TestFunctionComment),
                            nameof(IControlReport.TestFunction)),
                        }),

                    new ControlReportSection( "Säkerhetskretsar¤".ToTranslatable(),
                        new ControlReportElement[]
                        {
                            GetElement(
@"2. Styrsättsval
  a) Manuell- auto- och inställningsläge, etc.¤",
                            nameof(IControlReport.SelectionOfOperatingModeComment),
                            nameof(IControlReport.SelectionOfOperatingMode)),

                            GetElement(
@"3. Nödstopp
  a. Återställning/återstart (överblickbart riskområde).
  b. Nödstoppsindelning (tydliga zoner).
  c. Avlastning/farlig återstart (el,  pneumatik, hydraulik etc. T.ex. avluftning/mjukstart).¤",
                            nameof(IControlReport.EmergencyStopComment),
                            nameof(IControlReport.EmergencyStop)),

                            GetElement(
@"4. Öppningsbara förreglade skydd
  a. Återställning/återstart (överblickbart riskområde).¤",
                            nameof(IControlReport.InterlockingMovableGuardsComment),
                            nameof(IControlReport.InterlockingMovableGuards)),

                            GetElement(
@"5. Beröringsfria skyddsanordningar (ljusbom, ljusridå, scanner etc.)
  a. Återställning/återstart (överblickbart riskområde).¤",
                            nameof(IControlReport.SensitiveProtectiveDevicesComment),
                            nameof(IControlReport.SensitiveProtectiveDevices)),

                            GetElement(
@"6. Mjukvara
  a. Programmerad säkerhet verifierad.¤",
                            nameof(IControlReport.ProgrammedSafetyComment),
                            nameof(IControlReport.ProgrammedSafety)),
                        }),
                    new ControlReportSection( "Skyddsutformning¤".ToTranslatable(),
                        new ControlReportElement[]
                        {
                            GetElement(
@"7. Skyddsutformning
  a. Ej enkelt att kringgå skydd och skyddsanordningar.
  b. Skyddsavstånd på fasta, öppningsbara, och beröringsfria skydd.
  c. Stabilitet.
  d. Vassa kanter.
  e. Räcken till arbetsplattformar och trappor.¤",
                            nameof(IControlReport.ProtectiveGuardsComment),
                            nameof(IControlReport.ProtectiveGuards)),
                        }),
                    new ControlReportSection( "Kraft¤".ToTranslatable(),
                        new ControlReportElement[]
                        {
                            GetElement(
@"8. Kraft
  a. Identifiering och märkning av frånkopplingsanordningar.
  b. Frånkoppling av kraftkällor.
  c. Avlastning av samtliga energislag.¤",
                            nameof(IControlReport.DisconnectionOfEnergySourcesComment),
                            nameof(IControlReport.DisconnectionOfEnergySources)),
                        }),

                    new ControlReportSection( "Information¤".ToTranslatable(),
                        new ControlReportElement[]
                        {
                            GetElement(
@"9. Information
  a. Dokumentation, manualer, säkerhetsinstruktioner (språk).
  b. Varning, varningsskyltar, varningssystem (språk).
  c. Märkning, info, CE, media etc.¤",
                            nameof(IControlReport.DocumentationComment),
                            nameof(IControlReport.Documentation)),

                            GetElement(
@"10. Utbildning
  a. Operatörer (drift, underhåll, lyft, mobil utrustning, höjdarbete etc.).¤",
                            nameof(IControlReport.OperatorTrainingComment),
                            nameof(IControlReport.OperatorTraining)),

                            GetElement(
@"11. Underhåll
  a. Instruktioner (rutiner) för säkert underhåll.
  b. Rutiner för bryt och lås (t.ex. LOTO, Lock Out & Tag Out).¤",
                            nameof(IControlReport.MaintenanceComment),
                            nameof(IControlReport.Maintenance)),
                        }),
        };

            // A single free-text comment, bound to the report's Comments property.
            var comments =
                new IControlReportComment[] { new Comment(controlReport) };

            // Arguments follow the record's positional order: sections, comments, signature,
            // header.
            return new GenericControlReport(sections, comments, signatureElements, headerElements);
        }

        /// <summary>
        /// Sets the named property to NoAnswerGiven only when it exists, is exactly of type
        /// AnswerState and is writable; otherwise it throws. For example, passing
        /// TestFunctionComment throws, because that property's type is not AnswerState.
        /// </summary>
        public static void UnsetAnswer(this IControlReport controlReport, string propertyName)
        {
            if (propertiesByName.TryGetValue(propertyName, out var property) && property.PropertyType == typeof(AnswerState) && property.CanWrite)
            {
                property.SetValue(controlReport, AnswerState.NoAnswerGiven);
            }
            else
            {
                throw new Exception("Unkown property name in UnsetAnswer: " + propertyName);
            }
        }

        /// <summary>
        /// A read-only label and value pair: the Text setter discards the value, and
        /// PropertyChanged is never raised because the text cannot change.
        /// </summary>
        private sealed class FixedTextElement : IControlReportTextElement
        {
            private TString question;
            private string text;

            public FixedTextElement(TString title, string text)
            {
                question = title;
                this.text = text;
            }

            public TString Title => question;

            public string Text { get => text; set { } }


            public bool IsReadonly => true;

            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// A text field backed by one string property of the report, read and written through
        /// reflection.
        /// </summary>
        private sealed class EditableTextElement : IControlReportTextElement
        {
            readonly PropertyInfo property;
            readonly IControlReport controlReport;
            public EditableTextElement(TString title, PropertyInfo property, IControlReport controlReport)
            {
                Title = title;
                this.property = property;
                this.controlReport = controlReport;

                // A null property is allowed: Text then reads as empty, writes do nothing, and no
                // handler is attached.
                if (property != default)
                {
                    // Only a change to the bound property is forwarded, and it is reported as a
                    // change of Text; the handler captures this element, so the report keeps the
                    // element alive.
                    controlReport.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == property.Name)
                        {
                            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
                        }
                    };
                }
            }
            public TString Title { get; }

            public bool IsReadonly => false;

            public event PropertyChangedEventHandler PropertyChanged;


            public string Text
            {
                // A null property value shows as an empty string; the cast requires the bound
                // property to hold a string.
                get => (string)(property?.GetValue(controlReport) ?? string.Empty);
                set => property?.SetValue(controlReport, value);
            }
        }

        /// <summary>
        /// Exposes the report's Comments property as the single free-text comment and forwards its
        /// change notifications.
        /// </summary>
        private sealed class Comment : IControlReportComment
        {
            readonly IControlReport controlReport;
            public Comment(IControlReport controlReport)
            {
                this.controlReport = controlReport;
                controlReport.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(IControlReport.Comments))
                    {
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IControlReportComment.Comment)));
                    }
                };
            }

            public TString Title { get; } = "Ytterligare kommentarer till punkterna ovan:¤".ToTranslatable();

            /// <summary>
            /// Implemented explicitly because C# does not allow a member to have the same name as
            /// its enclosing class.
            /// </summary>
            string IControlReportComment.Comment { get => controlReport.Comments; set => controlReport.Comments = value; }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// An immutable holder for the four element lists, with a fixed title.
        /// </summary>
        private sealed record GenericControlReport(
            IReadOnlyList<ControlReportSection> Sections,
            IReadOnlyList<IControlReportComment> Comments,
            IReadOnlyList<IControlReportTextElement> SignatureElements,
            IReadOnlyList<IControlReportTextElement> HeaderElements)
                : IGenericControlReport
        {
            public TString Title { get; } = "Kontrollrapport¤".ToTranslatable();
        }

        /// <summary>
        /// One checklist item, joining a question with an answer property and a comment property of
        /// the report.
        /// </summary>
        private sealed class ControlReportElement : IControlReportElement
        {
            private readonly TString quesion;
            private readonly PropertyInfo commentProperty;
            private readonly PropertyInfo answerProperty;
            private readonly IControlReport controlReport;

            public event PropertyChangedEventHandler PropertyChanged;

            public ControlReportElement(TString quesion,
                PropertyInfo commentProperty, PropertyInfo answerProperty,
                IControlReport controlReport)
            {
                this.quesion = quesion;
                this.commentProperty = commentProperty;
                this.answerProperty = answerProperty;
                this.controlReport = controlReport;

                // Maps report property names to this element's own names, so a change to
                // TestFunctionComment is raised as Comment and one to TestFunction as AnswerState;
                // the initializer throws if both arguments name the same property.
                var propertyNames = new Dictionary<string, string>()
                {
                    {commentProperty.Name, nameof(Comment) },
                    {answerProperty.Name, nameof(AnswerState) }
                };

                controlReport.PropertyChanged += (s, e) =>
                {
                    // Changes to properties belonging to other elements are ignored.
                    if (propertyNames.TryGetValue(e.PropertyName, out var expandedName))
                    {
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(expandedName));
                    }
                };
            }

            public TString Question => quesion;

            public AnswerState AnswerState
            {
                // Unboxes the stored value, so the answer property must hold an AnswerState.
                get => (AnswerState)answerProperty.GetValue(controlReport);
                set => answerProperty.SetValue(controlReport, value);
            }

            public string Comment
            {
                get => (string)commentProperty.GetValue(controlReport);
                set => commentProperty.SetValue(controlReport, value);
            }
        }
    }
}
