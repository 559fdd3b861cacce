/*
 * Serializable faction record with an ID and a fight flag, editable in the inspector.
 */
using UnityEngine;
using System;
namespace Headliner
{
	[Serializable]
	public class
			CFaction
	{
		[SerializeField]	public string						_ID;
		[SerializeField]	public bool							_CanFight;

		public CFaction()
		{
			
		}
	}
}
