/*
 * Names the Clay Bar desert music track as a constant.
 */
using UnityEngine;

namespace Scenario.ClayBar
{
	public static class ClayBarDesert
	{
		public const string Music = "MUS_Desert";
	}
}
