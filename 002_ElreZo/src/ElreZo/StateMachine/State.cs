/*
 * Turns a GameObject into a state node that gathers the StateAction components on its own object
 * and on its active children. It passes every lifecycle call on to them in list order through a
 * plain StateBehaviour helper. Initialize must run before any other member, because it creates the
 * helper and gives each action the owning machine and the object transform. The state's completion
 * result is the first non-null result its actions report, asked in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElreZo.StateMachine
{
	public class State : BaseMonobehaviour, IState 
	{
		public 		const 	string 				UNKNOWN_STATE_NAME   	= "Unknown#State";

		[HideInInspector]
		public 		StateBehaviour 				controller;

		[HideInInspector]
		public float startTime;
		
		protected 				IState              _parent;
		protected 				Transform    		_objectTr;

		/// <summary>
		/// Indicates if the state is currently active
		/// </summary>
		public bool Active {get; set;}
		
		
		/// <summary>
		/// Reset to 0 on enter and advanced by Time.deltaTime only in PerformUpdate, so it counts
		/// update frames only; for example, three updates of 0.02 s give 0.06.
		/// </summary>
		protected float TimeSinceStarted { get; private set; }

		/// <summary>
		/// Allows to add a new StateAction dinamically
		/// </summary>
		/// <param name="action"></param>
		public void AddAction(StateAction action){
			controller.AddAction(action);
		}
		/// <summary>
		/// Returns the StateAction with the specified index
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public StateAction ActionAt(int index)
		{
			return controller.ActionAt(index);
		}
		/// <summary>
		/// Initialize the state, called internally
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="objectTr"></param>
		public virtual void Initialize(IState parent, Transform objectTr){
			// The helper is created anew on every call, so a second Initialize drops the old
			// action list, reloads the actions and runs their Init again.
			this.controller = new StateBehaviour(this.Name(), this.transform);
			this._parent  = parent;
			this._objectTr = objectTr;
			this.LoadActions();
		}

		/// <summary>
		/// Null when the parent is not a StateMachineMB.
		/// </summary>
		public StateMachineMB ParentStateMachineMb
		{
			get { return this._parent as StateMachineMB; }
		}

		/// <summary>
		/// Returns the StateMachine that is connected to the State
		/// </summary>
		/// <returns></returns>
		public StateMachine StateMachine(){
			StateMachineMB fsm = ParentStateMachineMb;
			// Unity's object truth test also treats a destroyed machine as missing, so a destroyed
			// machine gives null here too.
			if(!fsm)
				return null;
			return fsm.stateMachine;
		}

		/// <summary>
		/// Loads the state actions from the StateMachine
		/// </summary>
		void LoadActions()
		{
			// By default this finds only components on active objects and includes this object's
			// own components, in hierarchy order.
			StateAction[] stateActions = GetComponentsInChildren<StateAction>();
			foreach(StateAction sa in stateActions){
				sa.objectTr = this._objectTr;
				sa.stateMachine = this._parent as StateMachineMB;
				this.controller.AddAction(sa);
				// The machine and transform are assigned before Init, so Init can already use
				// them.
				sa.Init();
			}
		}

		/// <summary>
		/// Active is set and the timer reset before any action's enter runs, so actions see the
		/// state as active during their own enter.
		/// </summary>
		public virtual void PerformEnter(DataBundle bundle)
		{
			Active = true;
			TimeSinceStarted = 0;
			controller.PerformEnter (bundle);
		}

		public virtual void PerformUpdate()
		{
			TimeSinceStarted += Time.deltaTime;
			controller.PerformUpdate ();
		}

		public virtual void PerformFixedUpdate()
		{
			controller.PerformFixedUpdate();
		}

		public virtual void PerformLateUpdate()
		{
			controller.PerformLateUpdate();
		}

		/// <summary>
		/// Active is cleared before the actions' exit hooks run.
		/// </summary>
		public virtual void PerformExit()
		{
			Active = false;
			controller.PerformExit ();
		}

		public string 		Name()				    { return this.name;  				}
		public StateExitResult GetCompletionResult(){ return controller.GetCompletionResult();}

		///////////////// Interface IStateNode
		public void StartTime(float time) 			{ this.startTime = time; 			}
		public float StartTime() 					{ return this.startTime; 			}
	}

    /// <summary>
    /// Holds a state's action list. Each Perform* method reads the count once before looping, so an
    /// action added during a pass is first visited on the next pass.
    /// </summary>
    public class StateBehaviour{
	    readonly List<StateAction> 	_actions = new List<StateAction>();
	    IState              		_parent;
	    readonly string 			_name;
	    readonly Transform 			_transform;
	    public float    			startTime;

		public StateBehaviour(string name, Transform transform)
		{
			this._name   = name;
			this._transform = transform;
		}

        public void AddAction(StateAction action){
            _actions.Add(action);
        }

        public StateAction ActionAt(int index)
        {
            // An index outside the list throws ArgumentOutOfRangeException, as List indexing does.
            return _actions[index];
        }

		public virtual void PerformEnter(DataBundle bundle)
		{
			for(int i=0, len=_actions.Count;i<len;i++){
				_actions[i].PerformEnter (bundle);
			}
		}

		public virtual void PerformUpdate()
		{
			for(int i=0, len=_actions.Count;i<len;i++){
				_actions[i].PerformUpdate ();
			}
		}

		public virtual void PerformFixedUpdate()
		{
			for(int i=0, len=_actions.Count;i<len;i++){
				_actions[i].PerformFixedUpdate();
			}
		}
		
		public virtual void PerformLateUpdate()
		{
			for(int i=0, len=_actions.Count;i<len;i++)
			{
				_actions[i].PerformLateUpdate();
			}
		}

		public virtual void PerformExit()
		{
			for(int i=0, len=_actions.Count;i<len;i++){
				_actions[i].PerformExit ();
			}
		}

		public string 			Name() 			{ return this._name; 			}
		


		public StateExitResult GetCompletionResult(){return GetSingleCompletion();}

		///////////////// Interface IStateNode
		public void StartTime(float time){ this.startTime = time; }
		public float StartTime() 		{ return this.startTime; }
    
		#region SingleCompletion
		/// <summary>
		/// Stops at the first non-null result. For example, if action 0 reports null and action 1
		/// reports EXIT_TIME, EXIT_TIME is returned and later actions are not asked.
		/// </summary>
		public StateExitResult GetSingleCompletion(){
			StateExitResult toReturn = null;
			for(int i=0, len= _actions.Count;i<len;i++){
				toReturn = _actions[i].CompletedBy();
				if(toReturn != null){
					return toReturn;
				}
			}
			return null;
		}
		#endregion
	}
}
