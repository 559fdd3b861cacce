// Stand-in for UnityEngine.QueryTriggerInteraction: whether a physics query sees trigger colliders.
namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
}
