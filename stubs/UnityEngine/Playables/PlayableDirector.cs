// Stand-in for UnityEngine.Playables.PlayableDirector: a timeline player with no timeline; it is only
// enabled or not.
namespace UnityEngine.Playables
{
	public class PlayableDirector : Behaviour { }
}
