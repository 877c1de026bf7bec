// Stand-in for QuaraNo.Common (the CMS's common library): the output of a method, kept until the data it depends on changes.
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Common.Threading
{
	public class CacheMethodOutput<T> where T : class
	{
		private readonly object sync = new object();
		private T? output;
		private List<object?>? version;

		/// <summary>
		/// Fields whose largest value tells whether the output is still current.
		/// </summary>
		public List<iEntityField> Dependencies { get; set; } = new List<iEntityField>();
		public Func<T> MethodCall { get; set; } = null!;

		public T GetObject()
		{
			using (EntityHelper entityHelper = EntityHelper.Create())
			{ return GetObject(entityHelper, MethodCall); }
		}

		public T GetObject(EntityHelper entityHelper, Func<T> method)
		{
			List<object?> current = Dependencies.Select(dependency => entityHelper.FetchListSingleField<object?>(dependency.Field,
				new Query().SetTable(dependency.Field.Parent).AddOrder(dependency.Field, OrderByDirection.DESC).AddLimit(1)).FirstOrDefault()).ToList();

			lock (sync)
			{
				if (output == null || version == null || !current.SequenceEqual(version))
				{
					output = method();
					version = current;
				}

				return output;
			}
		}
	}
}
