// Stand-in for Unity's Animator, AnimatorStateInfo and StateMachineBehaviour (no controller assets).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private readonly string m_Name;

		internal AnimatorStateInfo(string name)
		{
			m_Name = name;
		}

		public bool IsName(string name)
		{
			return m_Name == name;
		}
	}

	// Records the triggers and bools it is given; Play makes the named state current.
	public class Animator : Behaviour
	{
		internal readonly List<string> m_Triggers = new List<string>();
		private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		[NonSerialized]
		private string m_State;

		public void SetTrigger(string name)
		{
			m_Triggers.Add(name);
		}

		public void SetBool(string name, bool value)
		{
			m_Bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			m_Bools.TryGetValue(name, out value);
			return value;
		}

		/// <summary>
		/// Layer and normalizedTime are ignored here, unlike Unity.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_State = stateName;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(m_State);
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}
}
