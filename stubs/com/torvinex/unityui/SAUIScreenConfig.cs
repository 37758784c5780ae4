// Stand-in for the maker's UI framework's SAUIScreenConfig (com.torvinex.unityui): the screen
// layout (such as its safe region) handed to the parts that place themselves by it.
namespace com.torvinex.unityui
{
	public class SAUIScreenConfig
	{
	}
}
