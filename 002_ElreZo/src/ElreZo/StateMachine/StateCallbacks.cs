/*
 * Holds a state name with optional start, finish and completion delegates; the finish and
 * completion delegates receive the StateExitResult.
 */
namespace ElreZo.StateMachine
{
	public class StateCallbacks
	{
		public	string 							name;

		public  OnStateStarted 					onStarted;

		public 	OnStateFinished 				onFinished;
		
		public  OnStateCompleted 				onCompleted;

		public 	delegate 	void 				OnStateStarted();

		public 	delegate 	void 				OnStateFinished(StateExitResult exitResult);

		public 	delegate 	void 				OnStateCompleted(StateExitResult exitResult);
	}
}
