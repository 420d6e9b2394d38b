using System.Collections.Generic;
using ElreZo.Util;
using UnityEngine;

namespace ElreZo.StateMachine
{
    /// <summary>
    /// MonoBehaviour host for a StateMachine built from the children of a States object; may be
    /// nested as a state of another machine.
    /// </summary>
    public abstract class StateMachineMB:  BaseMonobehaviour, IState, IStateChangeNotifier {
	    public 		enum 				InitializeAt    {
										AWAKE,
										START 			
		};

	    public 		enum 				UPDATETYPE  	{
										UPDATE,
										FIXED_UPDATE,
										LATE 	
		};

		int ANIMATOR_BASE_LAYER;
		const string _notInitializedState = "Not Initialized";

		public 		InitializeAt 			initializeAt         = InitializeAt.START;
		public 		bool 					executeGlobalStates  = true;
		public 		Vector2 				stateNameGizmoOffset = new Vector2(0, 0);
		public 		bool 					isRootMachine     	 = true;


		float 								_startTime;
		protected 	IState             		_parent;
		protected 	Transform          		_objectTr;

		/// <summary>
		/// Indicates whether the state machine is active.
		/// In this implementation is not used.
		/// </summary>
		public bool 						Active {get; set;}

		public 		StateMachine 			stateMachine;

		bool       							_machineStateInitialized ;
		
		/// <summary>
		/// Specify the state to transition to on the initialization
		/// Just accepts 1 level names, "StateA" but not "StateA/StateB"
		/// </summary>
		public 	string 						initialStateName;

		/// <summary>
		/// Indicates if the state machine will be used in debug mode
		/// With this option enabled the state machine will print all transitions in console
		/// </summary>
		public 	bool 						debugMode;

		Animator 							clipAnim;

		
		/// <summary>
		/// Returns the not-initialized text before Initialize, and an empty string when initialized
		/// but no state is set.
		/// </summary>
		public string 						currentStateName 	{ get { return stateMachine == null ? _notInitializedState : stateMachine.currentState == null ? string.Empty : stateMachine.currentState.Name(); 	} }
		public string 						previousStateName 	{ get { return stateMachine == null ? _notInitializedState : stateMachine.previousState?.Name() == null ? string.Empty : stateMachine.previousState.Name();	} }
		/// <summary>
		/// Allows to save any kind of object you need
		/// This is the way to communicate diferents parts of the state machine without tight coupling
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		public void 						SetProp(string key, object value) 		{ props.Add(key, value); }
		/// <summary>
		/// Allows to get the props saved in the FSM 
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public object 						GetProp(string key) 					{ return props.Get(key); }

		/// <summary>
		/// These accessors read from stateMachine and throw before Initialize has run.
		/// </summary>
		protected 	HashDictionary 			props 			  { get { return this.stateMachine.props; } }
		protected 	Dictionary <string, IState> machineStates { get { return this.stateMachine.machineStates; } }
		Dictionary <string, StateCallbacks> stateCallbacks	  { get { return this.stateMachine.stateCallbacks; } }

		protected StateMachineMB FindParentFSMInHierarchy(string fsmName)
		{
			StateMachineMB parentFsm = ParentFSM;

			// Caps the climb at 20 levels and stops at a machine that is its own parent, since
			// root machines pass themselves as parent.
			const int maxLevel = 20;
			int level = 0;
			
			while (parentFsm != null && level < maxLevel)
			{
				if (parentFsm.name == fsmName)
				{
					// Returns the first ancestor whose object name matches; null if none within
					// the cap.
					return parentFsm.GetComponent<StateMachineMB>();
				}

				if (parentFsm.ParentFSM == parentFsm)
					break;
				parentFsm = parentFsm.ParentFSM;
				level++;
			}

			return null;
		}

		public StateMachineMB ParentFSM
		{
			get { return this._parent as StateMachineMB; }
		}

		protected int StateCount { get { return this.stateMachine.machineStates.Count; } }

		/// <summary>
		/// Preinitializes the StateMachine
		/// This is necessary if is not a RootStateMachine and his parent StateMachine needs to access to machine
		/// </summary>
		public virtual void ForceInitialization()
		{
			// Only root machines initialize themselves; nested ones are initialized by their
			// parent via Initialize.
			if(!isRootMachine)
				return;
			// Clearing the flag forces a full rebuild, discarding the previous StateMachine and
			// its props.
			_machineStateInitialized = false;
			Initialize(this, this.transform);
		}

		protected virtual void Awake()
		{
			if (this.initializeAt == InitializeAt.AWAKE){
				PerformInitialization();
			}
		}

		protected virtual void Start(){
			if (initializeAt == InitializeAt.START){
				PerformInitialization();
			}
		}

		void PerformInitialization()
		{
			// Guards against running twice when initialization was already forced before Awake or
			// Start.
			if (!isRootMachine || _machineStateInitialized)
				return;
			Initialize (this, this.transform);
			// Without an initial state name the machine stays with no current state until one is
			// set.
			if (string.IsNullOrEmpty(initialStateName))
			{
				return;
			}
			SetCurrentState(initialStateName);
		}

        void LoadStates()
        {
	        AddStatesFromHierarchy();
			AddStateListeners();
        }

		protected void OnDrawGizmos() {		
			DrawStateNameGizmo ();
		}

		void DrawStateNameGizmo() {
			
		}

		/// <summary>
		/// Override this method in order to add some listener to the FSM, see the <ref>AddCallbackForStateCompleted</ref> method 
		/// </summary>
		protected virtual void AddStateListeners() {
				
		}

		public void AddStatesFromHierarchy(){
			// States must sit under a direct child named States; without it the machine has no
			// states.
			Transform statesTr = transform.Find("States");
			if(statesTr == null){
				return;
			}
			int count = statesTr.childCount;
			for(int i =0;i<count;i++){
				Transform childTr = statesTr.GetChild(i);
				// A child with no IState component gets a plain State added, so every child
				// becomes a state.
				IState state = (IState) childTr.GetComponent(typeof(IState)) ?? AddDefaultState(childTr);
				// Nested machines act on the parent's target transform, so all levels drive the
				// same object.
				Transform objectTr = _parent == null ? transform : (_parent as StateMachineMB)._objectTr;
				state.Initialize(this, objectTr);
				this.stateMachine.AddState(state);
				OnStateAdded(state);

				if(debugMode)
				{
					Debug.Log(string.Format("[DEBUG] StateMachine: <color=\"#54edfc\">{0}</color>, State added: <color=\"#bf00ff\">{1}</color>", this.name, childTr.name));
				}
			}
		}

		public State AddDefaultState(Transform stateTr)
		{
			return stateTr.gameObject.AddComponent<State>();
		}
		
		public void UnsetCurrentState(){
			this.stateMachine.UnsetCurrentState();
		}

		public bool HasState(string stateName){
			return this.stateMachine.GetState(stateName) != null;
		}

		/// <summary>
		/// Passes an empty bundle; null reference errors are logged with the state and object names
		/// and then rethrown.
		/// </summary>
		public void SetCurrentState(string stateName){
			DataBundle dataBundle = DataBundle.Create();
			try
			{
				this.stateMachine.SetCurrentState(stateName, dataBundle);
			}
			catch (System.NullReferenceException nullReferenceException)
			{
				Debug.LogError(string.Format("Error setting state {0} to {1} object, msg: {2} stack: {3}", stateName, gameObject.name, nullReferenceException.Message , nullReferenceException.StackTrace));
				throw;
			}
		}

		public void SetCurrentState(string stateName, DataBundle bundle)
		{
			this.stateMachine.SetCurrentState(stateName, bundle);
		}

		/// <summary>
		/// These overloads play no animation when entering the state.
		/// </summary>
		public void SetCurrentState(string stateName, bool restartIfTheSame)
		{
			DataBundle dataBundle = DataBundle.Create();
			this.stateMachine.SetCurrentState(stateName, AnimationPlayOptions.CreateWithoutClip(), dataBundle, restartIfTheSame);
		}

		public void SetCurrentState(string stateName, DataBundle bundle, bool restartIfTheSame)
		{
			this.stateMachine.SetCurrentState(stateName, AnimationPlayOptions.CreateWithoutClip(), bundle, restartIfTheSame);
		}

		/// <summary>
		/// This is the prefered way to set a start callback for a state, because you can attach these method when the state is not initialized
		/// Otherwise you have to use getActionForState<CompleteStateAction>.completed
		/// </summary>
		/// <param name="statename"></param>
		/// <param name="cb"></param>
		public void AddCallbackForStateStarted(string statename, System.Action cb)
		{
			this.stateMachine.AddCallbackForStateStarted(statename, cb);
		}

		/// <summary>
		/// This is the prefered way to set a callback for a state, because you can attach these method when the state is not initialized
		/// Otherwise you have to use getActionForState<CompleteStateAction>.completed
		/// </summary>
		/// <param name="statename"></param>
		/// <param name="cb"></param>
		public void AddCallbackForStateCompleted(string statename, System.Action<StateExitResult> cb)
		{
			this.stateMachine.AddCallbackForStateCompleted(statename, cb);
		}

		/// <summary>
		/// Callback that is called as soon as a State is loaded
		/// This callback allows acess to the loaded state
		/// </summary>
		/// <param name="state"></param>
		protected virtual void OnStateAdded(IState state){

		}

		/// <summary>
		/// Callback that is called as soon as a new state is set
		/// </summary>
		/// <param name="oldStateName"></param>
		/// <param name="newStateName"></param>
        public virtual void OnBeforeStateChange(string oldStateName, string newStateName)
        {
	        
        }
		protected override void ExtendedUpdate ()
		{
			// Only the root drives ticks; nested machines are ticked through PerformUpdate by
			// their parent.
			if (!isRootMachine) return;
			UpdateMethod(UPDATETYPE.UPDATE);
		}

		protected override void ExtendedFixedUpdate()
		{
			if(!isRootMachine) return;
			UpdateMethod(UPDATETYPE.FIXED_UPDATE);
		}

		protected override void ExtendedLateUpdate()
        {
	        if(!isRootMachine) return;
	        UpdateMethod(UPDATETYPE.LATE);
        }

		void UpdateMethod(UPDATETYPE updateType)
		{
			if (this.stateMachine == null || !this.stateMachine.IsActive())
					return;

			IState state;
			if (this.stateMachine.AnyStateAreSet())
			{
				state = this.stateMachine.currentState;
				// On completion this tick only reports the result; the current state and global
				// states are not updated.
				if (this.stateMachine.IsStateCompleted(state))
				{
					this.stateMachine.OnStateCompleted(state.GetCompletionResult());
					return;
				}
				else
				{
					if (UPDATETYPE.UPDATE == updateType)
						this.stateMachine.PerformUpdate();
					else if(UPDATETYPE.LATE == updateType)
						this.stateMachine.PerformLateUpdate();
					else
						this.stateMachine.PerformFixedUpdate();
				}
			}

			if (!executeGlobalStates) return;
			
			this.stateMachine.ProcessGlobalState(updateType);
		}

		public GameObject GetGameObjectProp(string key){
			return this.props.GetGameObject(key);
		}

		public int GetIntProp(string key){
			return this.props.GetInteger(key);
		}

		public T GetActionForState<T>(string stateName) {
            // Throws NullReferenceException, not StateNotFoundException, when there is no States
            // child.
            Transform t = transform.Find("States").Find(stateName);
			if (t == null) {
				throw new StateNotFoundException(stateName, currentStateName, base.name);
			}
			
			T component = t.GetComponent<T>();
			if (component != null) {
				return component;
			}
			// Falls back to the first matching component on the state's descendants.
			return t.GetComponentInChildren<T>();
		}

		public T GetState<T>(string stateName)
		{
			return (T) (object) this.stateMachine.GetState(stateName);
		}

		protected void DefaultPlayAnimFunc(AnimationPlayOptions animationOptions)
		{
			// Restarts the clip from time zero on the base layer; clipAnim must be assigned before
			// use.
			clipAnim.Play(animationOptions.clipName, ANIMATOR_BASE_LAYER, 0f);
			SetAnimSpeed(animationOptions.speed);
		}
		
		public void SetAnimSpeed(float speed)
		{
			// The animator controller must define a float parameter named AnimationSpeed.
			clipAnim.SetFloat("AnimationSpeed", speed);
		}

		/// <summary>
		/// Initialize the StateMachine
		/// </summary>
		public void TriggerInitialization()
		{
			if(!isRootMachine){
				Debug.LogWarning("Trying to initialize a not root FSM");
				return;
			}
			Initialize(this, this.transform);
		}
		
		/// <summary>
		/// This method ir require to initialize the state machine and all his states
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="objectTr"></param>
		public virtual void Initialize(IState parent, Transform objectTr){
			// A second call is ignored, so existing states and props survive; ForceInitialization
			// clears the flag first.
			if(_machineStateInitialized){
				return;
			}
			stateMachine = new StateMachine(false, this){
				name = this.name,
				executeGlobalStates = this.executeGlobalStates,
				GetComponent = GetComponent,
				playAnimationFunc = DefaultPlayAnimFunc,
				debugMode = debugMode
			};
			this._parent  = parent;
			this._objectTr = objectTr;
			// States are loaded after parent and target are set, as each state is initialized with
			// them.
			this.LoadStates();
			this._machineStateInitialized = true;
		}

		public virtual void PerformEnter(DataBundle bundle)
		{
			Active = true;
			stateMachine.PerformEnter(bundle);
		}

		public virtual void PerformUpdate()
		{
			this.stateMachine.PerformUpdate ();
			// As a nested state, global states run after the current state on every tick
			// regardless of executeGlobalStates.
			this.stateMachine.ProcessGlobalState (UPDATETYPE.UPDATE);
		}

		public virtual void PerformFixedUpdate()
		{
			this.stateMachine.PerformFixedUpdate();
			this.stateMachine.ProcessGlobalState (UPDATETYPE.FIXED_UPDATE);
		}
		
		public virtual void PerformLateUpdate()
		{
			this.stateMachine.PerformLateUpdate();
			this.stateMachine.ProcessGlobalState(UPDATETYPE.LATE);
		}

		public virtual void PerformExit()
		{
			Active = false;
			this.stateMachine.PerformExit()
				;
			// Global states exit only when enabled, after the current state has exited.
			if (!executeGlobalStates) return;
			IState gState = this.stateMachine.GetGlobalState();
			if (gState != null)
				gState.PerformExit();
		}

		public string 			Name() 								{ return this.name; 				}
		/// <summary>
		/// Allways returns null
		/// </summary>
		public StateExitResult GetCompletionResult()				{ return null;	}

		///////////////// Interface IStateNode
		public void StartTime(float time) 							{ this._startTime = time; 			}
		public float StartTime()									{ return this._startTime; 			}
	
	}
}
