/*
 * Debug menu that registers its entries into a DebugConsoleMenu, with separate test and prod
 * calls.
 */
namespace com.torvinex.pangolin.DebugConsoleMenus
{
	internal interface IDebugMenu
	{
		void RegisterTest(DebugConsoleMenu menu);
		void RegisterProd(DebugConsoleMenu menu);
	}
}
