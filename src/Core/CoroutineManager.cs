/*
 * Runs coroutines on a stored MonoBehaviour so static code can start them. Init must be called
 * before StartCoroutine, and the coroutines stop when the host's GameObject is deactivated or the
 * host is destroyed.
 */
using System.Collections;
using UnityEngine;

namespace Core.Managers
{
    /// <summary>
    /// 让非 MonoBehaviour 的代码也能开协程：协程挂在 Init 传入的常驻物体上运行。
    /// </summary>
    public static class CoroutineManager
    {
        static MonoBehaviour host;

        public static void Init(MonoBehaviour mono)
        {
            host = mono;
        }

        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            return host.StartCoroutine(routine);
        }
    }
}
