// Stand-in for UniRx's engine bridge: the two engine-bound members the scripts call; the rest is
// the real UniRx from the npm registry.
using System;
using UnityEngine;

namespace UniRx
{
    public static partial class Observable
    {
        internal static Subject<long> updates = new Subject<long>();

        /// <summary>Emits the frame count once for each frame of the engine.</summary>
        public static IObservable<long> EveryUpdate() => updates;
    }

    public static partial class DisposableExtensions
    {
        /// <summary>Disposes the subscription when the component's object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            component.gameObject.destroyed += disposable.Dispose;
            return disposable;
        }
    }
}
