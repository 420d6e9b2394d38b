/*
 * Is told when the hacking game succeeds or when a cancel is requested.
 */
namespace Game.Terminal.Hacking
{
    public interface IHackingGameCallbackReceiver
    {
        void OnGameSucceed();

        void OnCancelGameRequest();
    }
}
