/*
 * Base component for behaviour attached to a state, plus the result type an action uses to report
 * that its state is done. The owning state calls the Perform* wrappers. On enter, they clear the
 * completion and record the start time. On each update pass, they either record an exit-time
 * result or run the matching overridable hook. Completion is only recorded here; states read it
 * through CompletedBy.
 */
using UnityEngine;

namespace ElreZo.StateMachine
{
    public class StateAction : BaseMonobehaviour{
		[HideInInspector]
		public 	StateMachineMB 			stateMachine;

		[HideInInspector]
		public 	Transform 				objectTr;
		
		[HideInInspector]
		public 	float 					startTime;
		
		/// <summary>
		/// Seconds after enter at which the action reports EXIT_TIME; 0 or less turns the timer
		/// off.
		/// </summary>
		public 	float            		exitTime       = 0f;
        
		protected StateExitResult 		completedBy    = null;

		public virtual void Init(){

		}


		public void PerformEnter(DataBundle bundle){
			this.completedBy    = null;
			this.startTime      = Time.time;
			OnEnter (bundle);
		}
		public void PerformUpdate() {
			// Example: entered at 2.0 s with exitTime 1.5, any pass at 3.5 s or later records
			// EXIT_TIME and skips OnUpdate. The check repeats every pass and replaces any result
			// the action set itself.
			if (this.exitTime > 0f && (Time.time - this.startTime) >= this.exitTime) {
				Completed(StateExitResult.CreateExitTimeResult());
				return;
			}
			OnUpdate ();
		}

		public void PerformFixedUpdate(){
			if (this.exitTime > 0f && (Time.time - this.startTime) >= this.exitTime) {
				Completed(StateExitResult.CreateExitTimeResult());
                return;
			}
			OnFixedUpdate ();
		}

		public void PerformLateUpdate(){
			if (this.exitTime > 0f && (Time.time - this.startTime) >= this.exitTime) {
				Completed(StateExitResult.CreateExitTimeResult());
				return;
			}
			OnLateUpdate ();
		}

		public void PerformExit(){
			OnExit ();
		}

		protected virtual void OnEnter(DataBundle bundle){
		}

		protected virtual void OnUpdate(){
		}

		protected virtual void OnFixedUpdate(){
		}
		protected virtual void OnLateUpdate(){
		}

		protected virtual void OnExit(){
		}

		public void Completed(StateExitResult exitResult) {
			this.completedBy = exitResult;
		}



		/// <summary>
		/// Compares GameObject names only, so two actions on the same object count as equal. This
		/// overload does not replace object.Equals.
		/// </summary>
		public 	bool Equals (StateAction other){
			return this.name == other.name;
		}

		public virtual StateExitResult CompletedBy(){
			return this.completedBy;
		}

		public float TimeSinceStart(){
			return Time.time - this.startTime;
		}
        
        /// <summary>
        /// Goes through the owning machine component's inner machine, so stateMachine must be
        /// assigned and initialized. State.LoadActions assigns it.
        /// </summary>
        protected void PlayAnim(string key)
        {
	        stateMachine.stateMachine.PlayAnim(key);
        }
	}

	public class StateExitResult 
	{
		public ExitReason 		exitReason;
		public State 			lastState;

		public enum ExitReason {
			COMPLETED,
			EXIT_TIME,
			INTERRUPTED
		}

		public StateExitResult(ExitReason reason){
			this.exitReason = reason;
		}

		public static StateExitResult CreateExitTimeResult(){
			return new StateExitResult(ExitReason.EXIT_TIME);
		}

		public static StateExitResult CreateCompletedResult(){
			return new StateExitResult(ExitReason.COMPLETED);
		}

		public static StateExitResult CreateInterruptedResult(){
			return new StateExitResult(ExitReason.INTERRUPTED);
		}

		public bool IsFinishDueToExitTime(){
			return this.exitReason == ExitReason.EXIT_TIME;
		}

		public bool IsFinishDueToCompleted(){
			return this.exitReason == ExitReason.COMPLETED;
		}

		public bool IsFinishedDueToInterruption()
		{
			return this.exitReason  == ExitReason.INTERRUPTED;
		}
		
	}
}
