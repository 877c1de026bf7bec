// Stand-in for QuaraNo.Common (the CMS's common library): the attribute, collection and random helpers that the library calls.
namespace QuaraNo.Common
{
	/// <summary>
	/// Marks the value of an enum that stands for "not set".
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class EnumDefaultValueAttribute : Attribute
	{
	}
}

namespace QuaraNo.Common.Collections
{
	public static class CollectionExtensions
	{
		public static bool IsEmpty<T>(this ICollection<T>? collection) => collection == null || collection.Count == 0;
	}
}

namespace QuaraNo.Common.Encryption
{
	/// <summary>
	/// The random source handed to a lock.
	/// </summary>
	public class RandomHelper
	{
	}

	public static class RandomNumber
	{
		public static double Double(double min, double max) => min + Random.Shared.NextDouble() * (max - min);
	}
}
