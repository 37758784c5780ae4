namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A test of one player statistic: the stat counted over Scope, compared by Test with Amount.
	/// </summary>
	public class StatCondition
	{
		public StatType Stat;
		public StatScopeType Scope;
		public EqualityType Test;
		public long Amount;
	}
}
