/*
 * Thrown for a state name that a machine cannot find; building it also logs the current call stack
 * to the Unity console.
 */
using System;
using System.Diagnostics;
using UnityEngine;

namespace ElreZo.StateMachine
{
	public class StateNotFoundException : Exception 
	{
		public StateNotFoundException(string stateName, string currentState, string stateMachineName) : base(string.Format("Invalid state {0}, currentState {1} for {2}", stateName, currentState, stateMachineName)) 
		{
			UnityEngine.Debug.Log(new StackTrace().ToString());
		}
	}
}
