/*
 * Maps type full names to types through a shared, locked cache: registered and earlier found names
 * come from the dictionary, others go to Type.GetType and then a scan of every loaded assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Toolbox.Objects
{
	public static class TypeResolver
	{
		private static readonly Dictionary<string, Type> knowntypes = new Dictionary<string, Type>();

		public static Type ResolveOrThrow(string name)
		{
			if (TryResolveType(name, out var type))
			{
				return type;
			}

			throw new Exception("Cannot resolve type by name " + name);
		}

		public static void Register(IReadOnlyList<Type> types)
		{
			lock (knowntypes)
			{
				foreach (Type type in types)
				{
					knowntypes[type.FullName] = type;
				}
			}
		}

		public static bool TryResolveType(string name, out Type type)
		{
			lock (knowntypes)
			{
				if (!knowntypes.TryGetValue(name, out type))
				{
					// full name need to be defined or found in the assembly of calling code, for known types, not in Toolbox.
					type = Type.GetType(name);
					if (type == null)
					{
						// Each type passed before the match is cached by full name; a name never
						// found caches nothing for itself, so each later miss scans all assemblies
						// again.
						foreach (Type attemptType in AppDomain.CurrentDomain.GetAssemblies().SelectMany(x => x.GetTypes()))
						{
							knowntypes[attemptType.FullName] = attemptType;
							if (name == attemptType.FullName)
							{
								type = attemptType;
								break;
							}
						}
					}
					else
					{
						// Cached under the requested name, which may be assembly-qualified.
						knowntypes[name] = type;
					}
				}
			}

			return type != null;
		}
	}
}
