/*
 * Runs coroutines through one host. StartPerform returns the Coroutine handle that StopPerform
 * needs to stop it.
 */
using System.Collections;
using UnityEngine;

namespace _Project.Develop.Runtime.Utilities.CoroutinesManagement
{
    public interface ICoroutinesPerformer
    {
        Coroutine StartPerform(IEnumerator coroutineFunction);
        void StopPerform(Coroutine coroutine);
    }
}
