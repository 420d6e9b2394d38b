/*
 * Deactivates every direct child once, during Awake or Start depending on the when field; children
 * activated or added later are left alone.
 */
using UnityEngine;

namespace Game.Common.Helpers
{
    public class DisableChildrenOnBoot : MonoBehaviour
    {
        /// <summary>
        /// START waits until Awake has run on the objects active at load, the children included,
        /// before disabling them.
        /// </summary>
        public When when = When.AWAKE;
        
        private void Awake()
        {
            if (when == When.AWAKE)
                DisableChilds();
        }

        private void Start()
        {
            if (when == When.START)
                DisableChilds();
        }

        private void DisableChilds() {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        public enum When
        {
            AWAKE, START
        }
        
    }
    
    
}
