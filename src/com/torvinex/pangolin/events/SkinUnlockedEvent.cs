/*
 * Event payload naming the skin config that was unlocked.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct SkinUnlockedEvent
	{
        public SkinConfig skinConfig;
    }
}
