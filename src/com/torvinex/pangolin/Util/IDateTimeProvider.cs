using System;

namespace com.torvinex.pangolin.Util
{
	// for mockable dates/times instead of directly using the .NET utilities
	public interface IDateTimeProvider
	{
		/// <summary>Bring your own UTC "now"</summary>
		DateTime GetUtcNow();
	}
}
