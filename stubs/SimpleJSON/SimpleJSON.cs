// Stand-in for SimpleJSON (JSON library): the namespace only, as src imports it and uses nothing.
namespace SimpleJSON
{
	internal static class JSON
	{
	}
}
