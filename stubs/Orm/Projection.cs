// Stand-in for QuaraNo.Orm (the CMS's ORM): projections of rows onto models, and the relation model of an entity.
using System.Linq.Expressions;
using System.Reflection;

namespace QuaraNo.Orm.Entities
{
	/// <summary>
	/// Maps properties of a model M to the fields they are read from.
	/// </summary>
	public class EntityProjectorMapping<M> where M : new()
	{
		internal List<KeyValuePair<PropertyInfo, EntityField>> Mappings { get; } = new List<KeyValuePair<PropertyInfo, EntityField>>();

		public EntityProjectorMapping<M> Add<P>(Expression<Func<M, P>> property, EntityField field)
		{
			Mappings.Add(new KeyValuePair<PropertyInfo, EntityField>((PropertyInfo)((MemberExpression)property.Body).Member, field));
			return this;
		}

		public List<EntityField> Fields() => Mappings.Select(mapping => mapping.Value).ToList();
	}

	/// <summary>
	/// A mapping read from the field attributes of M's properties; [EntityProjector(true)] marks the key.
	/// </summary>
	public class EntityProjector<M> : EntityProjectorMapping<M> where M : new()
	{
		public EntityField? Key { get; private set; }

		public static EntityProjector<M> CreateFromModel()
		{
			EntityProjector<M> projector = new EntityProjector<M>();

			foreach (PropertyInfo property in typeof(M).GetProperties())
			{
				EntityField? field = property.GetCustomAttributes<EntityFieldReferenceAttribute>().FirstOrDefault()?.Field?.Field;

				if (field is not null)
				{
					projector.Mappings.Add(new KeyValuePair<PropertyInfo, EntityField>(property, field));

					if (property.GetCustomAttribute<EntityProjectorAttribute>()?.Key == true)
					{ projector.Key = field; }
				}
			}

			return projector;
		}

		public List<M> Merge(EntityHelper entityHelper, Query query) => entityHelper.FetchProjection(this, query);
	}

	public class EntityNodeRelationModel<T> where T : iEntity
	{
		public List<IEntityRelationalModelNode>? Relations { get; set; }
	}

	public interface IEntityRelationalModelNode
	{
		iEntityField Source { get; set; }
		iEntityField Destination { get; set; }
	}

	/// <summary>
	/// A relation from a field to the entities E whose Destination field points at it.
	/// </summary>
	public class EntityModelNodeRelationship<E> : IEntityRelationalModelNode where E : iEntity
	{
		public iEntityField Source { get; set; } = null!;
		public iEntityField Destination { get; set; } = null!;
	}
}
