using System.Collections;
using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Runs coroutines for classes that are not MonoBehaviours, each under a context (usually the object that
	/// starts it), so that StopContext stops all of that object's coroutines at once.
	/// </summary>
	public class CoroutineService : MonoBehaviour, IService
	{
		/// <summary>
		/// The running coroutines of each context, by the routine they run.
		/// </summary>
		private readonly Dictionary<object, Dictionary<IEnumerator, Coroutine>> contexts = new Dictionary<object, Dictionary<IEnumerator, Coroutine>>();

		/// <summary>
		/// The name only tells the coroutine apart for a reader; it changes nothing.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine, object context, string name = null)
		{
			Dictionary<IEnumerator, Coroutine> running;
			if (!contexts.TryGetValue(context, out running))
			{
				running = new Dictionary<IEnumerator, Coroutine>();
				contexts[context] = running;
			}
			running[routine] = null;
			Coroutine coroutine = StartCoroutine(RunInContext(routine, context, running));
			// A routine that ended at its first step has already left its context.
			if (running.ContainsKey(routine))
			{
				running[routine] = coroutine;
			}
			return coroutine;
		}

		public void StopContext(object context)
		{
			Dictionary<IEnumerator, Coroutine> running;
			if (contexts.TryGetValue(context, out running))
			{
				contexts.Remove(context);
				foreach (Coroutine coroutine in running.Values)
				{
					StopCoroutine(coroutine);
				}
			}
		}

		private IEnumerator RunInContext(IEnumerator routine, object context, Dictionary<IEnumerator, Coroutine> running)
		{
			yield return routine;
			running.Remove(routine);
			if (running.Count == 0 && contexts.ContainsKey(context) && contexts[context] == running)
			{
				contexts.Remove(context);
			}
		}
	}
}
