/*
 * Shows floating dialog boxes taken from a random child object pool, placed at an offset from an
 * anchor transform. SpawnDialogForPlayer anchors to the player's combat sprite and forwards its
 * other options. SpawnDialogFor picks a pool, takes the next object at the anchor plus the offset,
 * and hands the text and display options to its InGameDialogBox. If the pool returns nothing, or
 * the object has no dialog box, nothing is shown.
 */
using System;
using EZObjectPools;
using Game.Combat.DialogBox.Scripts;
using UnityEngine;

public class InGameDialogBoxPool : MonoBehaviour
{
    private EZObjectPool[] pools;

    private void Awake()
    {
        pools = GetComponentsInChildren<EZObjectPool>();
    }

    public void SpawnDialogForPlayer(string text, float time = 2, InGameDialogBox.SortingMode sortingMode = InGameDialogBox.SortingMode.SCENARIO, 
        InGameDialogBox.VignetteMode vignetteMode = InGameDialogBox.VignetteMode.NORMAL,
        InGameDialogBox.ContainerSizeBehaviour containerSizeBehaviour = InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING, bool animated = true, float scale = 1f)
    {
        SpawnDialogFor(SelectorsManager.Player.CombatFSM._selector.spriteTr, text, time: time, sortingMode: sortingMode, vignetteMode: vignetteMode, containerSizeBehaviour: containerSizeBehaviour, animated: animated, scale: scale);
    }
    
    public void SpawnDialogFor(Transform anchor, string text, float time = 2, InGameDialogBox.SortingMode sortingMode = InGameDialogBox.SortingMode.SCENARIO, 
        InGameDialogBox.VignetteMode vignetteMode = InGameDialogBox.VignetteMode.NORMAL,
        InGameDialogBox.ContainerSizeBehaviour containerSizeBehaviour = InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING,
        float xDistance = 1, float yDistance = 5.2f, bool animated = true, float scale = 1f)
    {
        // The integer Random.Range excludes its upper bound, so the index is always in range; with
        // no child pools, indexing the empty array throws.
        var pool = pools[UnityEngine.Random.Range(0, pools.Length)];
        // With the defaults the shift is (1, 5.2) from the anchor.
        var shift = new Vector3(xDistance, yDistance);
        pool.TryGetNextObject(anchor.position + shift, Quaternion.identity, out var poolObject);
        
        if(!poolObject)
            return;
        
        var dialog = poolObject.GetComponent<InGameDialogBox>();

        if (!dialog)
            return;
        
        dialog.SpawnWithText(text, anchor, time, sortingMode, vignetteMode, containerSizeBehaviour, xDistance, yDistance, animated, scale);
    }
}
