// Stand-in for the controls' hidden string table: it holds no strings and gives an empty string
// for every id, so names, the button's font family and its caption read empty.
namespace CustomControls
{
	internal static class StringTable{
		public static string Get(int id) {
			return string.Empty;
		}
	}
}
