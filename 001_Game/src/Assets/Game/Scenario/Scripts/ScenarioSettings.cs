/*
 * Sets per-scene options: a surface base type, spawn colour and scale, and a sun position that is
 * pushed to the global shader floats _SunPositionX and _SunPositionY. The globals are written in
 * Awake, on every inspector change through OnValidate, and again each frame in Update, so runtime
 * edits to sunPositionX or sunPositionY appear on the next frame. Because the globals are shared,
 * the last instance to write them wins when several exist.
 */
namespace Assets.Game.Scenario.Scripts
{
    using UnityEngine;
    using global::Game.Scripts.Components.EffectTriggerer;

    public class ScenarioSettings: MonoBehaviour
    {
        public const string NONE_TYPE = "None";
        public const string SAND_TYPE = "Sand";
        public const string LIQUID_TYPE = "Liquid";
        public const string GROUND_TYPE = "Ground";

        /// <summary>
        /// This is serialized as free text. The constants above are the intended names, and nothing
        /// here checks the value against them.
        /// </summary>
        [SerializeField] string BaseType = NONE_TYPE;

        [SerializeField] Color color = Color.white;
        [SerializeField] int scale = 1;

        [SerializeField]
        float sunPosition;

        public float sunPositionX = -0.37f;
        public float sunPositionY = -0.26f;

        /// <summary>
        /// The property ids are resolved once and shared by all instances.
        /// </summary>
        static readonly int SunPositionX = Shader.PropertyToID("_SunPositionX");
        static readonly int SunPositionY = Shader.PropertyToID("_SunPositionY");

        public static Values defaultValues = new Values
        {
            baseType = NONE_TYPE, LightPositionX = 0, LightVerticalProjectionAmount = 0, scenarioSpawnParameters = SpawnParameters.DefaultParameters
        };

        public struct Values
        {
            public string baseType;
            public float LightPositionX;
            public float LightVerticalProjectionAmount;
            public ParameterBundle scenarioSpawnParameters;
        }

        /// <summary>
        /// A new struct is built on each read, so callers get a snapshot. The sun X value is mapped
        /// to LightPositionX and the sun Y value to LightVerticalProjectionAmount.
        /// </summary>
        public Values values => new ()
        {
            baseType = BaseType,
            LightPositionX = sunPositionX,
            LightVerticalProjectionAmount = sunPositionY,
            scenarioSpawnParameters = new ParameterBundle
            {
                Color = color,
                Scale = scale
            }
        };

        void Awake()
        {
            SetScenarioShaderProperties();
        }

        void OnValidate()
        {
            SetScenarioShaderProperties();
        }

        void Update() {

            SetScenarioShaderProperties();
        }

        void SetScenarioShaderProperties() {

            Shader.SetGlobalFloat(SunPositionX, sunPositionX);
            Shader.SetGlobalFloat(SunPositionY, sunPositionY);
        }

    }

}
