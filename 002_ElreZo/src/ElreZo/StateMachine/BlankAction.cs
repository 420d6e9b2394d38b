/*
 * Adds nothing to StateAction, keeping only its inherited exit-time completion check.
 */
namespace ElreZo.StateMachine
{
	public class BlankAction : StateAction 
	{
	}
}
