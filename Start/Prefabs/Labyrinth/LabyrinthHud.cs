using GameGUI.Combat;
using GameGUI.Combat.Sprites.SpecialAttackBar;
using ScrapRiders.GameGUI.ControlButtons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Prefabs.Labyrinth
{
    /// <summary>
    /// What the labyrinth shows over the rooms: its combat bar, "PlayerLifeBar_Labyrinth" (the
    /// player's life, the special attack, the bullets, the last enemy hit), and the tip that M
    /// opens the map (its key glyph holds the map's action; the glyph art is not here).
    /// </summary>
    public static class LabyrinthHud
    {
        public static PlayerLifeBar LifeBar()
        {
            var bar = new GameObject("PlayerLifeBar_Labyrinth");
            var elements = Child(Child(bar, "Canvas"), "Elements");
            elements.AddComponent<Canvas>();
            elements.AddComponent<RectTransform>();
            var container = Child(elements, "Container");
            Bar(Child(container, "Life"));
            Child(Child(container, "BarImage"), "Face").AddComponent<_2dxFX_Waterfall>();
            var special = Child(container, "SpecialAttack");
            Child(Child(special, "Segments"), "Fill").AddComponent<Image>();
            special.AddComponent<SpecialAttackBar>();
            Child(Child(container, "Bullets"), "Text").AddComponent<TextMeshProUGUI>();
            var enemy = Child(container, "Enemy");
            enemy.AddComponent<RectTransform>();
            Bar(enemy);
            Child(enemy, "BarImage").AddComponent<Image>();
            var lifeBar = bar.AddComponent<PlayerLifeBar>();
            lifeBar.icons = new PlayerLifeBar.EnemyAvatarBarIcons[0];
            return lifeBar;
        }

        /// <summary>The tip, and under it the inactive glyph whose action RoomSystem reads: OpenMap (M).</summary>
        public static PlatformKeyPadSetter MapTip()
        {
            var tip = new GameObject("MapTip");
            var key = Child(tip, "Key");
            key.SetActive(false);
            var setter = key.AddComponent<PlatformKeyPadSetter>();
            setter.rewiredAction = Services.Input.RewiredConsts.Action.OpenMap;
            return setter;
        }

        static void Bar(GameObject parent)
        {
            Child(parent, "Bar").AddComponent<Image>();
            Child(parent, "Fill").AddComponent<Image>();
        }
    }
}
