/*
 * Flattens a document into readable text by walking its object graph through reflection. It starts
 * at the root typed as ISeldavioDocument. Each leaf value produces an entry holding its dotted
 * property path and its text. Interfaces are expanded property by property, and generic
 * collections item by item. Image references are described by their data size rather than their
 * content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox.Objects;
using Seldavio.UI.Wpf.ReadModel;

namespace Seldavio.UI.Wpf.Exports.Text
{
    public static class RawTextExporter
    {
        static public string Export(ISeldavioDocument document, IImmutableDataReaderSource immutableDataReader)
        {
            // The path starts with the root name, so a string property Title on the document
            // appears as "ISeldavioDocument.Title".
            var val = FindValuesRecursive(new[] { "ISeldavioDocument" },
                typeof(ISeldavioDocument), document, immutableDataReader, 0);
    // Each entry yields its own multi-line block, and these blocks are joined with newlines.
    return string.Join(Environment.NewLine, val.Select(x => x.GetLine()));
        }

        static private string GetPath(IReadOnlyList<string> path) => string.Join(".", path);

        private static List<PropAndValue> FindValuesRecursive(IReadOnlyList<string> path, Type type, object? value,
            IImmutableDataReaderSource immutableDataReader, int stack)
        {
            // Recursion depth beyond 100 aborts the whole export, which stops cyclic or very deep
            // graphs.
            if (stack > 100)
            {
                throw new Exception();
            }

            List<PropAndValue> ret = new List<PropAndValue>();

            // Null values add nothing, so null properties are absent from the output rather than
            // printed.
            if (value is null)
            {
                return ret;
            }

            // Dispatch uses the declared type passed in, not the runtime type of the value.
            if (type == typeof(IImageView))
            {
                IImageView imageView = (IImageView) value!;
                if (imageView.IsNullOrEmpty())
                {
                    ret.Add(new PropAndValue(GetPath(path), "(empty)"));
                }
                else
                {
                    // A data id that cannot be read produces an error line instead of aborting the
                    // export.
                    var res = immutableDataReader.TryGetReader(imageView.DataId);
                    if (res.Success)
                    {
                        ret.Add(new PropAndValue(GetPath(path), $"{res.Value.Size} bytes of image data"));
                    }
                    else
                    {
                        ret.Add(new PropAndValue(GetPath(path), "Failed to read image data by id " + imageView.DataId));
                    }
                }
            }
            else if (type == typeof(string))
            {
                // Strings are checked before the collection branch so they are not enumerated
                // character by character.
                string text = value as string ?? string.Empty;
                ret.Add(new PropAndValue(GetPath(path), text));
            }
            else
            {
                // Only generic enumerables are expanded, and the first generic argument becomes
                // the declared type of each item. A non-generic collection falls through to the
                // interface or ToString branches.
                if (value is System.Collections.IEnumerable ienum && type.IsGenericType)
                {
                    var argType = type.GetGenericArguments()[0];
                    // Every item shares the same ".Collection" path segment, so items are told
                    // apart only by their order in the output.
                    var newPath = path.Append("Collection").ToArray();
                    foreach (var item in ienum)
                    {
                        ret.AddRange(FindValuesRecursive(newPath,
                            argType, item, immutableDataReader, stack + 1));
                    }
                }
                else if (type.IsInterface)
                {
                    // Inherited interface properties are included, so members declared on base
                    // interfaces are also walked.
                    var props = ReflectionUtil.GetPropertiesWithInheritance(type);
                    foreach (var prop in props)
                    {
                        var propVal = prop.GetValue(value, null);

                        ret.AddRange(FindValuesRecursive(
                            path.Append(prop.Name).ToArray(),
                            prop.PropertyType,
                            propVal, immutableDataReader, stack + 1));
                    }
                }
                else
                {
                    // Concrete types that are not strings or images are printed with ToString,
                    // which is where recursion stops.
                    var valueToDisplay = value == null ? "[null]" : value.ToString();
                    ret.Add(new PropAndValue(GetPath(path), valueToDisplay!));
                }
            }
            return ret;
        }

        private sealed record PropAndValue(string Property, string Value)
        {
            private const string SPACE = "      ";
            /// <summary>
            /// The path goes on one line and the value is indented six spaces below it. Each line
            /// of a multi-line value is indented the same way, so "a\r\nb" under path P becomes
            /// "P", "      a", "      b".
            /// </summary>
            public string GetLine() => Property + Environment.NewLine + SPACE + Value.Replace(Environment.NewLine, Environment.NewLine + SPACE);
        }
    }
}
