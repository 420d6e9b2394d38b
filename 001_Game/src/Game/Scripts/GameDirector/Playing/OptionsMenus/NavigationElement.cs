/*
 * Menu entry whose only behaviour is to push its destination section onto the shared navigator
 * when submitted; every other hook does nothing.
 */
using Game.Scripts.GameDirector.Playing.OptionsMenus.Sections;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus
{
    public class NavigationElement : MenuElement
    {
        public MenuSection destination;

        protected override void PerformAwake()
        {
        }

        protected override void PerformSelection()
        {
        }

        protected override void PerformDeselection()
        {
        }

        protected override void PerformSubmission()
        {
            // Navigator.NavigateTo looks up the title from destination.sectionNameKey.
            _navigator.NavigateTo(destination);
        }

        public override void Reset()
        {
        }

        public override void LoadValue()
        {
        }

        public override void SaveValue()
        {
        }
    }
}
