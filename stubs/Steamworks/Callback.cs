// Stand-in for Steamworks.NET's Callback<T>: a handler registered for a Steam callback. Steam is
// not running here, so no callback is ever dispatched to it.
namespace Steamworks
{
    /// <summary>A registered handler for the Steam callback T.</summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        readonly DispatchDelegate _func;

        Callback(DispatchDelegate func) { _func = func; }

        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }
    }
}
