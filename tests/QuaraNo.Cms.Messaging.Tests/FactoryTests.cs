/*
 * Tests of the factory side of the messaging library, using the ThreadFactory and database of
 * DatabaseTest. They cover storing origins, listing the registered event types and their query
 * joins and relations, refusing a second registration, and opening a record's thread or a new one.
 * They also cover the errors for an unknown origin or a missing record, and record locks, both
 * refused and waited for.
 */
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Messaging.Entities;
using QuaraNo.Cms.Messaging.Exceptions;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Messaging.Tests
{
	public class FactoryTests : DatabaseTest
	{
		[Fact]
		public void RegisterOriginAndValidateOriginStoreOneRowPerField()
		{
			// The tags origin is already registered by the constructor, and AccountFields.Id is
			// validated twice. Each field is expected to keep one row; the accounts row takes the
			// field's own name as its description.
			ThreadFactory.RegisterOrigin(ThreadFactory.Origin, "Tags");
			new ThreadFactory().Validate(AccountFields.Id);
			new ThreadFactory().Validate(AccountFields.Id);

			using (EntityHelper entityHelper = EntityHelper.Create())
			{
				List<MsgThreadOriginEntity> origins = entityHelper.FetchCollection<MsgThreadOriginEntity>();

				Assert.Equal(new[] { "tags.id Tags", "accounts.id accounts.id" }, origins.Select(o => $"{o.OriginTable}.{o.OriginField} {o.Description}"));
			}
		}

		[Fact]
		public void RegisteredEventTypesAreListedJoinedAndRelated()
		{
			ThreadFactory factory = new ThreadFactory();

			Assert.Equal(new[] { typeof(MsgThreadMessageEntity), typeof(MsgThreadSubjectEntity), typeof(MsgThreadSubscribeEntity) }, factory.GetRegisteredEventTypes());
			// Messages were registered with notifications on; MsgThreadLinkEntity was never
			// registered, so null.
			Assert.True(factory.GetRegistratedEvent(typeof(MsgThreadMessageEntity))!.SendNotifications);
			Assert.Null(factory.GetRegistratedEvent(typeof(MsgThreadLinkEntity)));

			Query query = new Query().SetTable(MsgThreadEventFields.Table);
			// Three registered types give three additions, and each table joins the query's
			// selected fields.
			Assert.Equal(3, factory.AddRegisteredEventsToQuery(query).Count);
			Assert.Contains(MsgThreadSubjectFields.Table, query.Fields);

			EntityNodeRelationModel<MsgThreadEventEntity> model = new EntityNodeRelationModel<MsgThreadEventEntity>();
			factory.AppendRelations(model);
			// Relations follow registration order, and each points at the type's FkThreadEvent
			// field.
			Assert.Equal(MsgThreadMessageFields.FkThreadEvent, model.Relations![0].Destination);
			Assert.IsType<EntityModelNodeRelationship<MsgThreadSubscribeEntity>>(model.Relations[2]);
		}

		[Fact]
		public void RegisteringATypeTwiceThrows()
		{
			// The constructor already registered this type, so a second registration throws.
			Assert.Throws<EntityAlreadyRegisteredException>(() => new ThreadFactory().RegisterAgain<MsgThreadMessageEntity>(MsgThreadMessageFields.FkThreadEvent));
		}

		[Fact]
		public void GetThreadByOriginOpensTheRecordsThreadElseANewOne()
		{
			ThreadFactory factory = new ThreadFactory(access: MsgThreadAccess.Subscribed);
			MsgThreadEventEntity posted = Post(factory, Alice, 5, Message("first"));

			// Record 6 has no thread yet, so a new unsaved one opens with the factory's default
			// access.
			using (MessageThreadContext context = factory.Open(Bob, 6))
			{
				Assert.True(context.msgThread.IsNew);
				Assert.Equal(MsgThreadAccess.Subscribed, context.msgThread.Access);
			}

			using (EntityHelper entityHelper = EntityHelper.Create())
			using (MessageThreadContext context = factory.Open(entityHelper, Alice, 5))
			{
				Assert.False(context.msgThread.IsNew);
				Assert.Equal(posted.FkThread, context.msgThread.Id);
			}
		}

		[Fact]
		public void GetThreadByOriginNeedsARegisteredFieldAndARecord()
		{
			ThreadFactory factory = new ThreadFactory();

			// Only the tags origin is registered, so an account field is refused. A null record
			// gives a plain Exception.
			Assert.Throws<OriginUndefinedException>(() => factory.Open(AccountFields.Id, Alice));
			Assert.Equal("Origin is missing", Assert.Throws<Exception>(() => factory.Open(Alice, null)).Message);
		}

		[Fact]
		public void ALockedRecordIsRefusedUntilCommit()
		{
			ThreadFactory factory = new ThreadFactory(lockNew: true);

			// With lockNew, opening the new thread of record 9 takes that record's lock.
			using (MessageThreadContext context = factory.Open(Alice, 9))
			{
				Assert.True(context.LockSet);
				Assert.Throws<LockFailedException>(() => factory.Open(Bob, 9));
				// The instance was constructed before the lock was refused, and it never received
				// an EntityHelper.
				Assert.Throws<LockFailedException>(() => MessageThreadContext.CreateInstance<TrackedContext>(factory, Bob, context.msgOrigin, 9));
				Assert.Null(TrackedContext.Last!.entityHelper);

				context.AddEvent(new List<ThreadEventEntity>() { Message("locked") });
				context.Commit();

				// Commit released the lock, and SetLocked takes it again.
				Assert.False(context.LockSet);
				context.SetLocked();
				Assert.True(context.LockSet);
			}
		}

		[Fact]
		public async Task WaitForLockWaitsUntilTheHolderLetsGo()
		{
			ThreadFactory factory = new ThreadFactory(lockNew: true, waitForLock: true);
			// holder keeps record 10 locked until the delayed task disposes it.
			MessageThreadContext holder = factory.Open(Alice, 10);
			Task release = Task.Delay(200).ContinueWith(_ => holder.Dispose());

			// With waitForLock, Bob's open is expected to wait for the lock rather than throw.
			using (MessageThreadContext context = factory.Open(Bob, 10))
			{ Assert.True(context.LockSet); }

			// Awaiting the release makes the disposal finish and surfaces any exception it threw.
			await release;
		}

		private class TrackedContext : MessageThreadContext
		{
			/// <summary>
			/// Keeps the last instance made, so a test can inspect a context whose creation then
			/// failed.
			/// </summary>
			public static TrackedContext? Last;
			public TrackedContext() { Last = this; }
		}
	}
}
