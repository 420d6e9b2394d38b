/*
 * Loads sceneToLoad through Management.Load with transitionId and transitionType. LoadScene is
 * virtual, so subclasses can replace how the load is done. positionToSpawn is exposed through
 * GetPositionToSpawn.
 */
using Game.Scene;
using UnityEngine;

public class EffectChangeScene : Effect
{
    public string sceneToLoad;
    public string transitionId;
    public bool lookRight = true;
    public Transform positionToSpawn;
    public Management.TransitionType transitionType = Management.TransitionType.ZigZagVertical;

    public override void LaunchEffect()
    {
        LoadScene();
    }

    protected virtual void LoadScene()
    {
        Management.Load(sceneToLoad, transitionId,transitionType);
    }

    public Transform GetPositionToSpawn()
    {
        return positionToSpawn;
    }
}
