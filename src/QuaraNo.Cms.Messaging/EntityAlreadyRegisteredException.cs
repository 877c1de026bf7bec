using System;

namespace QuaraNo.Cms.Messaging
{

	/// <summary>
	/// Exception class thrown when an entity registration is attempted for
	/// an entity which already is registered.
	/// </summary>
	public class EntityAlreadyRegisteredException : Exception
	{
	}
}
