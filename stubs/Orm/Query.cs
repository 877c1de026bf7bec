// Stand-in for QuaraNo.Orm (the CMS's ORM): queries, built into SQL for SQLite.
using QuaraNo.Orm.Entities;

namespace QuaraNo.Orm
{
	public enum JoinType
	{
		Inner,
		Left
	}

	public enum OrderByDirection
	{
		ASC,
		DESC
	}

	/// <summary>
	/// A condition on fields, made by comparing a field with a value; &amp; joins two.
	/// </summary>
	public class Condition
	{
		private readonly Func<List<object?>, string> render;

		internal Condition(Func<List<object?>, string> render)
		{ this.render = render; }

		internal string Render(List<object?> args) => render(args);

		internal static string Argument(List<object?> args, object? value)
		{
			args.Add(value);
			return $"@p{args.Count - 1}";
		}

		public static Condition operator &(Condition left, Condition right)
		{ return new Condition(args => $"({left.Render(args)} AND {right.Render(args)})"); }
	}

	public class LiteralExpression
	{
		public LiteralExpression(string sql)
		{ Sql = sql; }

		public string Sql { get; }
	}

	/// <summary>
	/// Joins the table of the first field on its equality with the second field.
	/// </summary>
	public class Join
	{
		public Join(JoinType type, iEntityField field, iEntityField other, Condition? condition = null)
		{
			Type = type;
			Field = field.Field;
			Other = other.Field;
			On = condition;
		}

		public JoinType Type { get; }
		public EntityField Field { get; }
		public EntityField Other { get; }
		public Condition? On { get; }
	}

	/// <summary>
	/// What a query holds; Query.Create(parameters) makes a new query of a copy of it.
	/// </summary>
	public class QueryParameters
	{
		public MetaDataTable Table { get; set; } = null!;
		public List<object> Fields { get; protected set; } = new List<object>();
		public List<Condition> Conditions { get; protected set; } = new List<Condition>();
		protected List<Join> Joins = new List<Join>();
		protected List<string> Orders = new List<string>();
		protected List<EntityField> Groups = new List<EntityField>();
		protected int? Limit;
		protected int? Offset;
	}

	public class Query : QueryParameters
	{
		public QueryParameters Parameters => this;

		public static Query Create(QueryParameters parameters)
		{
			Query source = (Query)parameters;

			return new Query()
			{
				Table = source.Table,
				Fields = new List<object>(source.Fields),
				Conditions = new List<Condition>(source.Conditions),
				Joins = new List<Join>(source.Joins),
				Orders = new List<string>(source.Orders),
				Groups = new List<EntityField>(source.Groups),
				Limit = source.Limit,
				Offset = source.Offset
			};
		}

		public Query SetTable(MetaDataTable table)
		{
			Table = table;
			return this;
		}

		public Query AddJoin(Join join)
		{
			if (!HasTable(join.Field.Parent))
			{ Joins.Add(join); }

			return this;
		}

		public Query AddJoin(EntityRelation relation)
		{
			return HasTable(relation.Related.Parent)
				? AddJoin(new Join(relation.JoinType, relation.Field, relation.Related))
				: AddJoin(new Join(relation.JoinType, relation.Related, relation.Field));
		}

		public Query AddCondition(Condition condition)
		{
			Conditions.Add(condition);
			return this;
		}

		public Query AddOrder(EntityField field, OrderByDirection direction = OrderByDirection.ASC)
		{
			Orders.Add($"{field.StrongName} {direction}");
			return this;
		}

		public Query AddOrder(LiteralExpression expression)
		{
			Orders.Add(expression.Sql);
			return this;
		}

		public Query AddGroup(EntityField field)
		{
			Groups.Add(field);
			return this;
		}

		public Query AddLimit(int limit)
		{
			Limit = limit;
			return this;
		}

		internal Query AddPage(int offset, int limit)
		{
			Offset = offset;
			return AddLimit(limit);
		}

		public Query AddField(MetaDataTable table)
		{
			Fields.Add(table);
			return this;
		}

		public Query AddField(EntityField field)
		{
			Fields.Add(field);
			return this;
		}

		public Query AddField(IEnumerable<EntityField> fields)
		{
			Fields.AddRange(fields);
			return this;
		}

		/// <summary>
		/// Selects the projector's fields, one row for each value of its key.
		/// </summary>
		public Query AddGroupingAndFields<M>(EntityProjector<M> projector) where M : new()
		{
			if (projector.Key is not null)
			{ AddGroup(projector.Key); }

			return AddField(projector.Fields());
		}

		private bool HasTable(MetaDataTable table) => Table == table || Joins.Any(join => join.Field.Parent == table);

		/// <summary>
		/// The fields selected: those added (a table stands for all its fields), else all fields of the table.
		/// </summary>
		internal List<EntityField> SelectedFields()
		{
			List<EntityField> fields = Fields.SelectMany(field => field is MetaDataTable table ? table.Fields : new List<EntityField>() { (EntityField)field }).Distinct().ToList();

			return fields.Count > 0 ? fields : Table.Fields;
		}

		internal string ToSql(IEnumerable<EntityField> fields, List<object?> args)
		{
			string sql = $"SELECT {string.Join(", ", fields.Select(field => field.StrongName))} FROM {Table.Name}";

			foreach (Join join in Joins)
			{
				sql += $" {(join.Type == JoinType.Left ? "LEFT" : "INNER")} JOIN {join.Field.Parent.Name} ON {join.Field.StrongName} = {join.Other.StrongName}";

				if (join.On != null)
				{ sql += $" AND {join.On.Render(args)}"; }
			}

			if (Conditions.Count > 0)
			{ sql += " WHERE " + string.Join(" AND ", Conditions.Select(condition => condition.Render(args))); }

			if (Groups.Count > 0)
			{ sql += " GROUP BY " + string.Join(", ", Groups.Select(field => field.StrongName)); }

			if (Orders.Count > 0)
			{ sql += " ORDER BY " + string.Join(", ", Orders); }

			if (Limit != null)
			{ sql += $" LIMIT {Limit} OFFSET {Offset ?? 0}"; }

			return sql;
		}
	}
}
