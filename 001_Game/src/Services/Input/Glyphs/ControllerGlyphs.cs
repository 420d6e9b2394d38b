/*
 * Asset that picks glyph data for the given controller. Keyboards go to the single KeyboardEntry.
 * Other controllers are matched to a ControllerEntry whose joystick map Guid equals the
 * controller's hardware type Guid.
 */
using System;
using UnityEngine;
using Rewired;
using Rewired.Data;

namespace Services.Input.Glyphs
{
    [CreateAssetMenu(fileName = "ControllerGlyphCollection",
        menuName = "ScrapRiders/Controllers/ControllerGlyphsCollection")]
    public class ControllerGlyphs : ScriptableObject
    {
        [SerializeField] private ControllerEntry[] controllers;
        [SerializeField] private KeyboardEntry keyBoard;
        public Sprite EmptyKeySprite => keyBoard.emptyKeySprite;

        public GlyphEntry GetGlyph(Controller selectedController, int elementIdentifierId)
        {
            if (selectedController.type == ControllerType.Keyboard)
            {
                return keyBoard.GetGlyph(elementIdentifierId);
            }

            Guid id = selectedController.hardwareTypeGuid;
            foreach (ControllerEntry controller in controllers)
            {
                if (controller != null && controller.joystick != null && controller.joystick.Guid == id)
                {
                    // Returns from the first matching entry even when it has no glyph for the id,
                    // so later entries with the same Guid are never searched.
                    return controller.GetGlyph(elementIdentifierId);
                }
            }

            // Controllers whose hardware Guid is not listed get null.
            return null;
        }
    }
}
