// Stand-in for the maker's shared logger's LogPriority (global): how urgent a logged error is.
public enum LogPriority
{
	CriticalError,
}
