// Stand-in for the third-party character-controller package's SuperStateMachine, written from Player's calls:
// setting currentState runs the old state's <State>_ExitState, then the new state's <State>_EnterState;
// the SuperUpdate message runs EarlyGlobalSuperUpdate, the current state's <State>_SuperUpdate, then LateGlobalSuperUpdate.
using System;
using System.Reflection;
using UnityEngine;

public class SuperStateMachine : MonoBehaviour {
	private Enum state;

	protected Enum currentState {
		get { return state; }
		set {
			Run("ExitState");
			state = value;
			Run("EnterState");
		}
	}

	private void SuperUpdate () {
		EarlyGlobalSuperUpdate();
		Run("SuperUpdate");
		LateGlobalSuperUpdate();
	}

	protected virtual void EarlyGlobalSuperUpdate () { }

	protected virtual void LateGlobalSuperUpdate () { }

	private void Run (string step) {
		if (state == null) return;
		MethodInfo m = GetType().GetMethod(state + "_" + step, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m != null) m.Invoke(this, null);
	}
}
