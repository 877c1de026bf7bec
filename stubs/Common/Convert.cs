// Stand-in for QuaraNo.Common: the value converter that the ORM reads its values through.
using System.Globalization;

namespace QuaraNo.Common.Convert
{
	public static class ValueConverter
	{
		/// <summary>
		/// Converts a value to a type, nullable and enum types included; null gives the type's default.
		/// </summary>
		public static object? To(object? value, Type type)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;

			if (value is null or DBNull)
			{ return type.IsValueType && target == type ? Activator.CreateInstance(type) : null; }
			else if (target.IsInstanceOfType(value))
			{ return value; }
			else if (target.IsEnum)
			{ return Enum.ToObject(target, System.Convert.ToInt64(value, CultureInfo.InvariantCulture)); }
			else if (target == typeof(DateTime) && value is string text)
			{ return DateTime.Parse(text, CultureInfo.InvariantCulture); }
			else
			{ return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture); }
		}
	}
}
