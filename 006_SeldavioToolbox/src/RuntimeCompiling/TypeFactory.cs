/*
 * Generates, compiles and loads classes at runtime that implement a given interface, either by
 * routing each property through an IDataValueMapper or by wrapping an existing instance and
 * raising PropertyChanged when a property value changes. Both public entry points build C# source
 * as a list of lines, reformat it with Roslyn and pass it to BuildType. BuildType either loads an
 * assembly image stored in the optional binary cache or compiles the source against the assemblies
 * of the collected dependency types. Each generated type is kept per interface in a static
 * dictionary guarded by a lock on that dictionary, so later calls only invoke its constructor by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using System.ComponentModel;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Exceptions;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.Toolbox.Logging;

#pragma warning disable 1591

namespace Seldavio.Toolbox.RuntimeCompiling;

public static class TypeFactory {
   private static readonly ILogger logger = Logger.GetLogger(typeof(TypeFactory));
   /// <summary>
   /// Pairs a generated type with its (IDataValueMapper, IDispatcher) constructor, so the
   /// constructor lookup by reflection happens only once per interface.
   /// </summary>
   private record ImplementationContainer(Type Type, ConstructorInfo Constructor);
   /// <summary>
   /// Cache of mapper-backed implementations keyed by interface type; every read and write happens
   /// inside lock(classTypeByInterface).
   /// </summary>
   private static readonly Dictionary<Type, ImplementationContainer> classTypeByInterface = new();
   /// <summary>
   /// Must equal the namespace text that BuildType hard-codes around the class source, otherwise
   /// GetType returns null after loading.
   /// </summary>
   private const string NAMESPACE = "DynamicRuntimeImplementations";

   /// <summary>
   /// Typed convenience overload; the cast succeeds because the generated class lists T among its
   /// implemented interfaces.
   /// </summary>
   public static T GetPropertyAccessInstance<T>(IDataValueMapper mapper, IDispatcher eventDispatcher, IBinaryCache binaryCache) {
      return (T)GetPropertyAccessInstance(mapper, eventDispatcher, typeof(T), binaryCache);
   }

   /// <summary>
   /// Cache of wrapper types keyed by interface type, guarded by lock(notifyPropertyWrappers). Only
   /// the binaryCache of the first call for an interface is used to build the type.
   /// </summary>
   private static readonly Dictionary<Type, Type> notifyPropertyWrappers = new();

   public static T GetNotifyPropertyChangedWrapper<T>(T innerValues, IDispatcher eventDispatcher, IBinaryCache? binaryCache, IReadOnlyDictionary<Type, System.Collections.IEqualityComparer> comparersByType) where T : INotifyPropertyChanged {
      var interfaceType = typeof(T);
      if (!typeof(T).IsInterface) {
         throw new Exception("GetNotifyPropertyChangedWrapper only works with interface types (" + interfaceType.FullName + " is not an interface)");
      }

      Type generatedType;
      // The lock also covers compilation, so concurrent first calls for the same interface compile
      // only once, and calls for other interfaces wait meanwhile.
      lock (notifyPropertyWrappers) {
         generatedType = CollectionUtil.GetOrAdd(notifyPropertyWrappers, interfaceType, () => GetGetNotifyPropertyChangedWrapperType(interfaceType, binaryCache));
      }
      
      // Only writable properties are collected because only the generated setters look up a
      // comparer by property type.
      var propertyTypes = ReflectionUtil.GetPropertiesWithInheritance(interfaceType).Where(x => x.CanWrite).Select(x => x.PropertyType).ToArray();

      // fill in compare default for missing comparision types
      if (propertyTypes.Any(x => !comparersByType.ContainsKey(x))) {
         // When any type is missing, a new dictionary is built that holds only the writable
         // property types. For example, with properties of type int and string and a caller map
         // containing only string, the result keeps the caller's string comparer and adds the
         // default comparer for int. Caller entries for other types are dropped. When nothing is
         // missing, the caller's dictionary is passed through unchanged.
         comparersByType = propertyTypes.Distinct().ToDictionary(x => x, x => comparersByType.TryGetValue(x, out var comparer) ? comparer : DefaultComparerResolver.GetDefaultComparer(x));
      }

      // The argument types and their order must match the constructor emitted by
      // GetGetNotifyPropertyChangedWrapperType: wrapped instance, comparers, dispatcher.
      return (T)generatedType.GetConstructor(new Type[] { interfaceType, typeof(IReadOnlyDictionary<Type, System.Collections.IEqualityComparer>), typeof(IDispatcher) })!.Invoke([innerValues, comparersByType, eventDispatcher]);
   }

   private static Type GetGetNotifyPropertyChangedWrapperType(Type interfaceType, IBinaryCache? binaryCache) {
      // Seeded with every type the generated source names directly, so BuildType can reference
      // their assemblies; property, return and parameter types are added below as they are
      // emitted.
      var neededDependencies = new HashSet<Type> { typeof(object), interfaceType, typeof(INotifyPropertyChanged), typeof(PropertyChangedEventHandler), typeof(PropertyChangedEventArgs), typeof(IDispatcher), typeof(IReadOnlyDictionary<Type, System.Collections.IEqualityComparer>), typeof(Type), typeof(System.Collections.IEqualityComparer) };

      const string innerProperty = "inner";
      var dispatcherType = typeof(IDispatcher).FullName;
      // Dots and nested-type plus signs become underscores to form a legal identifier, so
      // "A.B+IFoo" yields "wrapperForNotifyPropertyChanged_A_B_IFoo".
      var newClassName = "wrapperForNotifyPropertyChanged_" + interfaceType.FullName.Replace(".", "_").Replace("+", "_");

      // Build list of lines of code
      List<string> code = [
         "   public class " + newClassName + " : " + ResolveTypeName(interfaceType) + " {",
         "      private readonly " + ResolveTypeName(interfaceType) + " " + innerProperty + ";",
         "      private readonly " + dispatcherType + " dispatcher;",
         "      private readonly System.Collections.Generic.IReadOnlyDictionary<System.Type,System.Collections.IEqualityComparer> comparers;",
         "      public " + newClassName + "(" + ResolveTypeName(interfaceType) + " obj, System.Collections.Generic.IReadOnlyDictionary<System.Type,System.Collections.IEqualityComparer> comparers," + dispatcherType + " dispatcher) {",
         "         this." + innerProperty + " = obj;",
         "         this.comparers = comparers;",
         "         this.dispatcher = dispatcher;",
         "      }",
         "      public event " + typeof(PropertyChangedEventHandler).FullName + " PropertyChanged;",
      ];

      var methods = ReflectionUtil.GetPropertiesWithInheritance(interfaceType);
      // Each property becomes a forwarding property. A setter writes to the inner instance only
      // when the comparer for the property's type reports a different value, and then raises
      // PropertyChanged through the dispatcher. Assigning an equal value therefore raises no
      // event.
      foreach (var property in methods) {
         neededDependencies.Add(property.PropertyType);
         code.Add("      public " + ResolveTypeName(property.PropertyType) + " " + property.Name + " {");
         if (property.CanRead) {
            code.Add("         get => " + innerProperty + "." + property.Name + ";");
         }
         if (property.CanWrite) {
            code.Add("         set {");
            code.Add("            if (!comparers[typeof(" + ResolveTypeName(property.PropertyType) + ")].Equals(value, " + innerProperty + "." + property.Name + ")){");
            code.Add("            " + innerProperty + "." + property.Name + " = value;");
            code.Add("               if (this.PropertyChanged != null) {");
            // The event is raised inside dispatcher.Invoke, so handlers run wherever that
            // dispatcher chooses, and the null-conditional call inside the lambda covers handlers
            // being removed before it runs.
            code.Add("                  dispatcher.Invoke(()=> this.PropertyChanged?.Invoke(this, new " + typeof(PropertyChangedEventArgs).FullName + "(\"" + property.Name + "\")));");
            code.Add("               }");
            code.Add("            }");
            code.Add("         }");
         }

         code.Add("      }");
      }

      var alreadyImplementedMethods = new HashSet<string>();
      // IsSpecialName excludes property and event accessors, which are already covered by the
      // generated properties, so only ordinary methods are forwarded here.
      foreach (var method in ReflectionUtil.GetMethodsWithInheritance(interfaceType).Where(x => !x.IsSpecialName)) {
         // The key is the name plus the parameter types, for example
         // "Foo(System.Int32,System.String)". A method with the same signature that is inherited
         // through several interfaces is emitted only once, which avoids a duplicate-member
         // compile error.
         if (!alreadyImplementedMethods.Add(method.Name + "(" + string.Join(",", method.GetParameters().Select(x => x.ParameterType.ToString())) + ")")) {
            continue;
         }

         neededDependencies.Add(method.ReturnType);
         neededDependencies.AddRange(method.GetParameters().Select(x => x.ParameterType));
         code.Add("      public " + ResolveTypeName(method.ReturnType) + " " + method.Name + "(" + string.Join(", ", method.GetParameters().Select(x => ResolveTypeName(x.ParameterType) + " " + x.Name)) + ") {");
         // Void methods get a plain forwarding call; every other method returns the inner
         // instance's result.
         code.Add("         " + (method.ReturnType == typeof(void) ? "" : "return ") + innerProperty + "." + method.Name + "(" + string.Join(", ", method.GetParameters().Select(x => x.Name)) + ");");
         code.Add("      }");
      }

      code.Add("   }");

      return BuildType(FormatUsingRoslyn(string.Join(Environment.NewLine, code)), newClassName, neededDependencies, binaryCache);
   }

   public static object GetPropertyAccessInstance(
      IDataValueMapper mapper,
      IDispatcher eventDispatcher,
      Type interfaceType,
      IBinaryCache? binaryCache) {
      // Validation, cache lookup, compilation and construction all run under the lock. Every call
      // therefore serializes on it, including calls whose type is already cached.
      lock (classTypeByInterface) {
         if (!interfaceType.IsInterface) {
            throw new Exception("Can only auto generate classes from interfaces (" + interfaceType.FullName + " is not an interface)");
         }

         if (!classTypeByInterface.TryGetValue(interfaceType, out var impl)) {
            // Every property of the interface, including inherited ones, is passed with its read
            // and write flags. The class name is derived like the wrapper name, so "A.B+IFoo"
            // becomes "_autoImplement_A_B_IFoo".
            var type = CreateClassType(ReflectionUtil.GetPropertiesWithInheritance(interfaceType).Select(x => new Property(x.Name, x.PropertyType, x.CanRead, x.CanWrite)).ToArray(), [interfaceType], "_autoImplement_" + interfaceType.FullName.Replace(".", "_").Replace("+", "_"), binaryCache);
            // Looks up the two-argument constructor that CreateClassType emits; the cached pair is
            // reused for every later instance.
            impl = new ImplementationContainer(type, type.GetConstructor([typeof(IDataValueMapper), typeof(IDispatcher)])!);
            classTypeByInterface[interfaceType] = impl;
         }

         return impl.Constructor.Invoke([mapper, eventDispatcher]);
      }
   }

   private static Type CreateClassType(
      IReadOnlyList<Property> properties,
      IReadOnlyList<Type> interfaces,
      string newClassName,
      IBinaryCache? binaryCache) {
      List<string> lines = ["   public class " + newClassName];
      var neededDependencies = new HashSet<Type> { typeof(object) };

      // Evaluated before the extra interfaces are appended, so only the caller's interfaces decide
      // whether a CollectionChanged event is emitted.
      var hasCollectionChangedEvent = interfaces.Any(x => typeof(INotifyCollectionChanged).IsAssignableFrom(x));

      // Adds the four interfaces the generated members implement; Distinct removes one when the
      // caller already listed it, which would otherwise produce a duplicate base-list entry.
      interfaces = CollectionUtil.EnsureList(CollectionUtil.EnsureList(interfaces)
         .Append(typeof(INotifyPropertyChanged))
         .Append(typeof(IDisposable))
         .Append(typeof(IPropertyAccessInstance))
         .Append(typeof(IPropertyToDataIdMapper))
         .Distinct());

      neededDependencies.AddRange(interfaces);
      neededDependencies.Add(typeof(NotifyPropertyChangeCallbackHandler));
      neededDependencies.Add(typeof(PropertyChangedEventHandler));
      neededDependencies.Add(typeof(DataValue));
      neededDependencies.Add(typeof(DataId));
      neededDependencies.Add(typeof(IDispatcher));

      if (hasCollectionChangedEvent) {
         neededDependencies.Add(typeof(CollectionChangeEventHandler));
      }

      lines.Add("      : " + string.Join(", ", interfaces.Select(x => ResolveTypeName(x))) + " {");

      string GetCreateDataId(string propertyName) {
         return typeof(DataId).FullName + ".Create(\"" + propertyName + "\")";
      }

      lines.Add("   private readonly " + typeof(IDataValueMapper).FullName + " mapper;");
      lines.Add("   private readonly " + typeof(NotifyPropertyChangeCallbackHandler).FullName + " propertyEventHandler; ");
      if (hasCollectionChangedEvent) {
         FixLater.Do("Very temporary code...");
         lines.Add("   public event " + typeof(System.Collections.Specialized.NotifyCollectionChangedEventHandler).FullName + " CollectionChanged;");
      }
      lines.Add("   public " + newClassName + "(" + typeof(IDataValueMapper).FullName + " mapper, " + typeof(IDispatcher).FullName + " dispatcher) {");
      lines.Add("      this.mapper = mapper;");
      // The handler receives the instance, the mapper and the dispatcher, and PropertyChanged
      // subscriptions are forwarded to it below; Dispose passes through to it as well.
      lines.Add("      this.propertyEventHandler = new " + typeof(NotifyPropertyChangeCallbackHandler).FullName + "(this, this.mapper, dispatcher);");
      lines.Add("   }");
      lines.Add("   public void Dispose() {");
      lines.Add("      this.propertyEventHandler.Dispose();");
      lines.Add("   }");
      lines.Add("   public " + typeof(IDataValueMapper).FullName + " Mapper { get { return mapper; } }");
      // PropertyChanged is implemented explicitly, with add and remove delegating to
      // propertyEventHandler, so the class holds no delegate field of its own.
      lines.Add("   event " + typeof(PropertyChangedEventHandler).FullName + " " + typeof(INotifyPropertyChanged).FullName + ".PropertyChanged {");
      lines.Add("      add {");
      lines.Add("         propertyEventHandler.Add(value);");
      lines.Add("      }");
      lines.Add("      remove {");
      lines.Add("         propertyEventHandler.Remove(value);");
      lines.Add("      }");
      lines.Add("   }");

      lines.Add("   public " + typeof(DataId).FullName + " GetDataId(string propertyName) {");
      // Maps a property name to its full data path through the mapper, building the DataId at call
      // time rather than using the static per-property field.
      lines.Add("      return mapper.GetFullDataPath(" + typeof(DataId).FullName + ".Create(propertyName));");
      lines.Add("   }");

      // Properties that are neither readable nor writable are skipped. Each remaining property
      // gets a static DataId created once from its name and used by both accessors.
      foreach (var property in properties.Where(x => x.CanWrite || x.CanRead)) {
         neededDependencies.Add(property.PropertyType);
         lines.Add("   // autogenerated property \"" + property.Name + "\"");
         var propertyType = ResolveTypeName(property.PropertyType);
         var dataId = "_id_" + property.Name;
         lines.Add("   private static readonly " + typeof(DataId).FullName + " " + dataId + " = " + GetCreateDataId(property.Name) + ";");

         lines.Add("   public " + propertyType + " " + property.Name + " {");
         if (property.CanRead) {
            // The getter asks the mapper for an untyped value of the property type, discards the
            // out result and casts to the property type.
            lines.Add("      get { return (" + propertyType + ")mapper.GetUntyped(" + dataId + ", typeof(" + propertyType + "), out _); }");
         }
         if (property.CanWrite) {
            var dataValue = typeof(DataValue).FullName;
            // The setter sends a one-element DataValue array carrying the id, the declared
            // property type and the new value.
            lines.Add("      set { mapper.SetUntyped(new " + dataValue + "[] { new " + dataValue + "(" + dataId + ", typeof(" + propertyType + "), value) } ); }");
         }
         lines.Add("   }");
      }

      lines.Add("   }");

      return BuildType(FormatUsingRoslyn(string.Join(Environment.NewLine, lines)), newClassName, neededDependencies, binaryCache);
   }

   /// <summary>
   /// Fetches byte[] from database if available, or compiles the <paramref name="classCode"/> and adds the result to cache.
   /// </summary>
   public static Type BuildType(string classCode, string newClassName, HashSet<Type> dependencyTypes, IBinaryCache? binaryCache) {
      // The wrapped source, namespace included, is the cache key. Any change to the generated text
      // or to FormatUsingRoslyn's formatting therefore misses stored entries and triggers a fresh
      // compile.
      classCode = $"using System;{Environment.NewLine}namespace DynamicRuntimeImplementations {{{Environment.NewLine}{classCode}{Environment.NewLine}}}";

      if (binaryCache != null) {
         var cachedBinary = binaryCache.Get(classCode);
         // On a hit, the stored bytes are loaded instead of being compiled. A load or lookup
         // failure is logged, and execution falls through to compilation.
         if (cachedBinary.Success) {
            try {
               return Assembly.Load(cachedBinary.Value!).GetType(NAMESPACE + "." + newClassName)!;

            } catch (Exception ex) {
               // something went wrong when loading from cache, maybe dll file is corrupt
               // ignore and load like normal
               logger.Error(ex);
            }
         }
      }

      // Generic types such as List<Foo> need Foo's assembly referenced as well, so type arguments
      // are added before references are collected.
      ResolveGenericArgumentTypes(dependencyTypes);

      // Each dependency contributes the file of its assembly. Assemblies without a location are
      // skipped because no file reference can be created for them, and duplicates collapse to one
      // reference per file.
      var references = dependencyTypes.Select(x => x.Assembly.Location).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToArray().Select(x => MetadataReference.CreateFromFile(x)).ToArray();

      // Create the syntax tree from the code string
      var syntaxTree = CSharpSyntaxTree.ParseText(classCode);

      // Create a compilation
      var compilation = CSharpCompilation.Create(NAMESPACE).AddSyntaxTrees(syntaxTree).AddReferences(references).WithOptions(new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

      // Compile the code and load the assembly
      using var ms = new MemoryStream();
      var result = compilation.Emit(ms);

      if (!result.Success) {
         // compilation error, likely an error in the code string
         var errors = string.Join(Environment.NewLine, result.Diagnostics.Where(diagnostic => diagnostic.IsWarningAsError || diagnostic.Severity == DiagnosticSeverity.Error).Select(x => x.GetMessage()));

         logger.Append(LogLevel.Error, "Failed to compile implementation " + newClassName + Environment.NewLine + errors);
         throw new Exception("Failed to compile implementation " + newClassName + Environment.NewLine + errors);
      }

      ms.Seek(0, SeekOrigin.Begin);
      var fileBytes = ms.ToArray();
      // The assembly is loaded from the in-memory image, and the same bytes are then stored under
      // the source text so a later run can skip compilation.
      var assembly = Assembly.Load(fileBytes);
      if (binaryCache != null) {
         binaryCache.Set(classCode, fileBytes);
      }
      return assembly.GetType(NAMESPACE + "." + newClassName)!;
   }

   /// <summary>
   /// Repeats until a pass adds nothing. For List&lt;Dictionary&lt;string, int&gt;&gt;, the first
   /// pass adds Dictionary&lt;string, int&gt; and the second adds string and int. The third pass
   /// finds no new types and stops. More than 100 nested passes throw.
   /// </summary>
   private static void ResolveGenericArgumentTypes(HashSet<Type> dependencyTypes, int stack = 0) {
      if (stack > 100) {
         throw new Exception("Eternal loop in ResolveGenericArgumentTypes?");
      }

      var previousCount = dependencyTypes.Count;
      // Iterates a snapshot because the set is modified during the loop.
      foreach (var type in dependencyTypes.ToArray()) {
         if (type.IsGenericType) {
            foreach (var argumentType in type.GetGenericArguments()) {
               dependencyTypes.Add(argumentType);
            }
         }
      }

      // if new dependencies were added in this pass through, move a stack level deeper.
      if (dependencyTypes.Count != previousCount) {
         ResolveGenericArgumentTypes(dependencyTypes, stack + 1);
      }
   }

   public static string ResolveTypeName(Type type) {
      if (type == typeof(void)) {
         return "void";
      }

      // Nested types are prefixed by their declaring type's resolved name, giving "Ns.Outer.Inner"
      // instead of the runtime "Ns.Outer+Inner", which is the form C# source expects.
      var typeNamePrefix = type.IsNested ? ResolveTypeName(type.DeclaringType!) : type.Namespace;
      if (type.IsGenericType) {
         // The arity suffix is removed from the name, and arguments are resolved recursively.
         // Dictionary<string, List<int>> becomes
         // "System.Collections.Generic.Dictionary<System.String,
         // System.Collections.Generic.List<System.Int32>>".
         return typeNamePrefix + "." + type.Name.Split('`')[0] + "<" + string.Join(", ", type.GetGenericArguments().Select(x => ResolveTypeName(x))) + ">";
      }

      return typeNamePrefix + "." + type.Name;
   }

   public static string FormatUsingRoslyn(string csCode) {
      var tree = CSharpSyntaxTree.ParseText(csCode);
      var root = tree.GetRoot();
      // Uses four-space indentation and CRLF line ends, so the resulting text, and the cache key
      // built from it, is the same on every platform.
      var normalized = root.NormalizeWhitespace("    ", "\r\n");
      return normalized.ToFullString();
   }
}
