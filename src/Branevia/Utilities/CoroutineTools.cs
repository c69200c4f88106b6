using System;
using System.Collections;
using UnityEngine;

namespace Branevia.Utilities
{
	public class CoroutineTools
	{
		public delegate IEnumerator CoroutineDelegate();

		/**
		 * To invoke a function or method that has a internal coroutine loop
		 * but does not have a MonoBehaviour to be the execution anchor
		 * 
		 */
		public static Coroutine Invoke(CoroutineDelegate p_coroutine)
		{
			CoroutineProxy proxy = GetProxy();

			Coroutine routine = proxy.StartCoroutine(p_coroutine());
			proxy.ExecuteAndDestroyMe(routine);
			return routine;

		}

		/**
		 * To invoke a action delayed on time 
		 * 
		 */
		public static Coroutine InvokeLater(float p_time, Action p_command)
		{
			return InvokeLater(new WaitForSeconds(p_time), p_command);
		}

		/**
		 * To invoke a action delayed on time 
		 * 
		 */
		public static Coroutine InvokeLater(MonoBehaviour p_owner, float p_time, Action p_command)
		{
			return p_owner.StartCoroutine(InvokeLaterRoutine(new WaitForSeconds(p_time), p_command));
		}

		/**
		 * To invoke a action delayed on a yield instruction
		 * 
		 */
		public static Coroutine InvokeLater(YieldInstruction p_yieldInstruction, Action p_command)
		{
			CoroutineProxy proxy = GetProxy();
			Coroutine routine = InvokeLater(proxy, p_yieldInstruction, p_command);
			proxy.ExecuteAndDestroyMe(routine);
			return routine;
		}

		public static Coroutine InvokeLater(MonoBehaviour p_owner, YieldInstruction p_yieldInstruction, Action p_command)
		{
			return p_owner.StartCoroutine(InvokeLaterRoutine (p_yieldInstruction, p_command));
		}

		private static IEnumerator InvokeLaterRoutine(YieldInstruction p_yieldInstruction, Action p_command)
		{
			yield return p_yieldInstruction;
			p_command();
		}

		/**
		 * To avoid the need for instantation of a CoroutineTools, this class has the static 
		 * GetProxy() that create a component for the creation of the proxy
		 *  
		 */
		private static CoroutineProxy GetProxy()
		{
			return new GameObject ("__CoroutineTools proxy object").AddComponent<CoroutineProxy>();
		}

		/**
		 * Component that stands for the run of anonymous coroutines invocations, its easier for the client 
		 * to execute methods using coroutines without explicitly create a MonoBehaviour for it
		 * 
		 */
		private class CoroutineProxy : MonoBehaviour
		{
			public void ExecuteAndDestroyMe(Coroutine p_coroutine)
			{
				StartCoroutine(ExecuteAndDestroyMeRoutine (p_coroutine));
			}

			private IEnumerator ExecuteAndDestroyMeRoutine(Coroutine p_coroutine)
			{
				yield return p_coroutine;
				Destroy (gameObject);
			}
		}
	}
}
