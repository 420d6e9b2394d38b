/*
 * Pushes dependencies into the states of a state machine by type: each ConfigureHierarchy overload
 * walks the machine's machineStates collection, and any state whose value implements IConfigurable
 * of a passed component's type receives that component through Configure. The overloads differ
 * only in how many components they carry, from one to five. A state implementing several matching
 * interfaces is configured once per match, in argument order. Only the machine's own states are
 * visited; deeper levels are reached when a state that is itself a machine forwards the call from
 * its own Configure, as Attacking does.
 */
using System.Linq;
using ElreZo.StateMachine;

namespace Game.Combat.Common.Extensions.StateMachineMB
{
    /// <summary>
    /// A null component is still delivered, since the type test is made on each state, not on the
    /// component.
    /// </summary>
    public static class ComponentInjector
    {
        /// <summary>
        /// T is the static type at the call site; a concrete animator also reaches states
        /// implementing IConfigurable of its interfaces, as IConfigurable is contravariant.
        /// </summary>
        public static void ConfigureHierarchy<T>(
            this ElreZo.StateMachine.StateMachineMB stateMachineMb,
            T component)
        {
            // The Where filter and the pattern test check the same interface; the second test
            // binds the typed variable the Configure call needs.
            foreach (var state in stateMachineMb.stateMachine.machineStates.Where(state => state.Value is IConfigurable<T>))
            {
                if (state.Value is IConfigurable<T> configurableState)
                {
                    configurableState.Configure(component);
                }
            }
        }
        
        public static void ConfigureHierarchy<T, Y>(
            this ElreZo.StateMachine.StateMachineMB stateMachineMb,
            T component1, 
            Y component2)
        {
            // A state is kept if it matches either interface, then each interface is tested again,
            // so a state implementing both gets two calls.
            foreach (var state in stateMachineMb.stateMachine.machineStates.Where(state => state.Value is IConfigurable<T> || state.Value is IConfigurable<Y>))
            {
                if (state.Value is IConfigurable<T> configurableState)
                {
                    configurableState.Configure(component1);
                }

                // If T and Y are the same type, the state receives component1 and then component2,
                // so with Selector a and Selector b passed in that order, a state that stores its
                // argument ends up holding b.
                if (state.Value is IConfigurable<Y> configurableState2)
                {
                    configurableState2.Configure(component2);
                }
            }
        }
        
        /// <summary>
        /// Same pattern with three components; the tests run in the order T, Y, U, so a state's
        /// Configure calls arrive in that order too.
        /// </summary>
        public static void ConfigureHierarchy<T, Y, U>(
            this ElreZo.StateMachine.StateMachineMB stateMachineMb,
            T component1, 
            Y component2, 
            U component3)
        {
            foreach (var state in stateMachineMb.stateMachine.machineStates.Where(state => state.Value is IConfigurable<T> || state.Value is IConfigurable<Y> || state.Value is IConfigurable<U>))
            {
                if (state.Value is IConfigurable<T> configurableState)
                {
                    configurableState.Configure(component1);
                }

                if (state.Value is IConfigurable<Y> configurableState2)
                {
                    configurableState2.Configure(component2);
                }

                if (state.Value is IConfigurable<U> configurableState3)
                {
                    configurableState3.Configure(component3);
                }
            }
        }
        
        /// <summary>
        /// Four components, tested in the order T, Y, U, I.
        /// </summary>
        public static void ConfigureHierarchy<T, Y, U, I>(
            this ElreZo.StateMachine.StateMachineMB stateMachineMb,
            T component1, 
            Y component2, 
            U component3,
            I component4)
        {
            foreach (var state in stateMachineMb.stateMachine.machineStates.Where(state => state.Value is IConfigurable<T> || state.Value is IConfigurable<Y> || state.Value is IConfigurable<U> || state.Value is IConfigurable<I>))
            {
                if (state.Value is IConfigurable<T> configurableState)
                {
                    configurableState.Configure(component1);
                }

                if (state.Value is IConfigurable<Y> configurableState2)
                {
                    configurableState2.Configure(component2);
                }

                if (state.Value is IConfigurable<U> configurableState3)
                {
                    configurableState3.Configure(component3);
                }

                if (state.Value is IConfigurable<I> configurableState4)
                {
                    configurableState4.Configure(component4);
                }
            }
        }
        
        /// <summary>
        /// Five components, the largest set the overloads take; the order is T, Y, U, I, O.
        /// </summary>
        public static void ConfigureHierarchy<T, Y, U, I, O>(
            this ElreZo.StateMachine.StateMachineMB stateMachineMb,
            T component1, 
            Y component2, 
            U component3,
            I component4,
            O component5)
        {
            foreach (var state in stateMachineMb.stateMachine.machineStates.Where(state => state.Value is IConfigurable<T> || state.Value is IConfigurable<Y> || state.Value is IConfigurable<U> || state.Value is IConfigurable<I> || state.Value is IConfigurable<O>))
            {
                if (state.Value is IConfigurable<T> configurableState)
                {
                    configurableState.Configure(component1);
                }

                if (state.Value is IConfigurable<Y> configurableState2)
                {
                    configurableState2.Configure(component2);
                }

                if (state.Value is IConfigurable<U> configurableState3)
                {
                    configurableState3.Configure(component3);
                }

                if (state.Value is IConfigurable<I> configurableState4)
                {
                    configurableState4.Configure(component4);
                }
                
                if (state.Value is IConfigurable<O> configurableState5)
                {
                    configurableState5.Configure(component5);
                }
            }
        }
    }
}
