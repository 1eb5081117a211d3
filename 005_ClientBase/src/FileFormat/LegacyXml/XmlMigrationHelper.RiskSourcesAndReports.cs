/*
 * Reads the legacy XML format of a risk-assessment document into in-memory objects: question
 * answers, risk sources with before and after assessments and their measures, lifting-equipment
 * test reports, part requirements and signatures. Each reader uses SelectSingleNode on fixed child
 * element names and copies InnerText into properties, so a missing required element fails with a
 * NullReferenceException. Embedded images are decoded from base64 CDATA into a dictionary that the
 * caller passes in, keyed by ImmutableDataId, while the objects keep only ImageView references to
 * those ids. QuestionAnswer, PartRequirement and SignatureInfo can also write themselves back out
 * as XML elements. The Measure, report, part and signature classes raise PropertyChanged from
 * their setters only when the stored value actually changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml;
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.FileFormat.LegacyXml
{
    public sealed partial class XmlMigrationHelper
    {
        private sealed partial class QuestionAnswer : INotifyPropertyChanged
        {
            /// <summary>
            /// Version marker of a question answer. ToXml writes no attribute for Default, so only
            /// Updated and New appear in the XML, and a missing attribute is read back as whatever
            /// Version already held.
            /// </summary>
            public enum VersionState
            {
                Default,
                Updated,
                New
            }

            /// <summary>
            /// The four Answer* flags behave like one radio group over the single answer field.
            /// Each getter is true only while answer holds its own state, so at most one of them
            /// reads true at a time. Setting a flag to true moves Answer to that state. Setting one
            /// to false is ignored, so a bound control that unchecks itself does not clear the
            /// answer; the answer changes only when another flag is set to true.
            /// </summary>
            public bool AnswerYes
            {
                get => this.answer == AnswerState.Yes;
                set
                {
                    // Skips the Answer assignment when the state is already Yes, so re-checking an
                    // option that is already selected triggers nothing further.
                    if (value && this.answer != AnswerState.Yes)
                    {
                        Answer = AnswerState.Yes;
                    }
                }
            }

            public bool AnswerNo
            {
                get => this.answer == AnswerState.No;
                set
                {
                    if (value && this.answer != AnswerState.No)
                    {
                        Answer = AnswerState.No;
                    }
                }
            }

            public bool AnswerNA
            {
                get => this.answer == AnswerState.NA;
                set
                {
                    if (value && this.answer != AnswerState.NA)
                    {
                        Answer = AnswerState.NA;
                    }
                }
            }

            public bool AnswerNotGiven
            {
                get => this.answer == AnswerState.NoAnswerGiven;
                set
                {
                    if (value && this.answer != AnswerState.NoAnswerGiven)
                    {
                        Answer = AnswerState.NoAnswerGiven;
                    }
                }
            }

            /// <summary>
            /// Builds a questionAnswer element carrying questionId and answer attributes.
            /// CreateElement only creates the node and does not attach it, so the caller must
            /// append the returned element into the tree. For example, a Default answer produces
            /// just the two attributes, while an Updated one also gets a version attribute.
            /// </summary>
            public XmlNode ToXml(XmlDocument doc)
            {
                var node = (XmlElement)doc.CreateElement("questionAnswer");
                node.SetAttribute("questionId", this.QuestionId);
                node.SetAttribute("answer", AnswerStateToString(this.Answer));
                // Default is left out on purpose, because FromXml treats a missing version
                // attribute as "leave Version unchanged", which keeps files written by this method
                // round-trippable.
                if (this.Version != VersionState.Default)
                {
                    node.SetAttribute("version", VersionStateToString(this.Version));
                }

                return node;
            }

            /// <summary>
            /// Reverse of ToXml. XmlElement.GetAttribute returns an empty string for an absent
            /// attribute, so a missing questionId gives an empty id instead of null. The answer
            /// text goes through StringToAnswerState before it is stored.
            /// </summary>
            public static QuestionAnswer FromXml(XmlElement xml)
            {
                var result = new QuestionAnswer(xml.GetAttribute("questionId"));
                result.Answer = StringToAnswerState(xml.GetAttribute("answer"));
                // Checks HasAttribute first because GetAttribute cannot tell an absent version
                // from an empty one. Only a present attribute is passed to StringToAnswerState's
                // sibling StringToVersionState.
                if (xml.HasAttribute("version"))
                {
                    result.Version = StringToVersionState(xml.GetAttribute("version"));
                }

                return result;
            }

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Raises PropertyChanged with the given name. The null-conditional call makes this a
            /// no-op when nothing has subscribed.
            /// </summary>
            private void NotifyPropertyChanged(string info)
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// One risk-source entry read from its XML element in the constructor: text fields, the
        /// before and after risk assessments, its images and its non-empty measures. Index is fixed
        /// at construction and cannot change afterwards.
        /// </summary>
        private sealed class RiskSource
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public string Source { get; set; }

            public string Cause { get; set; }

            public string Consequence { get; set; }

            public AlertFlagEnum AlertFlagMask { get; set; }

            /// <summary>
            /// The constructor does not set Zone or AlertFlagMask from XML, so Zone stays an empty
            /// string, not null, unless something assigns it later.
            /// </summary>
            public string Zone { get; set; } = string.Empty;

            public int Index { get; }

            public ObservableCollection<Measure> Measures { get; }

            public ObservableCollection<IImageView> Images { get; }

            /// <summary>
            /// Both assessment objects come from field initializers, which run before the
            /// constructor body, so SetRiskAssessment can fill them in place through the get-only
            /// properties.
            /// </summary>
            public IRiskAssessment BeforeAssessment { get; } = new XmlRiskAssessment();

            public IRiskAssessment AfterAssessment { get; } = new XmlRiskAssessment();

            /// <summary>
            /// Plain property bag behind IRiskAssessment. Null in the int? fields means "not
            /// defined"; SetRiskAssessment turns XML values below 1 into null.
            /// </summary>
            public sealed class XmlRiskAssessment : IRiskAssessment
            {
                public RiskAssessmentMethod Method { get; set; }

                public int? Severity { get; set; }

                public int? Exposure { get; set; }

                public int? ExposurePLr { get; set; }

                public bool LessThan10MinExposure { get; set; }

                public int? Occurance { get; set; }

                public int? Avoidance { get; set; }

                public int? AvoidancePLr { get; set; }

                public bool PLrReduce { get; set; }
            }

            /// <summary>
            /// Builds the entry from a risk-source element. The child elements source, cause,
            /// damage, images and measures must all exist, or SelectSingleNode returns null and the
            /// next member access throws. Decoded image bytes are added to imageTarget, which is
            /// shared with the caller and with other entries.
            /// </summary>
            public RiskSource(XmlNode xml, IDictionary<ImmutableDataId, byte[]> imageTarget, int index)
            {
                this.Index = index;
                this.Measures = new ObservableCollection<Measure>();
                this.Images = new ObservableCollection<IImageView>();
                this.Source = xml.SelectSingleNode("source").InnerText;
                this.Cause = xml.SelectSingleNode("cause").InnerText;
                // The consequence text is stored under the element name damage, not consequence.
                this.Consequence = xml.SelectSingleNode("damage").InnerText;
                // Only the before assessment passes parseMethod = true. That makes it the one that
                // infers the PLr fields from old values and reads the Use* method flags. The after
                // assessment keeps Method = Default.
                SetRiskAssessment(this.BeforeAssessment, "before", xml, true);
                SetRiskAssessment(this.AfterAssessment, "after", xml, false);
                XmlToImages(xml.SelectSingleNode("images"), this.Images, imageTarget);
                var measures = xml.SelectSingleNode("measures");
                // Every child node of measures is cast to XmlElement, so a non-element child such
                // as an XML comment would throw InvalidCastException here.
                foreach (XmlNode measure in measures.ChildNodes)
                {
                    // The measure gets this entry as its parent before it is parsed. Measures for
                    // which IsEmpty reports true are dropped, so the count of Measures can be
                    // smaller than the count of XML children.
                    var result = new Measure(this);
                    result.FromXml((XmlElement)measure);
                    if (!result.IsEmpty())
                    {
                        this.Measures.Add(result);
                    }
                }
            }

            /// <summary>
            /// Fills images from the image children of imagesNode and also stores each decoded byte
            /// array in imageTarget under its ImmutableDataId. The same helper is shared by the
            /// lifting-equipment report for its three image sections. A null imagesNode throws on
            /// the SelectNodes call.
            /// </summary>
            public static void XmlToImages(XmlNode imagesNode, ObservableCollection<IImageView> images, IDictionary<ImmutableDataId, byte[]> imageTarget)
            {
                // Clears the target first, so calling this again replaces the collection's
                // contents instead of appending to them.
                images.Clear();
                foreach (XmlNode image in imagesNode.SelectNodes("image"))
                {
                    // The first child of each image element must be a CDATA section holding
                    // base64. A plain text child fails the cast with InvalidCastException, and
                    // malformed base64 makes Convert.FromBase64String throw FormatException.
                    var imageData = Convert.FromBase64String(((XmlCDataSection)image.FirstChild).Data);
                    var imageId = ImmutableDataId.GetId(imageData);
                    // Uses indexer assignment instead of Add. A second image that yields the same
                    // id overwrites the earlier entry instead of throwing, and each such image
                    // still gets its own ImageView.
                    imageTarget[imageId] = imageData;
                    images.Add(new ImageView(imageId, ImageRotationEnum.None));
                }
            }

            /// <summary>
            /// Fills one assessment from elements named prefix plus a suffix, for example
            /// "beforeSe" or "afterPLrF". The four base numbers are always read, and the PLr
            /// numbers are taken from the newer elements when present. Otherwise, for the before
            /// assessment only, they are derived from the base numbers. Values below 1 become null,
            /// and the Use* flags pick the method for the before assessment.
            /// </summary>
            private static void SetRiskAssessment(IRiskAssessment target, string prefix, XmlNode xml, bool parseMethod)
            {
                //// Some people write *negative* numbers to indicate undefined. Damn.
                int? NegativeToNull(int value)
                {
                    // Treats 0 and every negative value as undefined. For example, -1 and 0 give
                    // null, while 3 stays 3.
                    if (value < 1)
                    {
                        return null;
                    }

                    return value;
                }

                int? ParseNodeInt(string nodeName)
                {
                    // Reads prefix plus nodeName as an int. A missing element throws
                    // NullReferenceException, and empty or non-numeric text makes int.Parse throw
                    // FormatException, so these base elements are effectively required.
                    return NegativeToNull(int.Parse(xml.SelectSingleNode(prefix + nodeName).InnerText));
                }

                bool ParseNodeBool(string nodeName)
                {
                    var node = xml.SelectSingleNode(prefix + nodeName);
                    // A missing element gives false, because null compared with "true" is false.
                    // The comparison is exact, so "True" or "1" also read as false.
                    return node?.InnerText == "true";
                }

                //// Always parse these numbers regardless of assessment method.
                target.Severity = ParseNodeInt("A");
                // The suffix-to-property mapping is fixed by the format: A goes to Severity, Se to
                // Exposure, Su to Avoidance and Sf to Occurance.
                target.Exposure = ParseNodeInt("Se");
                target.Avoidance = ParseNodeInt("Su");
                target.Occurance = ParseNodeInt("Sf");

                //// If new fields exist, use them.
                if (xml.SelectSingleNode(prefix + "PLrF") != null)
                {
                    // A PLrF element marks a file that already has the newer fields. Its presence
                    // also triggers reading PLrReduce, which defaults to false when that element
                    // is absent.
                    target.ExposurePLr = ParseNodeInt("PLrF");
                    target.PLrReduce = ParseNodeBool("PLrReduce");
                }

                //// If new fields don't exist, infer them from old fields.
                else if (parseMethod)
                {
                    // Derives ExposurePLr from Exposure. An undefined Exposure becomes -1 and then
                    // null, Exposure 4 or 5 gives 2, and any other defined value gives 1. For
                    // example, an Exposure text of "0" becomes null, then -1, then null, while "5"
                    // gives 2 and "3" gives 1.
                    var def = target.Exposure ?? -1;
                    target.ExposurePLr = NegativeToNull(def == -1 ? -1 : def == 4 || def == 5 ? 2 : 1);
                    target.PLrReduce = false;
                }

                //// Again, if new field exist, use them.
                if (xml.SelectSingleNode(prefix + "PLrP") != null)
                {
                    // PLrP is checked separately from PLrF, so a file may carry one newer field
                    // without the other. The missing one is then inferred (before assessment) or
                    // left as it was (after assessment).
                    target.AvoidancePLr = ParseNodeInt("PLrP");
                }

                //// Otherwise infer them.
                else if (parseMethod)
                {
                    var def = target.Avoidance ?? -1;
                    // Derives AvoidancePLr from Avoidance. Avoidance 5 gives 2, any other defined
                    // value gives 1, and an undefined Avoidance, seen here as -1, gives -1,
                    // because this expression is not passed through NegativeToNull.
                    target.AvoidancePLr = def == -1 ? -1 : def == 5 ? 2 : 1;
                }

                // Method is reset to Default before any flag is checked, so the after assessment,
                // and a before assessment without any Use* flag, end up as Default.
                target.Method = RiskAssessmentMethod.Default;
                // Read for both assessments, whatever parseMethod says. A missing element yields
                // false.
                target.LessThan10MinExposure = ParseNodeBool("ExposureLessThan10Min");
                if (parseMethod)
                {
                    // The flags are tested in a fixed order, so if a file sets several of them,
                    // UsePLr wins over UseSIL, and UseSIL wins over UseCategory.
                    if (ParseNodeBool("UsePLr"))
                    {
                        target.Method = RiskAssessmentMethod.PLr;
                    }
                    else if (ParseNodeBool("UseSIL"))
                    {
                        target.Method = RiskAssessmentMethod.SIL;
                    }
                    else if (ParseNodeBool("UseCategory"))
                    {
                        target.Method = RiskAssessmentMethod.Category;
                    }
                }
            }
        }

        /// <summary>
        /// An observable collection that is permanently empty and read-only. Queries answer as an
        /// empty list would: Count 0, Contains false, IndexOf -1, and enumeration yields nothing.
        /// Every mutating member throws NotSupportedException. Measure uses it for Images, so
        /// measures read from this format carry no images of their own.
        /// </summary>
        private sealed class AlwaysEmptyCollection<T> : IObservableCollection<T>
        {
            /// <summary>
            /// Both events are declared to satisfy the interface but are not raised anywhere in
            /// this class, which matches a collection whose contents cannot change.
            /// </summary>
            public event NotifyCollectionChangedEventHandler CollectionChanged;
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Adding is rejected like the other mutators, so callers must check IsReadOnly, which
            /// returns true, before trying to change the collection.
            /// </summary>
            public void Add(T item)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public bool Contains(T item)
            {
                return false;
            }

            /// <summary>
            /// Copies nothing, because there are no items; the array and arrayIndex are left
            /// untouched.
            /// </summary>
            public void CopyTo(T[] array, int arrayIndex)
            {
            }

            public IEnumerator<T> GetEnumerator()
            {
                yield break;
            }

            public int IndexOf(T item)
            {
                return -1;
            }

            public void Insert(int index, T item)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// New is a mutator too, and throws instead of creating an item.
            /// </summary>
            public T New()
            {
                throw new NotSupportedException();
            }

            public bool Remove(T item)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public int Count
            {
                get { return 0; }
            }

            public bool IsReadOnly
            {
                get { return true; }
            }

            public T this[int index]
            {
                // Even reading by index throws NotSupportedException, not an out-of-range
                // exception, because no index is valid for an empty collection.
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                yield break;
            }

            public void MoveToIndex(T item, int index)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// A single measure of a risk source, filled from XML by FromXml after construction.
        /// Setters raise PropertyChanged only on a real change, and some of them also announce
        /// dependent property names.
        /// </summary>
        private sealed class Measure : IMeasure
        {
            /// <summary>
            /// Public field behind the Parent property. Writing the field directly bypasses the
            /// change notifications that the Parent setter raises.
            /// </summary>
            public RiskSource parent;
            private MeasureType type;
            private string measureText;
            private string originalMeasure;
            private string responsible;
            private string decidedDate;
            private string inspectionDate;
            private string signature;
            private bool isDecided;
            private string notes;
            private int index;
            private IObservableCollection<IImageView> images;

            /// <summary>
            /// Starts every text field as an empty string, never null, so FromXml and the IsDecided
            /// check can rely on Length. Index starts at 1, but FromXml later sets it to 0.
            /// </summary>
            public Measure(RiskSource parent)
            {
                this.parent = parent;
                this.measureText = "";
                this.originalMeasure = "";
                this.responsible = "";
                this.decidedDate = "";
                this.inspectionDate = "";
                this.signature = "";
                this.notes = "";
                this.index = 1;
                this.images = new AlwaysEmptyCollection<IImageView>();
            }

            /// <summary>
            /// Reads one measure element. The elements type, commentMeasure, decidedMeasure,
            /// responsible, decidedDate, inspectionDate and signature are required. Notes is not
            /// read, so it stays an empty string.
            /// </summary>
            public void FromXml(XmlElement xml)
            {
                // Two sets of type codes lead to the same enum values: K and C map to Comment, KS
                // and CS to ConstructionSafeguard, and Ö and O to Other. D maps to Documentation
                // and M to Marking, while an empty code maps to Unspecified. Any other code
                // matches no branch, so Type keeps its previous value.
                var measureType = xml.SelectSingleNode("type").InnerText;
                if (measureType == "K")
                {
                    this.Type = MeasureType.Comment;
                }
                else if (measureType == "KS")
                {
                    this.Type = MeasureType.ConstructionSafeguard;
                }
                else if (measureType == "D")
                {
                    this.Type = MeasureType.Documentation;
                }
                else if (measureType == "M")
                {
                    this.Type = MeasureType.Marking;
                }
                else if (measureType == "Ö")
                {
                    this.Type = MeasureType.Other;
                }
                else if (measureType == "")
                {
                    this.Type = MeasureType.Unspecified;
                }
                else if (measureType == "C")
                {
                    this.Type = MeasureType.Comment;
                }
                else if (measureType == "CS")
                {
                    this.Type = MeasureType.ConstructionSafeguard;
                }
                else if (measureType == "O")
                {
                    this.Type = MeasureType.Other;
                }
                // The commentMeasure element feeds OriginalMeasure, and decidedMeasure feeds
                // MeasureText.
                this.OriginalMeasure = xml.SelectSingleNode("commentMeasure").InnerText;
                this.MeasureText = xml.SelectSingleNode("decidedMeasure").InnerText;
                this.Responsible = xml.SelectSingleNode("responsible").InnerText;
                this.DecidedDate = xml.SelectSingleNode("decidedDate").InnerText;
                this.InspectionDate = xml.SelectSingleNode("inspectionDate").InnerText;
                this.Signature = xml.SelectSingleNode("signature").InnerText;
                // A measure counts as decided only when both texts are non-empty. For example, an
                // original of "Guard" with an empty decided text gives false, and both filled
                // gives true.
                this.IsDecided = this.OriginalMeasure.Length > 0 && this.MeasureText.Length > 0;
                this.Index = 0;
            }

            void UpdateProposedMeasure()
            {
            }

            /// <summary>
            /// Changing the parent also raises RiskItemNumber, because that name's value depends on
            /// which risk source owns the measure. The != test compares references.
            /// </summary>
            public RiskSource Parent
            {
                get { return this.parent; }
                set
                {
                    if (this.parent != value)
                    {
                        this.parent = value;
                        this.NotifyPropertyChanged("Parent");
                        this.NotifyPropertyChanged("RiskItemNumber");
                    }
                }
            }

            /// <summary>
            /// Also raises TypeAsString, so bindings showing the text form of the type refresh
            /// together with Type.
            /// </summary>
            public MeasureType Type
            {
                get { return this.type; }
                set
                {
                    if (this.type != value)
                    {
                        this.type = value;
                        this.NotifyPropertyChanged("Type");
                        this.NotifyPropertyChanged("TypeAsString");
                    }
                }
            }

            public string MeasureText
            {
                get { return this.measureText; }
                set
                {
                    // String != compares values here, so assigning equal text from a different
                    // instance raises nothing.
                    if (this.measureText != value)
                    {
                        this.measureText = value;
                        this.UpdateProposedMeasure();
                        this.NotifyPropertyChanged("MeasureText");
                    }
                }
            }

            public string OriginalMeasure
            {
                get { return this.originalMeasure; }
                set
                {
                    if (this.originalMeasure != value)
                    {
                        this.originalMeasure = value;
                        this.NotifyPropertyChanged("OriginalMeasure");
                    }
                }
            }

            public string Responsible
            {
                get { return this.responsible; }
                set
                {
                    if (this.responsible != value)
                    {
                        this.responsible = value;
                        this.NotifyPropertyChanged("Responsible");
                    }
                }
            }

            public string DecidedDate
            {
                get { return this.decidedDate; }
                set
                {
                    if (this.decidedDate != value)
                    {
                        this.decidedDate = value;
                        this.NotifyPropertyChanged("DecidedDate");
                    }
                }
            }

            public string InspectionDate
            {
                get { return this.inspectionDate; }
                set
                {
                    if (this.inspectionDate != value)
                    {
                        this.inspectionDate = value;
                        this.NotifyPropertyChanged("InspectionDate");
                    }
                }
            }

            public string Signature
            {
                get { return this.signature; }
                set
                {
                    if (this.signature != value)
                    {
                        this.signature = value;
                        this.NotifyPropertyChanged("Signature");
                    }
                }
            }

            public bool IsDecided
            {
                get { return this.isDecided; }
                set
                {
                    if (this.isDecided != value)
                    {
                        this.isDecided = value;
                        this.NotifyPropertyChanged("IsDecided");
                    }
                }
            }

            public string Notes
            {
                get { return this.notes; }
                set
                {
                    if (this.notes != value)
                    {
                        this.notes = value;
                        this.NotifyPropertyChanged("Notes");
                    }
                }
            }

            /// <summary>
            /// FromXml sets this to 0, so every measure read from this format ends with Index 0,
            /// whatever the constructor set.
            /// </summary>
            public int Index
            {
                get { return this.index; }
                set
                {
                    if (this.index != value)
                    {
                        this.index = value;
                        this.NotifyPropertyChanged("Index");
                    }
                }
            }

            /// <summary>
            /// Get-only: the property returns the AlwaysEmptyCollection assigned in the
            /// constructor.
            /// </summary>
            public IObservableCollection<IImageView> Images
            {
                get { return this.images; }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Shared notifier for all setters. The null-conditional call makes it a no-op when
            /// nothing has subscribed.
            /// </summary>
            private void NotifyPropertyChanged(string info)
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Lifting-equipment test report read from XML by FromXml. Text fields start as empty
        /// strings and the two defect answers start as null. Its three image sections reuse
        /// RiskSource.XmlToImages and share the caller's image dictionary.
        /// </summary>
        private sealed class LiftingEquipmentTestReport
        {
            /// <summary>
            /// Every property follows the same pattern: compare, store, then raise PropertyChanged
            /// named through nameof, so renaming a property keeps the notification name in step.
            /// </summary>
            public string TestEquipment
            {
                get => this.testEquipment;
                set
                {
                    if (this.testEquipment != value)
                    {
                        this.testEquipment = value;
                        NotifyPropertyChanged(nameof(TestEquipment));
                    }
                }
            }

            public string TestObject
            {
                get => this.testObject;
                set
                {
                    if (this.testObject != value)
                    {
                        this.testObject = value;
                        NotifyPropertyChanged(nameof(TestObject));
                    }
                }
            }

            public string TestFactor
            {
                get => this.testFactor;
                set
                {
                    if (this.testFactor != value)
                    {
                        this.testFactor = value;
                        NotifyPropertyChanged(nameof(TestFactor));
                    }
                }
            }

            public string MaximumLoad
            {
                get => this.maximumLoad;
                set
                {
                    if (this.maximumLoad != value)
                    {
                        this.maximumLoad = value;
                        NotifyPropertyChanged(nameof(MaximumLoad));
                    }
                }
            }

            public string TestWeight
            {
                get => this.testWeight;
                set
                {
                    if (this.testWeight != value)
                    {
                        this.testWeight = value;
                        NotifyPropertyChanged(nameof(TestWeight));
                    }
                }
            }

            public string OcularExaminationBeforeTest
            {
                get => this.ocularExaminationBeforeTest;
                set
                {
                    if (this.ocularExaminationBeforeTest != value)
                    {
                        this.ocularExaminationBeforeTest = value;
                        NotifyPropertyChanged(nameof(OcularExaminationBeforeTest));
                    }
                }
            }

            /// <summary>
            /// Tri-state answer: true, false, or null for not answered. A string that is neither
            /// "true" nor "false" reads as null.
            /// </summary>
            public bool? DefectsDetectableBeforeTest
            {
                get => this.defectsDetectableBeforeTest;
                set
                {
                    if (this.defectsDetectableBeforeTest != value)
                    {
                        this.defectsDetectableBeforeTest = value;
                        NotifyPropertyChanged(nameof(DefectsDetectableBeforeTest));
                    }
                }
            }

            public string OcularExaminationAfterTest
            {
                get => this.ocularExaminationAfterTest;
                set
                {
                    if (this.ocularExaminationAfterTest != value)
                    {
                        this.ocularExaminationAfterTest = value;
                        NotifyPropertyChanged(nameof(OcularExaminationAfterTest));
                    }
                }
            }

            public bool? DefectsDetectableAfterTest
            {
                get => this.defectsDetectableAfterTest;
                set
                {
                    if (this.defectsDetectableAfterTest != value)
                    {
                        this.defectsDetectableAfterTest = value;
                        NotifyPropertyChanged(nameof(DefectsDetectableAfterTest));
                    }
                }
            }

            public string OtherNotes
            {
                get => this.otherNotes;
                set
                {
                    if (this.otherNotes != value)
                    {
                        this.otherNotes = value;
                        NotifyPropertyChanged(nameof(OtherNotes));
                    }
                }
            }

            public string PlaceDate
            {
                get => this.placeDate;
                set
                {
                    if (this.placeDate != value)
                    {
                        this.placeDate = value;
                        NotifyPropertyChanged(nameof(PlaceDate));
                    }
                }
            }

            public string ResponsibleTestCompany
            {
                get => this.responsibleTestCompany;
                set
                {
                    if (this.responsibleTestCompany != value)
                    {
                        this.responsibleTestCompany = value;
                        NotifyPropertyChanged(nameof(ResponsibleTestCompany));
                    }
                }
            }

            public string PersonResponsible
            {
                get => this.personResponsible;
                set
                {
                    if (this.personResponsible != value)
                    {
                        this.personResponsible = value;
                        NotifyPropertyChanged(nameof(PersonResponsible));
                    }
                }
            }

            public ObservableCollection<IImageView> TestObjectImages
            {
                get => this.testObjectImages;
            }

            public ObservableCollection<IImageView> TestEquipmentImages
            {
                get => this.testEquipmentImages;
            }

            public ObservableCollection<IImageView> OtherNotesImages
            {
                get => this.otherNotesImages;
            }

            /// <summary>
            /// The thirteen scalar elements are required, and a missing one throws on InnerText.
            /// The three image sections are optional, and a missing section leaves its collection
            /// as it was, empty on a new instance. Decoded images are added to imageTarget.
            /// </summary>
            public void FromXml(XmlElement xml, IDictionary<ImmutableDataId, byte[]> imageTarget)
            {
                this.TestEquipment = xml.SelectSingleNode("testEquipment").InnerText;
                this.TestObject = xml.SelectSingleNode("testObject").InnerText;
                this.MaximumLoad = xml.SelectSingleNode("maximumLoad").InnerText;
                this.TestFactor = xml.SelectSingleNode("testFactor").InnerText;
                this.TestWeight = xml.SelectSingleNode("testWeight").InnerText;
                this.OcularExaminationBeforeTest = xml.SelectSingleNode("ocularExaminationBeforeTest").InnerText;
                // Passes the text through stringToBool, so "true" gives true, "false" gives false,
                // and anything else, such as "N/A" or an empty string, gives null.
                this.DefectsDetectableBeforeTest = stringToBool(xml.SelectSingleNode("defectsDetectableBeforeTest").InnerText);
                this.OcularExaminationAfterTest = xml.SelectSingleNode("ocularExaminationAfterTest").InnerText;
                this.DefectsDetectableAfterTest = stringToBool(xml.SelectSingleNode("defectsDetectableAfterTest").InnerText);
                this.OtherNotes = xml.SelectSingleNode("otherNotes").InnerText;
                this.ResponsibleTestCompany = xml.SelectSingleNode("responsibleTestCompany").InnerText;
                this.PlaceDate = xml.SelectSingleNode("placeDate").InnerText;
                this.PersonResponsible = xml.SelectSingleNode("personResponsible").InnerText;
                // Unlike RiskSource, this checks the images element for null before calling
                // XmlToImages, which would throw on a null node.
                var images = xml.SelectSingleNode("testObjectImages");
                if (images != null)
                {
                    RiskSource.XmlToImages(images, this.TestObjectImages, imageTarget);
                }

                images = xml.SelectSingleNode("testEquipmentImages");
                if (images != null)
                {
                    RiskSource.XmlToImages(images, this.TestEquipmentImages, imageTarget);
                }

                images = xml.SelectSingleNode("otherNotesImages");
                if (images != null)
                {
                    RiskSource.XmlToImages(images, this.OtherNotesImages, imageTarget);
                }
            }

            /// <summary>
            /// Writes the tri-state value as "true", "false" or "N/A". Since stringToBool maps
            /// "N/A" to null, every value survives a round trip through this pair.
            /// </summary>
            private static string boolToString(bool? b)
            {
                if (b == true)
                {
                    return "true";
                }
                if (b == false)
                {
                    return "false";
                }
                return "N/A";
            }

            /// <summary>
            /// Exact, case-sensitive match; "True" reads as null, not true.
            /// </summary>
            private static bool? stringToBool(string s)
            {
                if (s == "true")
                {
                    return true;
                }
                if (s == "false")
                {
                    return false;
                }
                return null;
            }

            public event PropertyChangedEventHandler PropertyChanged;
            private void NotifyPropertyChanged(string info)
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
            }

            private string testEquipment = "";
            private string testObject = "";
            private string maximumLoad = "";
            private string testFactor = "";
            private string testWeight = "";
            private string ocularExaminationBeforeTest = "";
            private bool? defectsDetectableBeforeTest = null;
            private string ocularExaminationAfterTest = "";
            private bool? defectsDetectableAfterTest = null;
            private string otherNotes = "";
            private string responsibleTestCompany = "";
            private string placeDate = "";
            private string personResponsible = "";
            /// <summary>
            /// The image collections are created once and exposed through get-only properties.
            /// XmlToImages fills them in place, so anything bound to these instances sees the
            /// loaded images.
            /// </summary>
            private ObservableCollection<IImageView> testObjectImages = new ObservableCollection<IImageView>();
            private ObservableCollection<IImageView> testEquipmentImages = new ObservableCollection<IImageView>();
            private ObservableCollection<IImageView> otherNotesImages = new ObservableCollection<IImageView>();
        }

        /// <summary>
        /// Part requirement entry that converts both ways between its six text fields and an XML
        /// element. Approved is stored as a plain bool, so it has no "unknown" state, unlike the
        /// lifting-equipment report.
        /// </summary>
        private sealed class PartRequirement : IPartRequirement
        {
            public event PropertyChangedEventHandler PropertyChanged;
            private void NotifyPropertyChanged(string info)
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
            }

            private static string boolToString(bool b)
            {
                if (b)
                {
                    return "true";
                }
                return "false";
            }

            /// <summary>
            /// Only the exact text "true" gives true. Anything else, including a missing value
            /// written as an empty string, reads as false.
            /// </summary>
            private static bool stringToBool(string s)
            {
                return s == "true";
            }

            /// <summary>
            /// Writes the six fields as child elements in a fixed order and returns a detached
            /// element that the caller must append. FromXml looks children up by name, so it does
            /// not depend on this order.
            /// </summary>
            public XmlElement ToXml(XmlDocument doc)
            {
                XmlElement result, element;
                result = doc.CreateElement("partRequirement");
                element = doc.CreateElement("part");
                element.InnerText = this.Part;
                result.AppendChild(element);
                element = doc.CreateElement("yearOfManufacture");
                element.InnerText = this.YearOfManufacture;
                result.AppendChild(element);
                element = doc.CreateElement("id");
                element.InnerText = this.Id;
                result.AppendChild(element);
                element = doc.CreateElement("subsupplier");
                element.InnerText = this.Subsupplier;
                result.AppendChild(element);
                element = doc.CreateElement("subsupplierRequirements");
                element.InnerText = this.SubsupplierRequirements;
                result.AppendChild(element);
                element = doc.CreateElement("approved");
                // Approved is written as "true" or "false", which stringToBool reads back to the
                // same value.
                element.InnerText = boolToString(this.Approved);
                result.AppendChild(element);
                return result;
            }

            /// <summary>
            /// All six child elements must exist, or the matching InnerText access throws
            /// NullReferenceException. Setting the values through the properties raises
            /// PropertyChanged, but nobody can have subscribed yet on the new instance.
            /// </summary>
            public static PartRequirement FromXml(XmlElement xml)
            {
                var result = new PartRequirement();
                result.Part = xml.SelectSingleNode("part").InnerText;
                result.YearOfManufacture = xml.SelectSingleNode("yearOfManufacture").InnerText;
                result.Id = xml.SelectSingleNode("id").InnerText;
                result.Subsupplier = xml.SelectSingleNode("subsupplier").InnerText;
                result.SubsupplierRequirements = xml.SelectSingleNode("subsupplierRequirements").InnerText;
                result.Approved = stringToBool(xml.SelectSingleNode("approved").InnerText);
                return result;
            }

            public string Part
            {
                get => this.part;
                set
                {
                    if (this.part != value)
                    {
                        this.part = value;
                        NotifyPropertyChanged("Part");
                    }
                }
            }

            public string YearOfManufacture
            {
                get => this.yearOfManufacture;
                set
                {
                    if (this.yearOfManufacture != value)
                    {
                        this.yearOfManufacture = value;
                        NotifyPropertyChanged("YearOfManufacture");
                    }
                }
            }

            public string Id
            {
                get => this.id;
                set
                {
                    if (this.id != value)
                    {
                        this.id = value;
                        NotifyPropertyChanged("Id");
                    }
                }
            }

            public string Subsupplier
            {
                get => this.subsupplier;
                set
                {
                    if (this.subsupplier != value)
                    {
                        this.subsupplier = value;
                        NotifyPropertyChanged("Subsupplier");
                    }
                }
            }

            public string SubsupplierRequirements
            {
                get => this.subsupplierRequirements;
                set
                {
                    if (this.subsupplierRequirements != value)
                    {
                        this.subsupplierRequirements = value;
                        NotifyPropertyChanged("SubsupplierRequirements");
                    }
                }
            }

            public bool Approved
            {
                get => this.approved;
                set
                {
                    if (this.approved != value)
                    {
                        this.approved = value;
                        NotifyPropertyChanged("Approved");
                    }
                }
            }

            private string part = "";
            private string yearOfManufacture = "";
            private string id = "";
            private string subsupplier = "";
            private string subsupplierRequirements = "";
            private bool approved;
        }

        /// <summary>
        /// Holds a signature entry as two text fields and converts both ways with XML.
        /// </summary>
        private sealed class SignatureInfo : ISignatureInfo
        {
            public event PropertyChangedEventHandler PropertyChanged;
            private void NotifyPropertyChanged(string info)
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
            }

            /// <summary>
            /// The root element and one of its children are both named signature. The returned
            /// element is detached and must be appended by the caller.
            /// </summary>
            public XmlElement ToXml(XmlDocument doc)
            {
                XmlElement result, element;
                result = doc.CreateElement("signature");
                element = doc.CreateElement("blockLetter");
                element.InnerText = this.BlockLetter;
                result.AppendChild(element);
                element = doc.CreateElement("signature");
                element.InnerText = this.Signature;
                result.AppendChild(element);
                return result;
            }

            public static SignatureInfo FromXml(XmlElement xml)
            {
                // SelectSingleNode("signature") on the root is relative to it, so it finds the
                // child signature element, not the root itself.
                return new SignatureInfo { BlockLetter = xml.SelectSingleNode("blockLetter").InnerText, Signature = xml.SelectSingleNode("signature").InnerText };
            }

            public string BlockLetter
            {
                get => this.blockLetter;
                set
                {
                    if (this.blockLetter != value)
                    {
                        this.blockLetter = value;
                        NotifyPropertyChanged("BlockLetter");
                    }
                }
            }

            public string Signature
            {
                get => this.signature;
                set
                {
                    if (this.signature != value)
                    {
                        this.signature = value;
                        NotifyPropertyChanged("Signature");
                    }
                }
            }

            private string blockLetter = "";
            private string signature = "";
        }

        private sealed partial class DocumentInfo : IDocumentInfo
        {
            /// <summary>
            /// Raises PropertyChanged for the named property; it does nothing when there are no
            /// subscribers.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            private void NotifyPropertyChanged(string info)
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
            }

            /// <summary>
            /// Writes a bool as "true" or "false", matching what stringToBool reads back.
            /// </summary>
            private static string boolToString(bool b)
            {
                if (b)
                {
                    return "true";
                }
                return "false";
            }

            /// <summary>
            /// Exact-match conversion: only "true" gives true, and every other text, including
            /// "True", gives false.
            /// </summary>
            private static bool stringToBool(string s)
            {
                return s == "true";
            }

            private bool toCustomer = false;
        }
    }
}
