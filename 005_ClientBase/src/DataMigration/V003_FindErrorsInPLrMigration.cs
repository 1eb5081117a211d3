/*
 * Version 3 step that checks documents converted from version 3.4 XML for before-measure PLr
 * settings that are inconsistent with their Se value. It walks from riskAssessments through each
 * collection node and each risk item to that item's risk sources, and collects a PLrMigrationError
 * for each mismatch. Every document, converted or not, then gets two new entries: the errors as
 * JSON and a boolean saying whether any were found.
 */
using Seldavio.Data.DeltaFile;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace Seldavio.Document.Model.DataMigration
{
    [AutoRegister]
    public sealed class V003_FindErrorsInPLrMigration : IContentDataMigrationStep
    {
        int IContentDataMigrationStep.Version => 3;
        FileTypeId IContentDataMigrationStep.FileType => DeltaDocumentConstants.FILE_TYPE_ID;

        OperationResult IContentDataMigrationStep.Migrate(IContentDataMigrator contentDataMigrator)
        {
            var errors = new List<PLrMigrationError>();

            // Other documents keep an empty error list, so they get an empty string and false.
            if(contentDataMigrator.OriginatesFromVerion34)
            {
                var xmlDoc = new XmlDocument();
                var xml = contentDataMigrator.GetVersion34Xml();
                xmlDoc.LoadXml(xml);
                // First throws if the XML has no seldavioDocument root element.
                var document = xmlDoc.SelectNodes("seldavioDocument").OfType<XmlNode>().First();

                foreach(var riskItemsNode in document.SelectSingleNode("riskAssessments").ChildNodes.OfType<XmlNode>().ToArray())
                {
                    foreach(var riskItemNode in riskItemsNode.ChildNodes.OfType<XmlNode>().ToArray())
                    {
                        var riskItemNumber = riskItemNode.Attributes["number"].Value;

                        // Enumerating an XmlNode yields its child nodes, so each risk source
                        // element is visited in document order.
                        var riskSources = riskItemNode.SelectSingleNode("riskSources").OfType<XmlNode>().ToArray();
                        var riskSourceIndex = 0;
                        foreach(var riskSourceItemNode in riskSources)
                        {
                            // ToDictionary throws if a risk source has two child elements with the
                            // same name.
                            var values = riskSourceItemNode.ChildNodes.OfType<XmlNode>().ToDictionary(x => x.Name, x => x.InnerText);
                            if(values.TryGetValue("beforeUsePLr", out var beforeUsePLrValue) && beforeUsePLrValue == "true")
                            {
                                if (values.TryGetValue("beforePLrF", out var beforePLrFValue) && !string.IsNullOrEmpty(beforePLrFValue))
                                {
                                    // int.Parse throws on non-numeric text; empty values were
                                    // excluded just above.
                                    var beforePLrF = int.Parse(beforePLrFValue);
                                    var beforePLrReduce = values.TryGetValue("beforePLrReduce", out var beforePLrReduceValue) && beforePLrReduceValue == "true";
                                    var beforeSf1 = beforePLrReduce && values.TryGetValue("beforeSf", out var beforeSfValue) && beforeSfValue == "1";
                                    var beforeSe = values.TryGetValue("beforeSe", out var beforeSeValue) && !string.IsNullOrEmpty(beforeSeValue) ? int.Parse(beforeSeValue) : -1;
                                    // Expected F is -1 without Se, 2 for Se 4 or 5, and otherwise
                                    // 1; e.g. Se 4 with beforePLrF 1 is a mismatch.
                                    var beforeSeExpectedF = beforeSe == -1 ? -1 : beforeSe == 4 || beforeSe == 5 ? 2 : 1;
                                    var expectedPLrReduce = false;
                                    // Reduce is expected to be false, so any source with
                                    // beforePLrReduce "true" is reported whatever its F value.
                                    if(beforePLrF != beforeSeExpectedF || beforePLrReduce != expectedPLrReduce)
                                    {
                                        errors.Add(new PLrMigrationError(riskItemsNode.Name, riskItemNumber, riskSourceIndex, beforeSeExpectedF, beforePLrF, beforeSf1));
                                    }
                                }
                            }
                            // Counts every risk source, including skipped ones, so the index
                            // matches the source's position in the XML.
                            riskSourceIndex++;
                        }
                    }
                }
            }

            // An empty string is stored when there are no errors.
            var migrationErrorIssueI365JSON = errors.Count > 0 ? errors.ToJson() : string.Empty;

            // Entries are appended with Add; the flag is stored using BitConverter, not the
            // BinarySerializer used elsewhere.
            contentDataMigrator.Add(new BinaryDataValue[]
            {
                new BinaryDataValue("MigrationErrorIssueI365Json", typeof(string).FullName, Encoding.UTF8.GetBytes(migrationErrorIssueI365JSON)),
                new BinaryDataValue("ShowMigrationErrorIssueI365", typeof(bool).FullName, BitConverter.GetBytes(errors.Count > 0))
            });

            return OperationResult.Success;
        }
    }
}
