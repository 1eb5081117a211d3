using System;

namespace Seldavio.Toolbox
{
	public static class EnumHelper
	{
		/// <summary>
		/// Gets the first attribute of type <typeparamref name="T"/> placed on an enum value, or the default value if there is none.
		/// </summary>
		/// <typeparam name="T">
		/// The type of the attribute.
		/// </typeparam>
		/// <param name="enumVal">
		/// The enum value to get the attribute for.
		/// </param>
		public static T GetAttributeOfType<T>(this Enum enumVal) where T : Attribute
		{
			// ToString gives a member name only for a defined value. Undefined or combined flag
			// values match no member and fall back to the default.
			var members = enumVal.GetType().GetMember(enumVal.ToString());
			if (members.Length == 0)
			{
				return default(T);
			}

			var attributes = members[0].GetCustomAttributes(typeof(T), false);
			if (attributes.Length == 0)
			{
				return default(T);
			}

			return (T)attributes[0];
		}
	}
}
