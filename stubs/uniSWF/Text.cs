// Stand-in for uniSWF (pumpkin.text): the text fields of the Flash UI, written from the game's calls.
using pumpkin.display;

namespace pumpkin.text
{
	public class TextField : DisplayObject
	{
		public string text = "";
	}

	public class TextFormat
	{
	}
}
