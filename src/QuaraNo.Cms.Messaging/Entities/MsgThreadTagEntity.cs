using System;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Messaging.Entities;

/// <summary>
/// Valgfri beskrivelse: Denne enhedsklasse representerer rækker i databasen, "msg_thread_tag" tabellen.
/// </summary>
public class MsgThreadTagEntity : EntityBase
{
	#region Class Constructors
	/// <summary>
	/// Instansier et tomt objekt.
	/// </summary>
	public MsgThreadTagEntity() : base(MsgThreadTagFields.Table) { }
	#endregion
	#region Class Properties

	/// <summary>Representerer værdien for propertien Id i tabellen msg_thread_tag</summary>
	public uint Id
	{
		get { return GetValue<uint>(MsgThreadTagFields.Id.Field); }
		set { this[MsgThreadTagFields.Id.Field] = value; }
	}

	/// <summary>Representerer værdien for propertien FkThread i tabellen msg_thread_tag</summary>
	public uint? FkThread
	{
		get { return GetValue<uint?>(MsgThreadTagFields.FkThread.Field); }
		set { this[MsgThreadTagFields.FkThread.Field] = value; }
	}

	/// <summary>Representerer værdien for propertien FkTag i tabellen msg_thread_tag</summary>
	public uint? FkTag
	{
		get { return GetValue<uint?>(MsgThreadTagFields.FkTag.Field); }
		set { this[MsgThreadTagFields.FkTag.Field] = value; }
	}

	/// <summary>Representerer værdien for propertien DateStart i tabellen msg_thread_tag</summary>
	public DateTime? DateStart
	{
		// The tag query filters only on DateEnd, not on DateStart.
		get { return GetValue<DateTime?>(MsgThreadTagFields.DateStart.Field); }
		set { this[MsgThreadTagFields.DateStart.Field] = value; }
	}

	/// <summary>Representerer værdien for propertien DateEnd i tabellen msg_thread_tag</summary>
	public DateTime? DateEnd
	{
		// A null DateEnd keeps the link current. Setting a date drops the tag from the thread's
		// tag list while the row remains.
		get { return GetValue<DateTime?>(MsgThreadTagFields.DateEnd.Field); }
		set { this[MsgThreadTagFields.DateEnd.Field] = value; }
	}

	#endregion
}
