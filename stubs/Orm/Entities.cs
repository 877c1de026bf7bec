// Stand-in for QuaraNo.Orm (the CMS's ORM): entities, the values they hold, and the extensions called on them.
using QuaraNo.Common.Convert;

namespace QuaraNo.Orm.Entities
{
	public interface iEntity
	{
		object? this[EntityField field] { get; }
		MetaDataTable MetaDataTable { get; }
		bool IsNew { get; }
		void SetValues(Dictionary<EntityField, object?> values);
	}

	/// <summary>
	/// A row of a table: the values set on it, new until it is loaded or saved.
	/// </summary>
	public class EntityBase : iEntity
	{
		public EntityBase(MetaDataTable table)
		{ MetaDataTable = table; }

		public MetaDataTable MetaDataTable { get; }
		public bool IsNew { get; internal set; } = true;
		internal Dictionary<EntityField, object?> Values { get; } = new Dictionary<EntityField, object?>();

		public object? this[EntityField field]
		{
			get { return Values.TryGetValue(field, out object? value) ? value : null; }
			set { Values[field] = value; }
		}

		public T GetValue<T>(EntityField field) => this[field].To<T>();

		public ProviderResult Save(EntityHelper entityHelper) => entityHelper.Save(this);

		/// <summary>
		/// Takes the values of this entity's table from a row, as loaded.
		/// </summary>
		public void SetValues(Dictionary<EntityField, object?> values)
		{
			foreach (KeyValuePair<EntityField, object?> value in values)
			{
				if (value.Key.Parent == MetaDataTable)
				{ Values[value.Key] = value.Value; }
			}

			IsNew = false;
		}
	}

	public static class EntityExtensions
	{
		public static bool Exists(this iEntity? entity) => entity != null && !entity.IsNew;

		public static T ByField<T>(this Dictionary<EntityField, object?> values, EntityField field)
		{ return (values.TryGetValue(field, out object? value) ? value : null).To<T>(); }

		public static T To<T>(this object? value) => (T)ValueConverter.To(value, typeof(T))!;
	}
}
