/*
 * Declares a parameterless, void-returning delegate type used as a callback.
 */
namespace CYVANO.FancyCameraTransitions
{
    public delegate void FCTCallback();
}
