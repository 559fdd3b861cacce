/*
 * On enable, starts a street panic at the source object's position, or at its own when no source
 * is set, and can also summon police there. With _ActivateOnlyOnce, only the first enable does
 * this.
 */
using UnityEngine;

namespace Headliner
{
	public class CMOnActivateCausePanic : CMBaseBehaviour
	{
		public GameObject _SourceObject;
		public bool _ActivateOnlyOnce = true;
		public bool _AlsoSummonPolice = true;
		protected bool _HasActivated = false;

		public override void OnEnable()
		{
			base.OnEnable();
			if (_HasActivated && _ActivateOnlyOnce)
				return;

			_HasActivated = true;

			Vector3 aNoisePos = _SourceObject != null ? _SourceObject.transform.position : gameObject.transform.position;
			CMStreetLogic.Get().PanicStart(aNoisePos);
			if (_AlsoSummonPolice)
			{
				CMStreetLogic.Get().SummonPoliceToInvestigate_ForCutscene(aNoisePos);
			}
		}

		/// <summary>
		/// This override is empty, so disabling has no effect.
		/// </summary>
		public override void OnDisable()
		{
		}
	}
}
