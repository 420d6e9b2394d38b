using Game.Combat.ComboCounter;
using Game.Scripts.Components.TextMeshPro;
using GameGUI.Combat;
using GameGUI.Combat.Sprites.SpecialAttackBar;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The combat HUD: "PlayerLifeBar" (the player's life bar and its fill, the special attack
    /// bar, the bullet count and the focused enemy's bar) and the "ComboCounter" (hit count, time
    /// bar, summary and break labels), as their scripts find them by path.
    /// </summary>
    public static class CombatHud
    {
        public static PlayerLifeBar Build()
        {
            var lifeBar = new GameObject("PlayerLifeBar");
            var container = Child(Child(Child(lifeBar, "Canvas"), "Elements"), "Container");
            container.transform.parent.gameObject.AddComponent<RectTransform>();
            var life = Child(container, "Life");
            Image(life, "Bar");
            Image(life, "Fill");
            var special = Child(container, "SpecialAttack");
            Image(Child(special, "Segments"), "Fill");
            Child(Child(container, "BarImage"), "Face").AddComponent<_2dxFX_Waterfall>();
            special.AddComponent<SpecialAttackBar>();
            // The label shows the count the player starts with until the first change sets it.
            Child(Child(container, "Bullets"), "Text").AddComponent<TextMeshProUGUI>().text = "0";
            var enemy = Child(container, "Enemy");
            enemy.AddComponent<RectTransform>();
            Image(enemy, "Bar");
            Image(enemy, "Fill");
            Image(enemy, "BarImage");
            var bar = lifeBar.AddComponent<PlayerLifeBar>();
            bar.icons = new PlayerLifeBar.EnemyAvatarBarIcons[0];

            var counter = new GameObject("ComboCounter");
            var components = Child(Child(counter, "Canvas"), "Components");
            components.AddComponent<RectTransform>();
            Text(components, "Text");
            Image(components, "Bar").sprite = Resources.Load<Sprite>("Combat/ComboCounterBar");
            Image(components, "Light");
            var summary = Child(components, "Summary");
            Text(summary, "Level");
            Text(summary, "Damage");
            Text(components, "Break");
            counter.AddComponent<ComboCounter>();
            return bar;
        }

        static Image Image(GameObject parent, string name) => Child(parent, name).AddComponent<Image>();

        /// <summary>A label set through MultiTextSetter, as the counter's texts are.</summary>
        static MultiTextSetter Text(GameObject parent, string name)
        {
            var go = Child(parent, name);
            var setter = go.AddComponent<MultiTextSetter>();
            setter.labels = new TMP_Text[] { go.AddComponent<TextMeshProUGUI>() };
            return setter;
        }
    }
}
