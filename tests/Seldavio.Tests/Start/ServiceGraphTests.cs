/*
 * Loads the built program assemblies into a MetadataLoadContext, resolving their references
 * against the .NET Framework 4.8 reference assemblies, and gathers every class carrying
 * AutoRegisterAttribute. The interfaces those classes implement, plus those of the instances App
 * registers by hand, form the set of provided services. Each service must have exactly one public
 * constructor, and each of its parameters must be an interface in that set. IReadOnlyList<T>
 * parameters are skipped and IC<T> is checked as T. A singleton-service interface with more than
 * one implementation is also reported. All failures go into one list, so a single run reports
 * every unmet need.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Seldavio.Tests.Start
{
    // The program's start (App -> SeldavioServices.Init) constructs every [AutoRegister] service of the built
    // assemblies; this checks them by the container's own rules (ObjectContainerBase), without loading WPF.
    public class ServiceGraphTests
    {
        /// <summary>
        /// Attribute and IC types are matched by full-name string because types read through
        /// MetadataLoadContext are separate from the runtime's types, so comparing them with typeof
        /// would never match.
        /// </summary>
        private const string IOC = "Seldavio.Toolbox.IOC.";

        // What App registers beside the [AutoRegister] classes: FileRuntimeConfigurationProvider.Instance.
        private static readonly string[] REGISTERED_INSTANCES = { "Seldavio.Toolbox.Configuration.FileRuntimeConfigurationProvider" };

        /// <summary>
        /// NUGET_PACKAGES overrides the default ~/.nuget/packages cache. The reference package at
        /// the version in this path must already be restored there, or the GetFiles calls below
        /// throw DirectoryNotFoundException.
        /// </summary>
        private static string ReferenceAssemblies()
        {
            var packages = Environment.GetEnvironmentVariable("NUGET_PACKAGES")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages");
            return Path.Combine(packages, "microsoft.netframework.referenceassemblies.net48", "1.0.3", "build", ".NETFramework", "v4.8");
        }

        [Fact]
        public void EveryServiceTheStartConstructsHasWhatItsConstructorAsksFor()
        {
            // The build copies the program's assemblies next to the test assembly, so its folder
            // is where they are read from.
            var output = Path.GetDirectoryName(typeof(ServiceGraphTests).Assembly.Location);
            // Test assemblies are excluded so that test doubles marked [AutoRegister], such as
            // those in ObjectContainerTests, are not counted as program services.
            var ours = Directory.GetFiles(output, "Seldavio*.dll").Concat(Directory.GetFiles(output, "Seldavio.exe"))
                .Where(x => !Path.GetFileName(x).StartsWith("Seldavio.Tests")).ToArray();
            // Facades holds the forwarding assemblies that references to facade names such as
            // netstandard resolve through.
            var framework = Directory.GetFiles(ReferenceAssemblies(), "*.dll").Concat(Directory.GetFiles(Path.Combine(ReferenceAssemblies(), "Facades"), "*.dll"));
            // The program's files are also matched by Seldavio*.dll in the output folder, so
            // Distinct drops the repeated paths.
            var resolver = new PathAssemblyResolver(framework.Concat(Directory.GetFiles(output, "*.dll")).Concat(ours).Distinct());
            // On .NET Framework the core types live in mscorlib, so it is named as the core
            // assembly.
            using var context = new MetadataLoadContext(resolver, "mscorlib");

            var services = new List<Type>();
            foreach (var file in ours)
            {
                Type[] types;
                // When some types cannot be loaded, the exception still carries the ones that did,
                // with null in place of the failures. The test goes on with those instead of
                // failing outright.
                try { types = context.LoadFromAssemblyPath(file).GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                services.AddRange(types.Where(x => x.IsClass && x.CustomAttributes.Any(a => a.Constructor.DeclaringType.FullName == IOC + "AutoRegisterAttribute")));
            }
            // For each hand-registered type name, the first match is taken from the services, then
            // from all types of the program's files; a name found nowhere adds nothing. ToLookup
            // is used only for its Contains check by full name.
            var provided = services.SelectMany(x => x.GetInterfaces()).Select(x => x.FullName)
                .Concat(REGISTERED_INSTANCES.SelectMany(name => services.Concat(ours.SelectMany(f => SafeTypes(context, f))).Where(x => x.FullName == name).Take(1).SelectMany(x => x.GetInterfaces()).Select(x => x.FullName)))
                .ToLookup(x => x);

            var unmet = new List<string>();
            foreach (var service in services)
            {
                // GetConstructors returns only public instance constructors. Zero or several are
                // reported with their count, and that service's parameters are not checked.
                var constructors = service.GetConstructors();
                if (constructors.Length != 1)
                {
                    unmet.Add($"{service.FullName}: {constructors.Length} public constructors");
                    continue;
                }
                foreach (var parameter in constructors[0].GetParameters())
                {
                    var type = parameter.ParameterType;
                    // A parameter that is not an interface is reported and skipped, and the
                    // constructor's remaining parameters are still checked.
                    if (!type.IsInterface) { unmet.Add($"{service.FullName}: {type.FullName} is not an interface"); continue; }
                    var definition = type.IsGenericType ? type.GetGenericTypeDefinition().FullName : null;
                    // A list parameter is passed without checking its element type at all.
                    if (definition == "System.Collections.Generic.IReadOnlyList`1") continue;
                    // A late lookup must still be satisfiable, so IC<IGreeter>, for example, needs
                    // IGreeter.
                    var needed = definition == IOC + "IC`1" ? type.GetGenericArguments()[0] : type;
                    if (!provided.Contains(needed.FullName)) unmet.Add($"{service.FullName} needs {needed.FullName}");
                }
            }
            // Only [AutoRegister] classes are counted here. Grouping their interfaces by name
            // means two services implementing the same singleton interface give a group of 2.
            foreach (var singleton in services.SelectMany(x => x.GetInterfaces()).Where(x => x.CustomAttributes.Any(a => a.Constructor.DeclaringType.FullName == IOC + "SingletonServiceAttribute")).GroupBy(x => x.FullName).Where(x => x.Count() > 1))
                unmet.Add($"{singleton.Key} is a singleton service with {singleton.Count()} implementations");

            // These two known services guard against a vacuous pass, for example if no files were
            // found or the attribute name stopped matching.
            Assert.Contains(services, x => x.FullName == "Seldavio.DeltaDoc.DeltaDocumentProvider"); // the program (007) is among those read
            Assert.Contains(services, x => x.FullName == "Seldavio.Toolbox.Threads.BackgroundServiceManager");
            // The same message can arise more than once, for example from a repeated parameter
            // type, so duplicates are dropped and the rest sorted for stable output.
            Assert.True(unmet.Count == 0, string.Join(Environment.NewLine, unmet.Distinct().OrderBy(x => x)));
        }

        /// <summary>
        /// Uses the same partial-load fallback as the main loop. It is used while building the
        /// lookup of provided services to search every type of a file, not only the services.
        /// </summary>
        private static IEnumerable<Type> SafeTypes(MetadataLoadContext context, string file)
        {
            try { return context.LoadFromAssemblyPath(file).GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(x => x != null); }
        }
    }
}
