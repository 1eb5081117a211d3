/*
 * Reflection helpers for creating, testing and casting types and for copying objects. Property
 * discovery walks a type and its interfaces, and copying builds on it: CopyElementsFrom copies
 * each entry via CopyPropertiesFrom, which assigns simple values directly and round-trips other
 * reference values through BinarySerializer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.Toolbox.Objects
{
	public static class ReflectionUtil
	{
		public static object Create(this Type type)
		{
			return type.GetConstructor(new Type[] { }).Invoke(new object[] { });
		}

		public static object Create<T>(this Type type, T argument1)
		{
			// The constructor is looked up by the compile-time type T, not argument1's runtime
			// type; if no public constructor matches, GetConstructor gives null and Invoke throws.
			return type.GetConstructor(new Type[] { typeof(T) }).Invoke(new object[] { argument1 });
		}

		public static object Create<T1, T2>(this Type type, T1 argument1, T2 argument2)
		{
			return type.GetConstructor(new Type[] { typeof(T1), typeof(T2) }).Invoke(new object[] { argument1, argument2 });
		}

		public static bool IsGenericTypeOf(this Type type, Type baseType, Type genericArgumentType)
		{
			// baseType must be an open definition such as typeof(Dictionary<,>), and only the
			// first generic argument is tested, so Dictionary<int,string> matches with int.
			return type.IsGenericType && type.GetGenericTypeDefinition() == baseType && type.GetGenericArguments()[0] == genericArgumentType;
		}

		public static bool IsGenericTypeOf(this Type type, Type baseType)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == baseType;
		}

		public static TImpl EnsureSpecificImplementation<TImpl, TSource>(this TSource source)
			where TSource : class
			where TImpl : class, TSource
		{
			if (source == null)
			{
				return null;
			}

			var d = source as TImpl;
			if (d != null)
			{
				return d;
			}

			throw new Exception("Cannot cast " + source.GetType().FullName + " to " + typeof(TImpl).FullName);
		}

		/// <summary>
		/// Built eagerly into a list, so a wrong-typed item throws during this call rather than on
		/// enumeration; null items are always dropped.
		/// </summary>
		public static IEnumerable<T> OfTypeEx<T>(this IEnumerable collection, bool throwOnWrongType = true)
		{
			List<T> result = new List<T>();
			foreach (var item in collection)
			{
				if (item != null)
				{
					if (item is T)
					{
						T typed = (T)item;
						result.Add(typed);
					}
					else if (throwOnWrongType)
					{
						throw new Exception("Collection contains unexpected type " + item.GetType().FullName + " (while " + typeof(T).FullName + " was expected)");
					}
				}
			}

			return result;
		}

		public static IReadOnlyList<PropertyInfo> GetPropertiesWithInheritance(this Type type)
		{
			return GetPropertiesWithInheritance(type, 0);
		}

		private static IReadOnlyList<PropertyInfo> GetPropertiesWithInheritance(Type type, int stack)
		{
			if (stack > 100)
			{
				throw new Exception("Eternal loop in GetPropertiesWithInheritance");
			}

			List<PropertyInfo> properties = type.GetProperties().ToList();
			// GetProperties on an interface leaves out members of the interfaces it extends, so
			// each interface is walked in turn.
			foreach (Type itype in type.GetInterfaces())
			{
				properties.AddRange(GetPropertiesWithInheritance(itype, stack + 1));
			}

			return properties;
		}

		public static IReadOnlyList<MethodInfo> GetMethodsWithInheritance(this Type type)
		{
			return GetMethodsWithInheritance(type, 0);
		}

		private static IReadOnlyList<MethodInfo> GetMethodsWithInheritance(Type type, int stack)
		{
			if (stack > 100)
			{
				throw new Exception("Eternal loop in GetPropertiesWithInheritance");
			}

			List<MethodInfo> methods = type.GetMethods().ToList();
			foreach (Type itype in type.GetInterfaces())
			{
				methods.AddRange(GetMethodsWithInheritance(itype, stack + 1));
			}

			return methods;
		}

		public static T CopyPropertiesFrom<T>(this T target, T source)
		{
			// Uses typeof(T), so properties found only on a more derived runtime type are not
			// copied; indexers and read-only or write-only properties are skipped.
			foreach (PropertyInfo property in GetPropertiesWithInheritance(typeof(T)).Where(x => x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0))
			{
				object value = property.GetValue(source);
				if (value == null || property.PropertyType.IsValueType || value is string)
				{
					property.SetValue(target, value);
				}
				else if (!property.PropertyType.IsInterface)
				{
					// Other reference values are deep-copied by serializing and deserializing with
					// the declared property type; interface-typed ones keep the target's value.
					property.SetValue(target, BinarySerializer.FromBytes(property.PropertyType, BinarySerializer.ToBytes(property.PropertyType, value)));
				}
			}

			return target;
		}

		public static void CopyElementsFrom<T>(this IObservableCollection<T> target, IObservableCollection<T> source)
		{
			foreach (T entrySource in source)
			{
				// Each source entry is copied into an entry from target.New(), whose properties
				// are set before it is passed to Add.
				T entryTarget = target.New();
				entryTarget.CopyPropertiesFrom(entrySource);
				target.Add(entryTarget);
			}
		}
	}
}
