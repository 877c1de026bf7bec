/*
 * Provides the shared base for message-thread factories. It keeps a cached list of thread origins
 * and resolves an entity field to its origin, which is then used to build a thread context of type
 * T. Subclasses register event entity types, and those registrations drive the joins and relations
 * added to event queries. A per-origin lock serialises work on a thread, either failing at once or
 * retrying with random sleeps. Static helpers query an account's unread notifications and active
 * subscriptions, and can end a subscription.
 */
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Linq;

using QuaraNo.Orm; using QuaraNo.Orm.Entities; 
using QuaraNo.Cms.Common; using QuaraNo.Cms.Messaging.Exceptions; using QuaraNo.Cms.Messaging.Entities;
using QuaraNo.Common.Collections; using QuaraNo.Common.Encryption; 
using QuaraNo.Common.Locking; using QuaraNo.Common.Convert; using QuaraNo.Common.Threading;

namespace QuaraNo.Cms.Messaging
{
	public abstract class MessageThreadFactoryBase<T> : IMessageThreadFactory where  T : MessageThreadContext, new()
	{
		/// <summary>
		/// Keyed by origin id and shared by SetLock, WaitForLock and ReleaseLock, so every lock
		/// taken must be released through ReleaseLock with the same id.
		/// </summary>
		protected readonly ILockByType<uint> ContextLocker;
		/// <summary>
		/// Milliseconds, since WaitForLock compares it with its millisecond budget; it is both the
		/// smallest random sleep and the point at which waiting gives up.
		/// </summary>
		protected const double minimumWaitTime = 0.010;

		/// <summary>
		/// Shared by all factories and filled by FetchOrigins, with
		/// MsgThreadOriginFields.ModifiedOn declared as its dependency.
		/// </summary>
		public static CacheMethodOutput<List<MsgThreadOriginEntity>> Origins = new CacheMethodOutput<List<MsgThreadOriginEntity>>()
		{
			Dependencies = new List<iEntityField>() { MsgThreadOriginFields.ModifiedOn },
			MethodCall = () => FetchOrigins()
		};

		/// <summary>
		/// Base query: threads joined to origin, events, notifications and still-open subscriptions
		/// (EndedOn null in the join), keeping unread notifications and grouping per thread.
		/// Callers add the account filters.
		/// </summary>
		private static QueryParameters NotificationCount = new Query()
		{
			Table = MsgThreadFields.Table
		}.AddJoin(new Join(JoinType.Inner, MsgThreadOriginFields.Id, MsgThreadFields.FkOrigin))
		.AddJoin(new Join(JoinType.Inner, MsgThreadEventFields.FkThread, MsgThreadFields.Id))
		.AddJoin(new Join(JoinType.Inner, MsgThreadNotificationFields.FkThreadEvent, MsgThreadEventFields.Id))
		.AddJoin(new Join(JoinType.Inner, MsgThreadSubscriptionFields.FkThread, MsgThreadFields.Id, MsgThreadSubscriptionFields.EndedOn == null))
		.AddCondition(MsgThreadNotificationFields.ReadOn == null)
		.AddGroup(MsgThreadFields.Id)
		.Parameters;

		/// <summary>
		/// Maps projection columns to MessageThreadInfoModel; CreatedOn and Description are not
		/// mapped, so they stay null.
		/// </summary>
		private static EntityProjectorMapping<MessageThreadInfoModel> MsgThreadInfoProjector = new EntityProjectorMapping<MessageThreadInfoModel>()
			.Add(m => m.FkThread, MsgThreadFields.Id)
			.Add(m => m.Subject, MsgThreadFields.Description)
			.Add(m => m.Origin, MsgThreadOriginFields.Description)
			.Add(m => m.FkOrigin, MsgThreadOriginFields.Id)
			.Add(m => m.FkOriginId, MsgThreadFields.FkOriginId)
			.Add(m => m.Modified, MsgThreadFields.ModifiedOn)
			.Add(m => m.ReadOn, MsgThreadNotificationFields.ReadOn)
			.Add(m => m.FkEvent, MsgThreadNotificationFields.FkThreadEvent);

		public MessageThreadFactoryBase()
		{ this.ContextLocker = new NativeLock<T, uint>(new RandomHelper()); }

		public MessageThreadFactoryBase(ILockByType<uint> locker)
		{ this.ContextLocker = locker; }

		/// <summary>
		/// Subclasses assign these through the protected setters.
		/// </summary>
		public virtual MsgThreadAccess? DefaultValueThreadAccess { get; protected set; }
		public virtual iAccountModel? PrivilegedAccount { get; protected set; }
		public virtual bool CreateOriginOnNewThread { get; protected set; }
		public virtual bool RequiresLockOnNewThread { get; protected set; }
		public virtual bool RequiresLockOnAllExistingThreads { get; protected set; }
		public virtual bool RequiresWaitForLock { get; protected set; }
		public virtual bool SendNotificationForEventOwner { get; protected set; }
		public virtual bool SetNotificationIfNoneExist { get; protected set; }

		/// <summary>
		/// Looks the origin up by table and field name and inserts one, described by the field's
		/// StrongName, only when none exists; calling it again is harmless.
		/// </summary>
		protected virtual void ValidateOrigin(iEntityField originField)
		{
			using (EntityHelper entityHelper = EntityHelper.Create())
			{
				MsgThreadOriginEntity? originEntity = entityHelper.FetchEntity<MsgThreadOriginEntity>(MsgThreadOriginFields.OriginTable == originField.Field.Parent.Name
				& MsgThreadOriginFields.OriginField == originField.Field.Name);

				if (originEntity is null)
				{
					originEntity = new MsgThreadOriginEntity()
					{
						OriginTable = originField.Field.Parent.Name,
						OriginField = originField.Field.Name,
						Description = originField.Field.StrongName,
						CreatedOn = DateTime.Now,
						ModifiedOn = DateTime.Now
					};
				}

				if (originEntity.IsNew)
				{
					originEntity.Save(entityHelper);
				}
			}
		}

		protected Dictionary<Type, MessageThreadEntityRegistration> RegisteredEvents = new Dictionary<Type, MessageThreadEntityRegistration>();

		protected virtual MessageThreadEntityRegistration Register<E>(iEntityField field) where E : ThreadEventEntity
		{ return Register<E>(new MessageThreadEntityRegistration(field)); }
		
		protected virtual MessageThreadEntityRegistration Register<E>(iEntityField field, bool sendNotifications) where E : ThreadEventEntity
		{ return Register<E>(new MessageThreadEntityRegistration(field, sendNotifications)); }

		/// <summary>
		/// Each event entity type may be registered once; a second Register for the same E throws
		/// EntityAlreadyRegisteredException.
		/// </summary>
		protected virtual MessageThreadEntityRegistration Register<E>(MessageThreadEntityRegistration registration) where E : ThreadEventEntity
		{
			if (RegisteredEvents.ContainsKey(typeof(E)))
			{ throw new EntityAlreadyRegisteredException(); }
			else
			{
				RegisteredEvents.Add(typeof(E), registration);

				return registration;
			}
		}

		/// <summary>
		/// Uses a left join on the registration field against the event Id, so events lacking that
		/// entity kind still return rows. The returned types follow the dictionary's enumeration
		/// order.
		/// </summary>
		public virtual List<Type> AddRegisteredEventsToQuery(Query query)
		{
			List<Type> registeredTypes = new List<Type>();

			foreach (KeyValuePair<Type, MessageThreadEntityRegistration> registeredEvent in RegisteredEvents)
			{
				registeredTypes.Add(registeredEvent.Key);

				MessageThreadEntityRegistration registration = registeredEvent.Value;

				query.AddJoin(new Join(JoinType.Left, registration.EntityField.Field, MsgThreadEventFields.Id.Field));

				query.Fields.Add(registration.EntityField.Field.Parent);
			}

			return registeredTypes;
		}

		/// <summary>
		/// Does nothing when no events are registered. Otherwise it builds an
		/// EntityModelNodeRelationship&lt;E&gt; by reflection for each type, linking the event Id
		/// to the registration field.
		/// </summary>
		public virtual void AppendRelations(EntityNodeRelationModel<MsgThreadEventEntity> eventRelation)
		{
			if (!RegisteredEvents.IsEmpty())
			{
				if (eventRelation.Relations == null)
				{ eventRelation.Relations = new List<IEntityRelationalModelNode>(); }

				foreach (var registeredEvent in RegisteredEvents)
				{
					IEntityRelationalModelNode relational = Activator.CreateInstance(typeof(EntityModelNodeRelationship<>).MakeGenericType(registeredEvent.Key)) as IEntityRelationalModelNode ?? throw new NullReferenceException();
					relational.Source = MsgThreadEventFields.Id;
					relational.Destination = registeredEvent.Value.EntityField;
					eventRelation.Relations.Add(relational);
				}
			}
		}

		public virtual List<Type> GetRegisteredEventTypes()
		{ return RegisteredEvents.Keys.ToList(); }

		/// <summary>
		/// Returns null for a type that was never registered.
		/// </summary>
		public virtual MessageThreadEntityRegistration? GetRegistratedEvent(Type entityType)
		{
			MessageThreadEntityRegistration? registration = null;

			if (RegisteredEvents.TryGetValue(entityType, out registration))
			{ return registration; }
			else
			{ return null; }
		}

		protected virtual T? GetThreadByOrigin(iEntityField field, iAccountModel account)
		{ return GetThreadByOrigin(field, account, null); }

		/// <summary>
		/// Throws OriginUndefinedException instead of returning null when the field matches no
		/// cached origin; fkOrigin is passed on to the context unchanged.
		/// </summary>
		protected virtual T? GetThreadByOrigin(iEntityField field, iAccountModel account, uint? fkOrigin)
		{
			MsgThreadOriginEntity? origin = GetOriginByField(field);

			if (origin != null)
			{
				return MessageThreadContext.CreateInstance<T>(this, account, origin, fkOrigin);
			}
			else
			{ throw new OriginUndefinedException(); }
		}

		/// <summary>
		/// Same as GetThreadByOrigin, but the origin lookup and the context both use the caller's
		/// helper.
		/// </summary>
		protected virtual T? GetThreadByOriginWithExistingHelper(EntityHelper existingHelper, iEntityField field, iAccountModel account, uint? fkOrigin)
		{
			MsgThreadOriginEntity? origin = GetOriginByField(existingHelper, field);

			if (origin != null)
			{ return MessageThreadContext.CreateInstance<T>(existingHelper, this, account, origin, fkOrigin); }
			else
			{ throw new OriginUndefinedException(); }
		}
		/// <summary>
		/// Never returns false: a lock that cannot be taken at once throws LockFailedException.
		/// </summary>
		public virtual bool SetLock(uint fkOrigin, MessageThreadContext context)
		{
			if (ContextLocker.GetLock(fkOrigin))
			{ return true; }
			else
			{ throw new LockFailedException(); }
		}

		/// <summary>
		/// Retries with random sleeps from a total budget of 10000 ms. Each failed try draws a
		/// sleep between 0.010 ms and 100 ms (10000 / 100), subtracts it from the budget and
		/// sleeps. For example, draws averaging 50 ms give about 200 retries, roughly 10 s, before
		/// LockedTimeoutException is thrown.
		/// </summary>
		public virtual void WaitForLock(uint fkOrigin, MessageThreadContext context)
		{
			double waitTimeMS = 10000.00D;

			double waitMS = waitTimeMS / 100.00D;

			while (!ContextLocker.GetLock(fkOrigin))
			{
				double randomWait = RandomNumber.Double(minimumWaitTime, waitMS);

				waitTimeMS = waitTimeMS - randomWait;

				// Checked before sleeping, so the last draw that uses up the budget throws instead
				// of sleeping.
				if (waitTimeMS <= minimumWaitTime)
				{ throw new LockedTimeoutException(); }

				Thread.Sleep(TimeSpan.FromMilliseconds(randomWait));
			}
		}

		public virtual void ReleaseLock(uint fkOrigin)
		{
			ContextLocker.Release(fkOrigin);
		}

		private static List<MsgThreadOriginEntity> FetchOrigins()
		{
			using (EntityHelper entityHelper = EntityHelper.Create())
			{ return FetchOrigins(entityHelper); }
		}

		private static List<MsgThreadOriginEntity> FetchOrigins(EntityHelper entityHelper)
		{
			return entityHelper.FetchCollection<MsgThreadOriginEntity>();
		}

		/// <summary>
		/// Matches on table, field and description, so registering the same field with a new
		/// description inserts another origin row.
		/// </summary>
		public static void RegisterOrigin(EntityField entityField, string description)
		{
			using (EntityHelper entityHelper = EntityHelper.Create())
			{
				MsgThreadOriginEntity? originEntity = entityHelper.FetchEntity<MsgThreadOriginEntity>(MsgThreadOriginFields.OriginTable == entityField.Field.Parent.Name
				& MsgThreadOriginFields.OriginField == entityField.Field.Name
				& MsgThreadOriginFields.Description == description);

				if (originEntity is null)
				{
					originEntity = new MsgThreadOriginEntity()
					{
						Description = description,
						OriginTable = entityField.Field.Parent.Name,
						OriginField = entityField.Field.Name,
						ModifiedOn = DateTime.Now,
						CreatedOn = DateTime.Now
					};
				}

				if (originEntity.IsNew)
				{
					entityHelper.Save(originEntity);
				}
			}
		}

		/// <summary>
		/// The base returns null.
		/// </summary>
		public virtual MsgThreadEntity? GetNewThreadEntity(MessageThreadContext context, iAccountModel account, MsgThreadOriginEntity origin)
		{
			return null;
		}

		/// <summary>
		/// Table and field names are compared case-insensitively and the first match in the cached
		/// list wins. Description is ignored, so a field with several origin rows always resolves
		/// to the earliest listed.
		/// </summary>
		protected virtual MsgThreadOriginEntity? GetOriginByField(iEntityField entityField)
		{
			foreach (MsgThreadOriginEntity origin in Origins.GetObject())
			{
				if (string.Equals(origin.OriginTable, entityField.Field.Parent.Name, StringComparison.OrdinalIgnoreCase)
				&& string.Equals(origin.OriginField, entityField.Field.Name, StringComparison.OrdinalIgnoreCase)
				)
				{
					return origin;
				}
			}

			return null;
		}

		protected virtual MsgThreadOriginEntity? GetOriginByField(EntityHelper entityHelper, iEntityField entityField)
		{
			// The fetch delegate reuses the caller's helper if the cache has to be filled.
			foreach (MsgThreadOriginEntity origin in Origins.GetObject(entityHelper, () => FetchOrigins(entityHelper)))
			{
				if (string.Equals(origin.OriginTable, entityField.Field.Parent.Name, StringComparison.OrdinalIgnoreCase)
				&& string.Equals(origin.OriginField, entityField.Field.Name, StringComparison.OrdinalIgnoreCase)
				)
				{
					return origin;
				}
			}

			return null;
		}

		/// <summary>
		/// Filters the shared unread query to the account on both the subscription and the
		/// notification.
		/// </summary>
		public static int GetNotificationCount(iAccountModel account)
		{
			using (EntityHelper entityHelper = EntityHelper.Create())
			{
				Query query = Query.Create(NotificationCount)
					.AddCondition(MsgThreadSubscriptionFields.FkAccount == account.Id & MsgThreadNotificationFields.FkAccount == account.Id);

				return entityHelper.Count(query);
			}
		}

		/// <summary>
		/// Returns at most the 10 most recently modified threads that have unread notifications for
		/// the account.
		/// </summary>
		public static List<MessageThreadInfoModel> GetAccountThreadNotification(iAccountModel account)
		{
			using (EntityHelper entityHelper = EntityHelper.Create())
			{
				Query query = Query.Create(NotificationCount)
					.AddCondition(MsgThreadSubscriptionFields.FkAccount == account.Id & MsgThreadNotificationFields.FkAccount == account.Id)
					.AddJoin(new Join(JoinType.Inner, MsgThreadOriginFields.Id, MsgThreadFields.FkOrigin))
					.AddOrder(MsgThreadFields.ModifiedOn, OrderByDirection.DESC)
					.AddLimit(10)
					.AddField(MsgThreadInfoProjector.Fields());

				return entityHelper.FetchProjection<MessageThreadInfoModel>(MsgThreadInfoProjector, query);
			}
		}

		public static List<MessageThreadInfoModel> GetAllAccountThreadNotification(iAccountModel account, int max)
		{
			using (EntityHelper entityHelper = EntityHelper.Create())
			{
				Query query = Query.Create(NotificationCount);

				// Clearing the conditions drops the ReadOn-null filter, so read notifications are
				// included as well.
				query.Conditions.Clear();

				query.AddCondition(MsgThreadSubscriptionFields.FkAccount == account.Id)
					.AddCondition(MsgThreadNotificationFields.FkAccount == account.Id)
					.AddOrder(new LiteralExpression($"{MsgThreadNotificationFields.ReadOn.Field.StrongName} is null desc"))
					.AddOrder(MsgThreadEventFields.CreatedOn, OrderByDirection.DESC)
					.AddGroup(MsgThreadNotificationFields.ReadOn)
					.AddGroup(MsgThreadNotificationFields.FkThreadEvent)
					.AddLimit(max)
					.AddField(MsgThreadInfoProjector.Fields());

				return entityHelper.FetchProjection<MessageThreadInfoModel>(MsgThreadInfoProjector, query);
			}
		}

		public static List<M> GetAccountSubscriptions<M>(EntityProjectorMapping<M> projector,
			iAccountModel account, iPagerModel pager, List<uint> origins, bool orderMostRelevant) where M : new()
		{
			using (EntityHelper entityHelper = EntityHelper.Create())
			{
				Query query = new Query()
				{
					Table = MsgThreadFields.Table
				}
				.AddJoin(new Join(JoinType.Inner, MsgThreadSubscriptionFields.FkThread, MsgThreadFields.Id))
				.AddJoin(new Join(JoinType.Inner, MsgThreadOriginFields.Id, MsgThreadFields.FkOrigin))
				.AddCondition(MsgThreadSubscriptionFields.FkAccount == account.Id & MsgThreadSubscriptionFields.CreatedOn < DateTime.Now & MsgThreadSubscriptionFields.EndedOn == DBNull.Value)
				.AddOrder(orderMostRelevant ? MsgThreadFields.ModifiedOn : MsgThreadFields.Description, orderMostRelevant ? OrderByDirection.DESC : OrderByDirection.ASC)
				.AddGroup(MsgThreadFields.Id)
				.AddGroup(MsgThreadFields.FkOrigin)
				.AddGroup(MsgThreadFields.FkOriginId)
				.AddField(projector.Fields());

				// An empty origin list means no origin filter.
				if (!origins.IsEmpty())
				{ query.AddCondition(MsgThreadFields.FkOrigin == origins); }

				return entityHelper.FetchProjection<M>(projector, query, pager);
			}

		}

		/// <summary>
		/// Stamps EndedOn on every open subscription of the account to the thread. It returns true
		/// only if some row changed, so a second call returns false.
		/// </summary>
		public static bool Unsubscribe(iAccountModel account, uint threadId)
		{
			using (EntityHelper entityHelper = EntityHelper.Create())
			{
				MsgThreadSubscriptionEntity subscription = new MsgThreadSubscriptionEntity()
				{
					EndedOn = DateTime.Now
				};

				return entityHelper.UpdateDirect<MsgThreadSubscriptionEntity>(subscription, MsgThreadSubscriptionFields.FkAccount == account.Id
				& MsgThreadSubscriptionFields.FkThread == threadId
				& MsgThreadSubscriptionFields.EndedOn == DBNull.Value) > 0;
			}
		}
	}

	public class MessageThreadInfoModel
	{
		public uint? FkThread { get; set; }
		public uint? FkEvent { get; set; }
		public uint? FkOrigin { get; set; }

		public string? Origin { get; set; }

		public uint? FkOriginId { get; set; }
		public DateTime? Modified { get; set; }
		/// <summary>
		/// CreatedOn and ReadOn are left out of data-contract serialization; Unread still carries
		/// the read state.
		/// </summary>
		[IgnoreDataMember]
		public DateTime? CreatedOn { get; set; }
		[IgnoreDataMember]
		public DateTime? ReadOn { get; set; }
		public string? Subject { get; set; }
		public string? Description { get; set; }
		/// <summary>
		/// True whenever ReadOn has no value, including when the projection left it unset.
		/// </summary>
		public bool Unread
		{ get { return !ReadOn.HasValue; } }
	}
}

namespace QuaraNo.Cms.Messaging.Exceptions
{
	/// <summary>
	/// Thrown by WaitForLock when its wait budget runs out.
	/// </summary>
	public class LockedTimeoutException : Exception
	{
		public LockedTimeoutException() { }
	}

	/// <summary>
	/// Thrown by SetLock when the origin lock is already held.
	/// </summary>
	public class LockFailedException : Exception
	{
		public LockFailedException() { }
	}

	/// <summary>
	/// Thrown by the GetThreadByOrigin methods when no cached origin matches the field.
	/// </summary>
	public class OriginUndefinedException : Exception
	{
		public OriginUndefinedException() { }
	}
}
