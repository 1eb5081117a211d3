/*
 * Migrates a legacy XML document in place to a newer layout, choosing steps from its formatVersion
 * attribute, and holds the legacy model types used while reading such documents. Upgrade runs
 * every step whose version threshold the file is at or below, so an older file passes through each
 * later step in order, and later steps depend on earlier ones. Risk items are moved into new
 * containers purely by position. The counts come from a risk items schema selected by the
 * document's questions version. The model classes raise PropertyChanged only when a value actually
 * changes.
 */
using Seldavio.Data.Contract;
using Seldavio.Document.Model;
using Seldavio.Document.Model.Schema;
using Seldavio.Document.Model.MD2006;
using Seldavio.Toolbox;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace Seldavio.Document.Model.FileFormat.LegacyXml
{
	public sealed partial class XmlMigrationHelper {

		/// <summary>
		/// Legacy risk item read from XML, holding its parsed question answers and the risk sources
		/// that carry any content.
		/// </summary>
		private sealed class RiskItem {
	        public ObservableCollection<QuestionAnswer> QuestionAnswers { get; }
	        public ObservableCollection<RiskSource> RiskSources { get; }
			public RiskItem() {
	            QuestionAnswers = new ObservableCollection<QuestionAnswer>( );
	            RiskSources = new ObservableCollection<RiskSource>( );
			}
			public int Index { get; set; }
			public string Number { get; set; }
			public string Type { get; set; }

			/// <summary>
			/// Expects questionAnswers and riskSources child elements. Both collections are filled
			/// before the number attribute is checked, so when that check throws, the item already
			/// holds the parsed lists.
			/// </summary>
			public void FromXml(XmlElement xml, IDictionary<ImmutableDataId, byte[]> imageTarget, ref int riskSourceIndex) {
				QuestionAnswers.Clear();
				RiskSources.Clear();
				foreach(XmlNode node in (xml.SelectSingleNode("questionAnswers")).ChildNodes) {
	                QuestionAnswers.Add( QuestionAnswer.FromXml( (XmlElement) node ) );
				}
				foreach(XmlNode riskSource in (xml.SelectSingleNode("riskSources")).ChildNodes) {
					// True only if all four nodes exist and have empty text; a missing node makes
					// it false, so that source is kept.
					bool XmlRiskSourceIsEmpty = (new string[]{"source", "cause", "damage", "images"})
						.All(delegate(string nodeName) {
						XmlNode node = riskSource.SelectSingleNode(nodeName);
						return node != null && String.IsNullOrEmpty(node.InnerText);
					});
					// True only if all three initial-risk nodes exist and hold exactly "-1".
					bool XmlRiskSourceInitialRiskMode = (new []{"beforeA", "beforeS", "beforeR"})
						.All(delegate(string nodeName) {
						XmlNode node = riskSource.SelectSingleNode(nodeName);
						return node != null && String.Equals(node.InnerText, "-1");
					});

					// The source is built before the keep test because its measures and images
					// also decide whether it is kept.
					var newRiskSource = new RiskSource(riskSource, imageTarget, riskSourceIndex);
					// A source is dropped only when it is blank, has the "-1" initial risk in all
					// three fields, and has no measures or images.
					if( !XmlRiskSourceIsEmpty 
						|| !XmlRiskSourceInitialRiskMode 
						|| newRiskSource.Measures.Count > 0 
						|| newRiskSource.Images.Count > 0) {
						// riskSourceIndex is passed by ref and shared across items, so kept
						// sources get consecutive indices over the whole document. Example:
						// starting at 4 with sources kept, dropped, kept, the first is built with
						// 4 and the third with 5. The dropped one was also built with 5 but then
						// discarded.
						riskSourceIndex++;
						RiskSources.Add( newRiskSource );
					}
				}

				// GetAttribute yields an empty string when the attribute is absent, so a missing
				// number fails the check below.
				Number = xml.GetAttribute("number");
				if( string.IsNullOrWhiteSpace(Number) )
					throw new Exception("Error: Empty number field");
			}
		}

		class DocumentVersionMigrator {
			/// <summary>
			/// An absent formatVersion becomes "0.0.0", so every step runs. Example: "1.0.6" skips
			/// the first block and runs the other two, while "1.1.3" or later runs none. The
			/// thresholds use &lt;=, so a file at exactly 1.0.5 still gets the 1.0.5 step.
			/// </summary>
			public static void Upgrade(XmlDocument doc, IRiskItemsSchemaManager schemaManager) {
				string formatVersion = doc.DocumentElement.GetAttribute("formatVersion");
				if( formatVersion.Length == 0 )
					formatVersion = "0.0.0";

				if( VersionToNum(formatVersion) <= VersionToNum("1.0.5") ) {
					string questionsVersion = GetQuestionsVersion(doc);
					IRiskItemsSchema MD2006Schema = schemaManager.GetSchema(MD2006RiskItemsSchema.GetRiskItemsSchemaId(questionsVersion)).GetOrThrow();
					// Must come before the options step, because IsAnyRiskItemFilledOut looks in
					// the riskItemsMD2 to MD6 containers that this call creates and fills.
					UpdateRiskItems(doc, MD2006Schema);
					UpdateRiskAssessmentOptionsToVersion105(doc);
				}

				if( VersionToNum(formatVersion) <= VersionToNum("1.0.6") ) {
					UpgradeFrom106To107(doc);
				}

				if( VersionToNum(formatVersion) <= VersionToNum("1.1.2") ) {
					string questionsVersion = GetQuestionsVersion(doc);
					// The schema is looked up again here because the earlier block does not run
					// for files newer than 1.0.5.
					IRiskItemsSchema MD2006Schema = schemaManager.GetSchema(MD2006RiskItemsSchema.GetRiskItemsSchemaId(questionsVersion)).GetOrThrow();
					UpgradeFrom112To113(doc, MD2006Schema);
				}

			}
			
			/// <summary>
			/// Only the inner text of analyzedBy and dateRevision is carried over into participants
			/// and history. The new elements go to the end of the root rather than to the old
			/// positions. Four empty header elements are then appended.
			/// </summary>
			private static void UpgradeFrom106To107(XmlDocument doc) {
				XmlElement root = (XmlElement)doc.SelectSingleNode("seldavioDocument");
				XmlElement analyzedBy = (XmlElement)root.SelectSingleNode("analyzedBy");
				XmlElement participants = doc.CreateElement("participants");
				participants.InnerText = analyzedBy.InnerText;
				root.RemoveChild(analyzedBy);
				root.AppendChild(participants);

				XmlElement dateRevision = (XmlElement)root.SelectSingleNode("dateRevision");

				XmlElement history = doc.CreateElement("history");
				history.InnerText = dateRevision.InnerText;
				root.RemoveChild(dateRevision);
				root.AppendChild(history);

				// New elements
				XmlElement documentId = doc.CreateElement("documentId");
				XmlElement date = doc.CreateElement("date");
				XmlElement revision = doc.CreateElement("revision");
				XmlElement issuer = doc.CreateElement("issuer");
				root.AppendChild(documentId);
				root.AppendChild(date);
				root.AppendChild(revision);
				root.AppendChild(issuer);
			}

			/// <summary>
			/// Splits the items of riskItemsMinimalRequirements into three new containers by
			/// position. Example: with schema counts 3, 5 and 2, items 1–3 go to IA, 4–8 to A and
			/// 9–10 to B, keeping document order. UpdateRiskItems numbers these same items against
			/// the same three lists concatenated, so the split lines up with that numbering.
			/// </summary>
			private static void UpgradeFrom112To113(XmlDocument doc, IRiskItemsSchema schema) {
				XmlElement riskAssessments = (XmlElement)doc.SelectSingleNode("seldavioDocument/riskAssessments");
				XmlElement[] elements = new XmlElement[3];
				elements[0] = doc.CreateElement(string.Format("riskItemsWE_AFS_IA"));
				riskAssessments.AppendChild(elements[0]);
				elements[1] = doc.CreateElement(string.Format("riskItemsWE_AFS_A"));
				riskAssessments.AppendChild(elements[1]);
				elements[2] = doc.CreateElement(string.Format("riskItemsWE_AFS_B"));
				riskAssessments.AppendChild(elements[2]);

				IReadOnlyList<ISchemaRiskItem>[] RiskItemSchemas = new IReadOnlyList<ISchemaRiskItem>[3]{
					schema.GetRiskSchemaOfType(DefaultRiskItemTypes.USE_OF_WE_AFS_IA).RiskItems,
					schema.GetRiskSchemaOfType(DefaultRiskItemTypes.USE_OF_WE_AFS_A).RiskItems,
					schema.GetRiskSchemaOfType(DefaultRiskItemTypes.USE_OF_WE_AFS_B).RiskItems,
				};
				
				// Copy xml nodes
				LinkedList<XmlElement> WEAFSxmlElements = new LinkedList<XmlElement>();
				// References are collected before RemoveAll, so the detached elements can be
				// appended again below.
				foreach(XmlNode node in riskAssessments.SelectNodes("riskItemsMinimalRequirements/riskItem")) {
					WEAFSxmlElements.AddLast(node as XmlElement);
				}

				// Remove minimal requirements node contents but keep the items for later use
				XmlElement supplementalRequirements = (XmlElement)riskAssessments.SelectSingleNode("riskItemsMinimalRequirements");
				// RemoveAll also drops the container's attributes. The emptied element itself
				// stays in the document.
				supplementalRequirements.RemoveAll();
				
				// Positionally allocate supplemental requirements to new WE_AFS node types
				for(int j = 0; j < 3; j++) {
					IReadOnlyList<ISchemaRiskItem> SchemaRiskItems = RiskItemSchemas[j];
					for(int i = 0; i < SchemaRiskItems.Count; i++) {
						// If the document has fewer items than the schemas require, First is null
						// here and the access throws. By then, some items have already been moved.
						elements[j].AppendChild( WEAFSxmlElements.First.Value );
						WEAFSxmlElements.RemoveFirst();	
					}
				}

				// Check precond
				if(WEAFSxmlElements.Count() > 0) {
					throw new Exception("UpgradeFrom112To113: unexpected risk item number mismatch");
				}
			}

			// Parse a string like 1.2.3.4 into an integer in which each of the dot separated numbers is a group of three decimal digits.
			public static int VersionToNum(string version) {
				// Missing parts are padded with "0", so "1.0.5" becomes 1,0,5,0, giving
				// ((1·1000+0)·1000+5)·1000+0 = 1000005000. Each part must parse as an integer or
				// Int32.Parse throws. Parts beyond four are not dropped; each one multiplies the
				// result by another 1000.
				String[] InParts = version.Split(new char[] { '.' });
				List<string> parts = new List<string>(InParts);
				while(parts.Count < 4) {
					parts.Add("0");
				}

				int ret = 0;
				foreach(string part in parts) {
					int num = Int32.Parse(part);
					ret = 1000 * ret + num;
				}
				return ret;
			}

			/// <summary>
			/// An answer counts as filled when its answer attribute is non-empty. A missing
			/// attribute reads as empty. A risk source counts as filled when its source, cause or
			/// damage text is non-empty. Images and measures are not checked.
			/// </summary>
			private static bool IsAnyRiskItemFilledOut(XmlDocument doc, string riskItemContainerName) {
				String risikoQuery = "seldavioDocument/riskAssessments/"+riskItemContainerName+"/riskItem/";
				XmlNodeList questionAnswers = doc.SelectNodes(risikoQuery+"questionAnswers/questionAnswer");
				foreach(XmlNode anode in questionAnswers) {
					string answer = ((XmlElement)anode).GetAttribute("answer");
					if(answer != "") {
						return true;
					}
				}

				XmlNodeList riskSources = doc.SelectNodes(risikoQuery+"riskSources/riskSource");
				foreach(XmlNode rnode in riskSources) {
					// The union accepts the element name in either capitalization.
					if(rnode.SelectSingleNode("Source | source").InnerText != "" ||
						rnode.SelectSingleNode("cause").InnerText != "" ||
						rnode.SelectSingleNode("damage").InnerText != "") {
						return true;
					}
				}

				return false;
			}
			private static string GetQuestionsVersion(XmlDocument doc) {
				// If meta/questionsVersion is missing it means that
				// 2011-08-19 is used
				XmlNode node = doc.SelectSingleNode("seldavioDocument/meta/questionsVersion");
				if(node == null) {
					return "2011-08-19";
				}
				// Returns the text as stored. A present but empty element yields an empty version
				// string, not the default.
				return node.InnerText;
			}

			// Convert old risk assessment options to the 1.0.5 format
			private static void UpdateRiskAssessmentOptionsToVersion105(XmlDocument doc) {

				XmlNode raoOld = doc.SelectSingleNode("seldavioDocument/riskAssessmentOptions");

				// A flag counts as set only when its text is exactly "true".
				bool bMD2A = (raoOld.SelectSingleNode("riskAssessment2A").InnerText == "true");
				bool bMD2B = (raoOld.SelectSingleNode("riskAssessment2B").InnerText == "true");
				bool bMD3To6 = (raoOld.SelectSingleNode("riskAssessmentSupplemental").InnerText == "true");
				bool bWEAFS = (raoOld.SelectSingleNode("riskAssessmentMinimalRequirements").InnerText == "true");

				bool bResidualRisk = doc.SelectSingleNode("seldavioDocument/declarationsAndReports/generateDeclaration2B").InnerText == "true";

				RiskAssessmentOptions rao = new RiskAssessmentOptions();
				// The non-short-circuit | has the same result as || here because both operands are
				// plain locals.
				rao.MachineryDirective = bMD2A | bMD2B;
				rao.UseOfWorkEquipment = bWEAFS;

				rao.UseOfWorkEquipmentLegalFramework = (bWEAFS) ? Seldavio.Document.Model.SeldavioDocument.UseOfWorkEquipmentLegalFrameworkType.AFS : Seldavio.Document.Model.SeldavioDocument.UseOfWorkEquipmentLegalFrameworkType.Undefined;

				// An option is enabled only if its legacy flag was set and its container holds at
				// least one filled item, so empty sections are not carried over as selected.
				rao.OptionMD2 = (bMD2A | bMD2B) && IsAnyRiskItemFilledOut(doc, "riskItemsMD2");
				rao.OptionMD3 = bMD3To6 && IsAnyRiskItemFilledOut(doc, "riskItemsMD3");
				rao.OptionMD4 = bMD3To6 && IsAnyRiskItemFilledOut(doc, "riskItemsMD4");
				rao.OptionMD5 = bMD3To6 && IsAnyRiskItemFilledOut(doc, "riskItemsMD5");
				rao.OptionMD6 = bMD3To6 && IsAnyRiskItemFilledOut(doc, "riskItemsMD6");

				rao.UseOfWorkEquipmentType = Seldavio.Document.Model.SeldavioDocument.UseOfWorkEquipmentType.Undefined; // Can't be done, doesn't exist
				rao.MachineryDirectiveOption = Seldavio.Document.Model.SeldavioDocument.MachineryDirectiveType.Undefined;
				// 2A takes precedence over 2B. With 2A false and 2B true, generateDeclaration2B
				// set to "true" gives PartOfMachinery; otherwise the result is
				// SmallScaleTransformation.
				if(rao.MachineryDirective) {
					if(bMD2A) {
						rao.MachineryDirectiveOption = Seldavio.Document.Model.SeldavioDocument.MachineryDirectiveType.NewMachinery;
					} else if(bMD2B && bResidualRisk) {
						rao.MachineryDirectiveOption = Seldavio.Document.Model.SeldavioDocument.MachineryDirectiveType.PartOfMachinery;
					} else if(bMD2B) {
						rao.MachineryDirectiveOption = Seldavio.Document.Model.SeldavioDocument.MachineryDirectiveType.SmallScaleTransformation;
					}
				}
				
				XmlElement newNode = (XmlElement)rao.ToXml(doc);
				// ReplaceChild keeps the new options element at the old element's position under
				// the root.
				doc.SelectSingleNode("seldavioDocument").ReplaceChild(newNode, raoOld);
			}

			private static void UpdateRiskItems(XmlDocument doc, IRiskItemsSchema schema) {
				XmlElement riskAssessments = (XmlElement) doc.SelectSingleNode("seldavioDocument/riskAssessments");
				// Slot 0 is never used, so the array index equals the MD number in the loop below.
				XmlElement[] newElements = new XmlElement[7];
				newElements[1] = doc.CreateElement("riskItemsMD1");
				riskAssessments.AppendChild(newElements[1]);
				newElements[2] = doc.CreateElement("riskItemsMD2");
				riskAssessments.AppendChild(newElements[2]);
				newElements[3] = doc.CreateElement("riskItemsMD3");
				riskAssessments.AppendChild(newElements[3]);
				newElements[4] = doc.CreateElement("riskItemsMD4");
				riskAssessments.AppendChild(newElements[4]);
				newElements[5] = doc.CreateElement("riskItemsMD5");
				riskAssessments.AppendChild(newElements[5]);
				newElements[6] = doc.CreateElement("riskItemsMD6");
				riskAssessments.AppendChild(newElements[6]);

				// Copy nodes from riskItems2A2B using MD2006 schema
				LinkedList<XmlElement> riskItemNodes = new LinkedList<XmlElement>();
				// Items from riskItems2A2B come first, then the supplemental ones, and this
				// combined order decides which MD container each item lands in.
				foreach(XmlNode node in riskAssessments.SelectNodes("riskItems2A2B/riskItem")) {
					riskItemNodes.AddLast(node as XmlElement);
				}
				foreach(XmlNode node in riskAssessments.SelectNodes("riskItemsSupplementalRequirements/riskItem")) {
					riskItemNodes.AddLast(node as XmlElement);
				}
				// Remove risk items nodes but keep items for later
				XmlElement riskItemsNode = (XmlElement)riskAssessments.SelectSingleNode("riskItems2A2B");
				// The two old containers stay in the document as empty elements.
				riskItemsNode.RemoveAll();
				XmlElement supplemental = (XmlElement)riskAssessments.SelectSingleNode("riskItemsSupplementalRequirements");
				supplemental.RemoveAll();
				
				// Positionally allocate risk items to new MD types
				for(int i = 1; i <= 6; i++) {
					// Example: if MD1 lists 4 items and MD2 lists 6, the first 4 collected nodes
					// go to riskItemsMD1 and the next 6 to riskItemsMD2.
					var realRiskSchemas = schema.GetRiskSchemaOfType(new RiskItemTypeId("defaultTypes", string.Format("MD{0}",i)));
					IReadOnlyList<ISchemaRiskItem> schemas = realRiskSchemas.RiskItems;
					// Precond: size of this list should be equal to amount of risk schemas in seldavio xml

					for(int j = 0; j < schemas.Count; j++) {
						// Running out of nodes makes First null, and this line then throws.
						newElements[i].AppendChild( riskItemNodes.First.Value );
						riskItemNodes.RemoveFirst();	
					}
					
					// Renumbers each container right after it is filled. A container whose schema
					// lists no items fails the empty check there.
					UpdateRiskItemNumberAndQuestionIds(newElements[i].SelectNodes("riskItem"), schemas);
				}
				
				// Precond: size of this list should be equal to amount of risk schemas in seldavio xml
				var realSchemas = new List<ISchemaRiskItem>();
	            realSchemas.AddRange(schema.GetRiskSchemaOfType( DefaultRiskItemTypes.USE_OF_WE_AFS_IA ).RiskItems);
	            realSchemas.AddRange(schema.GetRiskSchemaOfType( DefaultRiskItemTypes.USE_OF_WE_AFS_A ).RiskItems);
	            realSchemas.AddRange(schema.GetRiskSchemaOfType( DefaultRiskItemTypes.USE_OF_WE_AFS_B ).RiskItems);

				// The minimal requirements items stay in their container here and get numbers from
				// the IA, A and B lists in that order. UpgradeFrom112To113 later splits them using
				// the same counts.
				UpdateRiskItemNumberAndQuestionIds(riskAssessments.SelectNodes("riskItemsMinimalRequirements/riskItem"), realSchemas);
			}
			
			/// <summary>
			/// Pairs nodes and schema items by position. The k-th riskItem gets the k-th schema
			/// number, and its i-th questionAnswer gets the id of the i-th real question. An empty
			/// node list throws even when the schema list is empty too.
			/// </summary>
			private static void UpdateRiskItemNumberAndQuestionIds(XmlNodeList nodes, IReadOnlyList<ISchemaRiskItem> schemas) {
				if(nodes.Count == 0) {
					throw new Exception("UpdateRiskItemNumberAndQuestionIds: nodes is empty");
				}

				if(nodes.Count != schemas.Count) {
					throw new Exception("UpdateRiskItemNumberAndQuestionIds: item count mismatch");
				}

				int k = 0;
				foreach(XmlNode node in nodes) {
					XmlElement riskItem = (XmlElement)node;
					var schema = schemas[k];
					riskItem.SetAttribute("number", schema.Number);
					XmlNodeList answerNodes = riskItem.SelectNodes("questionAnswers/questionAnswer");
					for(int i = 0; i < answerNodes.Count; i++) {
						((XmlElement)answerNodes[i]).SetAttribute("questionId", schema.GetRealQuestions()[i].Id);
					}
					k++;
				}
			}		
		}

		private partial class SeldavioDocument : INotifyPropertyChanged {
			/// <summary>
			/// Public static and not readonly, so any code in the program can reassign it.
			/// </summary>
			public static String LATEST_FORMAT_VERSION = "1.1.4";			
			
			// Egenskaperna som också står i SeldavioModel/FileFormat/LegacyXml/XmlMigrationHelper.cs byggs därifrån (den här kopian meddelade ändringar under fel namn).
			public bool GenerateDeclaration {
				// Derived from the two declaration flags. Assigning to this property has no effect
				// and raises no notification.
				get { return generateDeclaration2A || generateDeclaration2B; }
				set {}
			}
			public bool GenerateControlReport {
				get { return generateControlReport; }
				set {
					if(generateControlReport != value) {
						generateControlReport = value;
						NotifyPropertyChanged("GenerateControlReport");
					}
				}
			}
			public bool GenerateLiftingEquipmentTestReport {
				get { return generateLiftingEquipmentTestReport; }
				set {
					if(generateLiftingEquipmentTestReport != value) {
						generateLiftingEquipmentTestReport = value;
						NotifyPropertyChanged("GenerateLiftingEquipmentTestReport");
					}
				}
			}
			public bool IsLocked {
				get { return isLocked; }
				set {
					if( isLocked != value) {
						isLocked = value;
						NotifyPropertyChanged("IsLocked");
					}
				}
			}
			public bool IsProtected {
				get { return isProtected; }
				set {
					if( isProtected != value) {
						isProtected = value;
						NotifyPropertyChanged("IsProtected");
					}
				}
			}

			public string QuestionsVersion {
				get { return questionsVersion;}
				set {
					if(questionsVersion != value) {
						// The schema id is updated before the new version is stored and announced,
						// so listeners see a matching schema.
						RiskItemsSchema = MD2006RiskItemsSchema.GetRiskItemsSchemaId( value );
						questionsVersion = value;
						NotifyPropertyChanged("QuestionsVersion");
					}
				}
			}

	        public Seldavio.Document.Model.SeldavioDocument.MeasuresSortOrderType MeasuresSortOrder {
	        	get { return measuresSortOrder; }
				set
	            {
	                if (MeasuresSortOrder != value)
	                {
	                    measuresSortOrder = value;
	                    NotifyPropertyChanged("MeasuresSortOrder");
	                }
	            }
            }
		    // Implement INotifyPropertyChanged
		    public event PropertyChangedEventHandler PropertyChanged;
		    /// <summary>
		    /// Copy-free null check: with no subscribers, no event is raised.
		    /// </summary>
		    private void NotifyPropertyChanged(string info) {
		        if (PropertyChanged != null)
		        {
		            PropertyChanged(this, new PropertyChangedEventArgs(info));
		        }
		    }
		}
		
		private sealed partial class QuestionAnswer : INotifyPropertyChanged
		{
		    Seldavio.Document.Model.SeldavioDocument.AnswerState answer;
            VersionState versionState;
		    private string questionId = "";

		    public QuestionAnswer( string questionId) {
		        this.questionId = questionId;
		    }
			
			/// <summary>
			/// Any state other than NoAnswerGiven, Yes or No is written as "N/A".
			/// </summary>
			private static string AnswerStateToString(Seldavio.Document.Model.SeldavioDocument.AnswerState a) {
				if(a == Seldavio.Document.Model.SeldavioDocument.AnswerState.NoAnswerGiven) {
					return "";
				}
				else if(a == Seldavio.Document.Model.SeldavioDocument.AnswerState.Yes) {
					return "yes";
				}
				else if(a == Seldavio.Document.Model.SeldavioDocument.AnswerState.No) {
					return "no";
				}
				else {
					return "N/A";
				}
			}
			
			/// <summary>
			/// Matching is exact and case-sensitive. Any other text, including "N/A" and "Yes",
			/// maps to NA, so unknown values are read as not applicable rather than rejected.
			/// </summary>
			private static Seldavio.Document.Model.SeldavioDocument.AnswerState StringToAnswerState(string s) {
				if(s == "") {
					return Seldavio.Document.Model.SeldavioDocument.AnswerState.NoAnswerGiven;
				}
				else if(s == "yes") {
					return Seldavio.Document.Model.SeldavioDocument.AnswerState.Yes;
				}
				else if(s == "no") {
					return Seldavio.Document.Model.SeldavioDocument.AnswerState.No;
				}
				else {
					return Seldavio.Document.Model.SeldavioDocument.AnswerState.NA;
				}
			}
	
			/// <summary>
			/// Unlike answers, version states are strict. An unlisted value throws instead of
			/// falling back.
			/// </summary>
			private static string VersionStateToString(VersionState vs) {
				switch(vs) {
					case VersionState.Default: return "";
					case VersionState.New: return "new";
					case VersionState.Updated: return "updated";
					default: throw new Exception("unknown version state " + vs.ToString());
				}
			}		
		
			/// <summary>
			/// Only the exact strings "", "new" and "updated" are accepted. Anything else throws.
			/// </summary>
			private static VersionState StringToVersionState(string s) {
				if(s == "") {return VersionState.Default; }
				if(s == "new") {return VersionState.New; }
				if(s == "updated") {return VersionState.Updated; }

				throw new Exception("unknown version state: " + s);
			}
			
			public string QuestionId {
				get { return questionId; }
                set
                {
                    if (questionId != value)
                    {
                        questionId = value;
                        NotifyPropertyChanged("QuestionId");
                    }
                }
            }
	        public VersionState Version
		    {
		        get { return versionState; }
		        set
		        {
		            if (versionState != value)
		            {
		                versionState = value;
		                NotifyPropertyChanged("Version");
		            }
		        }
		    }
		public Seldavio.Document.Model.SeldavioDocument.AnswerState Answer
		    {
		        get { return answer; }
		        set
		        {
		            if (answer != value)
		            {
		                answer = value;
		                // Besides Answer, four per-state names are raised so that bindings to each
		                // state refresh after a single change.
		                NotifyPropertyChanged("Answer");
		                NotifyPropertyChanged("AnswerYes");
		                NotifyPropertyChanged("AnswerNo");
		                NotifyPropertyChanged("AnswerNA");
		                NotifyPropertyChanged("AnswerNotGiven");
		            }
		        }
		    }
		}
	}
}
