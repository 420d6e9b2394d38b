/*
 * Carries an optional string to the next scene; a null string means no value, as in Empty.
 */
namespace Game.Scene
{
    public struct ChangeSceneParameters
    {
        public string stringValue;

        public bool containsStringValue => stringValue != null;

        internal static readonly ChangeSceneParameters Empty = new ChangeSceneParameters {stringValue = null};
    }
}
