// Stand-in for the maker's shared library SALocker (global): a lock held while any token that it
// handed out is unreleased.
using System.Collections.Generic;

public class SALocker
{
	/// <summary>One hold on the lock; Release gives it up (a second Release does nothing).</summary>
	public class LockToken
	{
		readonly SALocker locker;

		internal LockToken(SALocker locker)
		{
			this.locker = locker;
		}

		public void Release()
		{
			this.locker.tokens.Remove(this);
		}
	}

	readonly List<LockToken> tokens = new List<LockToken>();

	/// <summary>Takes a hold on the lock.</summary>
	public LockToken Retain()
	{
		var token = new LockToken(this);
		this.tokens.Add(token);
		return token;
	}

	/// <summary>Whether no token is held.</summary>
	public bool Unlocked
	{
		get { return this.tokens.Count == 0; }
	}
}
