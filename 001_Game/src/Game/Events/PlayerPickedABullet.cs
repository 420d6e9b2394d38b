/*
 * Event payload recording which pickable bullet was picked up and the selector of whoever picked
 * it.
 */
using Game.Combat;
using Game.Combat.Common.PickableBullet;

namespace Game.Events
{
	public class PlayerPickedABullet
	{
		public Selector pickerSelector { get;  private set; }
		public PickableBullet bullet { get; private set; }

		public void SetProperties(PickableBullet pickedBullet, Selector selector)
		{
			bullet = pickedBullet;
			pickerSelector = selector;
		}
	}
}
