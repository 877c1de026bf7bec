// Stand-in for QuaraNo.Common (the CMS's common library): in-process locks by key.
using QuaraNo.Common.Encryption;

namespace QuaraNo.Common.Locking
{
	public interface ILockByType<K>
	{
		/// <summary>
		/// Takes the lock of the key: true only when nobody holds it.
		/// </summary>
		bool GetLock(K key);

		void Release(K key);
	}

	/// <summary>
	/// The locks of this process, one set for each type T that they guard.
	/// </summary>
	public class NativeLock<T, K> : ILockByType<K> where K : notnull
	{
		private static readonly HashSet<K> Held = new HashSet<K>();

		public NativeLock(RandomHelper randomHelper) { }

		public bool GetLock(K key)
		{
			lock (Held)
			{ return Held.Add(key); }
		}

		public void Release(K key)
		{
			lock (Held)
			{ Held.Remove(key); }
		}
	}
}
