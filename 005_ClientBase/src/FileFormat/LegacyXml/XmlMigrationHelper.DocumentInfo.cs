/*
 * Reads and writes the legacy XML form of document references and control reports. DocumentInfo
 * holds five texts and a flag for one referenced document. DocumentReference groups 28
 * DocumentInfo entries under one documentReference element and hands each entry its own tag name.
 * ControlReport holds eleven checklist answers with their comments plus four closing texts. Every
 * ToXml builds a detached element in the caller's XmlDocument, and every FromXml looks children up
 * by name and assigns them through property setters, which call NotifyPropertyChanged only when a
 * value really changes. The static FromXml_ methods make a fresh instance and fill it.
 */
namespace Seldavio.Document.Model.FileFormat.LegacyXml
{
    using Seldavio.Document.Model.SeldavioDocument;
    using Seldavio.Services;
    using Seldavio.Toolbox;
    using System;
    using System.ComponentModel;
    using System.Xml;

    public sealed partial class XmlMigrationHelper
    {
        sealed private partial class DocumentInfo : IDocumentInfo, INotifyPropertyChanged
        {
            /// <summary>
            /// The five text fields start as empty strings, not null. A DocumentInfo that FromXml
            /// never filled still writes each text element with empty content, and a setter's first
            /// comparison is against "".
            /// </summary>
            private string type = "";
            private string personInCharge = "";
            private string signature = "";
            private string enclosureOrFilingPlace = "";
            private string designation = "";

            /// <summary>
            /// Creates an element named by tagName that is not yet attached anywhere, so the caller
            /// both picks the wrapper name and must append it. DocumentReference passes a different
            /// tag for each entry. CreateElement makes the node belong to doc, so it can only be
            /// inserted into that same document. Children are written in a fixed order: type,
            /// personInCharge, signature, enclosureOrFilingPlace, designation, toCustomer.
            /// </summary>
            public XmlElement ToXml(XmlDocument doc, string tagName)
            {
                XmlElement documentInfo = doc.CreateElement(tagName);

                XmlElement e = doc.CreateElement("type");
                e.InnerText = Type;
                // userEntered is written as the constant "false" whatever Type holds. FromXml
                // never reads this attribute, so it does not survive a round trip into the object.
                e.SetAttribute("userEntered", "false");
                documentInfo.AppendChild(e);

                e = doc.CreateElement("personInCharge");
                e.InnerText = PersonInCharge;
                documentInfo.AppendChild(e);

                e = doc.CreateElement("signature");
                e.InnerText = Signature;
                documentInfo.AppendChild(e);

                e = doc.CreateElement("enclosureOrFilingPlace");
                e.InnerText = EnclosureOrFilingPlace;
                documentInfo.AppendChild(e);

                e = doc.CreateElement("designation");
                e.InnerText = Designation;
                documentInfo.AppendChild(e);

                e = doc.CreateElement("toCustomer");
                // The flag is turned into text by boolToString and back by stringToBool in
                // FromXml, so the two helpers must keep agreeing on the text they use.
                e.InnerText = boolToString(ToCustomer);
                documentInfo.AppendChild(e);

                return documentInfo;
            }

            /// <summary>
            /// Overwrites all six values of this instance from child elements of xml, matched by
            /// name, so their order in the input does not matter. Every child is required:
            /// SelectSingleNode returns null for a missing name and reading InnerText then throws
            /// NullReferenceException, leaving the properties assigned before it already changed.
            /// InnerText joins all descendant text, so nested markup inside a child is flattened
            /// into plain text.
            /// </summary>
            public void FromXml(XmlElement xml)
            {
                // Assigning through the setters means only values that differ from the current
                // ones are notified. Reading the same element twice into one instance reports
                // changes the first time only.
                Type = xml.SelectSingleNode("type").InnerText;
                PersonInCharge = xml.SelectSingleNode("personInCharge").InnerText;
                Signature = xml.SelectSingleNode("signature").InnerText;
                EnclosureOrFilingPlace = xml.SelectSingleNode("enclosureOrFilingPlace").InnerText;
                Designation = xml.SelectSingleNode("designation").InnerText;
                ToCustomer = stringToBool(xml.SelectSingleNode("toCustomer").InnerText);
            }

            /// <summary>
            /// Reads into a brand-new instance rather than an existing one. Since all six values
            /// are assigned, the result depends only on xml. An exception from FromXml propagates
            /// and no instance is returned.
            /// </summary>
            public static DocumentInfo FromXml_(XmlElement xml)
            {
                DocumentInfo documentInfo = new DocumentInfo();
                documentInfo.FromXml(xml);
                return documentInfo;
            }

            /// <summary>
            /// The string != operator compares content, not reference. Assigning a freshly read
            /// "Manual" when the field already holds "Manual" neither stores it nor notifies. Every
            /// property of this class follows the same change-only pattern.
            /// </summary>
            public string Type
            {
                get
                {
                    return type;
                }
                set
                {
                    if (type != value) {
                        type = value;
                        NotifyPropertyChanged("Type");
                    }
                }
            }
            public string PersonInCharge
            {
                get
                {
                    return personInCharge;
                }
                set
                {
                    if (personInCharge != value) {
                        personInCharge = value;
                        NotifyPropertyChanged("PersonInCharge");
                    }
                }
            }
            public string Signature
            {
                get
                {
                    return signature;
                }
                set
                {
                    if (signature != value) {
                        signature = value;
                        NotifyPropertyChanged("Signature");
                    }
                }
            }
            public string EnclosureOrFilingPlace
            {
                get
                {
                    return enclosureOrFilingPlace;
                }
                set
                {
                    if (enclosureOrFilingPlace != value) {
                        enclosureOrFilingPlace = value;
                        NotifyPropertyChanged("EnclosureOrFilingPlace");
                    }
                }
            }
            public string Designation
            {
                get
                {
                    return designation;
                }
                set
                {
                    if (designation != value) {
                        designation = value;
                        NotifyPropertyChanged("Designation");
                    }
                }
            }
            /// <summary>
            /// A bool compares by value. Going from false to true notifies once, and assigning true
            /// again afterwards does nothing.
            /// </summary>
            public bool ToCustomer
            {
                get
                {
                    return toCustomer;
                }
                set
                {
                    if (toCustomer != value) {
                        toCustomer = value;
                        NotifyPropertyChanged("ToCustomer");
                    }
                }
            }
        }

        /// <summary>
        /// Groups 28 DocumentInfo entries, each created once by a field initializer and exposed
        /// through a get-only property, so the set of entries and their object identities never
        /// change. FromXml updates the entries in place, and ToXml writes each as a child of a
        /// single documentReference element. Code holding a DocumentInfo taken from one of these
        /// properties sees values loaded later by FromXml, because the same object is updated.
        /// </summary>
        sealed private class DocumentReference
        {
            /// <summary>
            /// None of these properties has a setter, so an entry can't be swapped for another
            /// object. New values must go through the entry's own setters or its FromXml.
            /// </summary>
            public DocumentInfo CompleteDrawing
            {
                get
                {
                    return completeDrawing;
                }
            }
            public DocumentInfo CircuitDiagramElectrical
            {
                get
                {
                    return circuitDiagramElectrical;
                }
            }
            public DocumentInfo CircuitDiagramPneumatic
            {
                get
                {
                    return circuitDiagramPneumatic;
                }
            }
            public DocumentInfo CircuitDiagramHydraulic
            {
                get
                {
                    return circuitDiagramHydraulic;
                }
            }
            public DocumentInfo OtherDrawings
            {
                get
                {
                    return otherDrawings;
                }
            }
            public DocumentInfo TechnicalTestOrCalculation
            {
                get
                {
                    return technicalTestOrCalculation;
                }
            }
            public DocumentInfo ThirdPartyReport
            {
                get
                {
                    return thirdPartyReport;
                }
            }
            public DocumentInfo RiskAnalysis
            {
                get
                {
                    return riskAnalysis;
                }
            }
            public DocumentInfo Standards
            {
                get
                {
                    return standards;
                }
            }
            public DocumentInfo DirectionsForUse
            {
                get
                {
                    return directionsForUse;
                }
            }
            public DocumentInfo NoiseTest
            {
                get
                {
                    return noiseTest;
                }
            }
            public DocumentInfo ProductSheet
            {
                get
                {
                    return productSheet;
                }
            }
            public DocumentInfo ManufacturingSpecifications
            {
                get
                {
                    return manufacturingSpecifications;
                }
            }
            public DocumentInfo BillOfMaterial
            {
                get
                {
                    return billOfMaterial;
                }
            }
            public DocumentInfo ProcessInstructions
            {
                get
                {
                    return processInstructions;
                }
            }
            public DocumentInfo ProcessReports
            {
                get
                {
                    return processReports;
                }
            }
            public DocumentInfo MountingInstructions
            {
                get
                {
                    return mountingInstructions;
                }
            }
            public DocumentInfo TestingInstructions
            {
                get
                {
                    return testingInstructions;
                }
            }
            public DocumentInfo TestReports
            {
                get
                {
                    return testReports;
                }
            }
            public DocumentInfo ControllingInstructions
            {
                get
                {
                    return controllingInstructions;
                }
            }
            public DocumentInfo ControlReports
            {
                get
                {
                    return controlReports;
                }
            }
            public DocumentInfo EMCConstrBasicMaterial
            {
                get
                {
                    return emcConstrBasicMaterial;
                }
            }
            public DocumentInfo LVDConstrBasicMaterial
            {
                get
                {
                    return lvdConstrBasicMaterial;
                }
            }
            public DocumentInfo PEDConstrBasicMaterial
            {
                get
                {
                    return pedConstrBasicMaterial;
                }
            }
            public DocumentInfo ATEXConstrBasicMaterial
            {
                get
                {
                    return atexConstrBasicMaterial;
                }
            }
            public DocumentInfo Extra
            {
                get
                {
                    return extra;
                }
            }

            /// <summary>
            /// RiskAssessment and Responsible are treated like the others: ToXml writes them last,
            /// and FromXml reads them last as required children.
            /// </summary>
            public DocumentInfo RiskAssessment
            {
                get
                {
                    return riskAssessment;
                }
            }
            public DocumentInfo Responsible
            {
                get
                {
                    return responsible;
                }
            }



            /// <summary>
            /// Emits one child per entry, in the fixed order below, passing each entry the tag it
            /// is written under. Adding an entry needs a field, a property, a line here and a line
            /// in FromXml with exactly the same tag; otherwise its data is written but not read
            /// back, or the reverse. The returned element is not attached to doc.
            /// </summary>
            public XmlElement ToXml(XmlDocument doc)
            {
                // The wrapper tag is fixed, while each child's tag comes from the string passed
                // next to it.
                XmlElement documentReference = doc.CreateElement("documentReference");


                // Every entry is written, otherDrawings included, so output from this method
                // always contains every child FromXml requires.
                documentReference.AppendChild(completeDrawing.ToXml(doc, "completeDrawing"));
                documentReference.AppendChild(circuitDiagramElectrical.ToXml(doc, "circuitDiagramElectrical"));
                documentReference.AppendChild(circuitDiagramPneumatic.ToXml(doc, "circuitDiagramPneumatic"));
                documentReference.AppendChild(circuitDiagramHydraulic.ToXml(doc, "circuitDiagramHydraulic"));
                documentReference.AppendChild(otherDrawings.ToXml(doc, "otherDrawings"));
                documentReference.AppendChild(technicalTestOrCalculation.ToXml(doc, "technicalTestOrCalculation"));
                documentReference.AppendChild(thirdPartyReport.ToXml(doc, "thirdPartyReport"));
                documentReference.AppendChild(riskAnalysis.ToXml(doc, "riskAnalysis"));
                documentReference.AppendChild(standards.ToXml(doc, "standards"));
                documentReference.AppendChild(directionsForUse.ToXml(doc, "directionsForUse"));
                documentReference.AppendChild(noiseTest.ToXml(doc, "noiseTest"));
                documentReference.AppendChild(productSheet.ToXml(doc, "productSheet"));
                documentReference.AppendChild(manufacturingSpecifications.ToXml(doc, "manufacturingSpecifications"));
                documentReference.AppendChild(billOfMaterial.ToXml(doc, "billOfMaterial"));
                documentReference.AppendChild(processInstructions.ToXml(doc, "processInstructions"));
                documentReference.AppendChild(processReports.ToXml(doc, "processReports"));
                documentReference.AppendChild(mountingInstructions.ToXml(doc, "mountingInstructions"));
                documentReference.AppendChild(testingInstructions.ToXml(doc, "testingInstructions"));
                documentReference.AppendChild(testReports.ToXml(doc, "testReports"));
                documentReference.AppendChild(controllingInstructions.ToXml(doc, "controllingInstructions"));
                documentReference.AppendChild(controlReports.ToXml(doc, "controlReports"));
                documentReference.AppendChild(emcConstrBasicMaterial.ToXml(doc, "emcConstrBasicMaterial"));
                documentReference.AppendChild(lvdConstrBasicMaterial.ToXml(doc, "lvdConstrBasicMaterial"));
                documentReference.AppendChild(pedConstrBasicMaterial.ToXml(doc, "pedConstrBasicMaterial"));
                documentReference.AppendChild(atexConstrBasicMaterial.ToXml(doc, "atexConstrBasicMaterial"));
                documentReference.AppendChild(extra.ToXml(doc, "extra"));
                documentReference.AppendChild(riskAssessment.ToXml(doc, "riskAssessment"));
                documentReference.AppendChild(responsible.ToXml(doc, "responsible"));

                return documentReference;
            }

            /// <summary>
            /// Reads each entry through its property, so the DocumentInfo objects built with this
            /// instance receive the values instead of being replaced. Lookup is by child name, so
            /// child order in xml does not matter. If a child other than otherDrawings is missing,
            /// SelectSingleNode returns null and the cast keeps it null. DocumentInfo.FromXml then
            /// throws NullReferenceException, and entries read before that point stay updated.
            /// </summary>
            public void FromXml(XmlElement xml)
            {
                // The four circuit-diagram and drawing entries at the top are required like the
                // rest. Only otherDrawings below gets a presence check.
                CompleteDrawing.FromXml((XmlElement)xml.SelectSingleNode("completeDrawing"));
                CircuitDiagramElectrical.FromXml((XmlElement)xml.SelectSingleNode("circuitDiagramElectrical"));
                CircuitDiagramPneumatic.FromXml((XmlElement)xml.SelectSingleNode("circuitDiagramPneumatic"));
                CircuitDiagramHydraulic.FromXml((XmlElement)xml.SelectSingleNode("circuitDiagramHydraulic"));


                // otherDrawings is the one optional entry. When the element is absent, the entry
                // keeps its current values; after FromXml_ those are the values of a new
                // DocumentInfo. For example, input without otherDrawings read into a fresh object
                // is written back by ToXml with an otherDrawings element whose five text children
                // are empty.
                if (xml.SelectSingleNode("otherDrawings") != null)
                {
                    OtherDrawings.FromXml((XmlElement)xml.SelectSingleNode("otherDrawings"));
                }

                // From here on every entry is required again. Each lookup is a direct child name
                // test relative to xml, so an element of the same name nested deeper is not found.
                TechnicalTestOrCalculation.FromXml((XmlElement)xml.SelectSingleNode("technicalTestOrCalculation"));
                ThirdPartyReport.FromXml((XmlElement)xml.SelectSingleNode("thirdPartyReport"));
                RiskAnalysis.FromXml((XmlElement)xml.SelectSingleNode("riskAnalysis"));
                Standards.FromXml((XmlElement)xml.SelectSingleNode("standards"));
                DirectionsForUse.FromXml((XmlElement)xml.SelectSingleNode("directionsForUse"));
                NoiseTest.FromXml((XmlElement)xml.SelectSingleNode("noiseTest"));
                ProductSheet.FromXml((XmlElement)xml.SelectSingleNode("productSheet"));
                ManufacturingSpecifications.FromXml((XmlElement)xml.SelectSingleNode("manufacturingSpecifications"));
                BillOfMaterial.FromXml((XmlElement)xml.SelectSingleNode("billOfMaterial"));
                ProcessInstructions.FromXml((XmlElement)xml.SelectSingleNode("processInstructions"));
                ProcessReports.FromXml((XmlElement)xml.SelectSingleNode("processReports"));
                MountingInstructions.FromXml((XmlElement)xml.SelectSingleNode("mountingInstructions"));
                TestingInstructions.FromXml((XmlElement)xml.SelectSingleNode("testingInstructions"));
                TestReports.FromXml((XmlElement)xml.SelectSingleNode("testReports"));
                ControllingInstructions.FromXml((XmlElement)xml.SelectSingleNode("controllingInstructions"));
                ControlReports.FromXml((XmlElement)xml.SelectSingleNode("controlReports"));
                EMCConstrBasicMaterial.FromXml((XmlElement)xml.SelectSingleNode("emcConstrBasicMaterial"));
                LVDConstrBasicMaterial.FromXml((XmlElement)xml.SelectSingleNode("lvdConstrBasicMaterial"));
                PEDConstrBasicMaterial.FromXml((XmlElement)xml.SelectSingleNode("pedConstrBasicMaterial"));
                ATEXConstrBasicMaterial.FromXml((XmlElement)xml.SelectSingleNode("atexConstrBasicMaterial"));
                Extra.FromXml((XmlElement)xml.SelectSingleNode("extra"));
                RiskAssessment.FromXml((XmlElement)xml.SelectSingleNode("riskAssessment"));
                Responsible.FromXml((XmlElement)xml.SelectSingleNode("responsible"));
            }

            /// <summary>
            /// The field initializers build all 28 entries before FromXml runs. That order is what
            /// lets FromXml call into every entry without a null check.
            /// </summary>
            public static DocumentReference FromXml_(XmlElement xml)
            {
                DocumentReference documentReference = new DocumentReference();
                documentReference.FromXml(xml);
                return documentReference;
            }

            /// <summary>
            /// Each entry is created inline, so none is ever null. ToXml and FromXml rely on this
            /// and call into the fields and properties directly.
            /// </summary>
            private DocumentInfo completeDrawing = new DocumentInfo();
            private DocumentInfo circuitDiagramElectrical = new DocumentInfo();
            private DocumentInfo circuitDiagramPneumatic = new DocumentInfo();
            private DocumentInfo circuitDiagramHydraulic = new DocumentInfo();
            private DocumentInfo otherDrawings = new DocumentInfo();
            private DocumentInfo technicalTestOrCalculation = new DocumentInfo();
            private DocumentInfo thirdPartyReport = new DocumentInfo();
            private DocumentInfo riskAnalysis = new DocumentInfo();
            private DocumentInfo standards = new DocumentInfo();
            private DocumentInfo directionsForUse = new DocumentInfo();
            private DocumentInfo noiseTest = new DocumentInfo();
            private DocumentInfo productSheet = new DocumentInfo();
            private DocumentInfo manufacturingSpecifications = new DocumentInfo();
            private DocumentInfo billOfMaterial = new DocumentInfo();
            private DocumentInfo processInstructions = new DocumentInfo();
            private DocumentInfo processReports = new DocumentInfo();
            private DocumentInfo mountingInstructions = new DocumentInfo();
            private DocumentInfo testingInstructions = new DocumentInfo();
            private DocumentInfo testReports = new DocumentInfo();
            private DocumentInfo controllingInstructions = new DocumentInfo();
            private DocumentInfo controlReports = new DocumentInfo();
            private DocumentInfo emcConstrBasicMaterial = new DocumentInfo();
            private DocumentInfo lvdConstrBasicMaterial = new DocumentInfo();
            private DocumentInfo pedConstrBasicMaterial = new DocumentInfo();
            private DocumentInfo atexConstrBasicMaterial = new DocumentInfo();
            private DocumentInfo extra = new DocumentInfo();
            private DocumentInfo riskAssessment = new DocumentInfo();
            private DocumentInfo responsible = new DocumentInfo();
        }

        sealed private partial class ControlReport : IControlReport, INotifyPropertyChanged
        {
            /// <summary>
            /// Eleven checklist answers, one per item. They have no initializers, so each holds the
            /// default value of AnswerState until set or read from XML.
            /// </summary>
            private AnswerState
                testFunction,
                selectionOfOperatingMode,
                emergencyStop,
                interlockingMovableGuards,
                sensitiveProtectiveDevices,
                programmedSafety,
                protectiveGuards,
                disconnectionOfEnergySources,
                documentation,
                operatorTraining,
                maintenance;
            /// <summary>
            /// Fifteen texts: a comment for each of the eleven checklist items, plus controlledBy,
            /// comments, placeDate and name. With no initializers they are null until assigned,
            /// unlike the empty-string defaults of DocumentInfo.
            /// </summary>
            private string
                testFunctionComment,
                selectionOfOperatingModeComment,
                emergencyStopComment,
                interlockingMovableGuardsComment,
                sensitiveProtectiveDevicesComment,
                programmedSafetyComment,
                protectiveGuardsComment,
                disconnectionOfEnergySourcesComment,
                documentationComment,
                operatorTrainingComment,
                maintenanceComment,
                controlledBy,
                comments,
                placeDate, name;

            /// <summary>
            /// Writes 26 children under a detached controlReport element: the eleven answers
            /// converted by AnswerStateToString, then the eleven item comments, then controlledBy,
            /// comments, placeDate and name. Unlike DocumentInfo.ToXml, the wrapper tag is fixed
            /// here. The declared return type is XmlNode, but the value returned is the element
            /// created below, which the caller must append.
            /// </summary>
            public XmlNode ToXml(XmlDocument doc)
            {
                XmlElement controlReport = doc.CreateElement("controlReport");

                XmlElement e = doc.CreateElement("testFunction");
                // AnswerStateToString only produces "", "yes", "no" or "N/A", the same four texts
                // StringToAnswerState recognises. So each of NoAnswerGiven, Yes, No and NA reads
                // back as itself.
                e.InnerText = AnswerStateToString(TestFunction);
                controlReport.AppendChild(e);

                e = doc.CreateElement("selectionOfOperatingMode");
                e.InnerText = AnswerStateToString(SelectionOfOperatingMode);
                controlReport.AppendChild(e);

                e = doc.CreateElement("emergencyStop");
                e.InnerText = AnswerStateToString(EmergencyStop);
                controlReport.AppendChild(e);

                e = doc.CreateElement("interlockingMovableGuards");
                e.InnerText = AnswerStateToString(InterlockingMovableGuards);
                controlReport.AppendChild(e);

                e = doc.CreateElement("sensitiveProtectiveDevices");
                e.InnerText = AnswerStateToString(SensitiveProtectiveDevices);
                controlReport.AppendChild(e);

                e = doc.CreateElement("programmedSafety");
                e.InnerText = AnswerStateToString(ProgrammedSafety);
                controlReport.AppendChild(e);

                e = doc.CreateElement("protectiveGuards");
                e.InnerText = AnswerStateToString(ProtectiveGuards);
                controlReport.AppendChild(e);

                e = doc.CreateElement("disconnectionOfEnergySources");
                e.InnerText = AnswerStateToString(DisconnectionOfEnergySources);
                controlReport.AppendChild(e);

                e = doc.CreateElement("documentation");
                e.InnerText = AnswerStateToString(Documentation);
                controlReport.AppendChild(e);

                e = doc.CreateElement("operatorTraining");
                e.InnerText = AnswerStateToString(OperatorTraining);
                controlReport.AppendChild(e);

                // maintenance and maintenanceComment are written unconditionally, even though
                // FromXml accepts input without them. A report read from such input gains both
                // elements the next time it is written.
                e = doc.CreateElement("maintenance");
                e.InnerText = AnswerStateToString(Maintenance);
                controlReport.AppendChild(e);

                // Comment texts go out verbatim through InnerText, which escapes markup
                // characters. A comment containing "<" is therefore stored as text, not as an
                // element.
                e = doc.CreateElement("testFunctionComment");
                e.InnerText = TestFunctionComment;
                controlReport.AppendChild(e);

                e = doc.CreateElement("selectionOfOperatingModeComment");
                e.InnerText = SelectionOfOperatingModeComment;
                controlReport.AppendChild(e);

                e = doc.CreateElement("emergencyStopComment");
                e.InnerText = EmergencyStopComment;
                controlReport.AppendChild(e);

                e = doc.CreateElement("interlockingMovableGuardsComment");
                e.InnerText = InterlockingMovableGuardsComment;
                controlReport.AppendChild(e);

                e = doc.CreateElement("sensitiveProtectiveDevicesComment");
                e.InnerText = SensitiveProtectiveDevicesComment;
                controlReport.AppendChild(e);

                e = doc.CreateElement("programmedSafetyComment");
                e.InnerText = ProgrammedSafetyComment;
                controlReport.AppendChild(e);

                e = doc.CreateElement("protectiveGuardsComment");
                e.InnerText = ProtectiveGuardsComment;
                controlReport.AppendChild(e);

                e = doc.CreateElement("disconnectionOfEnergySourcesComment");
                e.InnerText = DisconnectionOfEnergySourcesComment;
                controlReport.AppendChild(e);

                e = doc.CreateElement("documentationComment");
                e.InnerText = DocumentationComment;
                controlReport.AppendChild(e);

                e = doc.CreateElement("operatorTrainingComment");
                e.InnerText = OperatorTrainingComment;
                controlReport.AppendChild(e);

                e = doc.CreateElement("maintenanceComment");
                e.InnerText = MaintenanceComment;
                controlReport.AppendChild(e);

                e = doc.CreateElement("controlledBy");
                e.InnerText = ControlledBy;
                controlReport.AppendChild(e);

                e = doc.CreateElement("comments");
                e.InnerText = Comments;
                controlReport.AppendChild(e);

                e = doc.CreateElement("placeDate");
                e.InnerText = PlaceDate;
                controlReport.AppendChild(e);

                e = doc.CreateElement("name");
                e.InnerText = Name;
                controlReport.AppendChild(e);

                return controlReport;
            }

            /// <summary>
            /// Assigns each value through its property, looked up by child name. Required children
            /// are: the ten answers other than maintenance, their ten comments and the four closing
            /// texts. A missing one makes SelectSingleNode return null, and the InnerText access
            /// throws NullReferenceException with earlier properties already changed. Unrecognised
            /// answer text does not fail; StringToAnswerState turns it into NA.
            /// </summary>
            public void FromXml(XmlElement xml)
            {
                TestFunction = StringToAnswerState(xml.SelectSingleNode("testFunction").InnerText);
                SelectionOfOperatingMode = StringToAnswerState(xml.SelectSingleNode("selectionOfOperatingMode").InnerText);
                EmergencyStop = StringToAnswerState(xml.SelectSingleNode("emergencyStop").InnerText);
                InterlockingMovableGuards = StringToAnswerState(xml.SelectSingleNode("interlockingMovableGuards").InnerText);
                SensitiveProtectiveDevices = StringToAnswerState(xml.SelectSingleNode("sensitiveProtectiveDevices").InnerText);
                ProgrammedSafety = StringToAnswerState(xml.SelectSingleNode("programmedSafety").InnerText);
                ProtectiveGuards = StringToAnswerState(xml.SelectSingleNode("protectiveGuards").InnerText);
                DisconnectionOfEnergySources = StringToAnswerState(xml.SelectSingleNode("disconnectionOfEnergySources").InnerText);
                Documentation = StringToAnswerState(xml.SelectSingleNode("documentation").InnerText);
                OperatorTraining = StringToAnswerState(xml.SelectSingleNode("operatorTraining").InnerText);

                // Comment texts are taken from InnerText as they stand, so leading and trailing
                // whitespace inside an element is kept.
                TestFunctionComment = xml.SelectSingleNode("testFunctionComment").InnerText;
                SelectionOfOperatingModeComment = xml.SelectSingleNode("selectionOfOperatingModeComment").InnerText;
                EmergencyStopComment = xml.SelectSingleNode("emergencyStopComment").InnerText;
                InterlockingMovableGuardsComment = xml.SelectSingleNode("interlockingMovableGuardsComment").InnerText;
                SensitiveProtectiveDevicesComment = xml.SelectSingleNode("sensitiveProtectiveDevicesComment").InnerText;
                ProgrammedSafetyComment = xml.SelectSingleNode("programmedSafetyComment").InnerText;
                ProtectiveGuardsComment = xml.SelectSingleNode("protectiveGuardsComment").InnerText;
                DisconnectionOfEnergySourcesComment = xml.SelectSingleNode("disconnectionOfEnergySourcesComment").InnerText;
                DocumentationComment = xml.SelectSingleNode("documentationComment").InnerText;
                OperatorTrainingComment = xml.SelectSingleNode("operatorTrainingComment").InnerText;

                // maintenance is optional. When it is present, maintenanceComment must be present
                // too, because its InnerText is read with no check. When maintenance is absent,
                // Maintenance and MaintenanceComment both keep their current values, so reading
                // into an existing report does not clear them.
                if (xml.SelectSingleNode("maintenance") != null)
                {
                    Maintenance = StringToAnswerState(xml.SelectSingleNode("maintenance").InnerText);
                    MaintenanceComment = xml.SelectSingleNode("maintenanceComment").InnerText;
                }

                // The four closing texts are required whether or not maintenance was present, so
                // input without maintenance must still carry them.
                ControlledBy = xml.SelectSingleNode("controlledBy").InnerText;
                Comments = xml.SelectSingleNode("comments").InnerText;
                PlaceDate = xml.SelectSingleNode("placeDate").InnerText;
                Name = xml.SelectSingleNode("name").InnerText;
            }

            /// <summary>
            /// Tests three states explicitly and sends every other value to "N/A". AnswerState.NA
            /// gives "N/A", and so would any other member of the enum, which would then read back
            /// as NA.
            /// </summary>
            private static string AnswerStateToString(AnswerState a)
            {
                if (a == AnswerState.NoAnswerGiven) return "";
                if (a == AnswerState.Yes) return "yes";
                if (a == AnswerState.No) return "no";
                return "N/A";
            }

            /// <summary>
            /// Inverse of AnswerStateToString for its four outputs. The comparison is ordinal and
            /// case-sensitive: "yes" gives Yes, but "Yes", " yes" or "N/A" all fall through to NA,
            /// as does any other text.
            /// </summary>
            private static AnswerState StringToAnswerState(string s)
            {
                if (s == "") return AnswerState.NoAnswerGiven;
                if (s == "yes") return AnswerState.Yes;
                if (s == "no") return AnswerState.No;
                return AnswerState.NA;
            }

            /// <summary>
            /// Same change-only pattern as in DocumentInfo, comparing enum values. Assigning the
            /// current answer does nothing; only a different answer updates the field and passes
            /// the property name to NotifyPropertyChanged.
            /// </summary>
            public AnswerState TestFunction
            {
                get
                {
                    return testFunction;
                }
                set
                {
                    if (testFunction != value) {
                        testFunction = value;
                        NotifyPropertyChanged("TestFunction");
                    }
                }
            }

            public AnswerState SelectionOfOperatingMode
            {
                get
                {
                    return selectionOfOperatingMode;
                }
                set
                {
                    if (selectionOfOperatingMode != value) {
                        selectionOfOperatingMode = value;
                        NotifyPropertyChanged("SelectionOfOperatingMode");
                    }
                }
            }

            public AnswerState EmergencyStop
            {
                get
                {
                    return emergencyStop;
                }
                set
                {
                    if (emergencyStop != value) {
                        emergencyStop = value;
                        NotifyPropertyChanged("EmergencyStop");
                    }
                }
            }

            public AnswerState InterlockingMovableGuards
            {
                get
                {
                    return interlockingMovableGuards;
                }
                set
                {
                    if (interlockingMovableGuards != value) {
                        interlockingMovableGuards = value;
                        NotifyPropertyChanged("InterlockingMovableGuards");
                    }
                }
            }

            public AnswerState SensitiveProtectiveDevices
            {
                get
                {
                    return sensitiveProtectiveDevices;
                }
                set
                {
                    if (sensitiveProtectiveDevices != value) {
                        sensitiveProtectiveDevices = value;
                        NotifyPropertyChanged("SensitiveProtectiveDevices");
                    }
                }
            }

            public AnswerState ProgrammedSafety
            {
                get
                {
                    return programmedSafety;
                }
                set
                {
                    if (programmedSafety != value) {
                        programmedSafety = value;
                        NotifyPropertyChanged("ProgrammedSafety");
                    }
                }
            }

            public AnswerState ProtectiveGuards
            {
                get
                {
                    return protectiveGuards;
                }
                set
                {
                    if (protectiveGuards != value) {
                        protectiveGuards = value;
                        NotifyPropertyChanged("ProtectiveGuards");
                    }
                }
            }

            public AnswerState DisconnectionOfEnergySources
            {
                get
                {
                    return disconnectionOfEnergySources;
                }
                set
                {
                    if (disconnectionOfEnergySources != value) {
                        disconnectionOfEnergySources = value;
                        NotifyPropertyChanged("DisconnectionOfEnergySources");
                    }
                }
            }

            public AnswerState Documentation
            {
                get
                {
                    return documentation;
                }
                set
                {
                    if (documentation != value) {
                        documentation = value;
                        NotifyPropertyChanged("Documentation");
                    }
                }
            }

            public AnswerState OperatorTraining
            {
                get
                {
                    return operatorTraining;
                }
                set
                {
                    if (operatorTraining != value) {
                        operatorTraining = value;
                        NotifyPropertyChanged("OperatorTraining");
                    }
                }
            }

            /// <summary>
            /// Maintenance is the only answer FromXml may leave untouched. Its value can therefore
            /// come from an earlier read or still be the field default.
            /// </summary>
            public AnswerState Maintenance
            {
                get
                {
                    return maintenance;
                }
                set
                {
                    if (maintenance != value) {
                        maintenance = value;
                        NotifyPropertyChanged("Maintenance");
                    }
                }
            }

            /// <summary>
            /// The != check on strings works with null. The first assignment of "" to a null field
            /// counts as a change and notifies, while assigning null to a field that is already
            /// null does not.
            /// </summary>
            public string TestFunctionComment
            {
                get
                {
                    return testFunctionComment;
                }
                set
                {
                    if (testFunctionComment != value) {
                        testFunctionComment = value;
                        NotifyPropertyChanged("TestFunctionComment");
                    }
                }
            }

            public string SelectionOfOperatingModeComment
            {
                get
                {
                    return selectionOfOperatingModeComment;
                }
                set
                {
                    if (selectionOfOperatingModeComment != value) {
                        selectionOfOperatingModeComment = value;
                        NotifyPropertyChanged("SelectionOfOperatingModeComment");
                    }
                }
            }

            /// <summary>
            /// Read from emergencyStopComment and written back under the same name. Like the other
            /// item comments, it stays null until first assigned, and ToXml hands whatever it holds
            /// straight to InnerText.
            /// </summary>
            public string EmergencyStopComment
            {
                get
                {
                    return emergencyStopComment;
                }
                set
                {
                    if (emergencyStopComment != value) {
                        emergencyStopComment = value;
                        NotifyPropertyChanged("EmergencyStopComment");
                    }
                }
            }
        }
    }
}
