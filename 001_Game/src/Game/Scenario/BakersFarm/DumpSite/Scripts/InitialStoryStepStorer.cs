using UnityEngine;

namespace Game.Scenario.BakersFarm.DumpSite.Scripts
{
    public class InitialStoryStepStorer : MonoBehaviour
    {
        /// <summary>
        /// Holds the main step at scene start and is overwritten in Start.
        /// </summary>
        public int mainStoryStepValueAtSceneInit = 0;
        void Start()
        {
            // Cargamos la story step actual y todos los story objects configurados en el escenario. 
            StoryStepManager.instance.UpdateStoryObjects();
            
            // Guardamos el valor del story step main al empezar el nivel
            mainStoryStepValueAtSceneInit = StoryStepManager.GetStoryStep("main").step;
        }
    }
}
