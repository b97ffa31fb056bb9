/*
 * Wraps a Unity coroutine in a Task so async code can await it; the given MonoBehaviour hosts the
 * run, and the task completes once the coroutine finishes.
 */
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;

public static class CoroutineExtensions
{
    public static Task AsTask(this IEnumerator coroutine, MonoBehaviour monoBehaviour)
    {
        var tcs = new TaskCompletionSource<bool>();

        monoBehaviour.StartCoroutine(RunCoroutine(coroutine, tcs));

        return tcs.Task;
    }

    private static IEnumerator RunCoroutine(IEnumerator coroutine, TaskCompletionSource<bool> tcs)
    {
        yield return coroutine;
        tcs.SetResult(true);
    }
}
