using Game.GameDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Start.Scenes.Logo;
using static Start.Scenes.MainMenu;

namespace Start.Prefabs
{
    /// <summary>
    /// The demo end: an inactive screen (DemoEnd, which stops the director and goes back to the
    /// main menu on Escape, and WishlistUI, which stops time) with its thanks and three buttons,
    /// the first focused as it shows: add to the wishlist (the store page), back to the main menu,
    /// quit.
    /// </summary>
    public static class DemoEndUI
    {
        public static GameObject Build()
        {
            var screen = new GameObject("DemoEndUI");
            screen.AddComponent<Canvas>();
            var events = Child(screen, "EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<StandaloneInputModule>();
            Label(screen, "Thanks", "demo_end_thanks");
            screen.AddComponent<DemoEnd>();
            var wishlist = screen.AddComponent<WishlistUI>();
            var buttons = Child(screen, "Buttons");
            wishlist.firstElementToFocus = Button(buttons, 0, "Wishlist", "demo_end_wishlist", wishlist.OnWishlistClicked);
            wishlist.firstElementToFocus.AddComponent<OnEnabledButtonCallback>().wishlistUI = wishlist;
            Button(buttons, 1, "BackToMenu", "demo_end_back", wishlist.OnBackToMenuClicked);
            Button(buttons, 2, "Quit", "demo_end_quit", wishlist.OnQuitClicked);
            screen.SetActive(false);
            return screen;
        }

        static GameObject Button(GameObject buttons, int row, string name, string labelKey, UnityEngine.Events.UnityAction onClick)
        {
            var button = Child(buttons, name);
            Place(button, row);
            Row<Button>(button).onClick.AddListener(onClick);
            Label(button, "Label", labelKey);
            return button;
        }
    }
}
