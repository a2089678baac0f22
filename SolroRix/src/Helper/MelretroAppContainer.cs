using System;
using System.Collections.Generic;

namespace SolroRix.Helper
{
    /// <summary>
    /// Holds the program's single instances by the type they are resolved under, and raises the
    /// program's start and end events.
    /// </summary>
    public class MelretroAppContainer
    {
        /// <summary>
        /// Raised once the settings are loaded, with whether this is the program's first run.
        /// </summary>
        public event Action<bool> OnNotifyToLaunch;

        /// <summary>
        /// Raised as the program ends.
        /// </summary>
        public event Action OnDispose;

        public static Dictionary<Type, object> Context { get; } = new Dictionary<Type, object>();

        /// <summary>
        /// Starts an empty container, registered under its own type.
        /// </summary>
        public MelretroAppContainer()
        {
            Context.Clear();
            Register(typeof(MelretroAppContainer), this);
        }

        public void Register(Type type, object instance)
        {
            Context[type] = instance;
        }

        /// <summary>
        /// Returns null when nothing is registered under the type.
        /// </summary>
        public static object ResolveInstance(Type type)
        {
            object instance;
            return Context.TryGetValue(type, out instance) ? instance : null;
        }

        public static T ResolveInstance<T>()
        {
            return (T)ResolveInstance(typeof(T));
        }

        public void NotifyToLaunch(bool isFirstRun)
        {
            OnNotifyToLaunch?.Invoke(isFirstRun);
        }

        public void Dispose()
        {
            OnDispose?.Invoke();
        }
    }
}
