/*
 * Holds a single callback for when a shot has been completed.
 */
namespace Game.NonPlayableCharacters.BW_Shooter.Combat.Scripts
{
    public interface IShooterBrain
    {
        void OnShotDone();
    }
}
