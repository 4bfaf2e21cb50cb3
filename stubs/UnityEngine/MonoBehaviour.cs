// Stand-in for the engine: script components, coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { this.m_Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal object m_Waiting;
        internal float m_WaitUntil;
        internal bool m_Done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, float>> m_Invokes = new List<KeyValuePair<string, float>>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = this, m_Root = routine };
            co.m_Stack.Push(routine);
            this.m_Coroutines.Add(co);
            Runtime.Step(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            return this.StartCoroutine((IEnumerator)Runtime.Invoke(this, methodName, null, false));
        }
        public void Invoke(string methodName, float time) { this.m_Invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }

    }
}
