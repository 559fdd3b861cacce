using UnityEngine;

namespace Headliner
{
	/// <summary>
	/// Something a street NPC can hold and throw (a molotov): the throw AI state drives it.
	/// </summary>
	public interface IStreetThrowable
	{
		void SetHeld(GameObject inOwner);
		void DropThrowable(GameObject inOwner);
		void ThrownWithVelocity(Vector3 inVelocity, Vector3 inAngularVelocity);
		void ThrownAt(GameObject inTarget);
	}
}
