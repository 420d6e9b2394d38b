namespace ScrapRiders.GameGUI.Inventory
{
	public interface ICustomInventoryItemBehaviour
	{
		/// <summary>
		/// The returned bool says whether the item is consumed.
		/// </summary>
		string itemId { get; }
		// return if consumes item or not
		bool ExecuteCustomBehaviour(InteractiveElement focusedInteractiveElement);
	}
}
