/*
 * These tests check a run-time generated implementation of IMachineData whose property setters
 * write through a data value mapper, whose getters read back through it, and which raises
 * PropertyChanged once per set. The first test uses a dictionary-backed mapper that keys values by
 * data path, then a proxy over a subset that handles only Name. The second test writes config.txt
 * beside the entry assembly and polls the file provider until it sees the key. Only then does it
 * query a configuration manager built over that provider, and it deletes the file at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.RuntimeCompiling;
using Seldavio.Toolbox.Threads;
using Xunit;

namespace Seldavio.Tests.Toolbox
{
    /// <summary>
    /// Only get/set properties, which TypeFactory implements at run time.
    /// </summary>
    public interface IMachineData
    {
        string Name { get; set; }
        int Weight { get; set; }
    }

    public class TypeFactoryTests
    {
        private sealed class DictionaryMapper : DataValueMapperBase
        {
            public readonly Dictionary<string, object> Values = new();
            /// <summary>
            /// Values are keyed by GetPath, and the test expects the key "Name" for the Name
            /// property.
            /// </summary>
            protected override bool TryGetValue(DataId dataId, Type type, out object value) => Values.TryGetValue(dataId.GetPath(), out value);
            protected override void SetValue(IReadOnlyList<DataValue> values) { foreach (var v in values) Values[v.Id.GetPath()] = v.Value; }
            /// <summary>
            /// The full path puts "root" in front, which is what GetDataId is expected to return at
            /// the end of the first test.
            /// </summary>
            public override DataId GetFullDataPath(DataId dataId) => DataId.Join(DataId.Create("root"), dataId);
        }

        /// <summary>
        /// Handles only the Name id and keeps its value in a plain field, so the test can read what
        /// the proxy wrote.
        /// </summary>
        private sealed class NameSubset : DataValueMapperSubsetBase
        {
            public object Name;
            public override IReadOnlyList<DataId> HandledData => new[] { DataId.Create("Name") };
            public override object Get(DataId dataId, Type type) => Name;
            public override void Set(DataId dataId, Type type, object value) => Name = value;
            public override DataId GetFullPropertyPath(DataId dataId) => dataId;
        }

        [Fact]
        public void GeneratedTypeReadsAndWritesThroughMapperAndNotifies()
        {
            var mapper = new DictionaryMapper();
            var machine = TypeFactory.GetPropertyAccessInstance<IMachineData>(mapper, new SameThread(), null);
            var changed = new List<string>();
            ((INotifyPropertyChanged)machine).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            machine.Name = "Press";
            machine.Weight = 1200;

            Assert.Equal("Press", mapper.Values["Name"]);
            // The value is read back through TryGetValue from the dictionary, not from a field in
            // the generated type.
            Assert.Equal(1200, machine.Weight);
            // One notification per set, in the order the properties were set.
            Assert.Equal(new[] { "Name", "Weight" }, changed);
            Assert.Equal(DataId.Create("root", "Name"), ((IPropertyToDataIdMapper)machine).GetDataId("Name"));

            // Through a proxy over subsets, as an older file's objects are read, a change is told once
            var subset = new NameSubset();
            var proxied = TypeFactory.GetPropertyAccessInstance<IMachineData>(new DataValueMapperProxy(new[] { subset }), new SameThread(), null);
            var proxiedChanged = new List<string>();
            ((INotifyPropertyChanged)proxied).PropertyChanged += (s, e) => proxiedChanged.Add(e.PropertyName);
            proxied.Name = "Press";
            Assert.Equal("Press", subset.Name);
            // One set through the proxy must give exactly one notification, not one from the proxy
            // and another from the subset.
            Assert.Equal(new[] { "Name" }, proxiedChanged);
        }

        [Fact]
        public void RuntimeConfigurationIsReadFromConfigFileBesideTheProgram()
        {
            // config.txt beside the program (here the test host), re-read when it changes
            var file = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "config.txt");
            var written = file + ".new";
            // The test expects the line starting with a backslash to be skipped, and the key line
            // to split at its first '=' with spaces trimmed, giving "a=b".
            File.WriteAllText(written, "\\ kommentar=ignoreras\nTEST_KEY = a=b\n");
            File.Move(written, file); // whole, so that the program never reads it half written
            try
            {
                IRuntimeConfigurationProvider provider = FileRuntimeConfigurationProvider.Instance;
                // The loop gives up after 300 tries of 200 ms, about 60 s, after which the
                // assertions fail.
                for (int i = 0; i < 300 && !provider.TryGet("TEST_KEY", out _); ++i) Thread.Sleep(200); // re-read within 3 s, later when the thread pool is busy
                var config = new RuntimeConfigurationManager(new[] { provider });
                Assert.True(config.TryGetValue("TEST_KEY", out var value) && value == "a=b");
                Assert.False(config.TryGet("kommentar").Success);
                // "a=b" is not a true value, so the key exists but does not count as true.
                Assert.False(config.ExistsAndIsTrue("TEST_KEY"));
            }
            finally
            {
                // File.Move without overwrite throws if config.txt already exists, so deleting it
                // here keeps the next run able to move its file in.
                File.Delete(file);
            }
        }
    }
}
