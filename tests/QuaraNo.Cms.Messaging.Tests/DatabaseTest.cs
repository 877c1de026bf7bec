/*
 * Sets up the messaging tests: a ThreadFactory and a per-test SQLite database with three accounts.
 * ThreadFactory configures the library's factory base from its constructor arguments. It registers
 * message, subject and subscribe entities as event types and exposes its protected members to the
 * tests. DatabaseTest writes the schema to a new temporary file, registers the tag origin and
 * saves the accounts Alice, Bob and Carol. Its helpers build message and subscribe entities and
 * post them.
 */
using Microsoft.Data.Sqlite;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Messaging.Entities;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using Xunit;

// EntityHelper's connection string is one static setting: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuaraNo.Cms.Messaging.Tests
{
	/// <summary>
	/// The CMS's part: a factory for threads on tag records, posting messages and subjects with notifications, and subscriptions.
	/// </summary>
	public class ThreadFactory : MessageThreadFactoryBase<MessageThreadContext>
	{
		/// <summary>
		/// Threads hang off tag ids, so the record passed to Open is a tag id.
		/// </summary>
		public static readonly EntityField Origin = TagFields.Id;

		public ThreadFactory(MsgThreadAccess? access = null, iAccountModel? privileged = null, bool lockNew = false, bool waitForLock = false,
			bool notifyOwner = false, bool oneUnread = false)
		{
			DefaultValueThreadAccess = access;
			PrivilegedAccount = privileged;
			RequiresLockOnNewThread = lockNew;
			RequiresWaitForLock = waitForLock;
			SendNotificationForEventOwner = notifyOwner;
			SetNotificationIfNoneExist = oneUnread;

			// Registration order is kept: FactoryTests expects the types listed and related in
			// this order. Message and subject are registered with notifications on.
			Register<MsgThreadMessageEntity>(MsgThreadMessageFields.FkThreadEvent, true);
			Register<MsgThreadSubjectEntity>(MsgThreadSubjectFields.FkThreadEvent, true);
			// Subscribe events send no notifications; the callback turns each posted subscribe
			// entity into a change of the account's subscription.
			Register<MsgThreadSubscribeEntity>(new MessageThreadEntityRegistration(MsgThreadSubscribeFields.FkThreadEvent, false,
				(context, threadEvent, entity) => context.UpdateSubscriptionOnEvent((MsgThreadSubscribeEntity)entity, threadEvent)));
		}

		public MessageThreadEntityRegistration RegisterAgain<E>(iEntityField field) where E : ThreadEventEntity => Register<E>(field);
		public void Validate(iEntityField field) => ValidateOrigin(field);
		public MessageThreadContext Open(iAccountModel account, uint? record) => GetThreadByOrigin(Origin, account, record)!;
		public MessageThreadContext Open(iEntityField field, iAccountModel account) => GetThreadByOrigin(field, account)!;
		/// <summary>
		/// Uses the caller's EntityHelper instead of creating one.
		/// </summary>
		public MessageThreadContext Open(EntityHelper helper, iAccountModel account, uint record) => GetThreadByOriginWithExistingHelper(helper, Origin, account, record)!;
	}

	/// <summary>
	/// A fresh SQLite file for each test, made from the library's schema and the CMS tables of stubs/, with the origin registered and three accounts.
	/// </summary>
	public abstract class DatabaseTest : IDisposable
	{
		/// <summary>
		/// A new GUID file name per test keeps tests from sharing a database.
		/// </summary>
		private readonly string path = Path.Combine(Path.GetTempPath(), $"messaging-{Guid.NewGuid():N}.db");
		protected readonly AccountEntity Alice, Bob, Carol;

		protected DatabaseTest()
		{
			// With pooling off, no pooled connection keeps the file open, so Dispose can delete
			// it.
			EntityHelper.ConnectionString = $"Data Source={path};Pooling=False";

			using (SqliteConnection connection = new SqliteConnection(EntityHelper.ConnectionString))
			{
				connection.Open();
				SqliteCommand command = connection.CreateCommand();
				// Both scripts are read from the working directory and run as one command, the
				// library's schema first.
				command.CommandText = File.ReadAllText("messaging.sql") + File.ReadAllText("cms.sql");
				command.ExecuteNonQuery();
			}

			// Registers the origin before any test opens a thread.
			ThreadFactory.RegisterOrigin(ThreadFactory.Origin, "Tags");
			Alice = Account("Alice", eAccountOrigin.User);
			Bob = Account("Bob", eAccountOrigin.User);
			// Carol is the only account with the System origin.
			Carol = Account("Carol", eAccountOrigin.System);
		}

		public void Dispose() => File.Delete(path);

		protected static AccountEntity Account(string name, eAccountOrigin origin)
		{
			AccountEntity account = new AccountEntity() { Name = name, Email = $"{name.ToLower()}@example.org", Origin = origin };

			using (EntityHelper entityHelper = EntityHelper.Create())
			{ account.Save(entityHelper); }

			return account;
		}

		/// <summary>
		/// Posts the entities to the thread of the record as the account, and commits.
		/// </summary>
		protected static MsgThreadEventEntity Post(ThreadFactory factory, iAccountModel account, uint record, params ThreadEventEntity[] entities)
		{
			using (MessageThreadContext context = factory.Open(account, record))
			{
				// Commit writes the event before it is returned, so its Id and FkThread are set.
				MsgThreadEventEntity threadEvent = context.AddEvent(entities.ToList());
				context.Commit();
				return threadEvent;
			}
		}

		protected static MsgThreadMessageEntity Message(string text) => new MsgThreadMessageEntity() { Msg = text, MsgFormat = MsgThreadMessageFormat.Text };

		/// <summary>
		/// The New state starts a subscription; passing Delete ends it.
		/// </summary>
		protected static MsgThreadSubscribeEntity Subscribe(iAccountModel account, MsgThreadEntityState state = MsgThreadEntityState.New)
		{ return new MsgThreadSubscribeEntity() { FkAccount = account.Id, State = state }; }
	}
}
