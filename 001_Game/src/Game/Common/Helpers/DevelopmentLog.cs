using UnityEngine;

namespace Game.Common.Helpers
{
    public static class DevelopmentLog
    {
        public static void Log(string log)
        {
#if UNITY_EDITOR && USE_LOGS
            Debug.Log(log);
#endif
        } 
        
        public static void Log(int log)
        {
#if UNITY_EDITOR && USE_LOGS
            Debug.Log(log);
#endif
        } 
        
        public static void Log(bool log)
        {
#if UNITY_EDITOR && USE_LOGS
            Debug.Log(log);
#endif
        } 
        
        public static void Log(float log)
        {
#if UNITY_EDITOR && USE_LOGS
            Debug.Log(log);
#endif
        } 
        
        public static void Log(GameObject log)
        {
#if UNITY_EDITOR && USE_LOGS
            Debug.Log(log);
#endif
        }
        
        public static void Log(MonoBehaviour log)
        {
#if UNITY_EDITOR && USE_LOGS
            Debug.Log(log);
#endif
        }
    }
}
