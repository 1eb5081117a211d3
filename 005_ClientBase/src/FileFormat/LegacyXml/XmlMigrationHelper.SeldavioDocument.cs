/*
 * Turns one legacy XML root element into an in-memory document model and moves embedded base64
 * images into a dictionary the caller supplies, keyed by ImmutableDataId. The constructor first
 * seeds placeholder collections, empty image collections, a default questions version and the risk
 * item schema derived from it. FromXml then overwrites the model section by section. It calls the
 * FromXml methods of the nested options, reference, report, part, signature and risk item types,
 * plus the static XmlToBitmap and XmlToRiskItemCollection helpers. One riskSourceIndex counter is
 * passed by ref through all risk item collections in a fixed order, so the numbering depends on
 * that order. GetRiskItemsOfType and SelectedRiskItemTypeIdsJson link risk item type ids to the
 * twelve collections and to the enabled options.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using Seldavio.Document.Model.Schema;

namespace Seldavio.Document.Model.FileFormat.LegacyXml
{
    public sealed partial class XmlMigrationHelper
    {
        #region Nested Classes

        private partial class
        SeldavioDocument :
        System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// The constructor seeds this with fifteen empty PartRequirement entries. FromXml
            /// clears it and rebuilds it from the partRequirements element, so after loading its
            /// count is that element's child count, not fifteen. The code here only changes the
            /// contents and never reassigns the field, so anything bound to PartRequirements keeps
            /// seeing the same collection.
            /// </summary>
            ObservableCollection<PartRequirement> partRequirements = new ObservableCollection<PartRequirement>();
            /// <summary>
            /// The constructor seeds this with six empty SignatureInfo entries. FromXml clears it
            /// and refills it from the signatures element, so after loading its count matches the
            /// number of XML children.
            /// </summary>
            ObservableCollection<SignatureInfo> signatures = new ObservableCollection<SignatureInfo>();


            /// <summary>
            /// Sets the defaults that hold until FromXml runs: placeholder part requirements and
            /// signatures, empty layout and logo image collections, the default questions version,
            /// the schema id derived from that version, and an empty licensee company.
            /// </summary>
            public SeldavioDocument()
            {
                // Fifteen placeholders, so a fresh instance has PartRequirements.Count == 15 until
                // FromXml replaces them.
                for (int i = 0; i < 15; ++i) {
                    this.partRequirements.Add(new PartRequirement());
                }

                // Six placeholders, so a fresh instance has Signatures.Count == 6 until FromXml
                // replaces them.
                for (int i = 0; i < 6; ++i) {
                    this.signatures.Add(new SignatureInfo());
                }

                // Starts empty. RiskSource.XmlToImages adds to it only when the XML has a
                // layoutImages element.
                this.LayoutImages = new ObservableCollection<Seldavio.Document.Model.SeldavioDocument.IImageView>();

                this.LogoImages = new ObservableCollection<Seldavio.Document.Model.SeldavioDocument.IImageView>();
                // With this subscription, every change to LogoImages is reported as a change of
                // LogoImage. That includes the Clear that starts the bitmap step in FromXml.
                this.LogoImages.CollectionChanged += LogoImages_CollectionChanged;

                // Writes the backing field, not the QuestionsVersion property that FromXml assigns
                // later, so the property's setter does not run during construction.
                questionsVersion = "2021-02-04";

                // Resolved from the default questions version just set, through
                // MD2006.MD2006RiskItemsSchema.GetRiskItemsSchemaId. That field must therefore be
                // assigned before this line.
                this.RiskItemsSchema = MD2006.MD2006RiskItemsSchema.GetRiskItemsSchemaId(questionsVersion);

                // Starts as an empty string rather than null. FromXml overwrites it only when a
                // LicenseeCompany element exists.
                this.LicenseeCompany = string.Empty;
            }


            /// <summary>
            /// Rebuilt on every get from riskAssessmentOptions, so it follows later option changes.
            /// Entries come in the order of the checks: MD2 to MD6, then AFS_A, AFS_B, DIR
            /// articles, DIR_1, DIR_2, and AFS_IA last. Example: with only OptionMD3 and
            /// OptionUseOfWorkEquipmentAFS_IA set, the array has two ids, MD3 then
            /// USE_OF_WE_AFS_IA. With every option off, an empty array is serialised. There is no
            /// MD1 option check, so MD1 never appears here.
            /// </summary>
            public string SelectedRiskItemTypeIdsJson
            {
                get
                {
                    // Every entry gets the same first argument, "defaultTypes", and differs only
                    // in its item id string.
                    var types = new List<RiskItemTypeId>();

                    if (this.riskAssessmentOptions.OptionMD2) {
                        types.Add(new RiskItemTypeId("defaultTypes", "MD2"));
                    }

                    if (this.riskAssessmentOptions.OptionMD3) {
                        types.Add(new RiskItemTypeId("defaultTypes", "MD3"));
                    }

                    if (this.riskAssessmentOptions.OptionMD4) {
                        types.Add(new RiskItemTypeId("defaultTypes", "MD4"));
                    }

                    if (this.riskAssessmentOptions.OptionMD5) {
                        types.Add(new RiskItemTypeId("defaultTypes", "MD5"));
                    }

                    if (this.riskAssessmentOptions.OptionMD6) {
                        types.Add(new RiskItemTypeId("defaultTypes", "MD6"));
                    }

                    // The work equipment ids follow the MD ids. AFS_IA is tested only after DIR_2,
                    // so when enabled it is always the last element of the JSON array.
                    if (this.riskAssessmentOptions.OptionUseOfWorkEquipmentAFS_A) {
                        types.Add(new RiskItemTypeId("defaultTypes", "USE_OF_WE_AFS_A"));
                    }

                    if (this.riskAssessmentOptions.OptionUseOfWorkEquipmentAFS_B) {
                        types.Add(new RiskItemTypeId("defaultTypes", "USE_OF_WE_AFS_B"));
                    }

                    if (this.riskAssessmentOptions.OptionUseOfWorkEquipmentDIR_Articles) {
                        types.Add(new RiskItemTypeId("defaultTypes", "USE_OF_WE_DIR_ARTICLES"));
                    }

                    if (this.riskAssessmentOptions.OptionUseOfWorkEquipmentDIR_1) {
                        types.Add(new RiskItemTypeId("defaultTypes", "USE_OF_WE_DIR_1"));
                    }

                    if (this.riskAssessmentOptions.OptionUseOfWorkEquipmentDIR_2) {
                        types.Add(new RiskItemTypeId("defaultTypes", "USE_OF_WE_DIR_2"));
                    }

                    if (this.riskAssessmentOptions.OptionUseOfWorkEquipmentAFS_IA) {
                        types.Add(new RiskItemTypeId("defaultTypes", "USE_OF_WE_AFS_IA"));
                    }

                    // The list is turned into an array before
                    // Seldavio.Toolbox.Serialization.JSon.ToJson turns it into the returned
                    // string.
                    return Seldavio.Toolbox.Serialization.JSon.ToJson(types.ToArray());
                }
            }

            /// <summary>
            /// Has a private setter. The constructor fills it from the default questions version.
            /// </summary>
            public RiskItemsSchemaId RiskItemsSchema { get; private set; }

            /// <summary>
            /// This and the following string auto-properties have no change notification and start
            /// as empty strings, not null. FromXml here reads none of them from XML, so after
            /// loading they keep these defaults unless some caller assigns them.
            /// </summary>
            public string MigrationErrorIssueI365Json { get; set; } = string.Empty;

            /// <summary>
            /// Same pattern as the property above: empty by default, not read by FromXml, no
            /// PropertyChanged on assignment.
            /// </summary>
            public string LiftingMachineEu2023Address { get; set; } = string.Empty;

            public string TypeCertificateIssuedEU2023 { get; set; } = string.Empty;

            public string ComplianceAccordingToEU2023 { get; set; } = string.Empty;

            public string PlaceDateEU2023 { get; set; } = string.Empty;

            public string AdditionalAnnexIII_2023_B { get; set; } = string.Empty;

            public string DisclaimerManufacturersIntellectualPropertiesAnnexIII_2023_B { get; set; } = string.Empty;


            /// <summary>
            /// Attached in the constructor. It ignores sender and the event details and always
            /// raises a notification named LogoImage, the single-image property, not LogoImages.
            /// </summary>
            private void
            LogoImages_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                this.NotifyPropertyChanged("LogoImage");
            }


            /// <summary>
            /// Exact, case-sensitive match: only "true" gives true. "True", "1", an empty string
            /// and null all give false. FromXml uses it for every boolean element it reads, so a
            /// file that wrote booleans in another spelling loads them as false.
            /// </summary>
            private static bool
            stringToBool(string s)
            {
                return s == "true";
            }


            /// <summary>
            /// Decodes the CDATA text as base64 and stores the raw bytes in imageTarget under the
            /// id ImmutableDataId.GetId computes for them. It returns an ImageView that refers to
            /// the image only by that id, with no rotation. If the text is not valid base64,
            /// Convert.FromBase64String throws FormatException before imageTarget is touched.
            /// </summary>
            public static Seldavio.Document.Model.SeldavioDocument.IImageView
            XmlToBitmap(XmlCDataSection cdata, IDictionary<Seldavio.Data.Contract.ImmutableDataId, byte[]> imageTarget)
            {
                var bytes = System.Convert.FromBase64String(cdata.Data);
                var id = Seldavio.Data.Contract.ImmutableDataId.GetId(bytes);
                // Assigning through the indexer replaces any entry with the same id instead of
                // throwing, as IDictionary.Add would on a duplicate. Two images that produce the
                // same id therefore share one entry.
                imageTarget[Seldavio.Data.Contract.ImmutableDataId.GetId(bytes)] = bytes;
                // Only the id is kept in the model while the bytes stay in imageTarget, so the
                // caller must keep that dictionary together with the migrated document.
                return new Seldavio.Document.Model.SeldavioDocument.ImageView(id, Seldavio.Document.Model.SeldavioDocument.ImageRotationEnum.None);
            }


            /// <summary>
            /// Replaces the contents of riskItems with one RiskItem per child node of xml. Each
            /// item gets a zero-based Index within this collection and the given type id, then
            /// RiskItem.FromXml reads the rest. Every child must be an XmlElement; a comment or
            /// whitespace node fails the cast with InvalidCastException. A null xml throws
            /// NullReferenceException when ChildNodes is read, after the collection has already
            /// been cleared.
            /// </summary>
            private static void
            XmlToRiskItemCollection(
                XmlElement xml,
                ObservableCollection<RiskItem> riskItems,
                string riskItemCollectionType,
                IDictionary<Seldavio.Data.Contract.ImmutableDataId, byte[]> imageTarget,
                ref int riskSourceIndex
            )
            {
                // Clearing first makes a second load replace the items instead of appending to
                // them.
                riskItems.Clear();
                var index = 0;
                foreach (XmlNode riskItemXml in xml.ChildNodes) {
                    var riskItem = new RiskItem();
                    // Index restarts at zero for each collection while riskSourceIndex carries on.
                    // Example: two items under MD1 and one under MD2 get Index 0, 1 and then 0
                    // again.
                    riskItem.Index = index++;
                    riskItem.Type = riskItemCollectionType;
                    // The item is added before RiskItem.FromXml fills it. If that call throws, the
                    // partly read item stays in the collection.
                    riskItems.Add(riskItem);
                    // riskSourceIndex is passed by ref, so whatever value RiskItem.FromXml leaves
                    // in it is the starting point for the next item and the next collection.
                    riskItem.FromXml((XmlElement)riskItemXml, imageTarget, ref riskSourceIndex);
                }
            }


            #region Properties

            /// <summary>
            /// Getter only; callers change the collection in place rather than replacing it.
            /// </summary>
            public ObservableCollection<PartRequirement> PartRequirements
            {
                get { return this.partRequirements; }
            }


            /// <summary>
            /// Getter only, like PartRequirements; FromXml clears and refills the same instance.
            /// </summary>
            public ObservableCollection<SignatureInfo> Signatures
            {
                get { return this.signatures; }
            }


            /// <summary>
            /// Get-only. It returns an object created at field initialisation, which FromXml fills
            /// through DocumentReference.FromXml instead of replacing it.
            /// </summary>
            public DocumentReference DocumentReference
            {
                get { return this.documentReference; }
            }

            /// <summary>
            /// Created up front, so DocumentReference never returns null before loading.
            /// </summary>
            private DocumentReference documentReference = new DocumentReference();


            /// <summary>
            /// Get-only. FromXml fills the existing object only when the XML has a controlReport
            /// element; otherwise it keeps its initial state.
            /// </summary>
            public ControlReport ControlReport
            {
                get { return this.controlReport; }
            }

            private ControlReport controlReport = new ControlReport();


            /// <summary>
            /// Get-only. FromXml fills the existing object only when a liftingEquipmentTestReport
            /// element exists, and passes imageTarget so that report's images land in the same
            /// dictionary.
            /// </summary>
            public LiftingEquipmentTestReport LiftingEquipmentTestReport
            {
                get { return this.liftingEquipmentTestReport; }
            }

            private LiftingEquipmentTestReport liftingEquipmentTestReport = new LiftingEquipmentTestReport();


            #region Logo Image

            /// <summary>
            /// Read-only from outside. FromXml assigns the backing field directly when the
            /// logoImage element starts with CDATA, so no notification comes from this getter's
            /// side.
            /// </summary>
            public Seldavio.Document.Model.SeldavioDocument.IImageView LogoImage
            {
                get { return logoImage; }
            }

            /// <summary>
            /// Starts as an ImageView whose DataId is ImmutableDataId.Empty, and stays that way
            /// when the file holds no logo CDATA.
            /// </summary>
            private Seldavio.Document.Model.SeldavioDocument.IImageView logoImage = new Seldavio.Document.Model.SeldavioDocument.ImageView() { DataId = Seldavio.Data.Contract.ImmutableDataId.Empty };

            #endregion
            #region Debug String

            /// <summary>
            /// Setters in this class follow one pattern: compare with the current value and raise
            /// PropertyChanged with the property's name only on a real change. Strings compare by
            /// value, so loading an equal string from XML raises nothing.
            /// </summary>
            public string DebugString
            {
                get { return debugString; }
                set { if (debugString != value) { debugString = value; this.NotifyPropertyChanged("DebugString"); } }
            }

            /// <summary>
            /// Starts as "debug"; FromXml does not read it from XML.
            /// </summary>
            private string debugString = "debug";

            #endregion
            #region Machine Type

            /// <summary>
            /// FromXml requires a machineType element; if it is missing, InnerText on the null node
            /// throws before any later field is read.
            /// </summary>
            public string MachineType
            {
                get { return machineType; }
                set { if (machineType != value) { machineType = value; this.NotifyPropertyChanged("MachineType"); } }
            }

            /// <summary>
            /// Empty rather than null, so consumers can read it before any load.
            /// </summary>
            private string machineType = "";


            #endregion
            #region Machine No

            /// <summary>
            /// Loaded from the required machineNo element through this notifying setter.
            /// </summary>
            public string MachineNo
            {
                get { return machineNo; }
                set { if (machineNo != value) { machineNo = value; this.NotifyPropertyChanged("MachineNo"); } }
            }

            private string machineNo = "";


            #endregion
            #region Delimitations

            /// <summary>
            /// Loaded from the required delimitations element; the XML text is taken as is, with no
            /// splitting or trimming here.
            /// </summary>
            public string Delimitations
            {
                get { return delimitations; }
                set { if (delimitations != value) { delimitations = value; this.NotifyPropertyChanged("Delimitations"); } }
            }

            private string delimitations = "";


            #endregion
            #region Document Id

            /// <summary>
            /// Loaded from the required documentId element.
            /// </summary>
            public string DocumentId
            {
                get { return documentId; }
                set { if (documentId != value) { documentId = value; this.NotifyPropertyChanged("DocumentId"); } }
            }

            private string documentId = "";


            #endregion
            #region Issuer

            public string Issuer
            {
                get { return issuer; }
                set { if (issuer != value) { issuer = value; this.NotifyPropertyChanged("Issuer"); } }
            }

            private string issuer = "";


            #endregion
            #region Participants

            public string Participants
            {
                get { return participants; }
                set { if (participants != value) { participants = value; this.NotifyPropertyChanged("Participants"); } }
            }

            private string participants = "";


            #endregion
            #region Date

            /// <summary>
            /// Kept as the raw text of the required date element; no date parsing happens here, so
            /// any format in the file is kept unchanged.
            /// </summary>
            public string Date
            {
                get { return date; }
                set { if (date != value) { date = value; this.NotifyPropertyChanged("Date"); } }
            }

            private string date = "";


            #endregion
            #region Revision

            /// <summary>
            /// Loaded as raw text from the required revision element.
            /// </summary>
            public string Revision
            {
                get { return revision; }
                set { if (revision != value) { revision = value; this.NotifyPropertyChanged("Revision"); } }
            }

            private string revision = "";


            #endregion
            #region History

            /// <summary>
            /// Loaded as raw text from the required history element.
            /// </summary>
            public string History
            {
                get { return history; }
                set { if (history != value) { history = value; this.NotifyPropertyChanged("History"); } }
            }

            private string history = "";


            #endregion
            #region Other Information

            public string OtherInformation
            {
                get { return otherInformation; }
                set { if (otherInformation != value) { otherInformation = value; this.NotifyPropertyChanged("OtherInformation"); } }
            }

            private string otherInformation = "";


            #endregion
            #region Manufacturer Name

            /// <summary>
            /// The three manufacturer name, title and company properties each come from a required
            /// element of the same name.
            /// </summary>
            public string ManufacturerName
            {
                get { return manufacturerName; }
                set { if (manufacturerName != value) { manufacturerName = value; this.NotifyPropertyChanged("ManufacturerName"); } }
            }

            private string manufacturerName = "";


            #endregion
            #region Manufacturer Title

            public string ManufacturerTitle
            {
                get { return manufacturerTitle; }
                set { if (manufacturerTitle != value) { manufacturerTitle = value; this.NotifyPropertyChanged("ManufacturerTitle"); } }
            }

            private string manufacturerTitle = "";


            #endregion
            #region Manufacturer Company

            public string ManufacturerCompany
            {
                get { return manufacturerCompany; }
                set { if (manufacturerCompany != value) { manufacturerCompany = value; this.NotifyPropertyChanged("ManufacturerCompany"); } }
            }

            private string manufacturerCompany = "";


            #endregion
            #region Manufacturer Address

            /// <summary>
            /// Filled from the XML element named manufacturerAddress1, not manufacturerAddress.
            /// </summary>
            public string ManufacturerAddress
            {
                get { return manufacturerAddress; }
                set { if (manufacturerAddress != value) { manufacturerAddress = value; this.NotifyPropertyChanged("ManufacturerAddress"); } }
            }

            private string manufacturerAddress = "";


            #endregion
            #region Representative Company

            /// <summary>
            /// Optional in the file. When representativeCompany is absent, FromXml resets this and
            /// RepresentativeAddress to empty strings rather than keeping earlier values.
            /// </summary>
            public string RepresentativeCompany
            {
                get { return representativeCompany; }
                set { if (representativeCompany != value) { representativeCompany = value; this.NotifyPropertyChanged("RepresentativeCompany"); } }
            }

            private string representativeCompany = "";


            #endregion
            #region Representative Address

            public string RepresentativeAddress
            {
                get { return representativeAddress; }
                set { if (representativeAddress != value) { representativeAddress = value; this.NotifyPropertyChanged("RepresentativeAddress"); } }
            }

            private string representativeAddress = "";


            #endregion
            #region Manufacturer Telephone No

            /// <summary>
            /// Loaded from the required manufacturerTelephoneNo element.
            /// </summary>
            public string ManufacturerTelephoneNo
            {
                get { return manufacturerTelephoneNo; }
                set { if (manufacturerTelephoneNo != value) { manufacturerTelephoneNo = value; this.NotifyPropertyChanged("ManufacturerTelephoneNo"); } }
            }

            private string manufacturerTelephoneNo = "";


            #endregion
            #region Techdoc Responsible Name

            /// <summary>
            /// Both techdoc responsible properties come from required elements read right after the
            /// telephone number.
            /// </summary>
            public string TechdocResponsibleName
            {
                get { return techdocResponsibleName; }
                set { if (techdocResponsibleName != value) { techdocResponsibleName = value; this.NotifyPropertyChanged("TechdocResponsibleName"); } }
            }

            private string techdocResponsibleName = "";


            #endregion
            #region Techdoc Responsible Address

            public string TechdocResponsibleAddress
            {
                get { return techdocResponsibleAddress; }
                set { if (techdocResponsibleAddress != value) { techdocResponsibleAddress = value; this.NotifyPropertyChanged("TechdocResponsibleAddress"); } }
            }

            private string techdocResponsibleAddress = "";


            #endregion
            #region VerifiedDirectives

            /// <summary>
            /// This and the two standards properties below are read inside one try block in
            /// FromXml. A file without these elements leaves them at their current values.
            /// </summary>
            public string VerifiedDirectives
            {
                get { return this.verifiedDirectives; }
                set { if (this.verifiedDirectives != value) { this.verifiedDirectives = value; this.NotifyPropertyChanged("VerifiedDirectives"); } }
            }

            private string verifiedDirectives = "";

            #endregion VerifiedDirectives
            #region VerifiedHarmonizedStandards

            public string VerifiedHarmonizedStandards
            {
                get { return this.verifiedHarmonizedStandards; }
                set { if (this.verifiedHarmonizedStandards != value) { this.verifiedHarmonizedStandards = value; this.NotifyPropertyChanged("VerifiedHarmonizedStandards"); } }
            }

            private string verifiedHarmonizedStandards = "";

            #endregion VerifiedHarmonizedStandards
            #region VerifiedNonharmonizedStandardsAndSpecifications

            public string VerifiedNonharmonizedStandardsAndSpecifications
            {
                get { return this.verifiedNonharmonizedStandardsAndSpecifications; }
                set { if (this.verifiedNonharmonizedStandardsAndSpecifications != value) { this.verifiedNonharmonizedStandardsAndSpecifications = value; this.NotifyPropertyChanged("VerifiedNonharmonizedStandardsAndSpecifications"); } }
            }

            private string verifiedNonharmonizedStandardsAndSpecifications = "";

            #endregion VerifiedNonharmonizedStandardsAndSpecifications
            #region RiskAssessmentOptions

            /// <summary>
            /// Get-only. FromXml loads the existing options object in place, and
            /// SelectedRiskItemTypeIdsJson reads its flags on each access.
            /// </summary>
            public RiskAssessmentOptions RiskAssessmentOptions
            {
                get { return this.riskAssessmentOptions; }
            }

            RiskAssessmentOptions riskAssessmentOptions = new RiskAssessmentOptions();

            #endregion RiskAssessmentOptions
            #region GenerateDeclaration2B

            /// <summary>
            /// FromXml writes the backing field directly, not through this setter, so loading
            /// raises no PropertyChanged for it.
            /// </summary>
            public bool GenerateDeclaration2B
            {
                get { return this.generateDeclaration2B; }
                set { if (this.generateDeclaration2B != value) { this.generateDeclaration2B = value; this.NotifyPropertyChanged("GenerateDeclaration2B"); } }
            }

            /// <summary>
            /// Starts true. That value stays when the file has no declarationsAndReports section.
            /// </summary>
            bool generateDeclaration2B = true;


            #endregion
            #region GenerateDeclaration2A

            /// <summary>
            /// Like GenerateDeclaration2B, FromXml sets the field behind it directly, bypassing
            /// notification.
            /// </summary>
            public bool GenerateDeclaration2A
            {
                get { return this.generateDeclaration2A; }
                set { if (this.generateDeclaration2A != value) { this.generateDeclaration2A = value; this.NotifyPropertyChanged("GenerateDeclaration2A"); } }
            }

            /// <summary>
            /// Default true, kept when declarationsAndReports is missing.
            /// </summary>
            bool generateDeclaration2A = true;


            #endregion
            #region GenerateCESign

            /// <summary>
            /// Unlike the two declaration flags, FromXml goes through this setter, so loading can
            /// raise PropertyChanged for it.
            /// </summary>
            public bool GenerateCESign
            {
                get { return this.generateCESign; }
                set { if (this.generateCESign != value) { this.generateCESign = value; this.NotifyPropertyChanged("GenerateCESign"); } }
            }

            /// <summary>
            /// Default true, kept when declarationsAndReports is missing.
            /// </summary>
            bool generateCESign = true;


            #endregion
            #region PhaseManufacturing

            /// <summary>
            /// The nine phase flags start true, but FromXml overwrites all of them from the
            /// consideredLifePhases element, which must exist with every child present.
            /// </summary>
            public bool PhaseManufacturing
            {
                get { return this.phaseManufacturing; }
                set { if (this.phaseManufacturing != value) { this.phaseManufacturing = value; this.NotifyPropertyChanged("PhaseManufacturing"); } }
            }

            /// <summary>
            /// True default; it matters only for an instance that is never loaded.
            /// </summary>
            bool phaseManufacturing = true;


            #endregion
            #region PhaseTransportAssemblyInstallation

            public bool PhaseTransportAssemblyInstallation
            {
                get { return this.phaseTransportAssemblyInstallation; }
                set { if (this.phaseTransportAssemblyInstallation != value) { this.phaseTransportAssemblyInstallation = value; this.NotifyPropertyChanged("PhaseTransportAssemblyInstallation"); } }
            }

            bool phaseTransportAssemblyInstallation = true;


            #endregion
            #region PhaseCommissioning

            public bool PhaseCommissioning
            {
                get { return this.phaseCommissioning; }
                set { if (this.phaseCommissioning != value) { this.phaseCommissioning = value; this.NotifyPropertyChanged("PhaseCommissioning"); } }
            }

            bool phaseCommissioning = true;


            #endregion
            #region PhaseSettingProgrammingTesting

            public bool PhaseSettingProgrammingTesting
            {
                get { return this.phaseSettingProgrammingTesting; }
                set { if (this.phaseSettingProgrammingTesting != value) { this.phaseSettingProgrammingTesting = value; this.NotifyPropertyChanged("PhaseSettingProgrammingTesting"); } }
            }

            bool phaseSettingProgrammingTesting = true;


            #endregion
            #region PhaseUseAndOperation

            public bool PhaseUseAndOperation
            {
                get { return this.phaseUseAndOperation; }
                set { if (this.phaseUseAndOperation != value) { this.phaseUseAndOperation = value; this.NotifyPropertyChanged("PhaseUseAndOperation"); } }
            }

            bool phaseUseAndOperation = true;


            #endregion
            #region PhaseCleaning

            public bool PhaseCleaning
            {
                get { return this.phaseCleaning; }
                set { if (this.phaseCleaning != value) { this.phaseCleaning = value; this.NotifyPropertyChanged("PhaseCleaning"); } }
            }

            bool phaseCleaning = true;


            #endregion
            #region PhaseFaultFinding

            /// <summary>
            /// Read from the faultFinding child of consideredLifePhases with the exact "true"
            /// match.
            /// </summary>
            public bool PhaseFaultFinding
            {
                get { return this.phaseFaultFinding; }
                set { if (this.phaseFaultFinding != value) { this.phaseFaultFinding = value; this.NotifyPropertyChanged("PhaseFaultFinding"); } }
            }

            bool phaseFaultFinding = true;


            #endregion
            #region PhaseMaintenance

            public bool PhaseMaintenance
            {
                get { return this.phaseMaintenance; }
                set { if (this.phaseMaintenance != value) { this.phaseMaintenance = value; this.NotifyPropertyChanged("PhaseMaintenance"); } }
            }

            bool phaseMaintenance = true;


            #endregion
            #region PhaseDecommissioning

            public bool PhaseDecommissioning
            {
                get { return this.phaseDecommissioning; }
                set { if (this.phaseDecommissioning != value) { this.phaseDecommissioning = value; this.NotifyPropertyChanged("PhaseDecommissioning"); } }
            }

            bool phaseDecommissioning = true;


            #endregion
            #region Declaration2ACertifyingBody

            /// <summary>
            /// Set only when a declaration2A element exists. Otherwise it keeps its current value,
            /// an empty string on a fresh instance.
            /// </summary>
            public string Declaration2ACertifyingBody
            {
                get { return this.declaration2ACertifyingBody; }
                set { if (this.declaration2ACertifyingBody != value) { this.declaration2ACertifyingBody = value; this.NotifyPropertyChanged("Declaration2ACertifyingBody"); } }
            }

            string declaration2ACertifyingBody = "";


            #endregion
            #region Declaration2APlaceDate

            /// <summary>
            /// Read from placeDate under declaration2A. The text is stored as is, with no split
            /// into place and date.
            /// </summary>
            public string Declaration2APlaceDate
            {
                get { return this.declaration2APlaceDate; }
                set { if (this.declaration2APlaceDate != value) { this.declaration2APlaceDate = value; this.NotifyPropertyChanged("Declaration2APlaceDate"); } }
            }

            string declaration2APlaceDate = "";


            #endregion
            #region Declaration2BPlaceDate

            /// <summary>
            /// Read from placeDate under declaration2B. That child is required once declaration2B
            /// exists.
            /// </summary>
            public string Declaration2BPlaceDate
            {
                get { return this.declaration2BPlaceDate; }
                set { if (this.declaration2BPlaceDate != value) { this.declaration2BPlaceDate = value; this.NotifyPropertyChanged("Declaration2BPlaceDate"); } }
            }

            string declaration2BPlaceDate = "";


            #endregion
            #region Declaration2BAppropriateParts

            /// <summary>
            /// Read from appropriateParts under declaration2B inside a try block. A file without
            /// that child keeps the current value.
            /// </summary>
            public string Declaration2BAppropriateParts
            {
                get { return this.declaration2BAppropriateParts; }
                set { if (this.declaration2BAppropriateParts != value) { this.declaration2BAppropriateParts = value; this.NotifyPropertyChanged("Declaration2BAppropriateParts"); } }
            }

            string declaration2BAppropriateParts = "";


            #endregion
            #region CESignManufactureYear

            /// <summary>
            /// This and the two column properties are set only when a CESign element exists. Each
            /// of its three children is then required.
            /// </summary>
            public string CESignManufactureYear
            {
                get { return this.ceSignManufactureYear; }
                set { if (this.ceSignManufactureYear != value) { this.ceSignManufactureYear = value; this.NotifyPropertyChanged("CESignManufactureYear"); } }
            }

            string ceSignManufactureYear = "";


            #endregion
            #region CESignColumn1

            public string CESignColumn1
            {
                get { return this.ceSignColumn1; }
                set { if (this.ceSignColumn1 != value) { this.ceSignColumn1 = value; this.NotifyPropertyChanged("CESignColumn1"); } }
            }

            string ceSignColumn1 = "";


            #endregion
            #region CESignColumn2

            public string CESignColumn2
            {
                get { return this.ceSignColumn2; }
                set { if (this.ceSignColumn2 != value) { this.ceSignColumn2 = value; this.NotifyPropertyChanged("CESignColumn2"); } }
            }

            string ceSignColumn2 = "";


            #endregion
            #region DisplayOnCESign

            /// <summary>
            /// Default true. FromXml overwrites it only when the logo element starts with CDATA,
            /// and then the displayOnCESign attribute must be present.
            /// </summary>
            public bool DisplayOnCESign
            {
                get { return this.displayOnCESign; }
                set { if (this.displayOnCESign != value) { this.displayOnCESign = value; this.NotifyPropertyChanged("DisplayOnCESign"); } }
            }

            bool displayOnCESign = true;
            #endregion
            #region DisplayOnDeclaration2AB

            /// <summary>
            /// Same rule as DisplayOnCESign, using the displayOnDeclaration2AB attribute of the
            /// logo element.
            /// </summary>
            public bool DisplayOnDeclaration2AB
            {
                get { return this.displayOnDeclaration2AB; }
                set { if (this.displayOnDeclaration2AB != value) { this.displayOnDeclaration2AB = value; this.NotifyPropertyChanged("DisplayOnDeclaration2AB"); } }
            }

            bool displayOnDeclaration2AB = true;
            #endregion

            /// <summary>
            /// Returns the document's own collection field for the type, not a copy, so adding to
            /// the result changes the document. Matching uses RiskItemTypeId's == operator against
            /// the twelve DefaultRiskItemTypes values in turn. Example: passing
            /// DefaultRiskItemTypes.USE_OF_WE_DIR_1 returns RiskItemsWE_DIR_1. Any other id reaches
            /// the final throw, whose message has the type's string form appended.
            /// </summary>
            public ObservableCollection<RiskItem> GetRiskItemsOfType(RiskItemTypeId type)
            {
                if (type == DefaultRiskItemTypes.MD1) {
                    return this.RiskItemsMD1;
                }

                if (type == DefaultRiskItemTypes.MD2) {
                    return this.RiskItemsMD2;
                }

                if (type == DefaultRiskItemTypes.MD3) {
                    return this.RiskItemsMD3;
                }

                if (type == DefaultRiskItemTypes.MD4) {
                    return this.RiskItemsMD4;
                }

                if (type == DefaultRiskItemTypes.MD5) {
                    return this.RiskItemsMD5;
                }

                if (type == DefaultRiskItemTypes.MD6) {
                    return this.RiskItemsMD6;
                }

                if (type == DefaultRiskItemTypes.USE_OF_WE_AFS_IA) {
                    return this.RiskItemsWE_AFS_IA;
                }

                if (type == DefaultRiskItemTypes.USE_OF_WE_AFS_A) {
                    return this.RiskItemsWE_AFS_A;
                }

                if (type == DefaultRiskItemTypes.USE_OF_WE_AFS_B) {
                    return this.RiskItemsWE_AFS_B;
                }

                if (type == DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES) {
                    return this.RiskItemsWE_DIR_Articles;
                }

                if (type == DefaultRiskItemTypes.USE_OF_WE_DIR_1) {
                    return this.RiskItemsWE_DIR_1;
                }

                if (type == DefaultRiskItemTypes.USE_OF_WE_DIR_2) {
                    return this.RiskItemsWE_DIR_2;
                }

                // A plain Exception rather than a specific type, so callers can only catch it
                // generally.
                throw new Exception("Unknown risk item type: " + type);
            }


            #region RiskItemCollection property

            /// <summary>
            /// These twelve are public mutable fields, not properties. FromXml clears and refills
            /// each existing instance through XmlToRiskItemCollection, so references taken earlier,
            /// for example from GetRiskItemsOfType, stay valid after loading.
            /// </summary>
            public ObservableCollection<RiskItem> RiskItemsMD1 = new ObservableCollection<RiskItem>();

            public ObservableCollection<RiskItem> RiskItemsMD2 = new ObservableCollection<RiskItem>();

            public ObservableCollection<RiskItem> RiskItemsMD3 = new ObservableCollection<RiskItem>();

            public ObservableCollection<RiskItem> RiskItemsMD4 = new ObservableCollection<RiskItem>();

            public ObservableCollection<RiskItem> RiskItemsMD5 = new ObservableCollection<RiskItem>();

            public ObservableCollection<RiskItem> RiskItemsMD6 = new ObservableCollection<RiskItem>();

            /// <summary>
            /// FromXml fills this from riskItemsWE_AFS_IA before the AFS_A and AFS_B collections,
            /// which affects the shared riskSourceIndex order.
            /// </summary>
            public ObservableCollection<RiskItem> RiskItemsWE_AFS_IA = new ObservableCollection<RiskItem>();

            public ObservableCollection<RiskItem> RiskItemsWE_AFS_A = new ObservableCollection<RiskItem>();

            public ObservableCollection<RiskItem> RiskItemsWE_AFS_B = new ObservableCollection<RiskItem>();

            /// <summary>
            /// This and the two DIR collections below are loaded only when riskItemsWE_DIR_Articles
            /// exists. Otherwise they keep their current contents, which are empty on a fresh
            /// instance.
            /// </summary>
            public ObservableCollection<RiskItem> RiskItemsWE_DIR_Articles = new ObservableCollection<RiskItem>();

            public ObservableCollection<RiskItem> RiskItemsWE_DIR_1 = new ObservableCollection<RiskItem>();

            public ObservableCollection<RiskItem> RiskItemsWE_DIR_2 = new ObservableCollection<RiskItem>();
            #endregion


            #endregion
            #region XmlToDocument

            /// <summary>
            /// Loads this instance from a legacy root element in a fixed order, writing into
            /// existing fields, collections and sub-objects. Required elements are read directly: a
            /// missing one makes SelectSingleNode return null and the following InnerText throws
            /// NullReferenceException. Optional elements are guarded by null checks and leave
            /// current values when absent. A few reads sit in try blocks that swallow any failure.
            /// A throw partway through leaves the instance partly loaded. Images met along the way
            /// are added to imageTarget.
            /// </summary>
            public void
            FromXml(
                XmlElement xml,
                IDictionary<Seldavio.Data.Contract.ImmutableDataId, byte[]> imageTarget
            )
            {
                // GetAttribute returns an empty string for a missing attribute, so the
                // empty-string test is what catches files without formatVersion.
                var formatVersion = xml.GetAttribute("formatVersion");
                if (formatVersion == null || formatVersion == "") {
                    formatVersion = "0.0.0.0";
                }

                // The versions are compared as numbers through
                // DocumentVersionMigrator.VersionToNum, not as text. A newer file is rejected
                // before any property is touched, so the instance keeps its previous contents.
                if (
                    DocumentVersionMigrator.VersionToNum(formatVersion) >
                    DocumentVersionMigrator.VersionToNum(LATEST_FORMAT_VERSION)
                ) {
                    // The exception carries a fixed message meant for the user, not a technical
                    // description.
                    throw new Exception("Det här dokumentet har skapats med en nyare version av Seldavio. Du behöver uppdatera din Seldavio-installation för att kunna öppna den.¤");
                }

                this.isOlderFormatVersion = (formatVersion != LATEST_FORMAT_VERSION);

                                                           // From here to the techdoc fields, every element is
                                                           // required except the representative pair. The
                                                           // values go through the notifying setters, so bound
                                                           // views see changes as each one loads.
                                                           this.MachineType = xml.SelectSingleNode("machineType").InnerText;
                                                           this.MachineNo = xml.SelectSingleNode("machineNo").InnerText;
                                                           this.Delimitations = xml.SelectSingleNode("delimitations").InnerText;
                                                           this.DocumentId = xml.SelectSingleNode("documentId").InnerText;
                                                           this.Issuer = xml.SelectSingleNode("issuer").InnerText;
                                                           this.Participants = xml.SelectSingleNode("participants").InnerText;
                                                           this.Date = xml.SelectSingleNode("date").InnerText;
                                                           this.Revision = xml.SelectSingleNode("revision").InnerText;
                                                           this.History = xml.SelectSingleNode("history").InnerText;
                                                           this.OtherInformation = xml.SelectSingleNode("otherInformation").InnerText;

                                                           this.ManufacturerName = xml.SelectSingleNode("manufacturerName").InnerText;
                                                           this.ManufacturerTitle = xml.SelectSingleNode("manufacturerTitle").InnerText;
                                                           this.ManufacturerCompany = xml.SelectSingleNode("manufacturerCompany").InnerText;

                                                           // The element name carries a trailing 1 while the
                                                           // property does not; both must stay as they are for
                                                           // old files to load.
                                                           this.ManufacturerAddress = xml.SelectSingleNode("manufacturerAddress1").InnerText;
                                                           // Only representativeCompany is tested. When it is
                                                           // present, representativeAddress must be present too
                                                           // or InnerText throws. When it is absent, both are
                                                           // reset to empty, which clears values from an
                                                           // earlier load.
                                                           if (xml.SelectSingleNode("representativeCompany") != null) {
                                                               this.RepresentativeCompany = xml.SelectSingleNode("representativeCompany").InnerText;
                                                               this.RepresentativeAddress = xml.SelectSingleNode("representativeAddress").InnerText;
                                                           } else {
                                                               this.RepresentativeCompany = "";
                                                               this.RepresentativeAddress = "";
                                                           }

                                                           this.ManufacturerTelephoneNo = xml.SelectSingleNode("manufacturerTelephoneNo").InnerText;

                                                           this.TechdocResponsibleName = xml.SelectSingleNode("techdocResponsibleName").InnerText;
                                                           this.TechdocResponsibleAddress = xml.SelectSingleNode("techdocResponsibleAddress").InnerText;

                                                           // The three reads run in order inside one try, and
                                                           // the catch swallows any exception. Example: a file
                                                           // with verifiedDirectives but no
                                                           // verifiedHarmonizedStandards updates
                                                           // VerifiedDirectives, then stops, leaving the other
                                                           // two unchanged.
                                                           try {
                                                               this.VerifiedDirectives = xml.SelectSingleNode("verifiedDirectives").InnerText;
                                                               this.VerifiedHarmonizedStandards = xml.SelectSingleNode("verifiedHarmonizedStandards").InnerText;
                                                               this.VerifiedNonharmonizedStandardsAndSpecifications = xml.SelectSingleNode("verifiedNonharmonizedStandardsAndSpecifications").InnerText;
                                                           } catch (Exception ex) {
                                                               //ignore, data not saved in xml
                                                           }



                                                           // Bitmaps

                                                           this.LogoImages.Clear();
                                                           // Only a CDATA section as the very first child of
                                                           // logoImage is read. If the first child is
                                                           // whitespace text or any other node, the logo image
                                                           // and both display flags keep their current values.
                                                           var logoImageXml = (XmlElement)xml.SelectSingleNode("logoImage");
                                                           if (logoImageXml != null) {
                                                               var c = logoImageXml.FirstChild as XmlCDataSection;
                                                               if (c != null) {
                                                                   if (c != null) {
                                                                       this.logoImage = XmlToBitmap(c, imageTarget);
                                                                   }
                                                                   // Once CDATA is found, both display attributes must
                                                                   // exist; Attributes[name] returns null for a missing
                                                                   // one, and reading Value then throws. The text is
                                                                   // compared exactly to "true", the same rule as
                                                                   // stringToBool.
                                                                   this.DisplayOnCESign = (logoImageXml.Attributes["displayOnCESign"].Value == "true");
                                                                   this.DisplayOnDeclaration2AB = (logoImageXml.Attributes["displayOnDeclaration2AB"].Value == "true");
                                                               }
                                                           }

                                                           // Optional. When layoutImages is present,
                                                           // RiskSource.XmlToImages reads it into LayoutImages,
                                                           // passing the same imageTarget so layout bytes join
                                                           // the logo bytes.
                                                           var layoutImagesXml = xml.SelectSingleNode("layoutImages");
                                                           if (layoutImagesXml != null) {
                                                               RiskSource.XmlToImages(layoutImagesXml, this.LayoutImages, imageTarget);
                                                           }

                                                           // Meta
                                                           if (xml.SelectSingleNode("LicenseeCompany") != null) {
                                                               // Overwritten only when the element exists, so a
                                                               // file without it keeps the empty default from the
                                                               // constructor.
                                                               this.LicenseeCompany = xml.SelectSingleNode("LicenseeCompany").InnerText;
                                                           }
                                                           // Optional. Without meta, IsLocked, IsProtected and
                                                           // QuestionsVersion keep their current values, so a
                                                           // fresh instance keeps the constructor's default
                                                           // questions version.
                                                           var metaXml = (System.Xml.XmlElement)xml.SelectSingleNode("meta");
                                                           if (metaXml != null) {
                                                               // Inside meta, isLocked and isProtected are required
                                                               // and parsed with the exact "true" match.
                                                               this.IsLocked = stringToBool(metaXml.SelectSingleNode("isLocked").InnerText);
                                                               this.IsProtected = stringToBool(metaXml.SelectSingleNode("isProtected").InnerText);

                                                               // A meta without questionsVersion gets a fixed
                                                               // version string different from the constructor
                                                               // default, rather than keeping that default.
                                                               var questionsVersionXml = metaXml.SelectSingleNode("questionsVersion");
                                                               if (questionsVersionXml == null) {
                                                                   QuestionsVersion = "2011-08-19";
                                                               } else {
                                                                   QuestionsVersion = questionsVersionXml.InnerText;
                                                               }
                                                           }

                                                           // Life Phases
                                                           var consideredLifePhasesXml = (System.Xml.XmlElement)xml.SelectSingleNode("consideredLifePhases");
                                                           // The consideredLifePhases section and all nine
                                                           // children are required. A missing section makes
                                                           // this first read throw, before any phase flag
                                                           // changes.
                                                           this.PhaseManufacturing = stringToBool(consideredLifePhasesXml.SelectSingleNode("manufacturing").InnerText);
                                                           this.PhaseTransportAssemblyInstallation = stringToBool(consideredLifePhasesXml.SelectSingleNode("transportAssemblyInstallation").InnerText);
                                                           this.PhaseCommissioning = stringToBool(consideredLifePhasesXml.SelectSingleNode("commissioning").InnerText);
                                                           this.PhaseSettingProgrammingTesting = stringToBool(consideredLifePhasesXml.SelectSingleNode("settingProgrammingTesting").InnerText);
                                                           this.PhaseUseAndOperation = stringToBool(consideredLifePhasesXml.SelectSingleNode("useAndOperation").InnerText);
                                                           this.PhaseCleaning = stringToBool(consideredLifePhasesXml.SelectSingleNode("cleaning").InnerText);
                                                           this.PhaseFaultFinding = stringToBool(consideredLifePhasesXml.SelectSingleNode("faultFinding").InnerText);
                                                           this.PhaseMaintenance = stringToBool(consideredLifePhasesXml.SelectSingleNode("maintenance").InnerText);
                                                           this.PhaseDecommissioning = stringToBool(consideredLifePhasesXml.SelectSingleNode("decommissioning").InnerText);

                                                           // Risk Assessment Options
                                                           this.RiskAssessmentOptions.FromXml((System.Xml.XmlElement)xml.SelectSingleNode("riskAssessmentOptions"));

                                                           // Declarations and Reports
                                                           var declarationsAndReportsXml = (System.Xml.XmlElement)xml.SelectSingleNode("declarationsAndReports");
                                                           // Optional. When absent, the two declaration flags,
                                                           // GenerateCESign, GenerateControlReport and
                                                           // GenerateLiftingEquipmentTestReport keep their
                                                           // current values, true on a fresh instance for the
                                                           // first three.
                                                           if (declarationsAndReportsXml != null) {
                                                               // These two lines assign backing fields, so unlike
                                                               // GenerateCESign just below they raise no
                                                               // PropertyChanged when loaded.
                                                               this.generateDeclaration2B = stringToBool(declarationsAndReportsXml.SelectSingleNode("generateDeclaration2B").InnerText);
                                                               this.generateDeclaration2A = stringToBool(declarationsAndReportsXml.SelectSingleNode("generateDeclaration2A").InnerText);
                                                               this.GenerateCESign = stringToBool(declarationsAndReportsXml.SelectSingleNode("generateCESign").InnerText);

                                                               // Required whenever declarationsAndReports exists.
                                                               this.GenerateControlReport = stringToBool(declarationsAndReportsXml.SelectSingleNode("generateControlReport").InnerText);

                                                               // Optional within the section. When the child is
                                                               // missing, GenerateLiftingEquipmentTestReport keeps
                                                               // its current value.
                                                               if (declarationsAndReportsXml.SelectSingleNode("generateLiftingEquipmentTestReport") != null) {
                                                                   this.GenerateLiftingEquipmentTestReport = stringToBool(declarationsAndReportsXml.SelectSingleNode("generateLiftingEquipmentTestReport").InnerText);
                                                               }
                                                           }

                                                           // Part Requirements
                                                           this.PartRequirements.Clear();
                                                           // partRequirements is required, and every child must
                                                           // be an XmlElement for the cast. Clearing first
                                                           // replaces the fifteen constructor placeholders, so
                                                           // three XML children give three entries.
                                                           foreach (System.Xml.XmlNode partRequirementXml in xml.SelectSingleNode("partRequirements").ChildNodes) {
                                                               // Uses the static PartRequirement.FromXml, which
                                                               // returns a new object per child rather than filling
                                                               // a placeholder.
                                                               this.PartRequirements.Add(PartRequirement.FromXml((System.Xml.XmlElement)partRequirementXml));
                                                           }

                                                           // Signatures
                                                           this.Signatures.Clear();
                                                           // signatures is required. Its children replace the
                                                           // six constructor placeholders one-for-one through
                                                           // the static SignatureInfo.FromXml.
                                                           foreach (System.Xml.XmlNode signatureXml in xml.SelectSingleNode("signatures").ChildNodes) {
                                                               this.Signatures.Add(SignatureInfo.FromXml((System.Xml.XmlElement)signatureXml));
                                                           }

                                                           // Document Reference
                                                           this.DocumentReference.FromXml((System.Xml.XmlElement)xml.SelectSingleNode("documentReference"));

                                                           // Risk Items
                                                           var riskSourceIndex = 1;
                                                           // The order of these calls fixes how riskSourceIndex
                                                           // advances: it starts at 1 and flows through MD1 to
                                                           // MD6, then AFS_IA, AFS_A, AFS_B and finally the DIR
                                                           // group. Each of these first nine sections must
                                                           // exist, or XmlToRiskItemCollection throws after
                                                           // clearing its target.
                                                           XmlToRiskItemCollection((System.Xml.XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsMD1"), this.RiskItemsMD1, DefaultRiskItemTypes.MD1.ItemId, imageTarget, ref riskSourceIndex);
                                                           XmlToRiskItemCollection((System.Xml.XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsMD2"), this.RiskItemsMD2, DefaultRiskItemTypes.MD2.ItemId, imageTarget, ref riskSourceIndex);
                                                           XmlToRiskItemCollection((System.Xml.XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsMD3"), this.RiskItemsMD3, DefaultRiskItemTypes.MD3.ItemId, imageTarget, ref riskSourceIndex);
                                                           XmlToRiskItemCollection((System.Xml.XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsMD4"), this.RiskItemsMD4, DefaultRiskItemTypes.MD4.ItemId, imageTarget, ref riskSourceIndex);
                                                           XmlToRiskItemCollection((System.Xml.XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsMD5"), this.RiskItemsMD5, DefaultRiskItemTypes.MD5.ItemId, imageTarget, ref riskSourceIndex);
                                                           XmlToRiskItemCollection((System.Xml.XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsMD6"), this.RiskItemsMD6, DefaultRiskItemTypes.MD6.ItemId, imageTarget, ref riskSourceIndex);
                                                           XmlToRiskItemCollection((System.Xml.XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsWE_AFS_IA"), this.RiskItemsWE_AFS_IA, DefaultRiskItemTypes.USE_OF_WE_AFS_IA.ItemId, imageTarget, ref riskSourceIndex);
                                                           XmlToRiskItemCollection((System.Xml.XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsWE_AFS_A"), this.RiskItemsWE_AFS_A, DefaultRiskItemTypes.USE_OF_WE_AFS_A.ItemId, imageTarget, ref riskSourceIndex);
                                                           XmlToRiskItemCollection((System.Xml.XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsWE_AFS_B"), this.RiskItemsWE_AFS_B, DefaultRiskItemTypes.USE_OF_WE_AFS_B.ItemId, imageTarget, ref riskSourceIndex);

                                                           // Only the presence of riskItemsWE_DIR_Articles
                                                           // gates all three DIR collections. DIR_1 and DIR_2
                                                           // must exist whenever it does.
                                                           if (xml.SelectSingleNode("riskAssessments/riskItemsWE_DIR_Articles") != null) {
                                                               XmlToRiskItemCollection((XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsWE_DIR_Articles"), this.RiskItemsWE_DIR_Articles, DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES.ItemId, imageTarget, ref riskSourceIndex);
                                                               XmlToRiskItemCollection((XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsWE_DIR_1"), this.RiskItemsWE_DIR_1, DefaultRiskItemTypes.USE_OF_WE_DIR_1.ItemId, imageTarget, ref riskSourceIndex);
                                                               XmlToRiskItemCollection((XmlElement)xml.SelectSingleNode("riskAssessments/riskItemsWE_DIR_2"), this.RiskItemsWE_DIR_2, DefaultRiskItemTypes.USE_OF_WE_DIR_2.ItemId, imageTarget, ref riskSourceIndex);
                                                           }                        

                                                           // Measures Sort
                                                           var measuresSortOrderXml = (System.Xml.XmlElement)xml.SelectSingleNode("measuresSortOrder");
                                                           // Optional, and matched as case-sensitive exact
                                                           // text. Any other value leaves MeasuresSortOrder
                                                           // unchanged; for example "ByRiskSource" matches
                                                           // nothing while "byRiskSource" selects ByRiskSource.
                                                           if (measuresSortOrderXml != null) {
                                                               if (measuresSortOrderXml.InnerText == "byRiskItemNumber") {
                                                                   this.MeasuresSortOrder = Seldavio.Document.Model.SeldavioDocument.MeasuresSortOrderType.ByRiskItemNumber;
                                                               } else if (measuresSortOrderXml.InnerText == "byMeasureType") {
                                                                   this.MeasuresSortOrder = Seldavio.Document.Model.SeldavioDocument.MeasuresSortOrderType.ByMeasureType;
                                                               } else if (measuresSortOrderXml.InnerText == "byRiskSource") {
                                                                   this.MeasuresSortOrder = Seldavio.Document.Model.SeldavioDocument.MeasuresSortOrderType.ByRiskSource;
                                                               } else if (measuresSortOrderXml.InnerText == "byResponsible") {
                                                                   this.MeasuresSortOrder = Seldavio.Document.Model.SeldavioDocument.MeasuresSortOrderType.ByResponsible;
                                                               } else if (measuresSortOrderXml.InnerText == "byDecidedDate") {
                                                                   this.MeasuresSortOrder = Seldavio.Document.Model.SeldavioDocument.MeasuresSortOrderType.ByDecidedDate;
                                                               }
                                                           }

                                                           // Declarations

                                                           var declaration2AXml = (System.Xml.XmlElement)xml.SelectSingleNode("declaration2A");
                                                           // Optional section. When present, both
                                                           // certifyingBody and placeDate are required.
                                                           if (declaration2AXml != null) {
                                                               this.Declaration2ACertifyingBody = declaration2AXml.SelectSingleNode("certifyingBody").InnerText;
                                                               this.Declaration2APlaceDate = declaration2AXml.SelectSingleNode("placeDate").InnerText;
                                                           }

                                                           var declaration2BXml = (System.Xml.XmlElement)xml.SelectSingleNode("declaration2B");
                                                           // Optional section. placeDate is required once the
                                                           // section exists, while appropriateParts is read in
                                                           // a try block so its absence keeps the current
                                                           // value.
                                                           if (declaration2BXml != null) {
                                                               this.Declaration2BPlaceDate = declaration2BXml.SelectSingleNode("placeDate").InnerText;
                                                               try {
                                                                   this.Declaration2BAppropriateParts = declaration2BXml.SelectSingleNode("appropriateParts").InnerText;
                                                               } catch (Exception ex) {
                                                                   // Ignore if only in later ver
                                                               }
                                                           }

                                                           // Control Report
                                                           var controlReportXml = (System.Xml.XmlElement)xml.SelectSingleNode("controlReport");
                                                           // Optional. ControlReport.FromXml fills the existing
                                                           // object in place.
                                                           if (controlReportXml != null) {
                                                               this.ControlReport.FromXml(controlReportXml);
                                                           }

                                                           // Lifting Equipment Test Report
                                                           var liftingEquipmentTestReportXml = (System.Xml.XmlElement)xml.SelectSingleNode("liftingEquipmentTestReport");
                                                           // Optional. imageTarget is passed on, so images
                                                           // inside the lifting equipment test report join the
                                                           // same dictionary as the logo and layout images.
                                                           if (liftingEquipmentTestReportXml != null) {
                                                               this.LiftingEquipmentTestReport.FromXml(liftingEquipmentTestReportXml, imageTarget);
                                                           }

                                                           // CE Sign
                                                           var ceSignXml = (System.Xml.XmlElement)xml.SelectSingleNode("CESign");
                                                           // Optional and read last. When present,
                                                           // manufactureYear, column1 and column2 are all
                                                           // required and go through notifying setters.
                                                           if (ceSignXml != null) {
                                                               this.CESignManufactureYear = ceSignXml.SelectSingleNode("manufactureYear").InnerText;
                                                               this.CESignColumn1 = ceSignXml.SelectSingleNode("column1").InnerText;
                                                               this.CESignColumn2 = ceSignXml.SelectSingleNode("column2").InnerText;
                                                           }
            }


            #endregion
        }
        #endregion Nested Classes
    }
}
