/*
 * Reads and writes the legacy XML form of risk assessment options, holds control report text
 * fields, and builds mapped target instances from legacy source objects.
 * RiskAssessmentOptions.FromXml looks up child elements by name and assigns them through
 * properties, so each value that differs from the current one raises PropertyChanged; ToXml writes
 * the same values back under the newer element names. ControlReport exposes string properties that
 * follow the same compare-then-notify pattern. XmlDocInstanceResolver registers mapper subset
 * factories per source type in its constructor, and GetInstance combines the subsets for one
 * source with a collection converter and a one-to-one property mapper behind a single proxy.
 */
namespace Seldavio.Document.Model.FileFormat.LegacyXml;

using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;

using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.RuntimeCompiling;
using Seldavio.Toolbox.Threads;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

public sealed partial class XmlMigrationHelper
{
    public static class XmlSeldavioDocumentHandler
    {
        /// <summary>
        /// Static logger shared by the handler class, created once when the type is initialised.
        /// </summary>
        static readonly ILogger logger = Logger.GetLogger(typeof(XmlSeldavioDocumentHandler));
    }

    /// <summary>
    /// Options object that round-trips through a single riskAssessmentOptions element. It is filled
    /// by FromXml and serialised by ToXml, and every public setter raises PropertyChanged only when
    /// the stored value actually changes.
    /// </summary>
    sealed class RiskAssessmentOptions : INotifyPropertyChanged
    {
        /// <summary>
        /// A new instance starts with every flag false and every enum Undefined, so FromXml on a
        /// fresh object raises notifications only for values that differ from these defaults.
        /// </summary>
        private bool machineryDirective = false;
        private bool optionMD2 = false;
        private bool optionMD3 = false;
        private bool optionMD4 = false;
        private bool optionMD5 = false;
        private bool optionMD6 = false;
        private bool useOfWorkEquipment = false;
        private UseOfWorkEquipmentLegalFrameworkType useOfWorkEquipmentLegalFramework = UseOfWorkEquipmentLegalFrameworkType.Undefined;
        private bool optionUseOfWorkEquipmentAFS_IA = false;
        private bool optionUseOfWorkEquipmentAFS_A = false;
        private bool optionUseOfWorkEquipmentAFS_B = false;
        private bool optionUseOfWorkEquipmentDIR_Articles = false;
        private bool optionUseOfWorkEquipmentDIR_1 = false;
        private bool optionUseOfWorkEquipmentDIR_2 = false;
        private MachineryDirectiveType machineryDirectiveOption = MachineryDirectiveType.Undefined;
        private UseOfWorkEquipmentType useOfWorkEquipmentType = UseOfWorkEquipmentType.Undefined;

        /// <summary>
        /// Precondition: every element this method reads must be a direct child of xml.
        /// SelectSingleNode returns null when no match is found, and reading InnerText on that null
        /// throws NullReferenceException. Which elements are required depends on the branch: the
        /// legacy branch needs minimalRequirements and minimalRequirementsOption, the newer branch
        /// needs the optionWorkEquipment* elements, useOfWorkEquipment,
        /// useOfWorkEquipmentLegalFramework and useOfWorkEquipmentType. machineryDirectiveOption is
        /// required in both.
        /// </summary>
        public void FromXml(XmlElement xml)
        {
            // Only the exact lowercase text "true" yields true. "True", "1" or an empty element
            // all become false, which is why bool2string writes lowercase.
            MachineryDirective = xml.SelectSingleNode("machineryDirective").InnerText == "true";
            OptionMD2 = xml.SelectSingleNode("optionMD2").InnerText == "true";
            OptionMD3 = xml.SelectSingleNode("optionMD3").InnerText == "true";
            OptionMD4 = xml.SelectSingleNode("optionMD4").InnerText == "true";
            OptionMD5 = xml.SelectSingleNode("optionMD5").InnerText == "true";
            OptionMD6 = xml.SelectSingleNode("optionMD6").InnerText == "true";
            string workEquipmentOption;
            // The format is chosen by whether a minimalRequirements element is present. The rest
            // of the element's layout is not checked, so a file that has this element is read the
            // legacy way even if newer elements also exist.
            if (xml.SelectSingleNode("minimalRequirements") != null)
            {
                // For older versions of xml saved files 
                var v = xml.SelectSingleNode("minimalRequirements").InnerText == "true";
                // The single legacy flag fans out to all three AFS options, and the directive
                // options are cleared. For example, minimalRequirements "true" gives AFS_IA, AFS_A
                // and AFS_B all true, DIR options false, UseOfWorkEquipment true and framework
                // AFS. "false" gives all false and framework Undefined.
                this.OptionUseOfWorkEquipmentAFS_IA = v;
                this.OptionUseOfWorkEquipmentAFS_A = v;
                this.OptionUseOfWorkEquipmentAFS_B = v;
                this.OptionUseOfWorkEquipmentDIR_Articles = false;
                this.OptionUseOfWorkEquipmentDIR_1 = false;
                this.OptionUseOfWorkEquipmentDIR_2 = false;
                UseOfWorkEquipment = v;
                UseOfWorkEquipmentLegalFramework = v ? UseOfWorkEquipmentLegalFrameworkType.AFS : UseOfWorkEquipmentLegalFrameworkType.Undefined;
                // Legacy files store the work equipment type under a different element name. The
                // text is decoded together with the newer format at the end of the method.
                workEquipmentOption = xml.SelectSingleNode("minimalRequirementsOption").InnerText;
            }
            else
            {
                // For newer versions of xml saved files
                this.OptionUseOfWorkEquipmentAFS_IA = xml.SelectSingleNode("optionWorkEquipmentAFS_IA").InnerText == "true";
                this.OptionUseOfWorkEquipmentAFS_A = xml.SelectSingleNode("optionWorkEquipmentAFS_A").InnerText == "true";
                this.OptionUseOfWorkEquipmentAFS_B = xml.SelectSingleNode("optionWorkEquipmentAFS_B").InnerText == "true";
                this.OptionUseOfWorkEquipmentDIR_Articles = xml.SelectSingleNode("optionWorkEquipmentDIR_Articles").InnerText == "true";
                this.OptionUseOfWorkEquipmentDIR_1 = xml.SelectSingleNode("optionWorkEquipmentDIR_1").InnerText == "true";
                this.OptionUseOfWorkEquipmentDIR_2 = xml.SelectSingleNode("optionWorkEquipmentDIR_2").InnerText == "true";
                UseOfWorkEquipment = xml.SelectSingleNode("useOfWorkEquipment").InnerText == "true";
                // Throws for any text other than Swedish_AFS, EU_Directive or Undefined, so an
                // unexpected value aborts the whole read. Options already assigned above keep
                // their new values.
                UseOfWorkEquipmentLegalFramework = StringToUseOfWorkEquipmentLegalFrameworkType(xml.SelectSingleNode("useOfWorkEquipmentLegalFramework").InnerText);
                workEquipmentOption = xml.SelectSingleNode("useOfWorkEquipmentType").InnerText;
            }
            // Local string that shadows the field of the same name. The property setter, not this
            // local, updates the field.
            var machineryDirectiveOption = xml.SelectSingleNode("machineryDirectiveOption").InnerText;
            // Text that matches none of the five names leaves MachineryDirectiveOption at its
            // previous value, because there is no final else branch.
            if (machineryDirectiveOption == "Undefined")
                MachineryDirectiveOption = MachineryDirectiveType.Undefined;
            else if (machineryDirectiveOption == "NewMachinery")
                MachineryDirectiveOption = MachineryDirectiveType.NewMachinery;
            else if (machineryDirectiveOption == "PartOfMachinery")
                MachineryDirectiveOption = MachineryDirectiveType.PartOfMachinery;
            else if (machineryDirectiveOption == "SmallScaleTransformation")
                MachineryDirectiveOption = MachineryDirectiveType.SmallScaleTransformation;
            else if (machineryDirectiveOption == "ExistingMachinery")
                MachineryDirectiveOption = MachineryDirectiveType.ExistingMachinery;

            // Decoding here is lenient, unlike StringToWorkEquipmentType. Anything other than
            // "Undefined" or "Existing" becomes Transformation: "Transformation", "" or a misspelt
            // value all give Transformation.
            UseOfWorkEquipmentType = workEquipmentOption == "Undefined" ? UseOfWorkEquipmentType.Undefined : (workEquipmentOption == "Existing" ? UseOfWorkEquipmentType.Existing : UseOfWorkEquipmentType.Transformation);
        }
        /// <summary>
        /// Returns a new riskAssessmentOptions element created by doc but not appended to it, so
        /// the caller must attach it. Output always uses the newer element names, so options read
        /// from a legacy file are written back in the newer layout. FromXml looks elements up by
        /// name, so the order written here does not matter for reading back.
        /// </summary>
        public XmlNode ToXml(XmlDocument doc)
        {
            XmlElement root = doc.CreateElement("riskAssessmentOptions");

            XmlElement element;
            element = doc.CreateElement("machineryDirective");
            element.InnerText = bool2string(MachineryDirective);
            root.AppendChild(element);
            element = doc.CreateElement("optionMD2");
            element.InnerText = bool2string(OptionMD2);
            root.AppendChild(element);
            element = doc.CreateElement("optionMD3");
            element.InnerText = bool2string(OptionMD3);
            root.AppendChild(element);
            element = doc.CreateElement("optionMD4");
            element.InnerText = bool2string(OptionMD4);
            root.AppendChild(element);
            element = doc.CreateElement("optionMD5");
            element.InnerText = bool2string(OptionMD5);
            root.AppendChild(element);
            element = doc.CreateElement("optionMD6");
            element.InnerText = bool2string(OptionMD6);
            root.AppendChild(element);

            element = doc.CreateElement("optionWorkEquipmentAFS_IA");
            element.InnerText = bool2string(OptionUseOfWorkEquipmentAFS_IA);
            root.AppendChild(element);
            element = doc.CreateElement("optionWorkEquipmentAFS_A");
            element.InnerText = bool2string(OptionUseOfWorkEquipmentAFS_A);
            root.AppendChild(element);
            element = doc.CreateElement("optionWorkEquipmentAFS_B");
            element.InnerText = bool2string(OptionUseOfWorkEquipmentAFS_B);
            root.AppendChild(element);
            element = doc.CreateElement("optionWorkEquipmentDIR_Articles");
            element.InnerText = bool2string(OptionUseOfWorkEquipmentDIR_Articles);
            root.AppendChild(element);
            element = doc.CreateElement("optionWorkEquipmentDIR_1");
            element.InnerText = bool2string(OptionUseOfWorkEquipmentDIR_1);
            root.AppendChild(element);
            element = doc.CreateElement("optionWorkEquipmentDIR_2");
            element.InnerText = bool2string(OptionUseOfWorkEquipmentDIR_2);
            root.AppendChild(element);

            element = doc.CreateElement("useOfWorkEquipment");
            element.InnerText = bool2string(UseOfWorkEquipment);
            root.AppendChild(element);
            element = doc.CreateElement("useOfWorkEquipmentLegalFramework");
            // Writes Swedish_AFS, EU_Directive or Undefined, and throws for any other enum value
            // before the element is appended.
            element.InnerText = UseOfWorkEquipmentLegalFrameworkTypeToString(UseOfWorkEquipmentLegalFramework);
            root.AppendChild(element);
            // Starts as an empty string, so an enum value outside the five listed ones is written
            // as an empty element. On the next FromXml that empty text matches no branch, and the
            // option keeps its previous value.
            string machineryDirectiveOption = "";
            if (MachineryDirectiveOption == MachineryDirectiveType.Undefined)
                machineryDirectiveOption = "Undefined";
            else if (MachineryDirectiveOption == MachineryDirectiveType.NewMachinery)
                machineryDirectiveOption = "NewMachinery";
            else if (MachineryDirectiveOption == MachineryDirectiveType.PartOfMachinery)
                machineryDirectiveOption = "PartOfMachinery";
            else if (MachineryDirectiveOption == MachineryDirectiveType.SmallScaleTransformation)
                machineryDirectiveOption = "SmallScaleTransformation";
            else if (MachineryDirectiveOption == MachineryDirectiveType.ExistingMachinery)
                machineryDirectiveOption = "ExistingMachinery";

            // Enum values other than Undefined, Existing and Transformation are written as empty
            // text, which the lenient decoding in FromXml reads back as Transformation.
            string workEquipmentOption = "";
            if (UseOfWorkEquipmentType == UseOfWorkEquipmentType.Undefined)
                workEquipmentOption = "Undefined";
            else if (UseOfWorkEquipmentType == UseOfWorkEquipmentType.Existing)
                workEquipmentOption = "Existing";
            else if (UseOfWorkEquipmentType == UseOfWorkEquipmentType.Transformation)
                workEquipmentOption = "Transformation";

            element = doc.CreateElement("machineryDirectiveOption");
            element.InnerText = machineryDirectiveOption;
            root.AppendChild(element);

            element = doc.CreateElement("useOfWorkEquipmentType");
            element.InnerText = workEquipmentOption;
            root.AppendChild(element);

            return root;
        }
        /// <summary>
        /// Strict mapping that throws a plain Exception naming the value. ToXml uses its own
        /// if-chain instead of calling this method.
        /// </summary>
        static string WorkEquipmentTypeToString(UseOfWorkEquipmentType wt)
        {
            switch (wt)
            {
                case UseOfWorkEquipmentType.Undefined: return "Undefined";
                case UseOfWorkEquipmentType.Transformation: return "Transformation";
                case UseOfWorkEquipmentType.Existing: return "Existing";

            }
            throw new Exception("Unknown work equipment type: " + wt.ToString());
        }
        /// <summary>
        /// Strict inverse of WorkEquipmentTypeToString. It matches exact, case-sensitive text and
        /// throws for anything else, including the empty string.
        /// </summary>
        static UseOfWorkEquipmentType StringToWorkEquipmentType(string s)
        {
            switch (s)
            {
                case "Undefined": return UseOfWorkEquipmentType.Undefined;
                case "Transformation": return UseOfWorkEquipmentType.Transformation;
                case "Existing": return UseOfWorkEquipmentType.Existing;
            }
            throw new Exception("Unknown work equipment type: " + s);
        }
        /// <summary>
        /// The stored text differs from the enum names (AFS is written as "Swedish_AFS", Directive
        /// as "EU_Directive"). This method and StringToUseOfWorkEquipmentLegalFrameworkType must
        /// change together, or saved files will no longer read back.
        /// </summary>
        static string UseOfWorkEquipmentLegalFrameworkTypeToString(UseOfWorkEquipmentLegalFrameworkType framework)
        {
            switch (framework)
            {
                case UseOfWorkEquipmentLegalFrameworkType.AFS: return "Swedish_AFS";
                case UseOfWorkEquipmentLegalFrameworkType.Directive: return "EU_Directive";
                case UseOfWorkEquipmentLegalFrameworkType.Undefined: return "Undefined";
            }
            throw new Exception("Unknown use of work equipment legal framework: " + framework.ToString());
        }
        /// <summary>
        /// Case-sensitive exact match. "swedish_afs" or an empty string throws rather than falling
        /// back to Undefined.
        /// </summary>
        static UseOfWorkEquipmentLegalFrameworkType StringToUseOfWorkEquipmentLegalFrameworkType(string s)
        {
            switch (s)
            {
                case "Swedish_AFS": return UseOfWorkEquipmentLegalFrameworkType.AFS;
                case "EU_Directive": return UseOfWorkEquipmentLegalFrameworkType.Directive;
                case "Undefined": return UseOfWorkEquipmentLegalFrameworkType.Undefined;
            }
            throw new Exception("Unknown use of work equipment legal framework: " + s);
        }
        /// <summary>
        /// Lowercase output is required. bool.ToString gives "True", which the == "true" checks in
        /// FromXml would read back as false.
        /// </summary>
        static string bool2string(bool b)
        {
            return b ? "true" : "false";
        }
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached. The argument is the
        /// property name that listeners compare against.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        /// <summary>
        /// Every property below uses the same pattern: compare, store, then notify. Assigning the
        /// current value again raises no event, so repeated FromXml calls with unchanged data stay
        /// silent.
        /// </summary>
        public bool MachineryDirective
        {
            get => machineryDirective;
            set
            {
                if (machineryDirective != value)
                {
                    machineryDirective = value;
                    NotifyPropertyChanged("MachineryDirective");
                }
            }
        }
        public bool OptionMD2
        {
            get => optionMD2;
            set
            {
                if (optionMD2 != value)
                {
                    optionMD2 = value;
                    NotifyPropertyChanged("OptionMD2");
                }
            }
        }
        public bool OptionMD3
        {
            get => optionMD3;
            set
            {
                if (optionMD3 != value)
                {
                    optionMD3 = value;
                    NotifyPropertyChanged("OptionMD3");
                }
            }
        }
        public bool OptionMD4
        {
            get => optionMD4;
            set
            {
                if (optionMD4 != value)
                {
                    optionMD4 = value;
                    NotifyPropertyChanged("OptionMD4");
                }
            }
        }
        public bool OptionMD5
        {
            get => optionMD5;
            set
            {
                if (optionMD5 != value)
                {
                    optionMD5 = value;
                    NotifyPropertyChanged("OptionMD5");
                }
            }
        }
        public bool OptionMD6
        {
            get => optionMD6;
            set
            {
                if (optionMD6 != value)
                {
                    optionMD6 = value;
                    NotifyPropertyChanged("OptionMD6");
                }
            }
        }
        /// <summary>
        /// AFS_IA, AFS_A and AFS_B are set together by the legacy branch of FromXml but are stored
        /// and serialised independently.
        /// </summary>
        public bool OptionUseOfWorkEquipmentAFS_IA
        {
            get => optionUseOfWorkEquipmentAFS_IA;
            set
            {
                if (optionUseOfWorkEquipmentAFS_IA != value)
                {
                    optionUseOfWorkEquipmentAFS_IA = value;
                    NotifyPropertyChanged("OptionUseOfWorkEquipmentAFS_IA");
                }
            }
        }
        public bool OptionUseOfWorkEquipmentAFS_A
        {
            get => optionUseOfWorkEquipmentAFS_A;
            set
            {
                if (optionUseOfWorkEquipmentAFS_A != value)
                {
                    optionUseOfWorkEquipmentAFS_A = value;
                    NotifyPropertyChanged("OptionUseOfWorkEquipmentAFS_A");
                }
            }
        }
        public bool OptionUseOfWorkEquipmentAFS_B
        {
            get => optionUseOfWorkEquipmentAFS_B;
            set
            {
                if (optionUseOfWorkEquipmentAFS_B != value)
                {
                    optionUseOfWorkEquipmentAFS_B = value;
                    NotifyPropertyChanged("OptionUseOfWorkEquipmentAFS_B");
                }
            }
        }
        public bool OptionUseOfWorkEquipmentDIR_Articles
        {
            get => optionUseOfWorkEquipmentDIR_Articles;
            set
            {
                if (optionUseOfWorkEquipmentDIR_Articles != value)
                {
                    optionUseOfWorkEquipmentDIR_Articles = value;
                    NotifyPropertyChanged("OptionUseOfWorkEquipmentDIR_Articles");
                }
            }
        }
        public bool OptionUseOfWorkEquipmentDIR_1
        {
            get => optionUseOfWorkEquipmentDIR_1;
            set
            {
                if (optionUseOfWorkEquipmentDIR_1 != value)
                {
                    optionUseOfWorkEquipmentDIR_1 = value;
                    NotifyPropertyChanged("OptionUseOfWorkEquipmentDIR_1");
                }
            }
        }
        public bool OptionUseOfWorkEquipmentDIR_2
        {
            get => optionUseOfWorkEquipmentDIR_2;
            set
            {
                if (optionUseOfWorkEquipmentDIR_2 != value)
                {
                    optionUseOfWorkEquipmentDIR_2 = value;
                    NotifyPropertyChanged("OptionUseOfWorkEquipmentDIR_2");
                }
            }
        }
        public bool UseOfWorkEquipment
        {
            get => useOfWorkEquipment;
            set
            {
                if (useOfWorkEquipment != value)
                {
                    useOfWorkEquipment = value;
                    NotifyPropertyChanged("UseOfWorkEquipment");
                }
            }
        }
        /// <summary>
        /// Raises UseOfWorkEquipmentLegalFramework as the changed property name. It is read from
        /// text through StringToUseOfWorkEquipmentLegalFrameworkType, except in the legacy branch,
        /// where it is derived from the minimalRequirements flag.
        /// </summary>
        public UseOfWorkEquipmentLegalFrameworkType UseOfWorkEquipmentLegalFramework
        {
            get => useOfWorkEquipmentLegalFramework;
            set
            {
                if (useOfWorkEquipmentLegalFramework != value)
                {
                    useOfWorkEquipmentLegalFramework = value;
                    NotifyPropertyChanged("UseOfWorkEquipmentLegalFramework");
                }
            }
        }
        /// <summary>
        /// The property shares its name with its enum type, so inside this class the bare
        /// identifier UseOfWorkEquipmentType can mean either the property or the type.
        /// </summary>
        public UseOfWorkEquipmentType UseOfWorkEquipmentType
        {
            get => useOfWorkEquipmentType;
            set
            {
                if (useOfWorkEquipmentType != value)
                {
                    useOfWorkEquipmentType = value;
                    NotifyPropertyChanged("UseOfWorkEquipmentType");
                }
            }
        }
        /// <summary>
        /// The notification name MachineryDirectiveOption must match the property name for bound
        /// listeners to pick up the change.
        /// </summary>
        public MachineryDirectiveType MachineryDirectiveOption
        {
            get => machineryDirectiveOption;
            set
            {
                if (machineryDirectiveOption != value)
                {
                    machineryDirectiveOption = value;
                    NotifyPropertyChanged("MachineryDirectiveOption");
                }
            }
        }
        /// <summary>
        /// Raised by NotifyPropertyChanged with the name of the property that changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

    }


    sealed partial class ControlReport : Seldavio.Document.Model.SeldavioDocument.IControlReport, INotifyPropertyChanged
    {
        /// <summary>
        /// Each text property compares by string value before storing. Changing from null to an
        /// empty string counts as a change and raises PropertyChanged, while assigning an equal
        /// string does not.
        /// </summary>
        public string InterlockingMovableGuardsComment
        {
            get => interlockingMovableGuardsComment;
            set
            {
                if (interlockingMovableGuardsComment != value)
                {
                    interlockingMovableGuardsComment = value;
                    NotifyPropertyChanged("InterlockingMovableGuardsComment");
                }
            }
        }
        public string SensitiveProtectiveDevicesComment
        {
            get => sensitiveProtectiveDevicesComment;
            set
            {
                if (sensitiveProtectiveDevicesComment != value)
                {
                    sensitiveProtectiveDevicesComment = value;
                    NotifyPropertyChanged("SensitiveProtectiveDevicesComment");
                }
            }
        }
        public string ProgrammedSafetyComment
        {
            get => programmedSafetyComment;
            set
            {
                if (programmedSafetyComment != value)
                {
                    programmedSafetyComment = value;
                    NotifyPropertyChanged("ProgrammedSafetyComment");
                }
            }
        }
        public string ProtectiveGuardsComment
        {
            get => protectiveGuardsComment;
            set
            {
                if (protectiveGuardsComment != value)
                {
                    protectiveGuardsComment = value;
                    NotifyPropertyChanged("ProtectiveGuardsComment");
                }
            }
        }
        public string DisconnectionOfEnergySourcesComment
        {
            get => disconnectionOfEnergySourcesComment;
            set
            {
                if (disconnectionOfEnergySourcesComment != value)
                {
                    disconnectionOfEnergySourcesComment = value;
                    NotifyPropertyChanged("DisconnectionOfEnergySourcesComment");
                }
            }
        }
        public string DocumentationComment
        {
            get => documentationComment;
            set
            {
                if (documentationComment != value)
                {
                    documentationComment = value;
                    NotifyPropertyChanged("DocumentationComment");
                }
            }
        }
        public string OperatorTrainingComment
        {
            get => operatorTrainingComment;
            set
            {
                if (operatorTrainingComment != value)
                {
                    operatorTrainingComment = value;
                    NotifyPropertyChanged("OperatorTrainingComment");
                }
            }
        }
        public string MaintenanceComment
        {
            get => maintenanceComment;
            set
            {
                if (maintenanceComment != value)
                {
                    maintenanceComment = value;
                    NotifyPropertyChanged("MaintenanceComment");
                }
            }
        }
        /// <summary>
        /// Free-text field with the same compare-then-notify behaviour. No format or length is
        /// enforced here.
        /// </summary>
        public string ControlledBy
        {
            get => controlledBy;
            set
            {
                if (controlledBy != value)
                {
                    controlledBy = value;
                    NotifyPropertyChanged("ControlledBy");
                }
            }
        }
        public string Comments
        {
            get => comments;
            set
            {
                if (comments != value)
                {
                    comments = value;
                    NotifyPropertyChanged("Comments");
                }
            }
        }
        /// <summary>
        /// Stored as one unparsed string. Nothing in this class splits or validates the place and
        /// date parts.
        /// </summary>
        public string PlaceDate
        {
            get => placeDate;
            set
            {
                if (placeDate != value)
                {
                    placeDate = value;
                    NotifyPropertyChanged("PlaceDate");
                }
            }
        }
        /// <summary>
        /// Notifies under the name "Name", which must match the property name for bound listeners.
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                if (name != value)
                {
                    name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// Subscribers receive the exact property name string passed to NotifyPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Fires only when handlers are attached, so setting properties before any subscription
        /// raises nothing.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        /// <summary>
        /// Empty constructor. Every text field keeps its default until a setter assigns it, and no
        /// events are raised during construction.
        /// </summary>
        public ControlReport()
        {
        }
    }

    public partial class XmlDocInstanceResolver
    {
        sealed partial record SpecificResolver(
            Type SourceType,
            Func<object, IDataValueMapperSubset> SubsetFactory
        );

        /// <summary>
        /// Keyed by the exact runtime type of a source. Each key holds a list, so several subset
        /// factories can apply to one type, and GetInstance invokes them in registration order.
        /// </summary>
        readonly Dictionary<Type, List<SpecificResolver>> specificResolvers = new();
        /// <summary>
        /// Keyed like specificResolvers but holds collection item factory builders. These are
        /// filled through AddItemFactory, and their results are passed to
        /// FallbackCollectionItemFactory in GetInstance.
        /// </summary>
        readonly Dictionary<Type, List<SpecificCollectionItemFactory>> specificItemFactories = new();

        readonly IDispatcher dispatcher;
        readonly IBinaryCache binaryCache;

        /// <summary>
        /// Registers three subset factories for SeldavioDocument and one for RiskSource.
        /// riskItemsSchemaManager is not stored in a field; it is captured only by the
        /// RiskItemCollectionMapper lambda. Registration order matters because it fixes the order
        /// of the subsets inside GetInstance.
        /// </summary>
        public XmlDocInstanceResolver(IDispatcher dispatcher, IRiskItemsSchemaManager riskItemsSchemaManager, IBinaryCache binaryCache)
        {
            this.dispatcher = dispatcher;
            this.binaryCache = binaryCache;

            // These lambdas run on every GetInstance call, so each resolved instance gets fresh
            // subset objects rather than shared ones.
            AddResolver<XmlMigrationHelper.SeldavioDocument>(doc => new XmlMigrationHelper.RiskAssessmentMappingSubset(doc));
            // Passes this resolver so the collection mapper can resolve nested items through the
            // same registrations.
            AddResolver<XmlMigrationHelper.SeldavioDocument>(doc => new XmlMigrationHelper.RiskItemCollectionMapper(doc, this, riskItemsSchemaManager));

            AddResolver<XmlMigrationHelper.SeldavioDocument>(doc => new ProviderIdSeldavioDocumentMapperSubset());

            // Applies only when the source's runtime type is exactly
            // XmlMigrationHelper.RiskSource.
            AddResolver<XmlMigrationHelper.RiskSource>(rs => new OriginalRiskSourceMapperSubset(rs));
        }

        /// <summary>
        /// Wraps a strongly typed factory in an object-typed delegate stored under typeof(T). The
        /// (T) cast inside cannot fail in practice, because GetInstance looks up the factory by the
        /// source's own runtime type.
        /// </summary>
        void AddResolver<T>(Func<T, IDataValueMapperSubset> subsetFactory)
            => specificResolvers.AddToList(typeof(T), new(typeof(T), x => subsetFactory((T)x)));

        /// <summary>
        /// Same wrapping as AddResolver, but for builders that produce collection item factories
        /// for a source.
        /// </summary>
        void AddItemFactory<T>(Func<T, ICollectionItemFactorySubset> factoryFactory)
            => specificItemFactories.AddToList(typeof(T), new(typeof(T), x => factoryFactory((T)x)));

        /// <summary>
        /// Builds a TTarget for a source in a fixed order. First come the registered subsets for
        /// source.GetType(), then a collection converter, then a one-to-one mapper. The lookup uses
        /// the exact runtime type, so a subclass of a registered type gets no specific subsets. A
        /// null source throws NullReferenceException at GetType.
        /// </summary>
        public TTarget GetInstance<TTarget>(object source)
        {
            var subsets = new List<IDataValueMapperSubset>();

            if (specificResolvers.TryGetValue(source.GetType(), out var resolvers))
            {
                // Invokes each registered factory with the source, so a SeldavioDocument yields
                // three subsets in registration order.
                subsets.AddRange(resolvers.Select(x => x.SubsetFactory(source)));
            }

            var itemFactories = new List<ICollectionItemFactorySubset>();

            if (specificItemFactories.TryGetValue(source.GetType(), out var factories))
            {
                // If no item factories are registered for the type, this list stays empty and the
                // fallback factory below receives no specific factories.
                itemFactories.AddRange(factories.Select(x => x.FactoryFactory(source)));
            }

            // ignoredProperties is computed before the converter is added, so it lists only the
            // leaves already handled by the specific subsets. For example, leaves claimed by
            // RiskAssessmentMappingSubset are skipped here, so they are not mapped twice.
            subsets.Add(new CollectionTypeConverterMapperSubset<TTarget>(source,
                collectionItemFactory: new FallbackCollectionItemFactory(source, itemFactories),
                ignoredProperties: subsets.SelectMany(x => x.HandledData.Select(a => a.Leaf)).ToArray()
            ));

            // Added last and given a snapshot array of every earlier subset, including the
            // converter, plus this resolver. This lets it both see what has already been handled
            // and resolve nested values.
            subsets.Add(new OneOnOnePropertyMapperSubset<TTarget>(source, subsets.ToArray(), this));

            // The proxy reads through the ordered subsets, and IncludeDefaultValues supplies
            // defaults for TTarget before TypeFactory builds the property-access instance with the
            // shared dispatcher and binary cache.
            return TypeFactory.GetPropertyAccessInstance<TTarget>(
                PropertyDefaultValueHelper.IncludeDefaultValues<TTarget>(new DataValueMapperProxy(subsets)),
                dispatcher, binaryCache
            );
        }
    }
}
